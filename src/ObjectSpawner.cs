using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

    public Transform treeTrans;

    public int prob = 3000;
	// Use this for initialization
	void Start () {
        // prob is out of 10000. Range returns 0 to 9999, so 3000 gives 30%.
        if (prob > Random.Range(0, 10000))
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

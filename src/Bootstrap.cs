/*
 * Performs one-time global setup when the scene starts, then shows the start canvas.
 */
using UnityEngine;
using System;

public class Bootstrap : MonoBehaviour
{
	public Transform globalTrans;
    public GameObject startCanvas;

	// Use this for initialization
	void Start()
	{
        // Runs only while LevelManager.instance is null. It keeps the screen awake, clones the
        // global prefab as "Global" so it survives scene loads, and records the UTC first start
        // time.
        if (LevelManager.instance == null)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Transform globalTransTmp = Instantiate ( globalTrans );
            globalTransTmp.name = "Global";
            DontDestroyOnLoad ( globalTransTmp );
            PlayerData.instance.firstStartTime = DateTime.UtcNow;
            PlayerData.instance.CalcContinueStartDay();
        }
        startCanvas.SetActive(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

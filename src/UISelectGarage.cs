/*
 * Shows the current vehicle's sprite and, through a static flag, logs only once per session.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectGarage : MonoBehaviour {
    public Sprite[] vehicleSprites;
    public Image selectGarage;
    public static bool showStartInterstitial = false;

	// Use this for initialization
	void Start() {
        if (!showStartInterstitial)
        {
            Debug.Log("Show Start Interstitial");
            showStartInterstitial = true;
        }

        // curUseVehicle is 1-based, so vehicle 1 maps to vehicleSprites[0].
        selectGarage.sprite = vehicleSprites[PlayerData.instance.curUseVehicle - 1];
    }

	// Update is called once per frame
	void Update () {
	
	}
}

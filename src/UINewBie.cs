using UnityEngine;
using System.Collections;

public class UINewBie : MonoBehaviour {
    public System.Action onEnd;
    public AnimationTools animationTools;
    public GameObject txtTiltGO;
    public GameObject imageTiltGO;
    public GameObject rightGO;
    public GameObject leftGO;
    public GameObject rightRound;
    public GameObject leftRound;
    public GameObject blackMask;
    private float _detectTiltTime;
    private int _step;
    public float waitTime = 1.0f;
    private float _runTime;

    // Use this for initialization
    void Start () {
	
	}

    private IEnumerator PlayAnimation()
    {
        yield return new WaitForSeconds(waitTime);
        rightRound.SetActive(true);
        animationTools.Trigger("Step3");

        yield return new WaitForSeconds(waitTime * 2);
        rightGO.SetActive(true);
        rightRound.SetActive(false);

        yield return new WaitForSeconds(waitTime);
        leftRound.SetActive(true);
        animationTools.Trigger("Step4");

        yield return new WaitForSeconds(waitTime * 2);
        leftGO.SetActive(true);
        leftRound.SetActive(false);

        yield return new WaitForSeconds(waitTime * 2);
        gameObject.SetActive(false);

        PlayerData.instance.newBie = false;

        if (onEnd != null)
        {
            onEnd();
        }
    }

    // Update is called once per frame
    void Update () {

        // _runTime and _detectTiltTime are shared by every step and reset on each transition.
        _runTime += Time.deltaTime;

        if (_step ==0)
        {
            var mAmount = BikeControlEx.instance.steerAmount;
            // Holds the bike at speed 5 while the steering step runs.
            BikeControlEx.instance.moveSpeed = 5;
            // Time steering past ±0.3 adds up even when it is not continuous. Three seconds of it
            // in total, or 4 seconds regardless, advances to step 1.
            if (mAmount <= -0.3f || mAmount >= 0.3f)
            {
                _detectTiltTime += Time.deltaTime;
            }
            if(_detectTiltTime>=3 || _runTime >= 4)
            {

                _runTime = 0;
                _detectTiltTime = 0;
                _step = 1;
                animationTools.Trigger("Step3");
                rightGO.SetActive(true);
                txtTiltGO.SetActive(false);
                imageTiltGO.SetActive(false);
            }
        }

        // Step 1 counts time with positive accel and step 2 with negative. Both use the same
        // 3-second total or 4-second limit.
        float accel = BikeControlEx.instance.accel;
        if(_step == 1)
        {
            if (accel > 0)
            {
                _detectTiltTime += Time.deltaTime;
            }
            if (_detectTiltTime >= 3 || _runTime >= 4)
            {
                _step = 2;
                animationTools.Trigger("Step4");
                rightGO.SetActive(false);
                leftGO.SetActive(true);
                _detectTiltTime = 0;
                _runTime = 0;
            }
        }else if (_step == 2)
        {
            if (accel < 0)
            {
                _detectTiltTime += Time.deltaTime;
            }
            // Step 3 matches no branch, so after onEnd the timers keep running but nothing changes
            // unless Z sets step 1 again in the editor.
            if (_detectTiltTime >= 3 || _runTime >= 4)
            {
                _step = 3;
                leftGO.SetActive(false);
                blackMask.SetActive(false);
                // Clears the flag MainPanel uses to show the arrows and to hide the gift, level-up
                // and challenge items.
                PlayerData.instance.newBie = false;
                if(onEnd != null)
                {
                    onEnd();
                }
            }
        }
        
#if UNITY_EDITOR
        if(Input.GetKeyDown(KeyCode.Z))
        {
            _step = 1;
            animationTools.Trigger("Step3");
            rightGO.SetActive(true);
            txtTiltGO.SetActive(false);
            imageTiltGO.SetActive(false);
        }
#endif
            
    }
    public void OnClickForward()
    {
        
    }

    public void OnClickBack()
    {
        
    }
}

/*
 * Drives the player's bike forward along +Z. Update turns the externally set gas and brake flags
 * into moveSpeed, keeps the bike between two road edges, and applies the forward move, sideways
 * drift and lean. Trigger contacts either collect coins through the coin pool, knock the bike back
 * beside a vehicle, or call Crash, which sets the game state to Finished and shows the game-over
 * HUD. ResetCamera and Reset bring the bike back after a crash, with a blinking period during
 * which crashes are ignored. Awake registers the first instance as the static singleton and caches
 * the transform that every movement step uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class BikeControlEx : MonoBehaviour
{
    /// <summary>
    /// Compared with speedKmh, which is moveSpeed times 3, so 96 km/h is reached at moveSpeed 32.
    /// </summary>
    public float crashSpeed = 96f;
    public float baseSpeed = 6.9f;
    public float maxSpeed = 80;
    private float _minSpeed = 5;
    public float moveSpeed;
    public float maxHorSpeed = 5;
    public float handleRotateAmount;
    public Transform mainBody;
    public Transform viewTrans;
    public Transform hitTrans;

    public Transform bikeSteer;
    private Transform _trans;
	private CameraShaker _cameraShaker;
	private CameraControl _cameraControl;
    private Rigidbody _myRigidbody;
    
    public GameObject spotLight;
    [HideInInspector]
    public bool crash;

	private Renderer[] _allRenderers; 
    
    private float _accel;

    private float _steer;
    private float _steerRotationX;
    public float maxSteerAngle = 30;
    public float maxTurn = 1.5f;
    public bool rotateHandleAroundZ;

    private Quaternion _steerRotation;
    public float steerAmount;
    /// <summary>
    /// In Update this adds 500 * 0.002 = 1 to the lean factor.
    /// </summary>
    private float _handing = 500;

    public float width = 0.6f;
    private float motorRotationDamping = 10;
    private bool _oldGasPressed;
    private bool _gasPressed = false;
    private bool _brakePressed;
    private bool _oldBrakePressed;

    private float _vehicleHitTimer;
    private HitLocation _vehicleHitLocation = HitLocation.Back;

    private Vector3 _cameraTransOffset;
    private Vector3 _cameraRotOffset;
    

    private static BikeControlEx _instance;
    private VehicleInfo _curVehicleInfo;

    public float strafe = 0;
    public float accel
    {
        get
        {
            return _accel;
        }
        set
        {
            _accel = value;
        }
    }


    public static BikeControlEx instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // Only the first instance registers and caches _trans, and the movement code depends on
        // _trans.
        if (_instance == null)
        {
            _instance = this;
            _trans = transform;
        }
    }

    // Use this for initialization
    void Start()
    {
        _curVehicleInfo = PlayerData.instance.curVehicle;
        // attr[0] is truncated to int before the division, so a value of 240 gives maxSpeed 80,
        // which speedKmh reports as 240.
        maxSpeed = (int) _curVehicleInfo.attr[0]/3.0f;
        
        _allRenderers = GetComponentsInChildren<Renderer>();
        _cameraControl = Camera.main.GetComponent<CameraControl>();
        _cameraControl.viewTrans = viewTrans;
		_cameraShaker = Camera.main.GetComponent<CameraShaker>();
		_cameraTransOffset = transform.position - Camera.main.transform.position;
        _cameraRotOffset = transform.rotation.eulerAngles - Camera.main.transform.rotation.eulerAngles;
        _myRigidbody = transform.GetComponent<Rigidbody>();

        _steerRotation = bikeSteer.localRotation;
        _steerRotationX = _steerRotation.eulerAngles.x;
        LevelInfo lvInfo = LevelManager.instance.curLevel;
        // The headlight spot is on only for dusk and night levels.
        if (lvInfo.sceneTime == SceneTime.Dusk  || lvInfo.sceneTime== SceneTime.Night)
        {
            spotLight.SetActive(true);
        }
        else
        {
            spotLight.SetActive(false);
        }
    }

    public void ResetMaxSpeed()
    {
        maxSpeed = (int)_curVehicleInfo.attr[0] / 3.0f;
        
    }

    void FixedUpdate()
    {
        if (GameStateManager.state == GameState.Finished)
            return;
        // _steer moves toward steerAmount by at most 0.07 per physics step, so a full swing from
        // -1 to 1 takes about 29 steps.
        _steer = Mathf.MoveTowards(_steer, steerAmount, 0.07f);
        
        // Animation triggers fire only on a change: gas on both edges, brake only when it becomes
        // pressed.
        if (_oldGasPressed != _gasPressed)
        {
            handAnimation.Trigger("GasPressed",_gasPressed);
            _oldGasPressed = _gasPressed;
        }
        if (_oldBrakePressed != _brakePressed)
        {
            if (_brakePressed)
            {
                handAnimation.Trigger("BrakePressed");
            }
            _oldBrakePressed = _brakePressed;
        }

		if (!crash)
		{
		    CheckCollsion();
        }
    }

    
    public AnimationTools handAnimation;
    public bool brakePressed
    {
        get { return _brakePressed; }
        set
        {
            _brakePressed = value;
            
        }
    }

    public bool gasPressed
    {
        get
        {
            return _gasPressed;
        }
        set
        {
            
            _gasPressed = value;
        }
    }

    
    
    
    void Update()
    {
        if (GameStateManager.state == GameState.Finished)
            return;

        // During a vehicle knock-back the speed is left alone, so it stays at the 0 set by
        // HitVechileSlowly. Otherwise gas raises it toward maxSpeed at 4 per second, brake lowers
        // it toward _minSpeed at 12, and coasting at 2. For example, going from 5 to 32 on gas
        // takes 6.75 s.
        if (!_hasHitVehicle)
        {
            if (gasPressed)
            {
                moveSpeed = Mathf.MoveTowards(moveSpeed, maxSpeed, Time.deltaTime * 4);
            }
            else if (brakePressed)
            {
                moveSpeed = Mathf.MoveTowards(moveSpeed, _minSpeed, Time.deltaTime * 12);
                _brakePressed = true;
            }
            else
            {
                _gasPressed = false;
                _brakePressed = false;
                moveSpeed = Mathf.MoveTowards(moveSpeed, _minSpeed, Time.deltaTime*2);
            }
        }

        
        // The road edges are at X = ±7.26 (1.21 * 6). Above crashSpeed, touching an edge crashes
        // the bike and skips the rest of the frame. Below it, X is pinned to the edge.
        if (posX < -1.21f * 6f)
        {
            if (speedKmh > crashSpeed)
            {
                Crash();
                return;
            }
            else
                _trans.position = new Vector3(-1.21f * 6f, _trans.position.y, posZ);
        }
        else if (posX > 1.21f * 6f)
        {
            if (speedKmh > crashSpeed)
            {
                Crash();
                return;
            }
            else
                _trans.position = new Vector3(1.21f * 6f, _trans.position.y, posZ);
        }
        

        if (_hasHitVehicle)
        {
            // The knock-back ends once more than 0.5 s of frame time has built up.
            _vehicleHitTimer += Time.deltaTime;
            if (_vehicleHitTimer > 0.5f)
            {
                _hasHitVehicle = false;
                _vehicleHitTimer = 0;
            }
        }

		if (!crash)
		{
            // The lean target grows with speed and steering. At moveSpeed 25 and steerAmount 1 it
            // is 10 + 1 + 1 = 12. motorRotation eases toward it, the bike drifts sideways at 0.8
            // of it per second and rolls to -0.8 of it about Z, which is -9.6 degrees here.
            var moveAngle = ( 10 + (moveSpeed - 15)*0.1f + _handing * 0.002f) * steerAmount;
		    motorRotation = Mathf.Lerp(motorRotation, moveAngle, motorRotationDamping*Time.deltaTime);
            strafe = motorRotation * 0.8f * Time.deltaTime;
		    Vector3 dr = new Vector3(strafe, 0, moveSpeed * Time.deltaTime);
            _trans.position += dr;


            _trans.rotation = Quaternion.Euler(0, 0, -motorRotation*0.8f);
		    handleRotateAmount = Mathf.Lerp(handleRotateAmount, steerAmount * 10, 10 * Time.deltaTime);
            // The handlebar keeps its original X tilt and turns about Z or Y, depending on the
            // flag.
            if (rotateHandleAroundZ)
                bikeSteer.localRotation = Quaternion.Euler(_steerRotationX, 0, handleRotateAmount);
            else
                bikeSteer.localRotation = Quaternion.Euler( _steerRotationX, handleRotateAmount,0);
		}
    }
    private float steer2 = 0;

    private float motorRotation = 0;
    private float flipRotate = 0;
    /// <summary>
    /// flipRotate is 180 when the body's Z angle lies between 90 and 270. After a vehicle hit, the
    /// lean is clamped by side: a Left hit keeps it non-negative and a Right hit keeps it
    /// non-positive. The handlebar and mainBody are then set from the starting steer rotation and
    /// the lean.
    /// </summary>
    private void CalcRotation()
    {
        steer2 = Mathf.LerpAngle(steer2, _steer * -maxSteerAngle, Time.deltaTime * 10);
        flipRotate = transform.eulerAngles.z > 90 && transform.eulerAngles.z < 270 ? 180 : 0;
        motorRotation = Mathf.LerpAngle(motorRotation, steer2 * maxTurn, Time.deltaTime * 5);

        if (_hasHitVehicle)
        {
            if(_vehicleHitLocation == HitLocation.Left)
                motorRotation = Mathf.Max(0, motorRotation);
            else if (_vehicleHitLocation == HitLocation.Right)
                motorRotation = Mathf.Min(0, motorRotation);

        }
        
        Quaternion mainRot = Quaternion.Euler(0, 0, flipRotate - transform.eulerAngles.z + motorRotation);
        bikeSteer.localRotation = _steerRotation * Quaternion.Euler(0, -motorRotation, 0);
        mainBody.localRotation = mainRot;

    }
    public float speedKmh
    {
        get { return moveSpeed * 3f;}
    }

    public Vector3 position
    {
        get { return _trans.position; }
    }
    
    private void CheckCollsion()
    {
        Vector3 fwd = hitTrans.TransformDirection(Vector3.forward);
        Debug.DrawRay(hitTrans.position,fwd, Color.red);
        
        
    }

    public GameObject crashFx;
    void OnTriggerEnter(Collider other)
    {
        // Coins are checked first, so collecting one never crashes the bike at any speed. Any
        // other trigger crashes it at or above crashSpeed. Below that, only objects with a
        // VehicleObject matter: one with negative speed crashes the bike, and any other knocks it
        // back.
        if(other.tag.Equals("Coin"))
        {
            OnEatCoin(other.transform);
        }
        else if (speedKmh >= crashSpeed)
        {
            Crash();
        }
        else
        {
            VehicleObject vehicle = other.GetComponent<VehicleObject>();
            if(vehicle != null)
            {
                if(vehicle.speed < 0) 
                    Crash();
                else
                    HitVechileSlowly(vehicle,40);
            }
        }
    }

    private void OnEatCoin(Transform coinTrans)
    {
        SpawnPool coinPool = VehicleSpawner.instance.coinPool;
        // Inactive coins are skipped, so gold, effects and despawn happen only while the coin is
        // active.
        if (coinPool != null && coinTrans.gameObject.activeSelf)
        {
            LevelManager.instance.AddGold();
            UIManager.instance.hud.PlayGoldEffect(Camera.main.WorldToScreenPoint(coinTrans.position));
            SoundManger.instance.PlayEatCoinSound();
            coinPool.Despawn(coinTrans);
        }
    }

    private bool _hasHitVehicle;
    /// <summary>
    /// Stops the bike dead, shakes the camera by the prior speed, and moves the bike just outside
    /// the vehicle. If the bike is in front of the vehicle's rear (lower Z), it goes 0.7 behind
    /// that rear. Otherwise it goes 0.2 past the right side when its X exceeds the vehicle's
    /// centre, or 0.2 past the left side. For a vehicle at X 2 with halfWidth 0.5, a bike at X 2.3
    /// ends up at X 2.7.
    /// </summary>
    private void HitVechileSlowly( VehicleObject vehicle, float speedDecrease )
    {
        _cameraShaker.CrashWithSpeed(speedKmh);
        moveSpeed = 0;
        Debug.Log("moveSpeed:" + moveSpeed);
        _hasHitVehicle = true;
        if (position.z < vehicle.posZ - vehicle.length/2)
        {
            _trans.position = new Vector3(posX, transform.position.y, vehicle.posZ - vehicle.length / 2-0.7f);
            _vehicleHitLocation = HitLocation.Back;
        }
        else if(posX > vehicle.posX)
        {
            _trans.position = new Vector3(vehicle.posX + vehicle.halfWidth+0.2f, transform.position.y, posZ);
            _vehicleHitLocation = HitLocation.Right;
        }
        else if(posX < (vehicle.posX + vehicle.halfWidth))
        {
            _trans.position = new Vector3(vehicle.posX - vehicle.halfWidth - 0.2f, transform.position.y, posZ);
            _vehicleHitLocation = HitLocation.Left;
        }

    }
    

    public float posX
    {
        get{return _trans.position.x;}
    }

    public float posZ
    {
        get { return _trans.position.z; }
    }
    

    private void Crash()
    {
        // Crashes are ignored while the bike is blinking after Reset.
        if (isBlink)
            return;
        
        crash = true;
		_cameraControl.Push();
        
        SoundManger.instance.PlayCrashSound();
        UIManager.instance.hud.PlayCrashEffect();

        // Finished makes Update and FixedUpdate return early, which halts all bike movement.
        GameStateManager.state = GameState.Finished;
        // show lost panel
        UIManager.instance.hud.GameOver(true);
    }
    

    /// <summary>
    /// Waits until the end of the frame before setting Running. It then runs five hide-and-show
    /// cycles of 0.12 s each, about 1.2 s in total, with isBlink true until the count passes 4.
    /// </summary>
    private IEnumerator StartBlink()
    {
        yield return new WaitForEndOfFrame();
        GameStateManager.state = GameState.Running;
        var blinkCount = 0;
        while (true)
        {
            if (blinkCount > 4)
            {
                isBlink = false;
                yield break;
            }
            isBlink = true;
            for (var i = 0; i < _allRenderers.Length; i++)
            {
                _allRenderers[i].enabled = false;
            }
            yield return new WaitForSeconds(0.12f);
            for (var i = 0; i < _allRenderers.Length; i++)
            {
                _allRenderers[i].enabled = true;
            }
            yield return new WaitForSeconds(0.12f);
            blinkCount++;
        }
    }

    public void ResetCamera()
    {
        // Acts only after a crash. It places the bike at X 1.5, Y 1 at its current Z, and clears
        // the lean, steering and handlebar turn.
        if (crash)
        {
            _cameraControl.Reset();
            _trans.position = new Vector3(1.5f, 1f, posZ);
            motorRotation = 0;
            steerAmount = 0;
            bikeSteer.localRotation = _steerRotation;
            
            crash = false;
            
        }
    }
    

    private bool isBlink = false;

    /// <summary>
    /// Movement resumes only once StartBlink sets the state back to Running at the end of the
    /// frame.
    /// </summary>
    public void Reset()
    {
        moveSpeed = baseSpeed;
        StartCoroutine(StartBlink());
    }
}

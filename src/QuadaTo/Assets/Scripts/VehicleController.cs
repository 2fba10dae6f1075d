/*
 * Drives a 2D wheeled vehicle every frame. Update turns the gas and brake flags from
 * VehicleMotionController, plus the game state, into one of four states, and copies a matching
 * JointMotor2D onto every front and rear wheel joint. It also tilts the body with torque or direct
 * angular velocity, depending on how AirDetector reports ground contact. Two nested ramp classes
 * track how long gas or brake has been held, and their normalized values set motor torque, brake
 * torque and tire friction. FixedUpdate caps airborne spin at the rate present at take-off. Awake
 * gathers components and wheel colliders; Initialize builds the motors with their speeds and base
 * torques, and until it runs they are zeroed structs.
 */
using System;
using UnityEngine;
using EazyTools.SoundManager;

/*Vehicle controller relies on a perfect setup of the vehicle with correct torque and center of mass.
 Otherwise it will turn around like crazy*/

public class VehicleController : MonoBehaviour
{
    /// <summary>
    /// Gas ramp: accum counts unscaled seconds that gas (or reverse) is held, up to duration, and
    /// falls back at decreaseFactor times that rate on release. The outputs use accum times the
    /// boost, clamped to [0, duration] and divided by duration.
    /// </summary>
    [Serializable]
    public class TorqueDelivery
    {
        /// <summary>
        /// Seconds of held input needed for full output; also the cap for accum.
        /// </summary>
        [HideInInspector]
        public float duration;
        [Tooltip("How much faster should the engine lose RPM? A value greater than 1 means that RPM will drop faster by that amount. Example: turboLag = 2s, decreaseFactor 2, means that it will take 1s for the engine power to drop to 0.")]
        public float decreaseFactor;
        [HideInInspector]
        public float accum;

        /// <summary>
        /// Every output method calls this, so it must be set before any torque is read; Awake
        /// supplies a closure over bonusBoost.
        /// </summary>
        Func<float> GetBoost;
        public void SetBoost(Func<float> getBoostFunc)
        { 
             GetBoost = getBoostFunc;    
        }

        public void Accelerate()
        {
            // accum can pass duration by up to one frame's delta before this clamp catches it on
            // the next call; the outputs clamp too, so the overshoot never shows.
            if (accum >= duration)
            {
                accum = duration;
            }
            else
            {
                // Unscaled time keeps the ramp speed independent of Time.timeScale.
                accum += Time.unscaledDeltaTime;
            }
        }

        public void Decelerate()
        {
            if (accum <= 0)
            {
                accum = 0.0f;
            }
            else
            {
                // Example: with duration 2 and decreaseFactor 2, a full accum of 2 drains in 1 s.
                // Like Accelerate, this can step once below zero before the next call resets it to
                // 0.
                accum -= Time.unscaledDeltaTime * decreaseFactor;
            }
        }

        /// <summary>
        /// Called when a reverse begins, so reverse torque builds from zero instead of inheriting
        /// the forward ramp.
        /// </summary>
        public void Reset()
        {
            accum = 0;
        }

        public float GetTorqueOutputScale()
        {
            // Cubic curve: duration 2, accum 1 and boost 1 give 0.5, which is returned as 0.125. A
            // boost of 2 reaches 1 after only 1 s.
            float normalized = Mathf.Clamp(accum * GetBoost(),0f,duration) / duration;
            return normalized * normalized * normalized;
        }

        public float GetTorqueNormalized()
        {
            // Linear form of the same value; Update uses it for tire friction.
            return Mathf.Clamp(accum * GetBoost(), 0f, duration) / duration;
        }

        public void UpdateMotorTorque(ref JointMotor2D motor,float maxTorqueOutput)
        {
            motor.maxMotorTorque = maxTorqueOutput * GetTorqueOutputScale();
        }

        public void UpdateReverseMotorTorque(ref JointMotor2D motor, float maxTorqueOutput,float reverseDurationFactor)
        {
            // Linear ramp over a shorter window: with duration 2 and factor 0.3, full torque is
            // reached once accum times boost hits 0.6.
            float torqueScale = Mathf.Clamp(accum * GetBoost(), 0f, duration * reverseDurationFactor) / (duration * reverseDurationFactor);
            motor.maxMotorTorque = maxTorqueOutput * torqueScale;
        }

        public void UpdateMotorTorqueMinMax(ref JointMotor2D motor, float minTorque, float maxTorque)
        {
            // Example: min 100, max 500 and scale 0.125 give 150. With no gas held the motor still
            // has the minimum torque.
            motor.maxMotorTorque = minTorque + (maxTorque - minTorque) * GetTorqueOutputScale();
        }
    }

    /// <summary>
    /// Brake ramp: linear in both directions, rising while brakes are applied and falling at the
    /// same rate on release, so a short tap reaches only part of brakeTorque.
    /// </summary>
    [Serializable]
    public class BrakeDelivery
    {
        [Tooltip("The time it takes for the vehicle to apply full brake force. Essentially a planned delay to have weaker or stronger brakes with a faster response time.")]
        public float duration;
        [HideInInspector]
        public float accum;

        public void BrakesPressed()
        {
            if (accum >= duration)
            {
                accum = duration;
            }
            else
            {
                accum += Time.unscaledDeltaTime;
            }
        }

        public void BrakesReleased()
        {
            if (accum <= 0)
            {
                accum = 0.0f;
            }
            else
            {
                accum -= Time.unscaledDeltaTime;
            }
        }

        public float GetCurrentOutputProgress()
        {
            // Example: duration 0.5 and accum 0.25 give 0.5, so half of brakeTorque.
            return Mathf.Clamp(accum, 0f, duration) / duration;
        }

        public void UpdateMotorTorque(ref JointMotor2D motor, float maxTorqueOutput)
        {
            motor.maxMotorTorque = maxTorqueOutput * GetCurrentOutputProgress();
        }
    }

    /// <summary>
    /// Set each frame by Update; read here for tire grip and by other components such as the
    /// exhaust controller.
    /// </summary>
    public enum VehicleState { ACCELERATING, BRAKING, REVERSING, NEUTRAL }

    [HideInInspector]
    public VehicleState state;    

    /// <summary>
    /// Multiplies the computed motor torque for the front wheels, while the rear gets RwdPower
    /// times the same base. Settings of 1 and 1 give both axles full torque, because these are not
    /// shares that sum to 1.
    /// </summary>
    [Tooltip("The amount of power delivered to the front wheels from the engine. Value of 0 means the front wheels will not act at all. Value of 1 means that full power is delivered to the front wheels.")]
    [Range(0,1f)]
    public float FwdPower;

    [Tooltip("The amount of power delivered to the rear wheels from the engine. Value of 0 means the rear wheels will not act at all. Value of 1 means that full power is delivered to the rear wheels.")]
    [Range(0, 1f)]
    public float RwdPower;

    public Transform centerOfMass;
    [Tooltip("Used in vehicle creation only.")]
    public Vector2 centerOfMassPosition;

    /// <summary>
    /// Airborne spin limit in degrees per second. FixedUpdate sets it on take-off and never below
    /// airRotationVelocity.
    /// </summary>
    [HideInInspector]
    public float takeOffAngularVelocity;

    [Tooltip("The force applied when the vehicle is on ground and controlls are pressed.")]
    public float groundedRotationForce;
    [Tooltip("The rotation force applied when the vehicle's wheels are off ground but the body is touching.")]
    public float semiAirRotationForce;
    [Tooltip("When only one wheel is on the ground, this rotation force is applied")]
    public float oneWheelGroundedRotationForce;

    [Tooltip("The minimum amount of torque that the engine will start off with when the boost is at 0.")]
    public float forwardTorqueMin;
    [Tooltip("Value fetched from ENGINE upgrade.")]
    public float forwardTorqueMax;
    [Tooltip("Value fetched from ENGINE or GEARBOX upgrades depending on the vehicle.")]
    public float forwardSpeed;

    [HideInInspector]
    public VehicleEngineSoundController engineSoundController;
    [HideInInspector]
    public VehicleMotionController motionController;
    [HideInInspector]
    public AirDetector airDetector;

       
    public TorqueDelivery torqueDelivery;

    [Tooltip("The amount of braking force applied on the wheel when both gas and brakes are released. A higher value will make the vehicle be stationary. Lower and 0 value will not apply any brakes on the wheels and allow it to freely roll.")]
    public float neutralTorque;

    [Tooltip("The amount of brake force applied when the vehicle brakes are applied.")]
    public float brakeTorque;

    public BrakeDelivery brakeDelivery;

    /// <summary>
    /// JointMotor2D is a struct, so these are working copies; each one is copied into a wheel
    /// joint's motor again whenever it changes.
    /// </summary>
    JointMotor2D forwardMotorFWD;
    JointMotor2D reverseMotorFWD;

    JointMotor2D forwardMotor;
    JointMotor2D reverseMotor;

    JointMotor2D neutralMotor;
    JointMotor2D brakeMotor;

    /// <summary>
    /// bonusSpeedRatio is private and only initialized to 1 in this class, so here these equal the
    /// inspector values.
    /// </summary>
    float FwdRatio { get { return FwdPower * bonusSpeedRatio; } }
    float RwdRatio { get { return RwdPower * bonusSpeedRatio; } }

    [HideInInspector]
    public Rigidbody2D vehicleBody;

    /* Metrics */
    [HideInInspector]
    bool isAiring;
    /// <summary>
    /// Set once reverse is entered and kept until gas, gas plus brake, no input, or a brake press
    /// without fuel clears it. It decides whether a brake press brakes or keeps reversing, and the
    /// engine sound reads it.
    /// </summary>
    [HideInInspector]
    public bool isReversing;
    [HideInInspector]
    public bool hasGameStarted;
    [HideInInspector]
    public bool isGameOver;
    [HideInInspector]
    public bool isOutOfFuel;

    public AudioClip hornSound;
    public float touchBeepForce;

    [HideInInspector]
    public VehicleFuelController fuelController;

    public WheelJoint2D[] frontWheelJoints; 
    public WheelJoint2D[] rearWheelJoints;

    [Tooltip("How fast the vehicle responds to the rotation input from controls. A high value makes it respond fast and reaches the maximum rotation speed faster. A lower value does the opposite.")]
    public float rotationResponseSpeed = 500.0f;
    [Tooltip("The maximum rotation velocity of the vehicle in the air. A lower value results in slower rotation and a higher value results in faster rotation.")]
    public float airRotationVelocity = 75.0f;
    /// <summary>
    /// Speed in world units per second above which a brake-only press while moving right brakes
    /// instead of starting to reverse.
    /// </summary>
    float reverseVelThresh = 1;

    /* Wheel Material Properties */
    [Tooltip("The current velocity of the vehicle in M/S calculated from the absolute value of x axis velocity")]
    public float currentVehicleVelocity;

    [HideInInspector]
    public PhysicsMaterial2D wheelMaterial;

    [HideInInspector]
    public float tireGrip;
    [HideInInspector]
    public float minTireGrip;

    float currentTireGrip;

    /// <summary>
    /// Front wheel colliders first, then rear, filled in Awake from each joint's connected body.
    /// </summary>
    Collider2D[] wheelColliders;

    public bool IsOnBoat;
    
    /*bonus property*/
    public float bonusBoost { get; set; }
    private float bonusSpeedRatio = 1;
    /// <summary>
    /// Set in Start when a DemoLevelManager exists; enables the slow-motion block in Update.
    /// </summary>
    bool _isDemoLevel = false;

    private void Start()
    {
        if(DemoLevelManager.Instance != null){
            _isDemoLevel = true;
        }
    }

    /// <summary>
    /// Runs before Start and Initialize. Its GetComponent calls read only this GameObject, so the
    /// Rigidbody2D and the fuel, sound, motion and air components must sit on the same object.
    /// </summary>
    public void Awake()
    {
        vehicleBody = GetComponent<Rigidbody2D>();        
        state = VehicleState.NEUTRAL;
        fuelController = GetComponent<VehicleFuelController>();
        engineSoundController = GetComponent<VehicleEngineSoundController>();
        motionController = GetComponent<VehicleMotionController>();
        airDetector = GetComponent<AirDetector>();

        // The summed density is only logged.
        float bodyDensity = 0;
        foreach (Transform child in transform)
        {
            Collider2D _col = child.GetComponent<Collider2D>();
            if (_col != null)
            {
                bodyDensity += _col.density;
            }
        }

        print("Total " + gameObject.name + " density = " + bodyDensity);

        /*Getting wheel colliders for wheel materials*/
        wheelColliders = new Collider2D[frontWheelJoints.Length + rearWheelJoints.Length];

        // Example with two front and two rear joints: front colliders fill slots 0-1 and rear
        // colliders slots 2-3, offset by frontWheelJoints.Length.
        for (int j = 0; j < frontWheelJoints.Length; j++)
        {
            wheelColliders[j] = frontWheelJoints[j].connectedBody.GetComponent<Collider2D>();
        }

        for (int j = frontWheelJoints.Length; j < rearWheelJoints.Length + frontWheelJoints.Length; j++)
        {
            wheelColliders[j] = rearWheelJoints[j - frontWheelJoints.Length].connectedBody.GetComponent<Collider2D>();
        }

        bonusBoost = 1f;
        // The lambda reads bonusBoost on every call, so later changes to bonusBoost take effect
        // without calling SetBoost again.
        torqueDelivery.SetBoost(()=> { return bonusBoost; });

        // Falls back to a tag search when the singleton isn't set yet, for example if this Awake
        // runs before the manager's.
        if (GameStateManager.Instance == null)
        {
            GameObject.FindGameObjectWithTag("GameStateManager")
                     .GetComponent<GameStateManager>()
                     .CurrentVehicleController = this;
        }
        else {
            GameStateManager.Instance.CurrentVehicleController = this;
        }        
    }

    public void Initialize()
    {        
        vehicleBody = GetComponent<Rigidbody2D>();

        forwardMotorFWD = new JointMotor2D();
        reverseMotorFWD = new JointMotor2D();

        forwardMotor = new JointMotor2D();
        // Both drive motors start at the minimum torque with opposite speeds; forward spins at
        // negative forwardSpeed.
        forwardMotor.maxMotorTorque = forwardTorqueMin;
        forwardMotor.motorSpeed = -forwardSpeed;

        reverseMotor = new JointMotor2D();
        reverseMotor.maxMotorTorque = forwardTorqueMin;
        reverseMotor.motorSpeed = forwardSpeed;

        neutralMotor = new JointMotor2D();
        neutralMotor.maxMotorTorque = neutralTorque;
        neutralMotor.motorSpeed = 0f;

        brakeMotor = new JointMotor2D();
        brakeMotor.maxMotorTorque = brakeTorque;
        brakeMotor.motorSpeed = 0f;

        // Applies the same local position to the marker transform and to the rigidbody, so
        // centerOfMass must be assigned.
        centerOfMass.localPosition = centerOfMassPosition;
        vehicleBody.centerOfMass = centerOfMassPosition;
    }

    /* Input scheme:
     Gas Pressed + Brake Pressed = Brake
     Gas Pressed = Accelerate
     Brake Pressed = Reverse
     Gas and Brake not pressed = Neutral
    */
    public void Update()
    {
        // Friction is minimum grip plus a share of the range. With minTireGrip 0.5, tireGrip 1 and
        // a normalized torque of 0.4 it is 0.7; braking gives full grip and every other state
        // gives the minimum.
        if (wheelMaterial != null)
        {
            float wheelGrip = 0.0f;

            if (state == VehicleState.ACCELERATING)
            {
                wheelGrip = torqueDelivery.GetTorqueNormalized();
            }
            else if (state == VehicleState.BRAKING)
            {
                wheelGrip = 1.0f;
            }
            else {
                wheelGrip = 0;
            }

            wheelMaterial.friction = minTireGrip + (tireGrip - minTireGrip) * Mathf.Clamp01(wheelGrip);

            currentTireGrip = wheelMaterial.friction;

            foreach (Collider2D wheel in wheelColliders)
            {
                // The one shared material is set on every wheel each frame after its friction
                // changes.
                wheel.sharedMaterial = wheelMaterial;
            }
        }

        // 60 m/s = 216 km/h = 135 mph

        currentVehicleVelocity = vehicleBody.velocity.x;

         // Checks run in priority order and each one returns early. The garage locks the wheels,
         // game over brakes, and before the first input the car idles in neutral. An empty tank at
         // near-zero speed notifies the fuel controller and locks the wheels.
         if (GameStateManager.Instance.IsGarageScreen())
         {
             LockBrakes();
             return;
         }

         if (isGameOver)
         {
             state = VehicleState.BRAKING;
             UseBrakeMotor();
             return;
         }

         if (!hasGameStarted)
         {
             state = VehicleState.NEUTRAL;
             UseNeutralMotor();
             if (motionController.isGasPressed || motionController.isBrakePressed)
             {
                 // The flag makes the start callbacks fire once, on the first frame either pedal
                 // is pressed.
                 hasGameStarted = true;

                 GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnGameStarted();
                 engineSoundController.GameStarted();
             }
             return;
         }

         // When out of fuel but still moving, control falls through to the input handling, where
         // gas alone gives neutral and brake alone gives braking.
         if (isOutOfFuel)
         {
             if (Mathf.Abs(vehicleBody.velocity.magnitude) < 0.1f)
             {
                 fuelController.OutOfFuel();

                 LockBrakes();
                 return;
             }
         }
        /*Demo Override start*/
        if(_isDemoLevel){
            // A positive dot product of the body's up with world down means the vehicle is upside
            // down; isAiring is this class's own flag from FixedUpdate.
            if(isAiring && Vector3.Dot(transform.up, Vector3.down) > 0){
                if(!DemoLevelManager.Instance.IsSloMo){
                    DemoLevelManager.Instance.ChangeTimeScale(vehicleBody.angularVelocity);
                }
                print(vehicleBody.angularVelocity);
            }

            else if(DemoLevelManager.Instance.IsSloMo){
                DemoLevelManager.Instance.ChangeTimeScale(vehicleBody.angularVelocity);
            }
        }

        // Both pedals always mean braking and clear reverse mode.
        if ((motionController.isGasPressed && motionController.isBrakePressed)) {
            
            state = VehicleState.BRAKING;      
            
            isReversing = false;

            UseBrakeMotor();
            BrakeRotation();
        }
        else if ((motionController.isGasPressed && !motionController.isBrakePressed))
        {
            // Without fuel, gas still applies forward body rotation, but the wheels get the
            // neutral motor.
            if (isOutOfFuel)
            {
                isReversing = false;

                state = VehicleState.NEUTRAL;
                UseNeutralMotor();
                ForwardRotation();
            }
            else {
                state = VehicleState.ACCELERATING;
                isReversing = false;

                UseForwardMotor();
                ForwardRotation();
            }
        }
        else if ((!motionController.isGasPressed && motionController.isBrakePressed))
        {
            if (isOutOfFuel)
            {
                isReversing = false;
                state = VehicleState.BRAKING;
                UseBrakeMotor();
                BrakeRotation();
                // BrakeRotation and ReverseRotation both apply negative torque, so here the body
                // gets it twice.
                ReverseRotation();
            }
            else {
                if (!isReversing)
                {
                    // Back press and going forward.
                    // No brake if on boat

                    if ((Mathf.Sign(vehicleBody.velocity.x)) == 1)
                    {
                        // On a boat a brake press reverses at any speed.
                        if (Mathf.Abs(vehicleBody.velocity.magnitude) > reverseVelThresh && !IsOnBoat)
                        {
                            state = VehicleState.BRAKING;
                            UseBrakeMotor();
                            BrakeRotation();
                        }
                        else
                        {
                            if (!isReversing)
                            {
                                isReversing = true;
                                torqueDelivery.Reset();
                            }

                            state = VehicleState.REVERSING;
                            UseReverseMotor();
                            ReverseRotation();
                        }
                    }
                    // Back press and reversing
                    else {
                        // Already moving left, so reverse at once without resetting the ramp.
                        state = VehicleState.REVERSING;
                        isReversing = true;
                        UseReverseMotor();
                        ReverseRotation();
                    }
                }
                else {
                    state = VehicleState.REVERSING;
                    UseReverseMotor();
                    ReverseRotation();
                }
            }           
        }
        else {
            // No pedals: leave reverse mode and coast on the neutral motor.
            isReversing = false;
            state = VehicleState.NEUTRAL;
            UseNeutralMotor();
        }        
    }

    private void FixedUpdate()
    {
        // The local isAiring flag marks the first physics step off the ground, where the current
        // spin, floored at airRotationVelocity, becomes the limit for the whole jump. Example:
        // leaving at 30 deg/s with airRotationVelocity 75 allows 75, and leaving at 200 allows
        // 200.
        if (airDetector.isAiring)
        {
            if (!isAiring)
            {

                isAiring = true;
                takeOffAngularVelocity = Mathf.Abs(vehicleBody.angularVelocity);
                takeOffAngularVelocity = Mathf.Clamp(takeOffAngularVelocity, airRotationVelocity, int.MaxValue);
            }
            // This clamp also bounds the per-frame changes the rotation methods make to
            // angularVelocity in the air.
            vehicleBody.angularVelocity = Mathf.Clamp(vehicleBody.angularVelocity, -takeOffAngularVelocity, takeOffAngularVelocity);
        }
        else {
            isAiring = false;
        }
    }
   
    void UseForwardMotor()
    {
        torqueDelivery.Accelerate();
        brakeDelivery.BrakesReleased();

        // Order matters: UpdateMotorFWD reads forwardMotor before UpdateMotorRWD scales it in
        // place. Example: torque 400 with FwdPower 0.5 and RwdPower 1 gives front 200 and rear
        // 400; swapping the calls would apply both ratios to the front.
        torqueDelivery.UpdateMotorTorqueMinMax(ref forwardMotor,forwardTorqueMin, forwardTorqueMax);
        UpdateMotorFWD();
        UpdateMotorRWD();

        foreach (WheelJoint2D wheelJoint in  rearWheelJoints)
        {
            wheelJoint.motor = forwardMotor;
        }

        foreach (WheelJoint2D wheelJoint in frontWheelJoints)
        {
            wheelJoint.motor = forwardMotorFWD;
        }
    }

    /// <summary>
    /// Lowers the airborne spin limit back to airRotationVelocity for the rest of the jump;
    /// FixedUpdate only sets it again on the next take-off.
    /// </summary>
    public void CounterSteerResetAngularVelocity()
    {
        takeOffAngularVelocity = airRotationVelocity;
    }

    /// <summary>
    /// Positive (counter-clockwise) rotation. The one-wheel torque adds on top of the chain below.
    /// Fully grounded with the body clear gets groundedRotationForce, and partial air gets
    /// semiAirRotationForce. Full air with the body clear changes angular velocity directly, so 500
    /// * 0.016 s adds 8 deg/s per frame; with the body touching and no partial air, nothing is
    /// added.
    /// </summary>
    void ForwardRotation()
    {
        if(airDetector.isOneWheelGrounded && !airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround){
            vehicleBody.AddTorque(oneWheelGroundedRotationForce, ForceMode2D.Force);
        }

        if (!airDetector.isPartiallyAiring && !airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround) {
            vehicleBody.AddTorque(groundedRotationForce, ForceMode2D.Force);

        }else if (airDetector.isPartiallyAiring)
        {
            vehicleBody.AddTorque(semiAirRotationForce, ForceMode2D.Force);
        }
        else if (airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.angularVelocity += rotationResponseSpeed * Time.deltaTime;
        }
    }

    void UseReverseMotor()
    {
        torqueDelivery.Accelerate();
        brakeDelivery.BrakesReleased();
        // Reverse uses half the maximum forward torque and reaches it in 0.3 of the gas ramp's
        // duration.
        torqueDelivery.UpdateReverseMotorTorque(ref reverseMotor, forwardTorqueMax / 2.0f ,0.3f);
        UpdateMotorFWD();
        UpdateMotorRWD();

        foreach (WheelJoint2D wheelJoint in rearWheelJoints)
        {
            wheelJoint.motor = reverseMotor;
        }

        foreach (WheelJoint2D wheelJoint in frontWheelJoints)
        {
            wheelJoint.motor = reverseMotorFWD;
        }
    }

    void ReverseRotation()
    {
        if (airDetector.isOneWheelGrounded && !airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.AddTorque(-oneWheelGroundedRotationForce, ForceMode2D.Force);
        }

        if (!airDetector.isPartiallyAiring && !airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.AddTorque(-groundedRotationForce, ForceMode2D.Force);
        }
        else if (airDetector.isPartiallyAiring)
        {
            vehicleBody.AddTorque(-semiAirRotationForce, ForceMode2D.Force);
        }
        else if (airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.angularVelocity -= rotationResponseSpeed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Front motors copy the rear motors' speed and scale their torque by FwdRatio; this must run
    /// before UpdateMotorRWD changes the rear values.
    /// </summary>
    void UpdateMotorFWD()
    {
        forwardMotorFWD.maxMotorTorque = forwardMotor.maxMotorTorque * FwdRatio;
        forwardMotorFWD.motorSpeed = forwardMotor.motorSpeed;

        reverseMotorFWD.maxMotorTorque = reverseMotor.maxMotorTorque * FwdRatio;
        reverseMotorFWD.motorSpeed = reverseMotor.motorSpeed;
    }

    /// <summary>
    /// Scales the rear motors' torque in place by RwdRatio.
    /// </summary>
    void UpdateMotorRWD()
    {
        forwardMotor.maxMotorTorque = forwardMotor.maxMotorTorque * RwdRatio;
        forwardMotor.motorSpeed = forwardMotor.motorSpeed;

        reverseMotor.maxMotorTorque = reverseMotor.maxMotorTorque * RwdRatio;
        reverseMotor.motorSpeed = reverseMotor.motorSpeed;
    }

    /// <summary>
    /// Braking drains the gas ramp and fills the brake ramp. All wheels share brakeMotor, so the
    /// front wheels brake at full strength regardless of FwdPower.
    /// </summary>
    void UseBrakeMotor()
    {
        torqueDelivery.Decelerate();
        brakeDelivery.BrakesPressed();
        brakeDelivery.UpdateMotorTorque(ref brakeMotor, brakeTorque);

        foreach (WheelJoint2D wheelJoint in rearWheelJoints)
        {
            wheelJoint.motor = brakeMotor;
        }

        foreach (WheelJoint2D wheelJoint in frontWheelJoints)
        {
            wheelJoint.motor = brakeMotor;
        }
    }

    /// <summary>
    /// Same contact rules as ForwardRotation, with the negative sign used by ReverseRotation.
    /// </summary>
    void BrakeRotation()
    {
        if (airDetector.isOneWheelGrounded && !airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.AddTorque(-oneWheelGroundedRotationForce, ForceMode2D.Force);
        }

        if (!airDetector.isPartiallyAiring && !airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.AddTorque(-groundedRotationForce, ForceMode2D.Force);
        }
        else if (airDetector.isPartiallyAiring)
        {
            vehicleBody.AddTorque(-semiAirRotationForce, ForceMode2D.Force);
        }
        else if (airDetector.isAiring && !airDetector.isVehicleBodyTouchingGround)
        {
            vehicleBody.angularVelocity -= rotationResponseSpeed * Time.deltaTime;
        }
    }

    /// <summary>
    /// A very large torque holds the wheels still. Both ramps are left untouched, and the next
    /// UseBrakeMotor call recomputes brakeMotor's torque.
    /// </summary>
    void LockBrakes()
    {
        brakeMotor.maxMotorTorque = 1000000;
        brakeMotor.motorSpeed = 0.0f;

        foreach (WheelJoint2D wheelJoint in rearWheelJoints)
        {
            wheelJoint.motor = brakeMotor;
        }

        foreach (WheelJoint2D wheelJoint in frontWheelJoints)
        {
            wheelJoint.motor = brakeMotor;
        }
    }

    /// <summary>
    /// The gas ramp decays rather than resets, so pressing gas again soon resumes from the
    /// remaining value.
    /// </summary>
    void UseNeutralMotor()
    {
        torqueDelivery.Decelerate();
        brakeDelivery.BrakesReleased();

        foreach (WheelJoint2D wheelJoint in rearWheelJoints)
        {
            wheelJoint.motor = neutralMotor;
        }

        foreach (WheelJoint2D wheelJoint in frontWheelJoints)
        {
            wheelJoint.motor = neutralMotor;
        }
    }
    public void GasReleasedNoBrakes()
    {
    }
    
    /// <summary>
    /// After this, every Update brakes and the engine sound fades out.
    /// </summary>
    public void SetGameOver()
    {
        isGameOver = true;
        engineSoundController.StopEngine();
    }
}

/*
 * Runs one race car, player or AI, mostly by writing the Rigidbody's velocity and yaw rate
 * directly each physics step rather than by applying forces. Update turns input into steerValue
 * and brakeValue and animates wheels and labels. FixedUpdate then measures speed, calls
 * SteeringNewNew and Drift to set yaw and body lean, picks the target path node (a nearest-node
 * search for the player, AIUpdateNewNew for AI), and lets Driving integrate acceleration into a
 * new speed. Within this class, state changes only through SetState, and drifting refills a nitro
 * gauge that NitroPressed spends in two stages. Collisions, triggers and CheckException handle
 * walls, other cars, laps, pickups, airborne time and crashes, and most of these end in ResetCar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Awake stores this body in carrig, and all driving is done by overwriting its velocity and
/// angular velocity.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class XCarController : MonoBehaviour
{
    /// <summary>
    /// SetState raises this before it assigns the new value, so a handler that reads the state
    /// field still sees the previous state.
    /// </summary>
    public delegate void StateChangeDelegate(CarState st);

    /// <summary>
    /// Driving's switch picks the acceleration rule from this value, and SteeringNewNew picks how
    /// yaw is applied. Run and Reverse swap automatically when the integrated speed changes sign.
    /// </summary>
    public enum CarState
    {
        Empty = 0,
        Run,
        Reverse,
        Drift,
        GameOver,
    }

    /// <summary>
    /// None uses the plain top speed. Step1 adds nitroTopSpeed and nitroAcceleration. Any other
    /// stage, Step2 included, adds supernitroTopSpeed as well, gets 1.5× nitroAcceleration and
    /// drains nitroTime twice as fast.
    /// </summary>
    public enum NosState
    {
        None = 0,
        Step1,
        Step2,
    }

    public event StateChangeDelegate OnStateChanged;

    public Transform frontRotateCenter;
    public Transform backRotateCenter;
    public Transform centerRotateCenter;
    public Transform COM;
    public Transform carBodyMesh;

    /// <summary>
    /// Multiplies the yaw applied while drifting in SteeringNewNew; Awake replaces the serialized
    /// value with 2.
    /// </summary>
    public float driftRatio = 1.5f;
    /// <summary>
    /// When false, FixedUpdate stops the body before measuring speed, Driving scales acceleration
    /// by inputGas, and timeTotal stops counting. Eliminate clears it.
    /// </summary>
    public bool autoGas = true;
    public bool autoReset = true;

    /// <summary>
    /// Codes accepted by PlaySound; any other value plays nothing.
    /// </summary>
    private const int SOUND_CRASH = 0;
    private const int SOUND_JET = 1;
    private const int SOUND_ENGINE = 2;

    /// <summary>
    /// Seconds after ResetCar or Restart_CarSetting during which the car sits on LAYER_CarDamage.
    /// FixedUpdate counts this down and then moves the car back to LAYER_Car.
    /// </summary>
    private const float INVINCIBLE_TIME = 1.0f;
    /// <summary>
    /// Internal speeds are in m/s, while labels and most thresholds are in km/h. For example, 300
    /// km/h × (1/3.6) ≈ 83.33 m/s.
    /// </summary>
    private const float Kph2Mps = 1.0f / 3.6f;
    private const float Mps2Kph = 3.6f;
    private const float InDriftSteerToMaxTime = 2.0f;
    /// <summary>
    /// Wall, road and scrape handling rebuild velocity as heading × speed × this value, so each
    /// such contact takes 2% off the speed.
    /// </summary>
    private const float speedDecreaseRatio = 0.98f;
    // Speed Settings
    public float maxAcceleration = 15.0f;
    /// <summary>
    /// Added to acceleration while a boost runs and the car is below topSpeed; Step2 adds 1.5 times
    /// this.
    /// </summary>
    public float nitroAcceleration = 5.0f;
    /// <summary>
    /// Used as coasting deceleration in Empty and as the acceleration in Run whenever speed is
    /// above topSpeed.
    /// </summary>
    public float emptyAcceleration = -3.0f;
    /// <summary>
    /// Start and SetTopSpeed convert this to m/s in originTopSpeed_; changing it afterwards has no
    /// effect until one of them runs.
    /// </summary>
    public float topSpeedKPH = 300;
    /// <summary>
    /// Working top speed in m/s, to which the topSpeed property adds the nitro bonuses. For AI,
    /// each adaptation step moves it 20% toward AItargetTopSpeed.
    /// </summary>
    public float originTopSpeed_;
    /// <summary>
    /// The 100% reference for AI speed adaptation. InitData and SetTopSpeed copy originTopSpeed_
    /// into it.
    /// </summary>
    public float originTopSpeed_Base = 17f;
    public float maxAccelerationBase = 15.0f;
    /// <summary>
    /// AI adaptation writes here the same factor it applies to originTopSpeed_Base, e.g. 0.95 or
    /// 0.5.
    /// </summary>
    public float TopSpeedRatio = 1;         //0.5~1.0
    public float MaxAccelerationRatio = 1;

    // Steer Settings
    public float maxSteerAngle = 17;
    // Limit steer angle curve (x: current speed / top speed, y: max steer angle)
    public AnimationCurve torqueCurve;
    /// <summary>
    /// Sampled at currentSpeedABS / topSpeed to scale maxSteerAngle down with speed. Speed may
    /// reach 1.1 × topSpeed, so the curve is also read slightly past x = 1. torqueCurve, declared
    /// above, is sampled with the same kind of ratio to scale maxAcceleration.
    /// </summary>
    public AnimationCurve steerLimitCurve;

    // Brake Settings
    public float brakeAcceleration = -18;
    /// <summary>
    /// CalcNitroPercent divides by this value, originTopSpeed_ and driftNitroRatio together, so all
    /// three must be nonzero for drift to charge the gauge.
    /// </summary>
    public float driftAccelerationABS;
    /// <summary>
    /// Acceleration while drifting without braking. AI below 45 m/s gets 40% of it, and it drops to
    /// zero once speed falls under dynamicdriftMinSpeed, so a drift stops losing speed at that
    /// floor.
    /// </summary>
    public float driftAcceleration = -7;
    /// <summary>
    /// Used as a divisor in CalcNitroPercent, so raising it lowers the gauge gained per second of
    /// drift.
    /// </summary>
    public float driftNitroRatio = 1;           // 每单位时间漂移涨多少Nitro.
    public float driftNeedBrakeSpeed = 30;
    /// <summary>
    /// Threshold in km/h, set to 90 by Awake. Drift starts at driftMinSpeed + 10 (100). A player's
    /// drift ends below driftMinSpeed − 10 (80). It is also the lowest value dynamicdriftMinSpeed
    /// can take.
    /// </summary>
    public float driftMinSpeed = 35;
    /// <summary>
    /// km/h floor set by InitDrift, below which drift deceleration stops. Player example: drift
    /// starts at 35 m/s with range 10, so (35 − 10) × 3.6 = 90 km/h.
    /// </summary>
    public float dynamicdriftMinSpeed;
    /// <summary>
    /// Rate at which driftAngle eases back to zero while steering is released: at 0.02 s per step
    /// and 1.5, each step closes 3% of the gap.
    /// </summary>
    public float driftReturnRatio = 1.5f;
    /// <summary>
    /// m/s below the drift start speed where deceleration stops; AI use 40% of it. Awake sets 10.
    /// </summary>
    private float driftStartToMinRange;
    /// <summary>
    /// Derived from the car's rank letter by InitData. AI braking strength is AIGrade × 0.15, so
    /// rank S gives 0.6 and C gives 0.15.
    /// </summary>
    public int AIGrade;
    /// <summary>
    /// Snapshot of maxSteerAngle taken by InitData. AIUpdateNewNew restores maxSteerAngle from it
    /// each step, or triples it close to a node.
    /// </summary>
    public float MaxSteerAngleBase;             //基础转向角度

    //drift
    private bool BanNearestNodeSearch = false;
    private int startnodeindex;
    /// <summary>
    /// Yaw nudge rate used by Drift when the body angle passes ±15°; AI at drift-over nodes get
    /// double.
    /// </summary>
    private float drifthelpRatio = 0.08f;

    /// <summary>
    /// Travel heading, recomputed each step as carTransform.forward turned by this step's yaw.
    /// CalcCarAngle, the AI target angles and the collision velocity rebuilds are measured from it,
    /// while the visual body may point elsewhere during a drift.
    /// </summary>
    private Vector3 runningForward = Vector3.forward;
    private Transform carBodyTransform;
    private Transform carTransform;

    private Animation carAnimation;

    private Rigidbody carrig;

    /// <summary>
    /// Wheel radius taken from mesh bounds in Awake; the matching perimeter converts distance
    /// travelled into spin degrees in Update.
    /// </summary>
    private float wheelRadiusFront;
    private float wheelPerimeterFront;
    private float wheelRadiusBack;
    private float wheelPerimeterBack;

    /// <summary>
    /// Start creates engineSound for every car but the other three sources only for the player, so
    /// on AI they stay null and every use is null-checked.
    /// </summary>
    private AudioSource engineSound;
    private AudioSource skidSound;
    private AudioSource impactSound;
    private AudioSource jetSound;

    // Audio Clip
    public AudioClip engineClip;
    public AudioClip skidClip;
    public AudioClip impactClip;
    public AudioClip jetClip;

    /// <summary>
    /// Awake replaces these with the LensFlare components found under the body's brake-light
    /// children.
    /// </summary>
    public LensFlare brakeLightL;
    public LensFlare brakeLightR;

    // Material
    public Material warningLightsMaterial;

    // Light
    public Light frontLightL;
    public Light frontLightR;
    public bool frontLightOn = false;
    public bool nightLightOn = false;

    // Other gameObject
    public Transform wheelFL;
    public Transform wheelFR;
    public Transform wheelRL;
    public Transform wheelRR;
    /// <summary>
    /// Optional steering pivots. When both exist, Update yaws them; otherwise it writes the steer
    /// yaw into the front wheel transforms themselves.
    /// </summary>
    public Transform wheelFLAxis;
    public Transform wheelFRAxis;

    /// <summary>
    /// Awake sizes these by child count but fills only the first two slots, so each dirt group
    /// needs at least two children.
    /// </summary>
    private Transform[] PlayerDirtParent;
    private Transform[] AIDirtParent;

    /// <summary>
    /// AI blob shadow root. LateUpdate moves it to the ground hit, while the player uses the
    /// projector under shadowProjectorParent instead.
    /// </summary>
    private Transform ShadowPlaneParent;
    private GameObject ShadowPlane;
    private GameObject ShadowProjector;

    private float CarWidth;

    /// <summary>
    /// Metres covered in the current drift, shown on the player's HUD. DriftInt holds its
    /// whole-metre value, which SetState reports to the Drift mission when the drift ends.
    /// </summary>
    private float OneTimeDriftDis;
    private int DriftInt = 0;

    /// <summary>
    /// Collected in Awake with inactive children included, so renderers created later, such as by
    /// EffectItemGenerate, are not switched by ShowAllMeshes or HideAllMeshes.
    /// </summary>
    private MeshRenderer[] ShowedMeshs;
    // Particle
    public ParticleSystem[] DirtsEffect;

    // Game Related

    [System.NonSerialized]
    public CarState state = CarState.Empty;

    /// <summary>
    /// Signed yaw in degrees from runningForward to the visual body, refreshed each physics step by
    /// CalcCarAngle.
    /// </summary>
    [HideInInspector]
    public float carAngle = 0;

    /// <summary>
    /// Switches input source, audio creation, effects, node tracking, drift entry rules and most
    /// mission reporting.
    /// </summary>
    public bool isAICar = false;

    // Suspension
    public XWheelSuspension suspensionFL;
    /// <summary>
    /// CheckException treats the car as airborne only when all four of these report no ground
    /// contact.
    /// </summary>
    public XWheelSuspension suspensionFR;
    public XWheelSuspension suspensionRL;
    public XWheelSuspension suspensionRR;
    /// <summary>
    /// Cached by GetBodyWheelYDis on first call.
    /// </summary>
    private float BodyWheelYDis;

    /// <summary>
    /// FixedUpdate reads pathNodes[currentTargetIndex] without a null check, so this must be
    /// assigned before physics starts.
    /// </summary>
    public XRoadSystem roadSystem;

    public XCarController carDemo;

    public FollowLight projectorFollowLight;

    // Input
    public XAIInput inputSteer;
    /// <summary>
    /// In button mode steerValue = right − left, each side clamped, and these two are read without
    /// null checks in the drift-hold logic.
    /// </summary>
    public XInput inputSteerL;
    public XInput inputSteerR;
    /// <summary>
    /// Read only when autoGas is false, as a 0–1 throttle multiplier.
    /// </summary>
    public XInput inputGas;
    /// <summary>
    /// For AI this doubles as the brake signal: the AI routines write its pressed flag and
    /// UpdateControlValues reads it back.
    /// </summary>
    public XInput inputBrakeL;
    public XInput inputBrakeR;

    // GUI
    public UILabel textSpeed;
    public UILabel textCurrentRound;
    public UILabel textCurrentRank;
    public UILabel textTotalTimeMinute;
    public UILabel textTotalTimeSecond;
    /// <summary>
    /// NitroPressed and StartNitroAccel require its fill above 0.1. NitroPressed dereferences it
    /// without a check, so any car that calls NitroPressed needs it assigned.
    /// </summary>
    public UISprite nitroPercent;

    /// <summary>
    /// Cleared for 0.2 s after a side scrape. While false, AIUpdateNewNew sends zero steering.
    /// </summary>
    private bool CanRotate = true;
    /// <summary>
    /// Cached visibility so that ShowCar only walks the children when the value changes.
    /// </summary>
    private bool bodyVisible = true;

    /// <summary>
    /// Awake and the reset paths keep its layer equal to the car's own layer.
    /// </summary>
    public GameObject colliderObject;
    private Vector3 steerRotCenter;
    private Material CarMaterial;

    /// <summary>
    /// Indices into hitGround for the road and terrain hits chosen in LateUpdate; −1 means no such
    /// hit.
    /// </summary>
    private int roadHitIndex = -1;
    private int terrainHitIndex = -1;

    public Vector3 RunningForward { get { return runningForward; } }

    /// <summary>
    /// Effective top speed in m/s. Example: with SetTopSpeed(300), base 83.33 and both bonuses
    /// 6.67, this gives 83.33 for None, 90.0 for Step1 and 96.67 for Step2. Start sets only the
    /// base, so bonuses stay 0 until SetTopSpeed runs.
    /// </summary>
    private float topSpeed
    {
        get
        {
            if (nitroState == NosState.None)
            {
                return originTopSpeed_;
            }
            if (nitroState == NosState.Step1)
            {
                return originTopSpeed_ + nitroTopSpeed;
            }
            return originTopSpeed_ + nitroTopSpeed + supernitroTopSpeed;
        }
    }
    /// <summary>
    /// Front-to-back distance between the rotate centres, divided by 1.3; SteeringNewNew uses it as
    /// the wheelbase in its turning-radius formula.
    /// </summary>
    public float wheelBase;
    public float SteerValue { get { return steerValue; } }
    /// <summary>
    /// Steering input from −1 (left) to 1 (right), set each frame by UpdateControlValues and
    /// rewritten by the AI and drift code.
    /// </summary>
    private float steerValue = 0;
    /// <summary>
    /// Front steer angle in degrees for this step; Update multiplies it by 10 to draw the wheels.
    /// </summary>
    private float steerAngle = 0;
    private float steerAngleSpeed = 0;

    /// <summary>
    /// Brake strength: button input, the larger of both brake buttons, or AIGrade × 0.15 for AI.
    /// </summary>
    private float brakeValue = 0;
    private float nosValue = 0.0f;
    /// <summary>
    /// While true, FixedUpdate refuses one-step speed losses above 20 m/s. Wall hits clear it for
    /// 10 s, crashes for 5 s, and it stays off while airborne.
    /// </summary>
    private bool CanMaintainSpeed = true;
    private bool CanDrift = true;
    /// <summary>
    /// Right or Left from the sign of steerValue, None when idle or airborne; Drift compares it
    /// with driftDirection to detect countersteer.
    /// </summary>
    public SteerDirection steerDirection = SteerDirection.None;
    public float currentSpeedKPH = 0;
    /// <summary>
    /// Signed speed in m/s: velocity magnitude, negated in Reverse. currentSpeedKPH is 3.6 times
    /// this.
    /// </summary>
    public float currentSpeed = 0;
    /// <summary>
    /// Unsigned speed in m/s for the same step.
    /// </summary>
    private float currentSpeedABS = 0;
    /// <summary>
    /// m/s² chosen by Driving this step, including nitro.
    /// </summary>
    private float acceleration = 0;
    /// <summary>
    /// Extra acceleration added by Driving; FixedUpdate and SteeringNewNew reset it to 0 each step.
    /// </summary>
    private float accExtend = 0;
    /// <summary>
    /// Absolute carAngle; it drives the skid volume.
    /// </summary>
    private float carAngleABS = 0;

    /// <summary>
    /// While true, Driving returns immediately; ResetInput sets it false.
    /// </summary>
    private bool gearing = false;
    /// <summary>
    /// True when steer input or drift angle is active and the car is on the ground. Drift entry
    /// through brakes or FingerSwipeDrift requires it.
    /// </summary>
    private bool steering = false;
    /// <summary>
    /// Set each frame from the brake inputs. It also suppresses the stuck-car reset.
    /// </summary>
    public bool braking = false;
    /// <summary>
    /// Boost running flag. Driving drains nitroTime while it is set and clears it when the gauge
    /// empties.
    /// </summary>
    public bool nitroing = false;
    /// <summary>
    /// Player camera. Driving moves its distanceIdeal out with boost or throttle and in when
    /// slowing.
    /// </summary>
    public XCarCamera carCamera;
    /// <summary>
    /// Visual yaw of the body relative to the root, in degrees. FixedUpdate slerps the body toward
    /// it, Update uses it for front wheels during drift, and LateUpdate shifts centerRotateCenter
    /// sideways by it.
    /// </summary>
    public float driftCarAngleBody = 0;

    public SteerDirection driftDirection = SteerDirection.None;

    /// <summary>
    /// Seconds of invincibility remaining; IsInvincible reports whether it is above 0.0001.
    /// </summary>
    private float invincibleTime = 0;

    /// <summary>
    /// Race clock in seconds, counted in Update while autoGas is on and shown by UpdateTimeLabel.
    /// </summary>
    public float timeTotal = 0;

    /// <summary>
    /// Lowest signed speed in Reverse, in m/s; Awake sets −15 (54 km/h backward).
    /// </summary>
    public float reverseTopSpeed = -15;

    /// <summary>
    /// Seconds of boost left; the gauge fraction is nitroTime / nitroMaxTime, so 3.3 of 6.6 is half
    /// full.
    /// </summary>
    private float nitroTime = 0;
    public float nitroMaxTime = 6.6f;
    /// <summary>
    /// Seconds spent in the current drift, with the AI adjustments applied; CalcNitroPercent turns
    /// it into gauge gain.
    /// </summary>
    private float nitroShiftTime = 0;
    /// <summary>
    /// Gauge fraction at the start of a drift or after a change. The drift gain in nitroPercentTemp
    /// is added on top of it.
    /// </summary>
    private float nitroPercentX = 0.0f;
    /// <summary>
    /// Gauge gained in the current drift or air time. SetState folds it into nitroPercentX when
    /// entering Empty, Reverse or GameOver.
    /// </summary>
    private float nitroPercentTemp = 0.0f;
    /// <summary>
    /// Fraction written to the HUD fill each step; GetNitro and drift charging change it.
    /// </summary>
    public float nitroPercentShow = 0.0f;
    /// <summary>
    /// Extra top speed in m/s for boost stages, set to 8% of the base by SetTopSpeed.
    /// </summary>
    public float nitroTopSpeed = 0;
    public float supernitroTopSpeed = 0;

    private NosState nitroState = NosState.None;

    private float lastFloatingEulerX = 0;

    /// <summary>
    /// Source of the car rank letter (AIGrade), the table index for shadow sizes and the name sent
    /// with results.
    /// </summary>
    public UserCarData carData;

    public float offsetY = 0;

    /// <summary>
    /// Optional rank billboard under the root; its material receives the rank texture.
    /// </summary>
    private GameObject carRank;
    private GameObject shadowProjectorParent;
    private GameObject nitroParticleL;
    private GameObject nitroParticleR;
    private GameObject supernitroParticleL;
    private GameObject supernitroParticleR;
    private TrailRenderer trailRendererL;
    private TrailRenderer trailRendererR;
    private TrailRenderer supertrailRendererL;
    private TrailRenderer supertrailRendererR;
    /// <summary>
    /// Created by EffectItemGenerate only for the player and only when brake-light children exist;
    /// ShowTailLight does nothing while these are null.
    /// </summary>
    private TrailRenderer TailLightL;
    private TrailRenderer TailLightR;
    /// <summary>
    /// True while a crash scene plays. It skips steering, drift, driving, CheckException and roll
    /// correction until ResetInput or a reset clears it.
    /// </summary>
    public bool showingDestoryEffect = false;

    public CarScoreRecord CarScore;

    /// <summary>
    /// Taken in Awake from the GameScene component on the UIStateManager singleton; used for
    /// wrong-way, drift and finish UI.
    /// </summary>
    private GameScene gamescene = null;

    /// <summary>
    /// Shared scratch values. Many methods here overwrite them, so a value stored in one cannot be
    /// relied on after calling another method of this class.
    /// </summary>
    private Quaternion tempQuaternion;
    private float tempAngle;
    private float tempFloat;
    private Vector3 tempVector3;
    private float steerDeltaAngular;
    /// <summary>
    /// Count of the player's crash scenes; InitData resets it.
    /// </summary>
    public int crushtime;
    private Projector shadowProjectorComponent;

    /// <summary>
    /// Seconds airborne before CheckException resets the car; Awake sets 5.
    /// </summary>
    public float maxFloatTime = 5f;
    public float maxUpAngle = 50f;
    public bool MeshShowFlag = true;
    /// <summary>
    /// Cleared for AI when tilted past 45°; LateUpdate then keeps the shadow plane hidden.
    /// </summary>
    private bool AICanShowShadow = true;

    private static Dictionary<string, int> dd;

    /// <summary>
    /// Child paths under the "car" body. Awake dereferences the lookups for the shadow projector,
    /// brake lights, nitro particles, body and collider without checks, so those children must
    /// exist.
    /// </summary>
    private static string nameShadowProjector = "Shadow projector";
    private static string nameBrakeLightL = "lights/lightRL";
    private static string nameBrakeLightR = "lights/lightRR";
    private static string nameNitroParticleL = "FX_NOS1";
    private static string nameNitroParticleR = "FX_NOS2";
    private static string nameSuperNitroParticleL = "FX_SPNOS1";
    private static string nameSuperNitroParticleR = "FX_SPNOS2";
    private static string nameCarBody = "body";
    private static string nameCarCollider = "ColliderBody";
    private static string nameWarningLights = "warninglights";
    private static string nameTrailRendererL = "trailRenderL";
    private static string nameTrailRendererR = "trailRenderR";
    private static string nameSPTrailRendererL = "supertrailRenderL";
    private static string nameSPTrailRendererR = "supertrailRenderR";
    private static string nameTailLightRendererL = "tailLightL";
    private static string nameTailLightRendererR = "tailLightR";

    /// <summary>
    /// ShowCar keeps body children whose names exactly match one of these; all other direct
    /// children of the body are toggled.
    /// </summary>
    private static string[] bodyNotHide = new string[]{ "engineSound", "skidSound", "impactSound", "jetSound", "rank", "AI Inputs", nameCarCollider,
                                                        nameNitroParticleL, nameNitroParticleR, nameSuperNitroParticleL, nameSuperNitroParticleR,
                                                        "FX_Speedline", nameTrailRendererL, nameTrailRendererR, "WheelSuspensions"};

    /// <summary>
    /// Changing to the current stage returns early, so sounds and effects do not restart. Entering
    /// None turns off particles, trails and speed lines, reports total boost time, and recomputes
    /// the gauge from nitroTime; it leaves nitroing alone, so Driving and ResetInput clear that
    /// themselves.
    /// </summary>
    private void SetNitroState(NosState state)
    {
        if (state == nitroState)
        {
            return;
        }
        nitroState = state;
        if (nitroState == NosState.None)
        {
            GameHelper.SetActive(nitroParticleL, false);
            GameHelper.SetActive(nitroParticleR, false);
            GameHelper.SetActive(supernitroParticleL, false);
            GameHelper.SetActive(supernitroParticleR, false);
            ShowTailLight(false);
            if (!isAICar)
            {
                Singleton<FXManager>.Instance.ShowSpeedLine(false);
                // Cumulative boost seconds for the race, truncated to whole seconds for the
                // mission.
                ItemManager.Instance.UpdateMissionStatus(MissionType.NitroTime, (int)totalnitrotime);
            }
            // Clearing the drift buffers here stops an unfinished drift gain from being added
            // later on top of the recomputed gauge.
            nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
            nitroShiftTime = 0;
            nitroPercentTemp = 0;
            if (jetSound != null)
            {
                jetSound.Stop();
            }
        }
        else
        {
            ShowTailLight(true);
            // Setting the flag here makes Driving start draining nitroTime on the next physics
            // step.
            nitroing = true;
            if (jetSound != null)
            {
                jetSound.Play();
            }
            if (!isAICar)
            {
                Singleton<FXManager>.Instance.ShowSpeedLine(true);
            }
            // Both particle pairs are written in each branch, so only the pair for the current
            // stage is ever shown.
            if (nitroState == NosState.Step1)
            {
                if (!isAICar)
                {
                    AudioController.instance.play(AudioType.NosN);
                }
                GameHelper.SetActive(nitroParticleL, true);
                GameHelper.SetActive(nitroParticleR, true);
                GameHelper.SetActive(supernitroParticleL, false);
                GameHelper.SetActive(supernitroParticleR, false);
            }
            else
            {
                if (!isAICar)
                {
                    AudioController.instance.play(AudioType.NosS);
                }
                GameHelper.SetActive(nitroParticleL, false);
                GameHelper.SetActive(nitroParticleR, false);
                GameHelper.SetActive(supernitroParticleL, true);
                GameHelper.SetActive(supernitroParticleR, true);
            }
        }
    }

    /// <summary>
    /// Starts a boost without changing nitroState. Driving treats every stage other than Step1 with
    /// its stronger branch, so a boost started here while nitroState is None drains twice as fast
    /// and adds 1.5× nitroAcceleration.
    /// </summary>
    public void StartNitroAccel()
    {
        if (nitroing || nitroTime <= 0)
        {
            return;
        }
        // With no HUD fill assigned only nitroTime is checked; with one, the displayed fill must
        // also be above 0.1.
        if (nitroPercent != null && nitroPercent.fillAmount <= 0.1f)
        {
            return;
        }
        nitroing = true;
    }

    /// <summary>
    /// The first press enters Step1 and the next press Step2, each needing fill above 0.1 and each
    /// reported as a mission event; further presses in Step2 do nothing.
    /// </summary>
    public void NitroPressed()
    {
        if (nitroState == NosState.None && nitroPercent.fillAmount > 0.1f)
        {
            ItemManager.Instance.UpdateMissionStatus(MissionType.NitroUse, 1);
            SetNitroState(NosState.Step1);
        }
        else if (nitroState == NosState.Step1 && nitroPercent.fillAmount > 0.1f)
        {
            ItemManager.Instance.UpdateMissionStatus(MissionType.SuperNitroUse, 1);
            SetNitroState(NosState.Step2);
        }
    }

    /// <summary>
    /// Finds the shortest rotation from runningForward to the body's forward and signs its angle by
    /// the axis: +20 when the body is yawed 20° right of the heading, −20 when yawed left.
    /// </summary>
    private float CalcCarAngle()
    {
        tempQuaternion = Quaternion.FromToRotation(runningForward, carBodyTransform.forward);
        tempQuaternion.ToAngleAxis(out tempAngle, out tempVector3);
        return (tempVector3.y > 0) ? tempAngle : -tempAngle;
    }

    /// <summary>
    /// Example: 250 km/h gives 69.44 m/s for both the working and base speeds, and 5.56 m/s for
    /// each nitro bonus, so the boost stages reach 75.0 and 80.56 m/s.
    /// </summary>
    public void SetTopSpeed(float topSpeedX)
    {
        topSpeedKPH = topSpeedX;
        originTopSpeed_ = topSpeedKPH * Kph2Mps;
        originTopSpeed_Base = originTopSpeed_;
        nitroTopSpeed = originTopSpeed_ * 0.08f;
        supernitroTopSpeed = originTopSpeed_ * 0.08f;
    }

    /// <summary>
    /// Filled by CircleNumberCheck with checkpoint positions, de-duplicated by exact position.
    /// </summary>
    List<Vector3> CheckPoints = new List<Vector3>();

    /// <summary>
    /// Checkpoint node indices visited this lap, de-duplicated. OnTriggerEnter needs enough of them
    /// at the finish and clears the list each lap.
    /// </summary>
    List<int> CheckPointIndexs = new List<int>();

    /// <summary>
    /// OnTriggerEnter compares these names exactly with the trigger object's name; the finish line
    /// is matched by tag instead.
    /// </summary>
    private string FinishTriggerName = "FinishLineTrigger";

    private string CrossOriTriggerName = "OriginTrigger";

    private string FinishTriggerTag = "Finish";

    private string Tutorial_SelectControl = "ControlSelectHint";
    private string Tutorial_Turn1 = "Turn1Hint";
    private string Tutorial_Turn2 = "Turn2Hint";
    private string Tutorial_Nitro = "NitroHint";
    private string Tutorial_Drift = "DriftHint";

    //Init
    public void InitData()
    {
        // Per-race reset; it needs carrig and the child objects from Awake. FreezeAll is cancelled
        // and constraints cleared so that a freeze scheduled at the previous race's end cannot
        // lock the car in this one.
        CancelInvoke("FreezeAll");

        // For the first 10 seconds, FixedUpdate's stuck-car check (under 5 m/s for one second)
        // cannot reset the car.
        CancelInvoke("ResetCanSlowResetCar");
        canslowresetcar = false;
        Invoke("ResetCanSlowResetCar", 10f);

        carrig.constraints = RigidbodyConstraints.None;

        // ControlType 1 is tilt steering, as in UpdateControlValues; every other value counts as
        // buttons. Drift uses this flag to pick its thresholds.
        if (GamePreferences.Instance.ControlType == 1)
        {
            isButtonControl = false;
        }
        else
        {
            isButtonControl = true;
        }

        ChangeSensitive(GamePreferences.Instance.Sensitivity);
        // k and b define the tilt line from (0.15, 0.3) to (steermaxacc, 1). For steermaxacc 0.30,
        // k ≈ 4.667 and b = −0.4, so 0.15 maps to 0.3 and 0.30 to 1.0.
        k = 0.7f / (steermaxacc - 0.15f);
        b = 1 - 0.7f / (steermaxacc - 0.15f) * steermaxacc;
        // 8% of the track length. On a 5000 m track this is 400 m per rank place, used in the AI
        // slow-down rule.
        PerRankMaxDistance = roadSystem.TotalDistance * 0.4f * 0.2f;
        // Replaces the field's default of 150. It limits driftAngle and driftCarAngleBody and
        // scales skid volume.
        MAX_DRIFT_BODY_ANGLE = 90;
        totalnitrotime = 0;

        CanMaintainSpeed = true;

        // Unknown rank letters fall back to grade 1.
        switch (carData.GetCarData().carRank)
        {
            case "S":
                AIGrade = 4;
                break;
            case "A":
                AIGrade = 3;
                break;
            case "B":
                AIGrade = 2;
                break;
            case "C":
                AIGrade = 1;
                break;
            default:
                AIGrade = 1;
                break;
        }
        // These snapshots are the 100% references for AI adaptation, so originTopSpeed_ and
        // maxAcceleration must already hold the car's values (from Start or SetTopSpeed).
        originTopSpeed_Base = originTopSpeed_;
        maxAccelerationBase = maxAcceleration;
        MaxSteerAngleBase = maxSteerAngle;

        BanNearestNodeSearch = false;
        showingDestoryEffect = false;
        currentRoundNumber = 0;
        crossori = false;
        eliminated = false;
        finished = false;
        currentTargetIndex = 0;
        timeTotal = 0;
        driftCarAngleBody = 0;
        nitroShiftTime = 0;
        nitroTime = 0;
        nitroPercentTemp = 0;
        nitroPercentShow = 0;
        if (nitroPercent != null) { nitroPercent.fillAmount = nitroPercentShow; }
        // For about 0.2 s the coroutine forces the shown gauge and drift accumulators back to zero
        // every frame, overriding anything else written in that window.
        StartCoroutine("InitNitroPercent");
        // Ends any boost and holds the body at zero velocity for 0.1 s.
        RestartCarReset();
        gameOver = false;
        UpdateRoundNumber();
        UpdateTimeLabel();
        ResetInput();
        // The race begins aiming at the first node after the road system's start node.
        InitTargetNode();
        CheckPoints.Clear();
        CheckPointIndexs.Clear();

        GameHelper.SetActive(nitroParticleL, false);
        GameHelper.SetActive(nitroParticleR, false);
        GameHelper.SetActive(supernitroParticleL, false);
        GameHelper.SetActive(supernitroParticleR, false);

        GameHelper.SetActive(carRank, false);

        // The Rigidbody pose is synced to the transform so that the next physics step starts from
        // the placed spawn rather than the old physics pose.
        carrig.velocity = Vector3.zero;
        carrig.angularVelocity = Vector3.zero;
        carrig.drag = 0;
        carrig.angularDrag = 0;
        carrig.position = carTransform.position;
        carrig.rotation = carTransform.rotation;

        // The heading starts along the spawn direction so that the first steering and collision
        // maths use it.
        runningForward = carTransform.forward;
        carBodyTransform.localEulerAngles = Vector3.zero;

        ShowTailLight(false);
        if (isAICar)
        {
            PSStop();
            HideDust();
        }
        crushtime = 0;
    }

    /// <summary>
    /// yield return 0 waits one frame, and the timer then drops by that frame's delta, so the loop
    /// runs until about 0.2 s of game time has passed.
    /// </summary>
    private IEnumerator InitNitroPercent()
    {
        float timer = 0.2f;
        while (timer > 0)
        {
            nitroPercentShow = 0;
            nitroingtime = 0;
            nitroPercentTemp = 0;
            nitroShiftTime = 0;
            yield return 0;
            timer -= Time.deltaTime;
        }
    }

    // Update
    private void UpdateRoundNumber()
    {
        // Skipped for cars without a lap label, which includes AI.
        if (textCurrentRound == null)
        {
            return;
        }
        textCurrentRound.text = currentRoundNumber.ToString();
    }

    /// <summary>
    /// Example: 83.4567 s gives the Utils minute text plus "." and then (int)(83456.7 % 1000) = 456
    /// padded to three digits; 7 ms shows as "007". The seconds label is assumed present whenever
    /// the minute label is.
    /// </summary>
    private void UpdateTimeLabel()
    {
        if (textTotalTimeMinute == null) { return; }
        textTotalTimeMinute.text = Utils.FormatTimeWithMinute((int)timeTotal) + ".";
        textTotalTimeSecond.text = string.Format("{0:d3}", (int)(timeTotal * 1000 % 1000));
    }

    private void ResetNitroSprite()
    {

    }

    /// <summary>
    /// Only direct children of the body are considered; names listed in bodyNotHide stay active,
    /// and every other child follows visible.
    /// </summary>
    private void ShowCar(bool visible)
    {
        if (bodyVisible == visible) { return; }
        bodyVisible = visible;
        for (int i = 0; i < carBodyTransform.childCount; i++)
        {
            Transform childTransform = carBodyTransform.GetChild(i);
            bool ifhide = true;
            for (int j = 0; j < bodyNotHide.Length; j++)
            {
                if (childTransform.name.Equals(bodyNotHide[j]))
                {
                    ifhide = false;
                    break;
                }
            }
            if (ifhide)
            {
                GameHelper.SetActive(childTransform.gameObject, visible);
            }
        }
    }

    /// <summary>
    /// Must run after Awake, which finds the anchors used here. On small phones it leaves two null
    /// dirt slots and no shadow objects and returns before the nitro prefabs are created; PSPlay,
    /// PSStop and HideDust check slot 0 for null for this reason. Otherwise the player gets a
    /// projector shadow, dirt and tail trails, and AI get a blob shadow and dirt.
    /// </summary>
    public void EffectItemGenerate()
    {
        if (GlobalDefine.IsSmallPhone())
        {
            DirtsEffect = new ParticleSystem[2];
            DirtsEffect[0] = null;
            DirtsEffect[1] = null;
            ShadowPlane = null;
            ShadowProjector = null;
            return;
        }
        if (!isAICar)
        {
            ShadowProjector = GameHelper.CreateGameObject(XGameConfigs.instance.FX_ShadowProjector, shadowProjectorParent.transform, "ShadowProjector");
            shadowProjectorComponent = ShadowProjector.GetComponent<Projector>();
            shadowProjectorComponent.farClipPlane = 25.0f;
            // Aspect and orthographic size come from per-car table entries chosen by the car's
            // index, so the index must be within that table.
            shadowProjectorComponent.aspectRatio = Var.ShadowProjectorParameters[carData.GetCarData().index].x;
            shadowProjectorComponent.orthoGraphicSize = Var.ShadowProjectorParameters[carData.GetCarData().index].y;

            GameObject DirtEffect1 = GameHelper.CreateGameObject(XGameConfigs.instance.FX_PlayerDirt, PlayerDirtParent[0], "DirtEffect");
            GameObject DirtEffect2 = GameHelper.CreateGameObject(XGameConfigs.instance.FX_PlayerDirt, PlayerDirtParent[1], "DirtEffect");
            DirtsEffect = new ParticleSystem[2];
            DirtsEffect[0] = DirtEffect1.GetComponent<ParticleSystem>();
            DirtsEffect[1] = DirtEffect2.GetComponent<ParticleSystem>();

            // Tail-light trails are created only when the left brake-light child exists; the right
            // one is then assumed to exist too.
            if (carBodyTransform.FindChild(nameBrakeLightL))
            {
                GameObject lightL = GameHelper.CreateGameObject(XGameConfigs.instance.FX_tailLightPrefab, carBodyTransform.FindChild(nameBrakeLightL), nameTailLightRendererL);
                GameObject lightR = GameHelper.CreateGameObject(XGameConfigs.instance.FX_tailLightPrefab, carBodyTransform.FindChild(nameBrakeLightR), nameTailLightRendererR);
                lightL.transform.localPosition = Vector3.zero;
                lightR.transform.localPosition = Vector3.zero;
                lightL.transform.localEulerAngles = Vector3.zero;
                lightR.transform.localEulerAngles = Vector3.zero;
                TailLightL = lightL.GetComponent<TrailRenderer>();
                TailLightR = lightR.GetComponent<TrailRenderer>();
            }
        }
        else
        {
            ShadowPlane = GameHelper.CreateGameObject(XGameConfigs.instance.FX_ShadowPlane, ShadowPlaneParent.transform, "ShadowPlane");
            // AI shadow plane uses the car's table scale reduced to 80%.
            ShadowPlane.transform.localScale = Var.ShadowPlaneScales[carData.GetCarData().index] * 0.8f;

            GameObject DirtEffect1 = GameHelper.CreateGameObject(XGameConfigs.instance.FX_AIDirt, AIDirtParent[0], "DirtEffect");
            GameObject DirtEffect2 = GameHelper.CreateGameObject(XGameConfigs.instance.FX_AIDirt, AIDirtParent[1], "DirtEffect");
            DirtsEffect = new ParticleSystem[2];
            DirtsEffect[0] = DirtEffect1.GetComponent<ParticleSystem>();
            DirtsEffect[1] = DirtEffect2.GetComponent<ParticleSystem>();
        }
		// Each nitro anchor gets one particle prefab instance; SetNitroState then toggles the
		// anchors, not these children.
		GameHelper.CreateGameObject(XGameConfigs.instance.FX_NOS, nitroParticleL.transform, "p");
        GameHelper.CreateGameObject(XGameConfigs.instance.FX_NOS, nitroParticleR.transform, "p");
        GameHelper.CreateGameObject(XGameConfigs.instance.FX_SuperNOS, supernitroParticleL.transform, "sp");
        GameHelper.CreateGameObject(XGameConfigs.instance.FX_SuperNOS, supernitroParticleR.transform, "sp");
    }

    /// <summary>
    /// Computed once, then cached: the vertical offset from the front-left wheel to the root, plus
    /// a quarter of the wheel mesh height (extents.y is half the height). Example: 1.0 above the
    /// wheel with extents.y 0.35 gives 1.175.
    /// </summary>
    public float GetBodyWheelYDis()
    {
        if(!BodyWheelYDisCalculated)
        {
            BodyWheelYDisCalculated = true;
            BodyWheelYDis = (transform.position - wheelFL.position).y + wheelFL.GetComponent<MeshRenderer>().bounds.extents.y / 2;
        }

        return BodyWheelYDis;
    }

    private float wheelAngle = 0;
    private bool BodyWheelYDisCalculated = false;
    /// <summary>
    /// Resolves child objects and overrides several inspector values (reverse limit, float time,
    /// drift thresholds). The frame-rate setting applies to the whole application and is written
    /// again by every car.
    /// </summary>
    void Awake()
    {
        reverseTopSpeed = -15;

        gamescene = Singleton<UIStateManager>.Instance.GetComponent<GameScene>();
        driftNeedBrakeSpeed = 30;
		Application.targetFrameRate = 30;
        maxFloatTime = 5.0f;
        driftStartToMinRange = 10f;
        driftRatio = 2f;
        driftMinSpeed = 90;
        // Every body part, light, particle anchor and collider is looked up under this "car"
        // child.
        carBodyTransform = transform.FindChild("car");
        carTransform = transform;
        carrig = rigidbody;

        ShowedMeshs = carTransform.GetComponentsInChildren<MeshRenderer>(true);
        shadowProjectorParent = carBodyTransform.FindChild(nameShadowProjector).gameObject;
        brakeLightL = carBodyTransform.FindChild(nameBrakeLightL).GetComponent<LensFlare>();
        brakeLightR = carBodyTransform.FindChild(nameBrakeLightR).GetComponent<LensFlare>();
        // Particle
        nitroParticleL = carBodyTransform.FindChild(nameNitroParticleL).gameObject;
        nitroParticleR = carBodyTransform.FindChild(nameNitroParticleR).gameObject;
        supernitroParticleL = carBodyTransform.FindChild(nameSuperNitroParticleL).gameObject;
        supernitroParticleR = carBodyTransform.FindChild(nameSuperNitroParticleR).gameObject;

        carBodyMesh = carBodyTransform.FindChild(nameCarBody);
        CarMaterial = carBodyMesh.GetComponent<Renderer>().material;
        colliderObject = carBodyTransform.FindChild(nameCarCollider).gameObject;

        Transform warningLightsParent = carBodyTransform.FindChild(nameWarningLights);

        ShadowPlaneParent = carBodyTransform.FindChild("ShadowPlane");

        // Both brake flares use the shared scene flare and its brightness from the game configs.
        brakeLightL.flare = XGameConfigs.instance.flareSceneRear;
        brakeLightR.flare = XGameConfigs.instance.flareSceneRear;
        LensFlareSensor brakeLightLSensor = brakeLightL.GetComponent<LensFlareSensor>();
        LensFlareSensor brakeLightRSensor = brakeLightR.GetComponent<LensFlareSensor>();
        brakeLightLSensor.maxBrightness = XGameConfigs.instance.flareSceneRearBrightness;
        brakeLightRSensor.maxBrightness = XGameConfigs.instance.flareSceneRearBrightness;

        // The 0.5 vertical offset on _Illum is the value ShowBrakeLight uses for lights off, and
        // 0.0 the value for on.
        if (warningLightsParent != null)
        {
            warningLightsMaterial = warningLightsParent.GetComponent<MeshRenderer>().material;
            if (warningLightsMaterial != null)
            {
                warningLightsMaterial.SetTextureOffset("_Illum", new Vector2(0.0f, 0.5f));
            }
        }

        // Arrays are sized by child count, but only indices 0 and 1 are filled, and later code
        // uses only those two.
        AIDirtParent = new Transform[carBodyTransform.FindChild("AIDirt").childCount];
        PlayerDirtParent = new Transform[carBodyTransform.FindChild("PlayerDirt").childCount];
        AIDirtParent[0] = carBodyTransform.FindChild("AIDirt").GetChild(0);
        AIDirtParent[1] = carBodyTransform.FindChild("AIDirt").GetChild(1);

        PlayerDirtParent[0] = carBodyTransform.FindChild("PlayerDirt").GetChild(0);
        PlayerDirtParent[1] = carBodyTransform.FindChild("PlayerDirt").GetChild(1);

        // AI Input
        inputSteer = carTransform.FindChild("AI Inputs/Steer").GetComponent<XAIInput>();

        // Particle
        GameHelper.SetActive(nitroParticleL, false);
        GameHelper.SetActive(nitroParticleR, false);
        GameHelper.SetActive(supernitroParticleL, false);
        GameHelper.SetActive(supernitroParticleR, false);

        // Model Parameters
        if (wheelFL.childCount == 0)
        {
            // Radius is the world half-height of the wheel mesh bounds, or of its first child's
            // mesh when the wheel has children. With a 0.35 radius the perimeter is 2π × 0.35 ≈
            // 2.20 m.
            wheelRadiusFront = wheelFL.GetComponent<MeshRenderer>().bounds.extents.y;
        }
        else
        {
            wheelRadiusFront = wheelFL.GetChild(0).GetComponent<MeshRenderer>().bounds.extents.y;
        }
        wheelPerimeterFront = wheelRadiusFront * 2 * Mathf.PI;
        if (wheelRL.childCount == 0)
        {
            wheelRadiusBack = wheelRL.GetComponent<MeshRenderer>().bounds.extents.y;
        }
        else
        {
            wheelRadiusBack = wheelRL.GetChild(0).GetComponent<MeshRenderer>().bounds.extents.y;
        }
        wheelPerimeterBack = wheelRadiusBack * 2 * Mathf.PI;

        // The rank billboard is optional; without it rankMaterial stays null.
        Transform carRankParent = carTransform.FindChild("rank");
        if (carRankParent)
        {
            carRank = carRankParent.gameObject;
            rankMaterial = carRankParent.renderer.material;
        }

        carAnimation = GetComponent<Animation>();

        // Marks which suspensions belong to the rear axle.
        suspensionFL.isRearWheel = false;
        suspensionFR.isRearWheel = false;
        suspensionRL.isRearWheel = true;
        suspensionRR.isRearWheel = true;

        // Keeps the collider child on the same layer as the car, as the invincibility code
        // expects.
        colliderObject.layer = gameObject.layer;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after every Awake, so COM and the rotate centres can be read here.
        tempPlane = new Plane();
        // COM's localPosition is used as a Rigidbody-local point, which matches only when COM's
        // parent is the car root.
        carrig.centerOfMass = COM.localPosition;
        // Example: rotate centres 2.6 m apart give a wheelBase of 2.0.
        wheelBase = Vector3.Distance(frontRotateCenter.position, backRotateCenter.position) / 1.3f;
        originTopSpeed_ = topSpeedKPH * Kph2Mps;
        runningForward = carTransform.forward;

        // Audio
        engineSound = GameHelper.CreateAudioSource(carTransform, "engineSound", 5.0f, 0.0f, engineClip, true, true, false);
        // Only the player gets skid, impact and jet sources; PlaySound and SetNitroState check
        // them for null.
        if (!isAICar)
        {
            skidSound = GameHelper.CreateAudioSource(carTransform, "skidSound", 5.0f, 0.0f, skidClip, true, true, false);
            impactSound = GameHelper.CreateAudioSource(carTransform, "impactSound", 5.0f, 1.0f, impactClip, false, false, false);
            jetSound = GameHelper.CreateAudioSource(carTransform, "jetSound", 5.0f, 1.0f, jetClip, false, false, false);
        }
        // Wheel spacing is measured between the steering pivots when both exist, otherwise between
        // the front wheels.
        if (wheelFLAxis != null && wheelFRAxis != null)
        {
            CarWidth = Vector3.Distance(wheelFLAxis.position, wheelFRAxis.position);
        }
        else
        {
            CarWidth = Vector3.Distance(wheelFL.position, wheelFR.position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Time
        if (autoGas)
        {
            // Update reads input and drives visuals every frame, and FixedUpdate consumes the
            // latest steer and brake values. The clock counts only while autoGas is on, so it
            // stops for an eliminated car.
            timeTotal += Time.deltaTime;
        }

        UpdateControlValues();

        UpdateTimeLabel();

        // Wheel
        wheelAngle = 360 * (currentSpeed * Time.deltaTime / wheelPerimeterFront);
        wheelFL.Rotate(wheelAngle, 0, 0, Space.Self);
        wheelFR.Rotate(wheelAngle, 0, 0, Space.Self);

        wheelAngle = 360 * (currentSpeed * Time.deltaTime / wheelPerimeterBack);
        wheelRL.Rotate(wheelAngle, 0, 0, Space.Self);
        wheelRR.Rotate(wheelAngle, 0, 0, Space.Self);

        // Front wheels show ten times the steer angle, stay straight on AI, follow the body yaw
        // while drifting, and are clamped to ±60°. Example: a 4° steer angle is drawn as 40°.
        tempAngle = steerAngle * 10;
        if (isAICar)
        {
            tempAngle = 0;
        }
        if (state == CarState.Drift)
        {
            tempAngle = driftCarAngleBody;
        }
        tempAngle = Mathf.Clamp(tempAngle, -60, 60);

        if (wheelFLAxis != null && wheelFRAxis != null)
        {
            // The normalized up vector times tempAngle is just (0, tempAngle, 0), a pure yaw for
            // both pivots.
            Vector3 tempEul;
            tempEul.x = 0;
            tempEul.y = 1;
            tempEul.z = 0;
            tempEul = tempEul.normalized * tempAngle;
            wheelFRAxis.localEulerAngles = tempEul;
            wheelFLAxis.localEulerAngles = tempEul;

        }
        else
        {
            // Without pivots the yaw is written into the spinning wheels' own Euler angles,
            // keeping their x spin and z values.
            Vector3 eulerFL = wheelFL.localEulerAngles;
            Vector3 eulerFR = wheelFR.localEulerAngles;
            wheelFL.localEulerAngles = new Vector3(eulerFL.x, tempAngle - eulerFL.z, eulerFL.z);
            wheelFR.localEulerAngles = new Vector3(eulerFR.x, tempAngle - eulerFR.z, eulerFR.z);
        }
        if (textSpeed != null)
        {
            textSpeed.text = ((int)currentSpeedKPH).ToString();
        }

        if (textCurrentRound != null)
        {
            textCurrentRound.text = string.Empty + currentRoundNumber;
        }

        // ShowBrakeLight returns early when the lights already match, so calling it every frame
        // costs one check.
        ShowBrakeLight(false);
        // Skipped during a crash scene, when the car is parented to the animation rig.
        if (!showingDestoryEffect)
        {
            CheckException();
        }
    }

    private int lateupdatecount = 0;
    bool RoadFound;
    private GameObject hitObject;

    /// <summary>
    /// The rotate centre slides sideways by driftCarAngleBody / 90 × 4, so a 45° drift shifts it 2
    /// units. The ground probe that follows runs only every tenth frame: a ray from 2 above along
    /// the car's up, 8 long.
    /// </summary>
    public void LateUpdate()
    {
        centerRotateCenter.localPosition = new Vector3(driftCarAngleBody / 90 * 4, centerRotateCenter.localPosition.y, centerRotateCenter.localPosition.z);
        lateupdatecount++;
        if (lateupdatecount < 10)
        {
            return;
        }
        lateupdatecount = 0;
        RoadFound = false;
        roadHitIndex = -1;
        terrainHitIndex = -1;
        hitGround = Physics.RaycastAll(carTransform.position + carTransform.up * 2, -carTransform.up, 8);
        if (hitGround.Length != 0)
        {
            // The first road hit wins and stops the loop. A terrain hit is kept only while no road
            // has been found, and among several terrain hits the last one in the array is used.
            for (int i = 0; i < hitGround.Length; i++)
            {
                hitObject = hitGround[i].collider.gameObject;
                if (hitObject.layer == Var.LAYER_Road)
                {
                    RoadFound = true;
                    roadHitIndex = i;
                    break;
                }
                if (hitObject.layer == Var.LAYER_Terrain)
                {
                    RoadFound = true;
                    terrainHitIndex = i;
                }
            }
            if (RoadFound)
            {
                if (roadHitIndex != -1)
                {
                    // The shadow root sits 0.3 above the chosen ground point.
                    ShadowPlaneParent.position = hitGround[roadHitIndex].point + Vector3.up * 0.3f;
                }
                else
                {
                    ShadowPlaneParent.position = hitGround[terrainHitIndex].point + Vector3.up * 0.3f;
                }
            }
        }
        // If no ground is found, an active shadow stays where it was last placed.
        if (RoadFound && !ShadowPlaneParent.gameObject.active && AICanShowShadow)
        {
            ShadowPlaneParent.gameObject.active = true;
        }
        else if (!AICanShowShadow && ShadowPlaneParent.gameObject.active)
        {
            ShadowPlaneParent.gameObject.active = false;
        }

        // This clamp shares the tenth-frame throttle, so during a crash animation the car is
        // lifted back to destroyPositionY only on those frames.
        if (!carAnimation.isPlaying) { return; }
        tempVector3 = carTransform.position;
        if (tempVector3.y < destroyPositionY)
        {
            carTransform.position = new Vector3(tempVector3.x, destroyPositionY, tempVector3.z);
        }
    }

    /// <summary>
    /// The small epsilon treats leftover floating-point time as not invincible.
    /// </summary>
    public bool IsInvincible()
    {
        return invincibleTime > 0.0001f;
    }

    /// <summary>
    /// Invoked 10 s after InitData or SetCanNotSlowResetCar to re-enable the stuck-car reset.
    /// </summary>
    void ResetCanSlowResetCar()
    {
        canslowresetcar = true;
    }
    /// <summary>
    /// Restarts the 10-second window in which FixedUpdate will not reset a slow car.
    /// </summary>
    public void SetCanNotSlowResetCar()
    {
        CancelInvoke("ResetCanSlowResetCar");
        canslowresetcar = false;
        Invoke("ResetCanSlowResetCar", 10f);
    }

    private float wrongentertime;
    private float lastframevel;
    private float tmpvelvalue;
    private Vector3 tmpvel;
    private int updatecirclenumerframecount;
    private int updateplayertargetnodecount;
    private float wrongWayTime;
    private float deltaTime;
    private bool canslowresetcar;
    private float lastframecurrentspeed;
    private Plane tempPlane;

    /// <summary>
    /// Physics step order: target-plane distance, invincibility, speed and stuck check, steering
    /// and drift, body lean, node tracking or AI, Driving, sound, lap sampling, and finally the
    /// speed-loss guard. Driving relies on steering having already set the yaw for this step.
    /// </summary>
    void FixedUpdate()
    {

        // The plane passes through the target node and its normal points against the node's
        // forward, so the distance is positive while the car is short of the node and negative
        // once past it; 12.7 m short truncates to 12.
        tempPlane.SetNormalAndPosition(-roadSystem.pathNodes[currentTargetIndex].transform.forward, roadSystem.pathNodes[currentTargetIndex].transform.position);
        disToNextTarget = (int)tempPlane.GetDistanceToPoint(carTransform.position);
        // Without autoGas the body is stopped before speed is measured, so the step starts from
        // zero.
        if (!autoGas)
        {
            carrig.velocity = Vector3.zero;
            carrig.angularVelocity = Vector3.zero;
        }
        deltaTime = Time.fixedDeltaTime;
        // Invincible
        invincibleTime -= deltaTime;
        // When invincibility runs out, the car and its collider move back to LAYER_Car once; the
        // layer test keeps this from repeating.
        if (invincibleTime < 0)
        {
            invincibleTime = 0;
            if (gameObject.layer != Var.LAYER_Car)
            {
                gameObject.layer = Var.LAYER_Car;
                colliderObject.layer = Var.LAYER_Car;
                ShowCar(true);
            }
        }
        else
        {
            ShowCar(true);
        }

        // Car Info
        accExtend = 0;

        // Speed is the full velocity magnitude, vertical part included, and is negated in Reverse
        // so that Driving can integrate it as a signed value.
        currentSpeed = carrig.velocity.magnitude;
        currentSpeedABS = currentSpeed;
        if (state == CarState.Reverse)
        {
            currentSpeed = -currentSpeed;
        }
        // Stuck-car check. A sign change between steps clears the counter. Under 5 m/s, outside
        // Empty, without braking and after the grace window, time accumulates (Time.deltaTime
        // returns the fixed step inside FixedUpdate), and after one second the car is reset unless
        // the game is over.
        if (currentSpeed * lastframecurrentspeed < 0)
        {
            playerblockCount = 0;
        }
        else if ((currentSpeedABS < 5) && (state != CarState.Empty) && (!braking) && canslowresetcar)
        {
            playerblockCount += Time.deltaTime;
            if (playerblockCount >= 1f)
            {
                if (!gameOver)
                {
                    ResetCar();
                }
                playerblockCount = 0;
            }

        }
        else
        {
            playerblockCount = 0;
        }
        lastframecurrentspeed = currentSpeed;

        // Example: 25 m/s gives 90 km/h, which the player's TopSpeed mission receives as an
        // integer.
        currentSpeedKPH = currentSpeed * Mps2Kph;
		if(!isAICar){
			ItemManager.Instance.UpdateMissionStatus(MissionType.TopSpeed,(int)currentSpeedKPH);
		}
        // While idle, the heading simply follows the root.
        if (state == CarState.Empty)
        {
            runningForward = carTransform.forward;
        }

        carAngle = CalcCarAngle();
        carAngleABS = Mathf.Abs(carAngle);

        // Steering runs before Drift because Drift reads the steerDirection and steering it sets.
        // Both are skipped during a crash scene, though the body keeps easing toward its lean.
        if (!showingDestoryEffect)
        {
            SteeringNewNew(deltaTime);
            Drift(deltaTime);
        }
        // The body eases 2.5 × dt of the way toward its lean each step, 5% at a 0.02 s step.
        carBodyTransform.localRotation = Quaternion.Slerp(carBodyTransform.localRotation, Quaternion.AngleAxis(driftCarAngleBody, carTransform.up), 2.5f * deltaTime);
        if (!isAICar)
        {
            if (!gameOver)
            {
                // The nearest-node search runs every tenth step; the wrong-way test below runs
                // every step.
                updateplayertargetnodecount++;
                if (updateplayertargetnodecount >= 10)
                {
                    currentTargetIndex = roadSystem.GetNearestTargetPathNode(carTransform.position);
                    // While BanNearestNodeSearch is set after the origin trigger, a search that
                    // lands on a node with zero distance to the end is moved on to that node's
                    // first next point.
                    if (roadSystem.pathNodes[currentTargetIndex].disToEnd == 0 && BanNearestNodeSearch)
                    {
                        currentTargetIndex = roadSystem.pathNodes[currentTargetIndex].nextPoints[0].index;
                    }
                    updateplayertargetnodecount = 0;
                }
                // Over 120° between the car's forward and the node's forward counts as wrong way:
                // the warning shows after 0.4 s and the car resets after 2 s. −1 in wrongentertime
                // means no wrong-way period is running.
                angleToNodeHeading = Vector3.Angle(transform.forward, roadSystem.pathNodes[currentTargetIndex].transform.forward);
                if (angleToNodeHeading > 120)
                {
                    if (FloatEqual(wrongentertime, -1))
                    {
                        wrongentertime = Time.time;
                    }
                    wrongWayTime = Time.time - wrongentertime;

                    //0.4Sec,Init WrongWay
                    if (wrongWayTime > 0.4f)
                    {
                        gamescene.WrongWay();
                    }

                    //2s,Recover
                    if (wrongWayTime > 2.0f)
                    {
                        ResetCar();
                        wrongentertime = -1;
                    }
                }
                else
                {
                    wrongentertime = -1;
                    gamescene.HideWrongWay();
                }
            }
        }
        else
        {
            // AI decide steering, braking and target speed here, after steering has already used
            // last step's input.
            AIUpdateNewNew();
        }

        if (!showingDestoryEffect)
        {
            Driving(deltaTime);
        }

        Sound();

        // Lap checkpoints are sampled every 20 physics steps, 0.4 s at a 0.02 s step.
        updatecirclenumerframecount++;
        if (updatecirclenumerframecount >= 20)
        {
            updatecirclenumerframecount = 0;
            CircleNumberCheckNew();
        }

        tmpvel = carrig.velocity;
        tmpvelvalue = tmpvel.magnitude;
        // Speed-loss guard: a drop of more than 20 m/s in one step is replaced by 90% of the
        // previous speed in the new direction. Example: 60 to 35 becomes 54.
        if (lastframevel - tmpvelvalue > 20 && CanMaintainSpeed)
        {
            carrig.velocity = tmpvel.normalized * lastframevel * 0.9f;
        }

        lastframevel = carrig.velocity.magnitude;
    }
    /// <summary>
    /// Index into roadSystem.pathNodes of the node being driven toward; FixedUpdate and the AI read
    /// it every step.
    /// </summary>
    public int currentTargetIndex = 0;
    /// <summary>
    /// Sideways offset along the node's right vector, added to the node position to form the aim
    /// point.
    /// </summary>
    public float targetOffset;
    /// <summary>
    /// Set by AIUpdate. UpdateTargetNode re-searches the nearest node when this is over 20 and the
    /// node is over 140 away; ResetTargetNode zeroes it.
    /// </summary>
    private float wantSteerAngleABS;
    private float lastCosA;

    /// <summary>
    /// Button steer direction from the previous and current frames (−1, 0, 1) and when the current
    /// one began; holding a side long enough enters a drift.
    /// </summary>
    private int lastframesteerdir = 0;
    private int thisframesteerdir = 0;
    private float thisdirsteerstarttime = 0;

    /// <summary>
    /// Aims at the offset node: the target is taken into car space, turned by the heading-to-target
    /// rotation, and its x over distance becomes a lateral share (0 dead ahead, ±1 fully sideways).
    /// Shares under 0.03 give no steering. Example: share 0.5 with maxSteerAngle 17 wants 8.5°;
    /// against a 10° limit steer is 0.85, and against a 5° limit it saturates at 1 and brakes above
    /// 150 km/h.
    /// </summary>
    public void AIUpdate()
    {
        UpdateTargetNode();
        Transform node = roadSystem.pathNodes[currentTargetIndex].transform;
        Vector3 targetPosition = node.right * targetOffset + node.position;
        Vector3 relativeTarget = carTransform.InverseTransformPoint(targetPosition);
        float desiredRange = relativeTarget.magnitude;
        tempQuaternion = Quaternion.FromToRotation(runningForward, targetPosition - carTransform.position);
        tempQuaternion.ToAngleAxis(out tempAngle, out tempVector3);
        tempFloat = (tempVector3.y > 0) ? tempAngle : -tempAngle;

        Debug.Log("=======anglebetween: " + tempFloat.ToString());

        relativeTarget = tempQuaternion * relativeTarget;

        float angleCosineToTarget = relativeTarget.x / desiredRange;
        float steerValue = 0f;
        float wantsteerangle = 0;
        if (Mathf.Abs(angleCosineToTarget) > 0.03f)
        {
            steerValue = (angleCosineToTarget > 0) ? 1 : -1;

            // 计算期望转向
            wantsteerangle = maxSteerAngle * angleCosineToTarget;
            wantSteerAngleABS = Mathf.Abs(wantsteerangle);
            // 限制转向
            float tmpmaxsteerangle = GetLimitedSteerAngle();
            steerValue *= Mathf.Abs(wantsteerangle / tmpmaxsteerangle);
            Debug.Log("======= " + steerValue.ToString() + "  " + wantsteerangle.ToString() + "  " + tmpmaxsteerangle.ToString() + "  " + angleCosineToTarget.ToString());
            // 处理油门
            if (steerValue > 1)
            {
                steerValue = 1;


                //drift
                if (currentSpeedKPH > 150)
                {
                    inputBrakeL.pressed = true;
                }
            }
            else if (steerValue < -1)
            {
                steerValue = -1;


                //drift
                if (currentSpeedKPH > 150)
                {
                    inputBrakeL.pressed = true;
                }
            }
            else
            {
                inputBrakeL.pressed = false;
            }
            inputSteer.pressed = true;
        }
        else
        {
            inputBrakeL.pressed = false;
        }




        // Boosts only when currentRank exceeds the player's rank, the target is at least 200 away
        // or the gauge is full, and steering is gentle (under 0.2).
        if (currentRank > GameScene.playerRank)
        {
            if (desiredRange >= 200 || (nitroTime >= nitroMaxTime))
            {
                if (Mathf.Abs(steerValue) < 0.2f)
                {
                    nitroing = true;
                }
            }
        }

        //drift
        if ((Mathf.Abs(angleCosineToTarget) < 0.1f) || (!XUtils.Tools.FloatFlagEqual((angleCosineToTarget), lastCosA)))
        {
            // Steering is released when nearly aligned (share under 0.1) or when
            // XUtils.Tools.FloatFlagEqual reports a mismatch with the previous call's share.
            steerValue = 0;
            inputSteer.pressed = false;
        }

        inputSteer.target = steerValue;

        // A wanted angle of 20° or more asks for a drift; FingerSwipeDrift still requires steering
        // and enough speed.
        if (Mathf.Abs(wantsteerangle) >= 20)
        {
            FingerSwipeDrift((steerValue > 0) ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left);
        }

        lastCosA = angleCosineToTarget;



        // Brake is let go below 145 km/h, so this routine never brakes a car to a lower speed.
        if (braking && currentSpeedKPH < 145)
        {
            inputBrakeL.pressed = false;
        }

        Debug.DrawLine(carTransform.position + 2 * Vector3.up, targetPosition, Color.red);
    }
    /// <summary>
    /// Node-following variant that also picks among three lanes and adapts AI speed to the distance
    /// from the player; the brake-zone rule is shared with AIUpdateNewNew.
    /// </summary>
    public void AIUpdateNew()
    {
        UpdateTargetNode();
        Transform node = roadSystem.pathNodes[currentTargetIndex].transform;
        Vector3 targetPosition = node.right * targetOffset + node.position;
        //如果是非Drift点就根据角度选择最优结点位置
        if (!roadSystem.pathNodes[currentTargetIndex].isDriftPoint && !roadSystem.pathNodes[currentTargetIndex].nextPoints[0].isDriftPoint)
        {
            // Candidate aim points sit 8 units either side of the target along the car's right.
            // The one whose direction from the car best matches the previous node's forward wins,
            // checked in the order left, right, then centre on ties.
            curTargetPos_Left = targetPosition + carTransform.right * -8;
            curTargetPos_Right = targetPosition + carTransform.right * 8;
            angleToCenter = Mathf.Abs(Vector3.Angle((targetPosition - carTransform.position), roadSystem.pathNodes[currentTargetIndex].prePoints[0].transform.forward));
            angleToLeft = Mathf.Abs(Vector3.Angle((curTargetPos_Left - carTransform.position), roadSystem.pathNodes[currentTargetIndex].prePoints[0].transform.forward));
            angleToRight = Mathf.Abs(Vector3.Angle((curTargetPos_Right - carTransform.position), roadSystem.pathNodes[currentTargetIndex].prePoints[0].transform.forward));
            tempFloat = Mathf.Min(angleToCenter, angleToLeft, angleToRight);
            if (tempFloat == angleToLeft)
            {
                targetPosition = curTargetPos_Left;
            }
            else if (tempFloat == angleToRight)
            {
                targetPosition = curTargetPos_Right;
            }
        }

        tempQuaternion = Quaternion.FromToRotation(runningForward, targetPosition - carTransform.position);
        tempQuaternion.ToAngleAxis(out tempAngle, out tempVector3);
        // Signed angle to the target, normalized into (−180, 180]: −30 becomes 330 and then −30
        // again, while −180 becomes 180.
        float angleBetween = (tempVector3.y > 0) ? tempAngle : -tempAngle;
        //返回后处理
        angleBetween %= 360;
        angleBetween = angleBetween < 0 ? 360 + angleBetween : angleBetween;
        if (angleBetween > 180)
        {
            angleBetween -= 360;
        }

        // 限制转向
        float limitangle = GetLimitedSteerAngle();

        // Magnitude of the share of the limited steer angle; the sign is applied later. Example:
        // −12° against an 8° limit gives 1.5, clamped to 1, then −1.
        steerValue = Mathf.Abs(angleBetween / limitangle);

        if (state != CarState.Drift && steerValue > 0.8f && roadSystem.pathNodes[currentTargetIndex].isDriftPoint)
        {
            FingerSwipeDrift((steerValue > 0) ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left);
        }
        tempVector3 = carTransform.forward;
        tempVector3.y = 0;
        tempVector3_2 = roadSystem.pathNodes[currentTargetIndex].prePoints[0].transform.forward;
        tempVector3_2.y = 0;
        tempFloat = Mathf.Abs(Vector3.Angle(tempVector3, tempVector3_2));
        // Drift ends when the node is not a drift point or the flat heading is within 8° of the
        // previous node's forward.
        if (!roadSystem.pathNodes[currentTargetIndex].isDriftPoint || tempFloat < 8)
        {
            if (state == CarState.Drift)
            {
                SetState(CarState.Run);
            }
        }

        // More than 60° off at over 150 km/h outside a drift triggers the brake.
        if (Mathf.Abs(angleBetween) > 60 && currentSpeedKPH > 150 && state != CarState.Drift)
        {
            inputBrakeL.pressed = true;
        }

        if (steerValue >= 1)
        {
            steerValue = 1;
        }
        inputSteer.pressed = true;

        steerValue = ((angleBetween > 0) ? 1 : -1) * steerValue;

        // Speed adaptation by distance to the player. When currentRank is above the player's rank,
        // target 95% of base, or 100% when more than 50 away. Otherwise close (under 120) gives
        // 90%, and far gives 75% plus 5% per rank place between them; for example, a gap of 2
        // places gives 85%. Beyond the rank gap × PerRankMaxDistance, while the player moves above
        // 30% of top speed, both target speed and acceleration halve. playerId 0 always gets 100%
        // in this branch.
        tempFloat = Mathf.Abs(GameScene.DistanceToPlayer[playerId]);
        //属于领头群
        if (currentRank > GameScene.playerRank)
        {

            AItargetTopSpeed = originTopSpeed_Base * 0.95f;
            AItargetAcceleration = maxAccelerationBase;
            TopSpeedRatio = 0.95f;
            MaxAccelerationRatio = 1f;
            if (tempFloat > 50)
            {
                AItargetTopSpeed = originTopSpeed_Base;
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 1f;
                MaxAccelerationRatio = 1f;
            }

        }
        else //属于随行群
        {
            if (tempFloat < 120) //区域1
            {
                AItargetTopSpeed = originTopSpeed_Base * 0.9f;
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 0.9f;
                MaxAccelerationRatio = 1f;
            }
            else                //区域2
            {
                AItargetTopSpeed = originTopSpeed_Base * (0.75f + (GameScene.playerRank - currentRank) * 0.05f);
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 0.75f + (GameScene.playerRank - currentRank) * 0.05f;
                MaxAccelerationRatio = 1f;
            }

            if (tempFloat > ((GameScene.playerRank - currentRank) * PerRankMaxDistance) && (GameScene.PlayerCarController.currentSpeed > GameScene.PlayerCarController.originTopSpeed_ * 0.3f))
            {
                AItargetTopSpeed = originTopSpeed_Base * 0.5f;
                AItargetAcceleration = maxAccelerationBase * 0.5f;
                TopSpeedRatio = 0.5f;
                MaxAccelerationRatio = 0.5f;
            }


            if (playerId == 0)
            {
                AItargetTopSpeed = originTopSpeed_Base;
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 1f;
                MaxAccelerationRatio = 1f;
            }
        }


        // Each call moves 20% toward the targets: from 80 toward 68 m/s this gives 77.6, then
        // 75.68, and so on.
        originTopSpeed_ = Mathf.Lerp(originTopSpeed_, AItargetTopSpeed, 0.2f);
        maxAcceleration = Mathf.Lerp(maxAcceleration, AItargetAcceleration, 0.2f);

        inputSteer.target = steerValue;

        // Inside a brake zone the AI brakes while above the zone's km/h cap, but the 145 km/h
        // release below overrides caps lower than that.
        if (InBrakeZone && currentSpeedKPH > braketargetspeed)
        {
            inputBrakeL.pressed = true;
        }
        if (inputBrakeL.pressed && currentSpeedKPH < 145)
        {
            inputBrakeL.pressed = false;
        }
        if (inputBrakeL.pressed)
        {
            // AI brake strength depends only on grade: 0.15 per grade step.
            brakeValue = AIGrade * 0.15f;
        }
        else
        {
            brakeValue = 0;
        }

        Debug.DrawLine(carTransform.position + 2 * Vector3.up, targetPosition, Color.cyan);
    }
    private float AItargetTopSpeed;
    private float AItargetAcceleration;
    private float PerRankMaxDistance = 0;
    private Vector3 tempVector3_2;
    private Vector3 curTargetPos_Left;
    private Vector3 curTargetPos_Right;
    /// <summary>
    /// Dis1..Dis3 and the three angles hold lane-choice scratch values for the AI routines.
    /// </summary>
    private float Dis1, Dis2, Dis3;
    private float angleToCenter, angleToLeft, angleToRight;
    /// <summary>
    /// Steering forced while CanSteer is false after a car-to-car hit: −1 or 1, scaled by 0.6 at 50
    /// m/s and again at 65, so 0.36 at the highest speeds.
    /// </summary>
    public float DodgeDir = 0;
    /// <summary>
    /// Counts physics steps so that the AI refreshes its target node only every fourth step.
    /// </summary>
    private int AIUpdateFrameDelay = 0;
    /// <summary>
    /// AI driving step called from FixedUpdate. It starts from brake released and goes through lane
    /// choice, signed target angle, steer limits, drift entry and exit, dodging and speed
    /// adaptation, ending with the brake decision and brakeValue. inputSteer receives the steering,
    /// which UpdateControlValues reads back next frame.
    /// </summary>
    public void AIUpdateNewNew()
    {
        // Random dust bursts: see RandomPSPlay.
        RandomPSPlay();
        inputBrakeL.pressed = false;
        AIUpdateFrameDelay++;
        if (AIUpdateFrameDelay >= 4)
        {
            UpdateTargetNode();
            AIUpdateFrameDelay = 0;
        }

        Transform node = roadSystem.pathNodes[currentTargetIndex].transform;

        Vector3 targetPosition = node.position;

        targetPosition += node.right * targetOffset;

        // The reference heading for lane choice is the flat average of the previous and current
        // node forwards: (0,0,1) and (1,0,0) give a 45° diagonal.
        tempVector3 = (roadSystem.pathNodes[currentTargetIndex].prePoints[0].transform.forward + roadSystem.pathNodes[currentTargetIndex].transform.forward) / 2;
        tempVector3.y = 0;
        //如果是非Drift点就根据角度选择最优结点位置
        if (!roadSystem.pathNodes[currentTargetIndex].isDriftPoint && !roadSystem.pathNodes[currentTargetIndex].nextPoints[0].isDriftPoint)
        {
            curTargetPos_Left = targetPosition + carTransform.right * -8;
            curTargetPos_Right = targetPosition + carTransform.right * 8;
            angleToCenter = Mathf.Abs(Vector3.Angle((targetPosition - carTransform.position), tempVector3));
            angleToLeft = Mathf.Abs(Vector3.Angle((curTargetPos_Left - carTransform.position), tempVector3));
            angleToRight = Mathf.Abs(Vector3.Angle((curTargetPos_Right - carTransform.position), tempVector3));
            tempFloat = Mathf.Min(angleToCenter, angleToLeft, angleToRight);
            if (tempFloat == angleToLeft)
            {
                targetPosition = curTargetPos_Left;
            }
            else if (tempFloat == angleToRight)
            {
                targetPosition = curTargetPos_Right;
            }
        }

        tempQuaternion = Quaternion.FromToRotation(runningForward, targetPosition - carTransform.position);
        tempQuaternion.ToAngleAxis(out tempAngle, out tempVector3);
        float angleBetween = (tempVector3.y > 0) ? tempAngle : -tempAngle;

        //返回后处理
        angleBetween %= 360;
        angleBetween = angleBetween < 0 ? 360 + angleBetween : angleBetween;

        if (angleBetween > 180)
        {
            angleBetween -= 360;
        }

        // Within 10 of the node and more than 10° off while not drifting, the steer angle triples,
        // e.g. from 17 to 51, to make tight turns.
        if (disToNextTarget < 10 && Mathf.Abs(angleBetween) > 10 && state != CarState.Drift)
        {
            maxSteerAngle = MaxSteerAngleBase * 3;
        }
        else
        {
            maxSteerAngle = MaxSteerAngleBase;
        }
        // 限制转向
        float limitangle = GetLimitedSteerAngle();

        // Example: 20° against a 13.6° limit gives 1.47, clamped to 1.
        steerValue = angleBetween / limitangle;
        //steerValue 应该是在 -1 ~ 1 之间
        steerValue = Mathf.Clamp(steerValue, -1.0f, 1.0f);

        if (state != CarState.Drift)
        {
            // Tries a drift at drift points or when the flat heading is more than 30° off the
            // segment into the target, above driftMinSpeed. FingerSwipeDrift then needs steering,
            // which is last step's value, and at least driftMinSpeed + 10.
            if (roadSystem.pathNodes[currentTargetIndex].isDriftPoint || (Mathf.Abs(GetNoYAngle(carTransform.forward, carTransform.position, currentTargetIndex)) > 30))
            {
                if (currentSpeedKPH > driftMinSpeed)
                {
                    CanDrift = false;
                    FingerSwipeDrift((steerValue > 0) ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left);
                }
            }
        }
        // While drifting the AI holds full lock in the direction of the target.
        steerValue = Mathf.Abs(steerValue);
        if (state == CarState.Drift)
        {
            steerValue = 1;
        }
        tempVector3 = carTransform.forward;
        tempVector3.y = 0;
        tempVector3_2 = roadSystem.pathNodes[currentTargetIndex].transform.forward;
        tempVector3_2.y = 0;
        tempFloat = Mathf.Abs(Vector3.Angle(tempVector3, tempVector3_2));
        // Leaving drift-point nodes ends the drift and stops dust.
        if (!roadSystem.pathNodes[currentTargetIndex].isDriftPoint && state == CarState.Drift)
        {
            SetState(CarState.Run);
            PSStop();
        }

        if (Mathf.Abs(angleBetween) > 60 && currentSpeedKPH > 150 && state != CarState.Drift)
        {
            inputBrakeL.pressed = true;
        }
        inputSteer.pressed = true;

        steerValue = ((angleBetween > 0) ? 1 : -1) * steerValue;


        // During a dodge the steering comes only from DodgeDir.
        if (!CanSteer)
        {
            steerValue = 1 * DodgeDir;
        }



        //适配机制----------------

        //适配上，离玩家远，速率下降，离玩家近，速率上升
        tempFloat = Mathf.Abs(GameScene.DistanceToPlayer[playerId]);
        
        

        //属于领头群
        if (currentRank > GameScene.playerRank)
        {

            AItargetTopSpeed = originTopSpeed_Base * 0.95f;
            AItargetAcceleration = maxAccelerationBase;
            TopSpeedRatio = 0.95f;
            MaxAccelerationRatio = 1f;
            if (tempFloat > 50)
            {
                AItargetTopSpeed = originTopSpeed_Base;
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 1f;
                MaxAccelerationRatio = 1f;
            }

        }
        else //属于随行群
        {
            if (tempFloat < 120) //靠前
            {
                AItargetTopSpeed = originTopSpeed_Base * 0.95f;
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 0.95f;
                MaxAccelerationRatio = 1f;
            }
            else                //靠后
            {
                AItargetTopSpeed = originTopSpeed_Base * (0.75f + (GameScene.playerRank - currentRank) * 0.05f);
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 0.75f + (GameScene.playerRank - currentRank) * 0.05f;
                MaxAccelerationRatio = 1f;
            }

            if (tempFloat > ((GameScene.playerRank - currentRank) * PerRankMaxDistance) && (GameScene.PlayerCarController.currentSpeed > GameScene.PlayerCarController.originTopSpeed_ * 0.3f))
            {
                AItargetTopSpeed = originTopSpeed_Base * 0.5f;
                AItargetAcceleration = maxAccelerationBase * 0.5f;
                TopSpeedRatio = 0.5f;
                MaxAccelerationRatio = 0.5f;
            }


            if (playerId == 0)
            {
                AItargetTopSpeed = originTopSpeed_Base;
                AItargetAcceleration = maxAccelerationBase;
                TopSpeedRatio = 1f;
                MaxAccelerationRatio = 1f;
            }
        }


        originTopSpeed_ = Mathf.Lerp(originTopSpeed_, AItargetTopSpeed, 0.2f);
        maxAcceleration = Mathf.Lerp(maxAcceleration, AItargetAcceleration, 0.2f);


        // After a side scrape, steering is zeroed until RecoverAIRotate runs.
        if (!CanRotate)
        {
            steerValue = 0;
        }
        inputSteer.target = steerValue;

        if (InBrakeZone && currentSpeedKPH > braketargetspeed)
        {
            inputBrakeL.pressed = true;
        }
        // Example: zone cap 120, speed 160 presses the brake; at 144 it is released by this rule.
        if (inputBrakeL.pressed && currentSpeedKPH < 145)
        {
            inputBrakeL.pressed = false;
        }
        if (inputBrakeL.pressed)
        {
            brakeValue = AIGrade * 0.15f;
        }
        else
        {
            brakeValue = 0;
        }
    }
    /// <summary>
    /// Example: maxSteerAngle 17 with the curve at 0.5 gives 8.5°. topSpeed must be above zero for
    /// the ratio.
    /// </summary>
    public float GetLimitedSteerAngle()
    {
        return maxSteerAngle * steerLimitCurve.Evaluate(currentSpeedABS / topSpeed);
    }

    /// <summary>
    /// Clears only the yaw part of angular velocity, leaving roll and pitch to physics.
    /// </summary>
    void ResetAngularVel()
    {
        tempVector3 = carrig.angularVelocity;
        tempVector3.y = 0;
        carrig.angularVelocity = tempVector3;
    }

    /// <summary>
    /// Turns the input sources into steerValue, braking and brakeValue for the current control
    /// type; type 2 leaves last frame's values as they are.
    /// </summary>
    void UpdateControlValues()
    {
        switch (GamePreferences.Instance.ControlType)
        {
            case ControlType.Gear1:
                steerValue = 0;
                if (isAICar && inputSteer != null) // For AI Input
                {
                    steerValue = inputSteer.inputValue;
                }
                else // For I/O Input
                {
                    // Example: right 0.8, left 0.3 gives 0.5. Each side is clamped to ±1 after its
                    // own term.
                    if (inputSteerR != null)
                    {
                        steerValue = inputSteerR.inputValue;
                        if (steerValue > 1) { steerValue = 1; }
                    }
                    if (inputSteerL != null)
                    {
                        steerValue -= inputSteerL.inputValue;
                        if (steerValue < -1) { steerValue = -1; }
                    }
                    // During a drift the pressed side wins at its own input, and right is checked
                    // first when both are pressed.
                    if (state == CarState.Drift && inputSteerR && inputSteerL)
                    {
                        steerValue = (inputSteerR.pressed) ? inputSteerR.inputValue : -inputSteerL.inputValue;
                    }
                    #region 漂移判定开始
                    // Holding one side for longer than steerenterdrifttime (1.8 s) calls
                    // SteerEnterDrift every frame after that, which starts a drift only from Run
                    // at 220 km/h or more.
                    if (inputSteerL.pressed && !inputSteerR.pressed)
                    {
                        thisframesteerdir = -1;
                    }
                    else if (!inputSteerL.pressed && inputSteerR.pressed)
                    {
                        thisframesteerdir = 1;
                    }
                    else
                    {
                        thisframesteerdir = 0;
                    }
                    if (thisframesteerdir != lastframesteerdir)
                    {
                        thisdirsteerstarttime = Time.time;
                    }
                    if ((Time.time - thisdirsteerstarttime) > steerenterdrifttime && thisframesteerdir != 0)
                    {
                        SteerEnterDrift();
                    }
                    lastframesteerdir = thisframesteerdir;
                    #endregion
                }

                // With both brake buttons pressed the stronger input is used.
                brakeValue = 0;
                braking = false;
                if (inputBrakeR && inputBrakeR.pressed)
                {
                    braking = true;
                    brakeValue = inputBrakeR.inputValue;
                }
                if (inputBrakeL && inputBrakeL.pressed)
                {
                    braking = true;
                    brakeValue = Mathf.Max(inputBrakeL.inputValue, brakeValue);
                }

                break;
            case 1:
                steerValue = 0;
                if (isAICar && inputSteer != null) // For AI Input
                {
                    steerValue = inputSteer.inputValue;
                }
                else // For Tilt Input
                {
                    // Tilt reads the device's sideways gravity; in a drift any nonzero tilt
                    // becomes full lock in that direction.
                    steerValue = Acc2SteerValue(-Input.acceleration.x);

                    if (state == CarState.Drift)
                    {
                        if (steerValue > 0) { steerValue = 1; }
                        else if (steerValue < 0) { steerValue = -1; }
                    }
                    gamescene.DriftInfo(steerValue, false, false, 0, 0);
                }

                brakeValue = 0;
                braking = false;
                if (inputBrakeR && inputBrakeR.pressed)
                {
                    braking = true;
                    brakeValue = inputBrakeR.inputValue;
                }
                if (inputBrakeL && inputBrakeL.pressed)
                {
                    braking = true;
                    brakeValue = Mathf.Max(inputBrakeL.inputValue, brakeValue);
                }
                break;
            case 2:
                break;
        }
    }
    /// <summary>
    /// Only the player drifts this way, from Run and at 220 km/h or more.
    /// </summary>
    private void SteerEnterDrift()
    {
        if (!isAICar && state == CarState.Run && currentSpeedKPH >= 220)
        {
            SetState(CarState.Drift);
        }
    }

    private float steerenterdrifttime = 1.80f;

    public float MAX_DRIFT_BODY_ANGLE = 150;

    /// <summary>
    /// Turns steerValue into yaw with a bicycle model. The steer angle is the input × maxSteerAngle
    /// × speed curve, and the player drift adds extra angle. Radius = wheelBase / sin(angle) and
    /// yaw rate = speed / radius, converted to degrees and multiplied by the step time. That yaw
    /// turns runningForward and is written as the angular velocity, multiplied by 6 in Reverse and
    /// by driftRatio in Drift.
    /// </summary>
    void SteeringNewNew(float deltaTime)
    {
        // With no steering and the drift angle settled, yaw is cleared and nothing else runs.
        if (Mathf.Abs(steerValue) < 0.00001f && Mathf.Abs(driftAngle) < 0.001f)
        {
            steerDirection = SteerDirection.None;
            steerAngle = 0;
            steering = false;
            ResetAngularVel();
            return;
        }
        steerDirection = (steerValue > 0) ? SteerDirection.Right : SteerDirection.Left;
        steering = true;
        tempFloat = steerLimitCurve.Evaluate(currentSpeedABS / topSpeed);
        // AI drifts always use full lock.
        if (state == CarState.Drift && isAICar)
        {
            steerValue = (steerValue > 0) ? 1 : -1;
        }
        steerAngle = steerValue * maxSteerAngle * tempFloat;
        if (state == CarState.Drift)
        {
            if (!isAICar)
            {
                // Example: driftAngle 45, maxSteerAngle 17 and curve 0.8 add 0.5 × 17 × 0.8 × 0.35
                // ≈ 2.38° of steer.
                steerAngle += driftAngle / 90.0f * maxSteerAngle * tempFloat * 0.35f;
            }
        }
        // In the air no yaw is applied and the existing yaw spin is cleared, except during a crash
        // scene.
        if (floating)
        {
            steerDirection = SteerDirection.None;
            steering = false;
            if (!showingDestoryEffect)
            {
                ResetAngularVel();
            }
            return;
        }
        // Example: wheelBase 2 and a 6.8° angle (sin ≈ 0.118) give a 16.9 m radius; at 30 m/s that
        // is about 101.7°/s, or 2.03 per 0.02 s step. A zero angle makes the radius infinite and
        // the yaw zero without any exception.
        tempFloat = wheelBase / Mathf.Sin(steerAngle * Mathf.Deg2Rad);
        steerAngleSpeed = Mathf.Rad2Deg * currentSpeed / tempFloat;

        steerDeltaAngular = steerAngleSpeed * deltaTime;

        if ((state == CarState.Empty) || (state == CarState.Run))
        {
            tempQuaternion = Quaternion.AngleAxis(steerDeltaAngular, carTransform.up);
            runningForward = tempQuaternion * carTransform.forward;
            carrig.angularVelocity = carTransform.up * steerDeltaAngular;
        }
        else if (state == CarState.Reverse)
        {
            tempQuaternion = Quaternion.AngleAxis(steerDeltaAngular, carTransform.up);
            runningForward = tempQuaternion * carTransform.forward;
            carrig.angularVelocity = Vector3.up * steerDeltaAngular * 6.0f;
        }
        else if (state == CarState.Drift)
        {
            if (driftAngle > 0.001f)
            {
                driftDirection = SteerDirection.Right;
            }
            else if (driftAngle < -0.001f)
            {
                driftDirection = SteerDirection.Left;
            }

            if (!isAICar)
            {
                // The player's drift yaw is scaled by 0.8 + 0.2 × |driftAngle| / 90, then by 0.75
                // more under tilt control. Drift-over nodes add their help value in their own
                // direction when the drift goes that way.
                steerDeltaAngular *= 0.8f + Mathf.Abs(driftAngle / 90f) * 0.2f;
                if (!isButtonControl)
                {
                    steerDeltaAngular *= 0.75f;
                }
                tempnode = roadSystem.pathNodes[currentTargetIndex];
                if (tempnode.isDriftOverPoint && driftDirection == tempnode.DriftHelpDriftDir)
                {
                    steerDeltaAngular += tempnode.DriftHelpValue * deltaTime * ((tempnode.DriftHelpDriftDir == SteerDirection.Right) ? 1 : -1);
                }
            }

            tempQuaternion = Quaternion.AngleAxis(steerDeltaAngular * driftRatio, carTransform.up);
            runningForward = tempQuaternion * carTransform.forward;
            carrig.angularVelocity = (Vector3.up * driftRatio) * steerDeltaAngular;
        }
        accExtend = 0;
    }

    private XRoadPathNode tempnode;
    private float tempmindis;
    private int mindisindex;

    /// <summary>
    /// Signed flat angle between the given forward and the segment into the target node. When the
    /// node has several predecessors, the one nearest the car is used. The result is negative when
    /// the segment bears right of the forward and positive when it bears left; the AI uses only its
    /// size.
    /// </summary>
    private float GetNoYAngle(Vector3 PlayerForward, Vector3 PlayerPos, int NowTargetIndex)
    {
        tempnode = roadSystem.pathNodes[currentTargetIndex];
        if (tempnode.prePoints.Length == 1)
        {
            tempVector3 = roadSystem.pathNodes[currentTargetIndex].transform.position - roadSystem.pathNodes[currentTargetIndex].prePoints[0].transform.position;
            tempVector3.y = 0;
            PlayerForward.y = 0;
            tempFloat = Vector3.Angle(tempVector3, PlayerForward);
            if (Vector3.Cross(PlayerForward, tempVector3).y > 0)
            {
                return -tempFloat;
            }
            return tempFloat;
        }
        tempmindis = float.MaxValue;
        mindisindex = 0;
        for (int i = 0; i < tempnode.prePoints.Length; i++)
        {
            tempFloat = Vector3.SqrMagnitude(carTransform.position - tempnode.prePoints[i].transform.position);
            if (tempFloat < tempmindis)
            {
                tempmindis = tempFloat;
                mindisindex = i;
            }
        }
        tempVector3 = roadSystem.pathNodes[currentTargetIndex].transform.position - roadSystem.pathNodes[currentTargetIndex].prePoints[mindisindex].transform.position;
        tempVector3.y = 0;
        PlayerForward.y = 0;
        tempFloat = Vector3.Angle(tempVector3, PlayerForward);
        if (Vector3.Cross(PlayerForward, tempVector3).y > 0)
        {
            return -tempFloat;
        }
        return tempFloat;
    }

    /// <summary>
    /// Sets the new speed for this step. Acceleration comes from the state, then nitro and the
    /// gauge are updated; in the air only extra gravity is applied. Otherwise the speed is
    /// integrated, capped at 1.1 × topSpeed, Run and Reverse are swapped on sign, and the velocity
    /// is rebuilt along the flattened forward.
    /// </summary>
    void Driving(float deltaTime)
    {
        if (gearing) { return; }

        // With manual gas, any throttle moves an idle car into Run.
        if (!autoGas && inputGas != null && inputGas.inputValue > 0.0001f && state == CarState.Empty)
        {
            SetState(CarState.Run);
        }

        switch (state)
        {
            case CarState.Empty:
                if (braking)
                {
                    // Braking decelerates by brake × 18 at the default brakeAcceleration, whatever
                    // the sign of the settings.
                    acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
                }
                else
                {
                    acceleration = emptyAcceleration;
                    // Coasting within ±1 m/s snaps to a stop.
                    if (currentSpeed < 1 && currentSpeed > -1)
                    {
                        acceleration = 0;
                        currentSpeed = 0;
                    }
                }
                break;
            case CarState.Run:
                if (braking)
                {
                    acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
                }
                else
                {
                    if (currentSpeed > topSpeed)
                    {
                        acceleration = emptyAcceleration;
                    }
                    else
                    {
                        // Example: maxAcceleration 15 with torqueCurve 0.6 at half speed gives 9
                        // m/s².
                        acceleration = maxAcceleration * torqueCurve.Evaluate(currentSpeed / topSpeed);
                    }
                    acceleration += accExtend;
                    if (!autoGas)
                    {
                        acceleration *= (inputGas == null) ? 0 : inputGas.inputValue;
                    }

                    // After the race ends the car slows at 5 m/s² and never goes backward.
                    if (gameOver)
                    {
                        acceleration = -5.0f;
                        if (currentSpeed < 0)
                        {
                            currentSpeed = 0;
                            acceleration = 0;
                        }
                    }
                }
                break;
            case CarState.Drift:
                if (braking)
                {
                    acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
                }
                else
                {
                    acceleration = driftAcceleration;
                    if (isAICar && currentSpeed < 45)
                    {
                        // Example: −7 becomes −2.8 for slow AI drifts.
                        acceleration *= 0.4f;
                    }
                    if (currentSpeedKPH < dynamicdriftMinSpeed)
                    {
                        acceleration = 0;
                    }
                }
                break;
            case CarState.Reverse:
                if (braking)
                {
                    // Braking in Reverse pushes the speed further negative until reverseTopSpeed,
                    // where it is held; releasing the brake accelerates back toward zero, and Run
                    // follows once the sign flips.
                    acceleration = -maxAcceleration * torqueCurve.Evaluate(currentSpeed / topSpeed);
                    if (currentSpeed <= reverseTopSpeed)
                    {
                        currentSpeed = reverseTopSpeed;
                        acceleration = 0;
                    }
                }
                else
                {
                    acceleration = maxAcceleration * torqueCurve.Evaluate(currentSpeedABS / topSpeed);
                    if (currentSpeed <= reverseTopSpeed)
                    {
                        currentSpeed = reverseTopSpeed;
                    }
                }
                acceleration += accExtend;
                if (!autoGas)
                {
                    acceleration *= (inputGas == null) ? 0 : inputGas.inputValue;
                }
                break;
        }

        // Nitro
        if (nitroing)
        {
            // At game over the boost is cancelled and the whole rest of the step, including the
            // velocity write, is skipped.
            if (gameOver)
            {
                nitroing = false;
                return;
            }
            // Boost time for this burst; it is added to totalnitrotime when the gauge runs out.
            nitroingtime += deltaTime;
            if (nitroState == NosState.Step1)
            {
                nitroTime -= deltaTime;

                // Boost acceleration applies only below topSpeed, which already includes the
                // stage's bonus.
                if (currentSpeed < topSpeed)
                {
                    acceleration += nitroAcceleration;
                }
            }
            else
            {
                nitroTime -= 2 * Time.fixedDeltaTime;

                if (currentSpeed < topSpeed)
                {
                    acceleration += 1.5f * nitroAcceleration;
                }
            }
            // Running dry ends the boost and resets the stage, which recomputes the gauge.
            if (nitroTime < 0)
            {
                nitroTime = 0;
                nitroing = false;
                totalnitrotime += nitroingtime;
                nitroingtime = 0;
                SetNitroState(NosState.None);
            }
            // While drifting, the boost lowers the base fraction, and drift gain is added on top
            // of it below. Otherwise the shown fraction simply mirrors nitroTime.
            if (state == CarState.Drift)
            {
                nitroPercentX -= Time.fixedDeltaTime / nitroMaxTime;
            }
            else
            {
                nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
            }
        }

        // Drift charges the gauge. The AI's drift time runs 1.5 times as fast when currentRank is
        // above the player's rank and 0.75 times otherwise. nitroTime is then rewritten from the
        // clamped gauge, so during a drift the gauge, not the boost drain, sets nitroTime.
        if (state == CarState.Drift)
        {
            nitroShiftTime += Time.fixedDeltaTime;
            if (isAICar)
            {
				if(currentRank > GameScene.playerRank){
					nitroShiftTime += 0.5f *  Time.fixedDeltaTime;
				}else{
					nitroShiftTime -= 0.25f *  Time.fixedDeltaTime;
				}
            }
            //AddNitro
            nitroPercentTemp = CalcNitroPercent();
            nitroPercentShow = Mathf.Clamp01(nitroPercentX + nitroPercentTemp);
            nitroTime = nitroMaxTime * nitroPercentShow;
        }
        if (nitroPercent != null) { nitroPercent.fillAmount = nitroPercentShow; }

        //floating
        if (floating)
        {
            // In the air, an extra 35 × dt m/s of downward velocity is added each step (0.7 at
            // 0.02 s), ignoring mass, and speed control is skipped.
            carrig.AddForce(-Vector3.up * 35 * deltaTime, ForceMode.VelocityChange);
            return;
        }

        if (!isAICar)
        {
            if (nitroing)
            {
                if (nitroState == NosState.Step1)
                {
                    // The player's camera pulls back 2 for Step1 and 3.5 for other boost stages,
                    // 0.7 while accelerating, and moves in 0.2 while slowing.
                    carCamera.distanceIdeal = carCamera.distanceInit + 2f;
                }
                else
                {
                    carCamera.distanceIdeal = carCamera.distanceInit + 3.5f;
                }
            }
            else if (acceleration > 0)
            {
                carCamera.distanceIdeal = carCamera.distanceInit + 0.7f;
            }
            else if (acceleration < 0)
            {
                carCamera.distanceIdeal = carCamera.distanceInit - 0.2f;
            }
            else
            {
                carCamera.distanceIdeal = carCamera.distanceInit;
            }
        }

        // Example: 80 m/s + 9 × 0.02 = 80.18; with topSpeed 80 the cap is 88.
        tempFloat = currentSpeed + acceleration * deltaTime;
        if (tempFloat > (topSpeed * 1.1f))
        {
            tempFloat = topSpeed * 1.1f;
        }
        if (gameOver && tempFloat < 0)
        {
            tempFloat = 0;
        }

        // The state follows the sign of the new speed: negative enters Reverse, and non-negative
        // leaves it.
        if (tempFloat < 0)
        {
            SetState(CarState.Reverse);
        }
        else if ((tempFloat >= 0) && (state == CarState.Reverse))
        {
            SetState(CarState.Run);
        }

        tempVector3 = carTransform.forward;
        if (state == CarState.Empty)
        {
            tempVector3.y = 0;
            tempVector3.Normalize();
            Vector3 vel = carrig.velocity;
            if (floating)
            {
                acceleration *= 3;
            }
            tempFloat = vel.magnitude + acceleration * deltaTime;
        }
        tempVector3.y = 0;
        tempVector3.Normalize();

        // Horizontal direction × new speed plus the current vertical velocity, renormalized to the
        // new speed. Example: forward 20 with a vertical −5 becomes about (19.4, −4.85). A
        // negative speed gives a backward direction that is scaled by its size.
        tempVector3 = tempVector3 * tempFloat;
        tempVector3_2.Set(tempVector3.x, carrig.velocity.y, tempVector3.z);
        if (tempFloat > 0)
        {
            carrig.velocity = (tempVector3_2).normalized * tempFloat;
        }
        else
        {
            carrig.velocity = (tempVector3_2).normalized * -tempFloat;
        }
    }

    private float totalnitrotime;
    private float nitroingtime;
    private int nitroingtimeint;
    /// <summary>
    /// Unsigned speed in m/s when the drift began; it sets the drift floor and the nitro gain.
    /// </summary>
    private float driftStartSpeed;
    /// <summary>
    /// Target body yaw during a drift in degrees, positive to the right; Drift grows it and clamps
    /// it to MAX_DRIFT_BODY_ANGLE.
    /// </summary>
    private float driftAngle;

    float CalcNitroPercent()
    {
        // Gauge gain = t^1.3 × start speed / (driftAccelerationABS × originTopSpeed_ ×
        // driftNitroRatio). Example: 2 s, 60 m/s, 7, 80 and 1 give 2.462 × 60 / 560 ≈ 0.264, about
        // 26% of the gauge.
        return Mathf.Pow(nitroShiftTime, 1.3f) * driftStartSpeed / (driftAccelerationABS * originTopSpeed_ * driftNitroRatio);
    }

    private float floatStartTime = 0;

    /// <summary>
    /// Sets up a new drift: HUD and skid sound for the player, zeroed counters, the gauge base, the
    /// speed floor and an opening 30° drift angle toward the steer side (zero steer counts as
    /// left).
    /// </summary>
    private void InitDrift()
    {
        if (!isAICar)
        {
            CancelInvoke("DelayedInactiveDriftLabel");
            gamescene.InGamePage.ShowDriftDis();
            AudioController.instance.play(AudioType.Skid);
        }
        OneTimeDriftDis = 0;
        DriftInt = 0;
        DriftDirChangeFlag = true;
        nitroShiftTime = 0;
        nitroPercentTemp = 0;
        nitroPercentX = nitroPercentShow;
        driftStartSpeed = currentSpeedABS;
        if (!isAICar)
        {
            // Example: player at 30 m/s gives (30 − 10) × 3.6 = 72 km/h, raised to the 90 floor.
            // AI use only 4 m/s of range: (30 − 4) × 3.6 = 93.6.
            dynamicdriftMinSpeed = (driftStartSpeed - driftStartToMinRange) * Mps2Kph;
        }
        else
        {
            dynamicdriftMinSpeed = (driftStartSpeed - driftStartToMinRange * 0.4f) * Mps2Kph;
        }
        if (dynamicdriftMinSpeed < driftMinSpeed)
        {
            dynamicdriftMinSpeed = driftMinSpeed;
        }
        if (steerValue > 0)
        {
            driftDirection = SteerDirection.Right;
            driftAngle = 30;
        }
        else
        {
            driftDirection = SteerDirection.Left;
            driftAngle = -30;
        }
        if (isAICar)
        {
            PSPlay();
        }

    }

    /// <summary>
    /// The direction argument is not used. Only an AI car that is steering and at driftMinSpeed +
    /// 10 or more (100 km/h after Awake) enters a drift.
    /// </summary>
    public void FingerSwipeDrift(FingerGestures.SwipeDirection dir)
    {
        if (steering)
        {
            if (currentSpeedKPH >= driftMinSpeed + 10 && isAICar)
            {
                SetState(CarState.Drift);
            }
        }
    }

    /// <summary>
    /// Chooses the drift release threshold and the exit rule for the player; set by InitData and
    /// SetIsButtonControl.
    /// </summary>
    private bool isButtonControl;
    private int stopdriftcount;

    public void SetIsButtonControl(bool b)
    {
        isButtonControl = b;
    }

    /// <summary>
    /// Updates drift angle and body lean each step. A weak steer eases driftAngle toward zero and
    /// nudges the yaw. In Run the body leans and a braking player may start a drift. In Drift the
    /// angle grows with steer, countersteer can end it, and the player's exit rules apply.
    /// </summary>
    void Drift(float deltaTime)
    {
        // "Released" means |steer| under 0.9 for buttons or under 0.7 for tilt; with the body past
        // ±15° the root is nudged in the lean direction.
        if ((Mathf.Abs(steerValue) < 0.9f && isButtonControl) || (Mathf.Abs(steerValue) < 0.7f && !isButtonControl))
        {
            if (driftCarAngleBody > 15)
            {
                carTransform.RotateAround(Vector3.up, drifthelpRatio * deltaTime);
            }
            else if (driftCarAngleBody < -15)
            {
                carTransform.RotateAround(Vector3.up, -drifthelpRatio * deltaTime);
            }

            driftAngle = Mathf.Lerp(driftAngle, 0, deltaTime * driftReturnRatio);
        }

        if (state == CarState.Run)
        {
            // Outside a drift the body leans up to 5° with the steer.
            driftCarAngleBody = Mathf.Lerp(driftCarAngleBody, steerValue * 5, deltaTime * 1.5f);
            if (steering)
            {
                if ((inputBrakeL && inputBrakeL.pressed) || (inputBrakeR && inputBrakeR.pressed))
                {
                    // A player who steers and brakes at driftMinSpeed + 10 (100 km/h) or more
                    // enters a drift.
                    if (!isAICar && currentSpeedKPH >= driftMinSpeed + 10)
                    {
                        SetState(CarState.Drift);
                    }
                }
            }
        }
        else if (state == CarState.Drift)
        {
            OneTimeDriftDis += currentSpeed * deltaTime;
            if (!isAICar)
            {
                DriftInt = (int)OneTimeDriftDis;
                gamescene.InGamePage.SetDriftDisText((int)OneTimeDriftDis);
                gamescene.InGamePage.IncreaseMud();

            }
            // The angle grows at 25°/s × steer, and at 65°/s once past 35°: 0.5 then 1.3 per 0.02
            // s step at full steer.
            driftAngle += steerValue * 25 * deltaTime;
            if (Mathf.Abs(driftAngle) > 35)
            {
                driftAngle += steerValue * 40 * deltaTime;
            }

            if (steerDirection == driftDirection && !DriftDirChangeFlag)
            {
                DriftDirChangeFlag = true;
            }

            // On the first step of countersteer the drift angle jumps to the current body angle
            // and then moves 40°/s toward the new side; under 15° the drift ends. The flag re-arms
            // once the steer matches the drift side again.
            if (steerDirection != driftDirection)   //极端情况
            {
                if (DriftDirChangeFlag)
                {
                    driftAngle = driftCarAngleBody;
                    DriftDirChangeFlag = false;
                }
                driftAngle += steerValue * 40 * deltaTime;
                if (Mathf.Abs(driftAngle) < 15)
                {
                    if (!isAICar)
                    {
                        AudioController.instance.stop(AudioType.Skid);
                    }
                    SetState(CarState.Run);
                }

            }
            // The angle is clamped, the body follows 2.5 × dt of the way, and a final clamp
            // catches any overshoot.
            driftAngle = Mathf.Clamp(driftAngle, -MAX_DRIFT_BODY_ANGLE, MAX_DRIFT_BODY_ANGLE);
            driftCarAngleBody = Mathf.Lerp(driftCarAngleBody, driftAngle, deltaTime * 2.5f);
            if (Mathf.Abs(driftCarAngleBody) > MAX_DRIFT_BODY_ANGLE)
            {
                driftCarAngleBody = (driftCarAngleBody > 0) ? MAX_DRIFT_BODY_ANGLE : -MAX_DRIFT_BODY_ANGLE;
            }
            if (!isAICar)
            {
                if (isButtonControl)
                {
                    // Button players leave a drift below driftMinSpeed − 10 (80 km/h) or when the
                    // body is under 20° with no steer button held. Tilt players also leave below
                    // 80 km/h, or when under 20° with |steer| under 0.4.
                    if (currentSpeedKPH < driftMinSpeed - 10 || (Mathf.Abs(driftCarAngleBody) < 20 && !inputSteerL.pressed && !inputSteerR.pressed))
                    {
                        stopdriftcount++;
                        AudioController.instance.stop(AudioType.Skid);
                        SetState(CarState.Run);
                    }
                }
                else if (currentSpeedKPH < driftMinSpeed - 10 || (Mathf.Abs(driftCarAngleBody) < 20 && Mathf.Abs(steerValue) < 0.4f))
                {
                    stopdriftcount++;
                    AudioController.instance.stop(AudioType.Skid);
                    gamescene.EndDriftInfo(currentSpeedKPH, driftCarAngleBody, steerValue);
                    SetState(CarState.Run);
                }
            }
            else
            {
                // AI at drift-over nodes get twice the yaw help.
                if (roadSystem.pathNodes[currentTargetIndex].isDriftOverPoint)
                {
                    if (driftCarAngleBody > 15)
                    {
                        carTransform.RotateAround(Vector3.up, drifthelpRatio * 2 * deltaTime);
                    }
                    else if (driftCarAngleBody < -15)
                    {
                        carTransform.RotateAround(Vector3.up, -drifthelpRatio * 2 * deltaTime);
                    }
                }
            }
        }
        else if (state == CarState.Reverse)
        {
            driftCarAngleBody = Mathf.Lerp(driftCarAngleBody, steerValue * 5, deltaTime);
        }
    }

    /// <summary>
    /// Re-targets to the nearest node, then applies the normal advance rules.
    /// </summary>
    public void ResetTargetNode()
    {
        currentTargetIndex = roadSystem.GetNearestTargetPathNode(carTransform.position);
        wantSteerAngleABS = 0;
        UpdateTargetNode();
    }
    public void InitTargetNode()
    {
        // The start node's first successor, as used by InitData.
        currentTargetIndex = roadSystem.StartNode.nextPoints[0].index;
    }

    /// <summary>
    /// Advances when the car is under 10 short of the node's plane, passed nodes included. An AI
    /// whose currentRank is above the player's rank chooses a successor using heading and position.
    /// The target is re-searched when the node is behind the car (over 130°) or far away (over 140)
    /// while steering hard. disToNextTarget comes from the start of this FixedUpdate.
    /// </summary>
    void UpdateTargetNode()
    {
        Transform node = roadSystem.pathNodes[currentTargetIndex].transform;
        Vector3 pos = node.right * targetOffset + node.position;
        float distance = disToNextTarget;
        tempAngle = Vector3.Angle(carTransform.forward, pos - carTransform.position);
        if (distance < 10)
        {
            if (isAICar)
            {
                if (currentRank > GameScene.playerRank)
                {
                    currentTargetIndex = roadSystem.GetNextIndex(currentTargetIndex, carTransform.forward, carTransform.position);
                }
                else
                {
                    currentTargetIndex = roadSystem.GetNextIndex(currentTargetIndex);
                }
            }
            else
            {
                currentTargetIndex = roadSystem.GetNextIndex(currentTargetIndex);
            }
            CanDrift = true;
        }
        if ((distance > 140 && wantSteerAngleABS > 20) || (tempAngle > 130))
        {
            currentTargetIndex = roadSystem.GetNearestTargetPathNode(carTransform.position);
        }
    }

    void Sound()
    {
        // Engine
        if (engineSound != null)
        {
            if (state != CarState.Reverse)
            {
                engineSound.volume = Mathf.Lerp(engineSound.volume, Mathf.Clamp((1), 0.35f, 0.85f), Time.deltaTime * 5);
            }
            else
            {
                engineSound.volume = Mathf.Lerp(engineSound.volume, Mathf.Clamp((Mathf.Abs(1)), 0.35f, 0.85f), Time.deltaTime * 5);
            }
            // Pitch follows the speed fraction: half of top speed gives 1.5. Reverse speeds give a
            // negative fraction, which Lerp clamps to pitch 1.
            engineSound.pitch = Mathf.Lerp(engineSound.pitch, Mathf.Lerp(1, 2, currentSpeed / topSpeed), Time.deltaTime * 5);
        }

        if (isAICar)
        {
            return;
        }

        // Skid
        if (skidSound != null)
        {
            if (state == CarState.Drift)
            {
                // Drift skid volume is the slip fraction: 45° against a 90° limit gives 0.5.
                // Outside a drift the volume drops to 0 only once the body is within 2° of the
                // heading.
                skidSound.volume = Mathf.Lerp(0, 1, carAngleABS / MAX_DRIFT_BODY_ANGLE);
            }
            else if (carAngleABS < 2)
            {
                skidSound.volume = 0;
            }
        }
    }

    /// <summary>
    /// Ignored for AI and after the race ends.
    /// </summary>
    public void PlaySound(int soundType)
    {
        if (isAICar || gameOver)
        {
            return;
        }

        if (soundType == SOUND_ENGINE && engineSound != null)
        {
            engineSound.Play();
        }
        else if (soundType == SOUND_CRASH && impactSound != null)
        {
            impactSound.Play();
        }
        else if (soundType == SOUND_JET && jetSound != null)
        {
            jetSound.Play();
        }
    }

    public void StopSound()
    {
        if (engineSound != null)
        {
            engineSound.Stop();
        }
    }

    /// <summary>
    /// Runs one second after a drift ends, via SetState.
    /// </summary>
    void DelayedInactiveDriftLabel()
    {
        gamescene.InGamePage.HideDriftDis();
    }
    /// <summary>
    /// Setting the current state does nothing and raises no event. Every state except Drift reports
    /// the player's drift distance and schedules hiding the drift label. Empty, Reverse and
    /// GameOver fold unfinished drift gain into the gauge base; Empty also stops the body, and Run
    /// clears the drift angle.
    /// </summary>
    public void SetState(CarState st)
    {
        if (state == st)
        {
            return;
        }
        if (OnStateChanged != null)
        {
            OnStateChanged(st);
        }
        state = st;

        switch (state)
        {
            case CarState.Empty:
                if (!isAICar)
                {
                    ItemManager.Instance.UpdateMissionStatus(MissionType.Drift, DriftInt);
                    DriftInt = 0;
                    OneTimeDriftDis = 0;
                    CancelInvoke("DelayedInactiveDriftLabel");
                    Invoke("DelayedInactiveDriftLabel", 1f);
                }
                nitroShiftTime = 0;
                carrig.velocity = Vector3.zero;
                carrig.angularVelocity = Vector3.zero;
                // Example: base 0.4 with drift gain 0.3 gives 0.7; 0.8 with 0.3 caps at 1.0.
                if (nitroPercentTemp != 0)
                {
                    nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
                    nitroPercentTemp = 0;
                }
                nitroPercentShow = nitroPercentX;
                break;
            case CarState.Run:
                if (!isAICar)
                {
                    ItemManager.Instance.UpdateMissionStatus(MissionType.Drift, DriftInt);
                    DriftInt = 0;
                    OneTimeDriftDis = 0;
                    CancelInvoke("DelayedInactiveDriftLabel");
                    Invoke("DelayedInactiveDriftLabel", 1f);
                }
                driftAngle = 0;
                break;
            case CarState.Reverse:
                if (!isAICar)
                {
                    ItemManager.Instance.UpdateMissionStatus(MissionType.Drift, DriftInt);
                    DriftInt = 0;
                    OneTimeDriftDis = 0;
                    CancelInvoke("DelayedInactiveDriftLabel");
                    Invoke("DelayedInactiveDriftLabel", 1f);
                }
                nitroShiftTime = 0;
                if (nitroPercentTemp != 0)
                {
                    nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
                    nitroPercentTemp = 0;
                }
                nitroPercentShow = nitroPercentX;
                break;
            case CarState.Drift:
                InitDrift();
                break;
            case CarState.GameOver:
                if (!isAICar)
                {
                    ItemManager.Instance.UpdateMissionStatus(MissionType.Drift, DriftInt);
                    DriftInt = 0;
                    OneTimeDriftDis = 0;
                    CancelInvoke("DelayedInactiveDriftLabel");
                    Invoke("DelayedInactiveDriftLabel", 1f);
                    SetNitroState(NosState.None);
                }
                nitroShiftTime = 0;
                if (nitroPercentTemp != 0)
                {
                    nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
                    nitroPercentTemp = 0;
                }
                nitroPercentShow = nitroPercentX;
                break;
        }
    }

    private XCarController otherCar;
    private Vector3 wallNormal;
    /// <summary>
    /// The most recent wall contact, which the Rotate coroutine keeps reading while it runs.
    /// </summary>
    private Collision lastWallCollision;

    /// <summary>
    /// Sorts hits by layer. Road contacts flatten the heading and keep 98% of speed. Roadside walls
    /// are classed by angle as scrape, head-on crash or bounce. Car contacts make AI cars swerve
    /// away for a short time.
    /// </summary>
    void OnCollisionEnter(Collision co)
    {

        if (!GlobalDefine.IsSmallPhone())
        {
            Singleton<FXManager>.Instance.CollisionSpark(co, carrig.velocity);
        }
        // Road
        if (co.gameObject.layer == Var.LAYER_Road)
        {
            runningForward = new Vector3(runningForward.x, 0, runningForward.z);
            runningForward.Normalize();
            tempVector3 = runningForward * currentSpeed * speedDecreaseRatio;
            carrig.velocity = new Vector3(tempVector3.x, carrig.velocity.y, tempVector3.z);
        }

        // RoadBlock
        else if (co.gameObject.layer == Var.LAYER_RoadSide)
        {
            #region
            // Any wall hit turns off the speed-loss guard for 10 s and ends a running dodge.
            CanMaintainSpeed = false;
            CanSteer = true;
            StopCoroutine("AICarDodge");
            CancelInvoke("ResetCanMaintainSpeed");
            Invoke("ResetCanMaintainSpeed", 10f);

            lastWallCollision = co;

            wallNormal = -co.contacts[0].normal;

            // The angle between the flipped contact normal and the car's forward selects the case:
            // above 35° and below 95° is a scrape, below 35° a head-on crash, and exactly 35° or
            // 95° and above a bounce.
            tempAngle = Vector3.Angle(wallNormal, carTransform.forward);
                #region 转弯
            if (tempAngle > 35 && tempAngle < 95)
            {
                if (!isAICar)
                {
                    AudioController.instance.play(AudioType.Hit);
                }
                // A drifting scrape straightens the root to the body, ends the drift, keeps 98% of
                // speed and runs Rotate gently (1.5). Otherwise Rotate runs at 3.5. Either way AI
                // steering is locked for 0.2 s.
                if (state == CarState.Drift)
                {
                    carTransform.forward = carBodyTransform.forward;
                    runningForward = carTransform.forward;
                    driftCarAngleBody = 0;
                    driftAngle = 0;
                    SetState(CarState.Run);
                    AudioController.instance.stop(AudioType.Skid);
                    tempVector3 = runningForward * currentSpeed;
                    tempVector3.y = 0;
                    tempVector3 *= speedDecreaseRatio;
                    tempVector3.y = carrig.velocity.y;
                    carrig.velocity = tempVector3;
                    CancelInvoke("RecoverAIRotate");
                    CanRotate = false;
                    Invoke("RecoverAIRotate", 0.2f);
                    rotatevalue = 1.5f;
                    StopCoroutine("Rotate");
                    StartCoroutine("Rotate");
                }
                else
                {
                    rotatevalue = 3.5f;
                    CancelInvoke("RecoverAIRotate");
                    CanRotate = false;
                    Invoke("RecoverAIRotate", 0.2f);
                    StopCoroutine("Rotate");
                    StartCoroutine("Rotate");
                }
            }
                #endregion
                #region 撞树
            else if (Mathf.Abs(tempAngle) < 35)
            {
                // Head-on hits under 40 m/s (144 km/h) return at once, before the spin reset and
                // crash sound below.
                if (currentSpeed < 40)
                {
                    return;
                }

                if (!isAICar)
                {
                    AudioController.instance.play(AudioType.Crash);
                }
            
                // A contact on the car's left side (local x < 0) plays crash type 3, otherwise
                // type 4.
                tempVector3 = carTransform.InverseTransformPoint(co.contacts[0].point);
                ShowPlayerSelfDestroyScene((tempVector3.x < 0) ? 3 : 4);
            }
                #endregion
                #region 弹开
            else
            {
                if (!isAICar)
                {
                    AudioController.instance.play(AudioType.Hit);
                }
                // A bounce straightens the root, ends any drift and, on the ground, pushes away
                // along the flat contact normal in proportion to the speed fraction; then the
                // velocity is set to 98% of speed along the new heading.
                carTransform.forward = carBodyTransform.forward;
                runningForward = carTransform.forward;
                driftCarAngleBody = 0;
                driftAngle = 0;
                SetState(CarState.Run);
                if (!floating)
                {
                    tempVector3 = co.contacts[0].normal;
                    tempVector3.y = 0;
                    tempVector3.Normalize();
                    carrig.AddForceAtPosition(tempVector3 * 1000 * currentSpeedABS / topSpeed, carTransform.position, ForceMode.VelocityChange);
                }
                carrig.velocity = runningForward * currentSpeed * speedDecreaseRatio;

            }
                #endregion
            carrig.angularVelocity = Vector3.zero;
            PlaySound(SOUND_CRASH);
            #endregion
        }
        else if (co.gameObject.layer == Var.LAYER_Car && !gameOver)
        {
            #region
            // The player only hears the hit. An AI ends its drift and swerves away: −1 when the
            // other car is to its right, 1 when not, weakened at high speed. It swerves 0.3 s from
            // another AI and 0.5 s from the player.
            otherCar = co.gameObject.GetComponent<XCarController>();

            if (!isAICar)
            {
                AudioController.instance.play(AudioType.Hit);
                return;
            }
            if (state == CarState.Drift)
            {
                SetState(CarState.Run);
                PSStop();
            }
            if (Vector3.Cross(transform.forward, otherCar.transform.position - transform.position).y > 0)
            {
                DodgeDir = -1;
            }
            else
            {
                DodgeDir = 1;
            }

            if (currentSpeedABS >= 50)
            {
                DodgeDir *= 0.6f;
                
            }
            if (currentSpeedABS >= 65)
            {
                DodgeDir *= 0.6f;

            }
            if (otherCar.isAICar)
            {
                dodgetime = aidodgetime;
            }
            else
            {
                dodgetime = playerdodgetime;
            }
            StopCoroutine("AICarDodge");
            StartCoroutine("AICarDodge");

            #endregion
        }
    }
    private float dodgetime = 0;
    private float playerdodgetime = 0.5f;
    private float aidodgetime = 0.3f;
    private float rotatevalue = 0;
    private float blockCount;
    private float carblockCount;
    XCarController bcar;
    private float carupsidedownCount;
    private float playerblockCount;
    float angleToNodeHeading;

    private bool CanSteer = true;
    /// <summary>
    /// Restarted on every car hit, so a later hit replaces the remaining dodge time.
    /// </summary>
    private IEnumerator AICarDodge()
    {
        CanSteer = false;
        yield return new WaitForSeconds(dodgetime);
        CanSteer = true;
    }

    private void ResetCanMaintainSpeed()
    {
        CanMaintainSpeed = true;
    }

    private void RestrictAIRotate()
    {
        CanRotate = false;
    }
    /// <summary>
    /// Invoked 0.2 s after a scrape to allow AI steering again.
    /// </summary>
    private void RecoverAIRotate()
    {
        CanRotate = true;
    }
    /// <summary>
    /// For 0.15 s (AI) or 0.1 s (player) of game time, each frame turns the car toward whichever
    /// wall tangent is closer to its heading, slides it sideways at 20 units per second, resets
    /// velocity to 98% along runningForward and adds a small push between the wall normal and the
    /// heading.
    /// </summary>
    private IEnumerator Rotate()
    {
        float scrapeTime;
        if (isAICar)
        {
            scrapeTime = 0.15f;
        }
        else
        {
            scrapeTime = 0.1f;
        }

        float timer = scrapeTime;
        while (timer > 0)
        {
            // The cross product of the normal with up lies flat along the wall.
            Vector3 wallTangent = Vector3.Cross(wallNormal, Vector3.up);

            float angleToTangent = Vector3.Angle(wallTangent, carTransform.forward);
            float angleToBackTangent = Vector3.Angle(-wallTangent, carTransform.forward);
            if (angleToTangent < angleToBackTangent)
            {
                carTransform.RotateAroundLocal(Vector3.up, -rotatevalue * Time.deltaTime);
                carTransform.position += -carTransform.right * 20 * Time.deltaTime;
            }
            else
            {
                carTransform.RotateAroundLocal(Vector3.up, rotatevalue * Time.deltaTime);
                carTransform.position += carTransform.right * 20 * Time.deltaTime;
            }
            tempVector3 = runningForward * currentSpeed;
            tempVector3.y = 0;
            tempVector3 *= speedDecreaseRatio;
            tempVector3.y = carrig.velocity.y;
            carrig.velocity = tempVector3;
            // This reads lastWallCollision, stored from the last wall hit. The side push is halfway between that
            // normal and the heading.
            tempVector3 = (lastWallCollision.contacts[0].normal + runningForward) / 2;
            tempVector3.y = 0;
            tempVector3.Normalize();
            carrig.AddForceAtPosition(tempVector3 * 10 * currentSpeedABS / topSpeed, carTransform.position, ForceMode.VelocityChange);
            yield return 0;
            timer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Anti-roll: at a roll of 80–180° the car spins about its forward at −15, and at 180–280° at
    /// +15, but only when it is spinning slower than 15. Exactly 180 takes the first branch.
    /// </summary>
    void OnCollisionStay(Collision co)
    {
        if (showingDestoryEffect)
        {
            return;
        }
        rollAngle = JudgeAngleZ(carTransform.eulerAngles.z);
        if (rollAngle >= 80 && rollAngle <= 180)
        {
            if (carrig.angularVelocity.magnitude < 15)
            {
                carrig.angularVelocity = transform.forward * -15;
            }
        }
        else if (rollAngle >= 180 && rollAngle <= 280)
        {
            if (carrig.angularVelocity.magnitude < 15)
            {
                carrig.angularVelocity = transform.forward * 15;
            }
        }
    }

    private float rollAngle;

    /// <summary>
    /// Wraps a value into 0–360; 360 itself stays 360.
    /// </summary>
    private float JudgeAngleZ(float z)
    {
        while (z < 0)
        {
            z += 360;
        }
        while (z > 360)
        {
            z -= 360;
        }
        return z;
    }

    private RaycastHit[] hitGround;
    public bool floating = false;
    /// <summary>
    /// Tracks airborne time and tilt. After 0.5 s in the air outside a drift the gauge gains a
    /// little each frame; after maxFloatTime the car resets. Tilt over 45° hides the shadow, and
    /// over 85° resets an AI. In the air nose-down pitch is limited to 4°.
    /// </summary>
    private void CheckException()
    {
        if (!suspensionFL.isTouchGround && !suspensionFR.isTouchGround && !suspensionRL.isTouchGround && !suspensionRR.isTouchGround)
        {
            if (floating)
            {
                tempFloat = Time.time - floatStartTime;
                if (state != CarState.Drift)
                {
                    if (tempFloat > 0.5)
                    {
                        // Air gain is 7% of the frame time per frame (0.07 per second) added to
                        // the gauge rebuilt from nitroTime.
                        floatingShiftTime = Time.deltaTime * 0.07f;
                        nitroPercentTemp = CalFloatingNitro();
                        nitroPercentX = nitroTime / nitroMaxTime;
                        nitroPercentShow = Mathf.Clamp01(nitroPercentX + nitroPercentTemp);
                        nitroTime = nitroMaxTime * nitroPercentShow;
                    }
                }

                if (tempFloat > maxFloatTime)
                {
                    ResetCar();
                    return;
                }
            }
            else
            {
                // On the first airborne frame the time is recorded, the speed-loss guard is
                // switched off and the player's dust stops.
                floatingShiftTime = 0;
                floating = true;
                CanMaintainSpeed = false;
                floatStartTime = Time.time;
                if (!isAICar)
                {
                    PSStop();
                }
            }
        }
        else
        {
            if (floating)
            {
                floatingShiftTime = 0;
                floating = false;
                CanMaintainSpeed = true;
                if (!isAICar)
                {
                    // On landing the speed guard returns, and the player's dust restarts only if
                    // the car is moving forward.
                    if (currentSpeed > 0.1f)
                    {
                        PSPlay();
                    }
                }
            }
        }

        tempAngle = Vector3.Angle(carTransform.up, Vector3.up);
        if (!isAICar)
        {
            GameHelper.SetActive(shadowProjectorParent, (tempAngle > 45) ? false : bodyVisible);
        }
        else
        {
            ShadowPlaneParent.gameObject.active = (tempAngle > 45) ? false : bodyVisible;
            AICanShowShadow = (tempAngle > 45) ? false : true;
        }

        // A player tilted past 85° is left to OnCollisionStay's roll correction and skips the
        // pitch clamp below.
        if (tempAngle > 85)
        {
            if (isAICar)
            {
                ResetCar();
            }
            else
            {
                return;
            }
            return;
        }

        if (floating)
        {
            tempVector3 = carTransform.localEulerAngles;
            // A positive x Euler angle pitches the nose down, so values between 4 and 180 are held
            // at 4 while nose-up values, stored near 360, are untouched.
            if (tempVector3.x < 180 && tempVector3.x > 4)
            {
                tempVector3.x = 4;
            }
            carTransform.localEulerAngles = tempVector3;
        }
    }
    float floatingShiftTime = 0;
    private float CalFloatingNitro()
    {
        // The air gain is just the last frame's floatingShiftTime.
        return floatingShiftTime;
    }
    /// <summary>
    /// Clears both steer and brake inputs, gear, brake and boost flags, and the crash-scene flag.
    /// </summary>
    void ResetInput()
    {
        showingDestoryEffect = false;
        if (inputSteerL != null) { inputSteerL.ClearValue(); }
        if (inputSteerR != null) { inputSteerR.ClearValue(); }
        if (inputBrakeL != null) { inputBrakeL.ClearValue(); }
        if (inputBrakeR != null) { inputBrakeR.ClearValue(); }
        gearing = false;
        braking = false;
        nitroing = false;
        SetNitroState(NosState.None);
    }
    private bool DriftDirChangeFlag = false;
    /// <summary>
    /// Puts the car back on the road. It restores time scale, swaps the shadows, clears input and
    /// boost, places the car via roadSystem, faces the target node with pitch removed, and pushes
    /// forward for 0.1 s. It then grants 1 s of invincibility on the damage layer, resets the
    /// camera or re-targets (AI), and enters Run. Without a road system it does nothing.
    /// </summary>
    public void ResetCar()
    {
        if (roadSystem == null) { return; }

        // A crash scene slows time to 0.1, and this restores it.
        Time.timeScale = 1;
        showingDestoryEffect = false;
        if (isAICar)
        {
            ShadowPlaneParent.gameObject.active = true;
            shadowProjectorParent.active = false;
            PSStop();
        }
        else
        {
            ShowTailLight(false);
            shadowProjectorParent.active = true;
            ShadowPlaneParent.gameObject.active = false;
            PSPlay();
        }
        GameHelper.SetActive(carRank, false);

        ResetInput();
        PlaySound(SOUND_ENGINE);
        driftCarAngleBody = 0;
        floating = false;

        //Reset Car Position && Rotation
        roadSystem.SetResetPositionNew(this);
        transform.LookAt(roadSystem.pathNodes[currentTargetIndex].transform.position);
        // Subtracting the x Euler angle leaves only yaw and roll.
        carTransform.eulerAngles -= Vector3.right * carTransform.eulerAngles.x;
        carrig.velocity = Vector3.zero;

        // For 0.1 s the car is held at 25 m/s (90 km/h) forward and kept out of Reverse.
        StartCoroutine("SetCarVelToFixedSpeed");
        carrig.angularVelocity = Vector3.zero;
        carrig.drag = 0;
        carrig.angularDrag = 0;
        carrig.position = carTransform.position;
        carrig.rotation = carTransform.rotation;

        invincibleTime = INVINCIBLE_TIME;
        gameObject.layer = Var.LAYER_CarDamage;
        colliderObject.layer = Var.LAYER_CarDamage;
        runningForward = carTransform.forward;
        carBodyTransform.localEulerAngles = Vector3.zero;
        driftAngle = 0;

        // Camera
        if (!isAICar && carCamera != null)
        {
            carCamera.ResetInitDistance();
        }
        else
        {
            ResetTargetNode();
        }

        SetState(CarState.Run);
    }

    /// <summary>
    /// Ends the boost and holds the car still for 0.1 s.
    /// </summary>
    public void RestartCarReset()
    {
        SetNitroState(NosState.None);
        nitroing = false;
        StartCoroutine("SetCarVelToZero");
    }

    private IEnumerator SetCarVelToZero()
    {
        float timer = 0.1f;
        while (timer > 0)
        {
            carrig.velocity = Vector3.zero;
            yield return 0;
            timer -= Time.deltaTime;
        }
    }

    private IEnumerator SetCarVelToFixedSpeed()
    {
        float timer = 0.1f;
        while (timer > 0)
        {
            carrig.velocity = carTransform.forward * 25;
            if (state == CarState.Reverse) { SetState(CarState.Run); }
            yield return 0;
            timer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Change detection uses the left light's active flag; the illumination offset switches between
    /// 0 (on) and 0.5 (off).
    /// </summary>
    void ShowBrakeLight(bool visible)
    {
        if (brakeLightL.gameObject.active == visible)
        {
            return;
        }
        if (warningLightsMaterial != null)
        {
            warningLightsMaterial.SetTextureOffset("_Illum", new Vector2(0.0f, (visible) ? 0.0f : 0.5f));
        }
        GameHelper.SetActive(brakeLightL.gameObject, visible);
        GameHelper.SetActive(brakeLightR.gameObject, visible);
    }

    /// <summary>
    /// Shows only when the nitro effect option is enabled, with a 1.5 s trail; hiding always
    /// happens.
    /// </summary>
    void ShowTrailRender(bool visible)
    {
        if (trailRendererL == null)
        {
            return;
        }

        if (visible == true)
        {
            if (!trailRendererL.gameObject.active && GlobalDefine.GetEnableEffectType(GlobalDefine.SetType.CAR_NITROL_EFFECT))
            {
                trailRendererL.time = 1.5f;
                trailRendererR.time = 1.5f;
                GameHelper.SetActive(trailRendererL.gameObject, true);
                GameHelper.SetActive(trailRendererR.gameObject, true);
            }
        }
        else
        {
            GameHelper.SetActive(trailRendererL.gameObject, false);
            GameHelper.SetActive(trailRendererR.gameObject, false);
        }
    }

    void ShowSuperTrailRender(bool visible)
    {
        if (supertrailRendererL == null)
        {
            return;
        }

        if (visible == true)
        {
            if (!supertrailRendererL.gameObject.active && GlobalDefine.GetEnableEffectType(GlobalDefine.SetType.CAR_NITROL_EFFECT))
            {
                supertrailRendererL.time = 1.5f;
                supertrailRendererR.time = 1.5f;
                GameHelper.SetActive(supertrailRendererL.gameObject, true);
                GameHelper.SetActive(supertrailRendererR.gameObject, true);
            }
        }
        else
        {
            GameHelper.SetActive(supertrailRendererL.gameObject, false);
            GameHelper.SetActive(supertrailRendererR.gameObject, false);
        }
    }

    /// <summary>
    /// Tail trails follow the nitro effect option in the same way.
    /// </summary>
    void ShowTailLight(bool visible)
    {
        if (TailLightL == null)
        {
            return;
        }

        if (visible)
        {
            if (!TailLightL.gameObject.active && GlobalDefine.GetEnableEffectType(GlobalDefine.SetType.CAR_NITROL_EFFECT))
            {
                GameHelper.SetActive(TailLightL.gameObject, true);
                GameHelper.SetActive(TailLightR.gameObject, true);
            }
        }
        else
        {
            GameHelper.SetActive(TailLightL.gameObject, false);
            GameHelper.SetActive(TailLightR.gameObject, false);
        }
    }

    /// <summary>
    /// Race-finished flag, separate from CarState.GameOver. GameOver, Eliminate and
    /// SetGameoverState set it; it blocks resets, sounds, boost and car-hit handling.
    /// </summary>
    private bool gameOver;

    /// <summary>
    /// Runs once. AI cars are frozen in place 2 s later, and for the player the UI's game-over
    /// function is run.
    /// </summary>
    void GameOver()
    {
        if (gameOver) { return; }
        gameOver = true;
        if (isAICar)
        {
            CancelInvoke("FreezeAll");
            Invoke("FreezeAll", 2);
        }
        if (!isAICar)
        {
			Singleton<UIStateManager>.Instance.RunFunction("GameOver",-1, null);
        }
    }

    private void FreezeAll()
    {
        carrig.constraints = RigidbodyConstraints.FreezeAll;
    }

    /// <summary>
    /// Like ResetCar but keeps the current position, re-enables the component and auto gas, empties
    /// the gauge and restarts the AI random-dust wait.
    /// </summary>
    public void Restart_CarSetting()
    {
        if (roadSystem == null) { return; }
        showingDestoryEffect = false;
        autoGas = true;
        enabled = true;
        if (isAICar)
        {
            ShadowPlaneParent.gameObject.active = true;
            shadowProjectorParent.active = false;
            // At −10000, RandomPSPlay cannot fire for 10000 steps (200 s at 0.02 s).
            PSPlayPoss = -10000;
            PSStop();
            if (DirtsEffect[0] != null)
            {
                DirtsEffect[0].Clear();
                DirtsEffect[1].Clear();
            }
        }
        else
        {
            ShowTailLight(false);
            shadowProjectorParent.active = true;
            ShadowPlaneParent.gameObject.active = false;
            PSPlay();
        }
        GameHelper.SetActive(carRank, false);

        ResetInput();
        PlaySound(SOUND_ENGINE);
        driftCarAngleBody = 0;
        floating = false;

        //Reset Car Position && Rotation

        carrig.velocity = Vector3.zero;
        carrig.angularVelocity = Vector3.zero;
        carrig.drag = 0;
        carrig.angularDrag = 0;
        carrig.position = carTransform.position;

        invincibleTime = INVINCIBLE_TIME;
        gameObject.layer = Var.LAYER_CarDamage;
        colliderObject.layer = Var.LAYER_CarDamage;
        runningForward = carTransform.forward;
        carBodyTransform.localEulerAngles = Vector3.zero;
        driftAngle = 0;

        // Camera
        if (!isAICar && carCamera != null)
        {
            carCamera.ResetInitDistance();
        }
        else
        {
            ResetTargetNode();
        }

        nitroShiftTime = 0;
        nitroTime = 0;
        nitroPercentTemp = 0;
        nitroPercentShow = 0;

        SetState(CarState.Run);
    }

    void isReverse()
    {
        tempAngle = 0;
    }

    #region Rank
    private Material rankMaterial;
    public int currentRank;
    /// <summary>
    /// Index into GameScene.DistanceToPlayer for this car; AI with id 0 get no speed penalty in the
    /// trailing branch.
    /// </summary>
    public int playerId;
    public int currentRoundNumber;
    /// <summary>
    /// Set once the origin trigger is crossed and copied into rank info.
    /// </summary>
    public bool crossori;
    public bool eliminated;
    public bool finished;
    public int disToNextTarget;

    /// <summary>
    /// dis = the node's distance to the end (the reverse figure on anticlockwise tracks) + the
    /// straight distance to the node. Example: 1200 + 15 = 1215. An index outside the node array
    /// gives 0.
    /// </summary>
    public void GetPlayerRankInfo(PlayerRankInfo info)
    {
        info.playerId = playerId;
        info.currentRound = currentRoundNumber;
        info.currentWayPointIndex = currentTargetIndex;
        info.CrossOriginalPoint = crossori;
        info.Eliminated = eliminated;
        info.Finished = finished;
        if (info.currentWayPointIndex < 0 || info.currentWayPointIndex >= roadSystem.pathNodesLength)
        {
            info.dis = 0;
        }
        else
        {
            XRoadPathNode node = roadSystem.pathNodes[info.currentWayPointIndex];
            info.dis = (((roadSystem.antiClockwise) ? node.disToEndR : node.disToEnd) + Vector3.Distance(carTransform.position, node.transform.position));
        }
    }

    /// <summary>
    /// rankMaterial is null unless Awake found the "rank" child, so this overload needs one.
    /// </summary>
    public void UpdateRank(Texture2D rankTexture, int rank)
    {
        currentRank = rank;
        rankMaterial.SetTexture("_MainTex", rankTexture);
        if (textCurrentRank != null) { textCurrentRank.text = string.Empty + rank; }
    }
    public void UpdateRank(int rank)
    {
        currentRank = rank;
        if (textCurrentRank != null) { textCurrentRank.text = string.Empty + rank; }
    }
    #endregion

    #region 过圈计数相关
    private int nodeIndex;
    private XRoadPathNode node;
    private Vector3 pos;
    /// <summary>
    /// Records the position of the nearest node when it is a checkpoint, skipping exact position
    /// repeats.
    /// </summary>
    private void CircleNumberCheck()
    {
        nodeIndex = roadSystem.GetNearestPathNode(carTransform.position);
        if (nodeIndex == -1)
        {
            return;
        }
        node = roadSystem.pathNodes[nodeIndex];
        if (node.isCheckPoint)
        {
            pos = node.transform.position;
            for (int i = 0; i < CheckPoints.Count; i++)
            {
                if (pos == CheckPoints[i])
                {
                    return;
                }
            }
            CheckPoints.Add(pos);
        }
    }
    /// <summary>
    /// Records the index of the nearest node when it is a checkpoint, once per lap; -1 from the
    /// search means no node and nothing is added.
    /// </summary>
    private void CircleNumberCheckNew()
    {
        nodeIndex = roadSystem.GetNearestPathNode(carTransform.position);
        if (nodeIndex == -1)
        {
            return;
        }
        node = roadSystem.pathNodes[nodeIndex];
        if (node.isCheckPoint)
        {
            for (int i = 0; i < CheckPointIndexs.Count; i++)
            {
                if (nodeIndex == CheckPointIndexs[i])
                {
                    return;
                }
            }
            CheckPointIndexs.Add(nodeIndex);
        }
    }
    #endregion

    /// <summary>
    /// Handles triggers by name or tag. The finish line counts a lap and may finish the race; the
    /// origin trigger starts the nearest-node ban; tutorial triggers show hints to the player; AI
    /// record brake zones and the player collects nitro.
    /// </summary>
    void OnTriggerEnter(Collider Trigger)
    {
        string TriggerName = Trigger.gameObject.name;
        if (!Utils.isNull(TriggerName))
        {
            //是终点检查触发器
            if (Trigger.CompareTag(FinishTriggerTag))
            {
                //如果转圈计数够用并且现在没出结果
                roadSystem.DisableBlockWall();
                // A lap counts only with at least half the road's minimum checkpoints, in integer
                // division (9 gives 4), and only before the race ends. The block wall is disabled
                // on every finish crossing regardless.
                if (CheckPointIndexs.Count >= roadSystem.minCheckPoints / 2 && !gameOver)
                {
                    currentRoundNumber++;
                    // The target skips past the finish node so that the car does not chase it
                    // backward.
                    currentTargetIndex = roadSystem.pathNodes[currentTargetIndex].nextPoints[0].index;
                    if(currentRoundNumber >= GameScene.totalRoundNumber)
					{
                        if (!isAICar)
                        {
							//FinishMission
						    if(gamescene.NowMatchType != MatchType.Score){
							    ItemManager.Instance.UpdateMissionStatus(MissionType.FirstPrize,currentRank);
							    ItemManager.Instance.UpdateMissionStatus(MissionType.SecondPrize,currentRank);
							    ItemManager.Instance.UpdateMissionStatus(MissionType.LeastRank,currentRank);
                            }
						    ItemManager.Instance.UpdateMissionStatus(MissionType.FinishGame,currentRank);
						    ItemManager.Instance.UpdateMissionStatus(MissionType.FinishInTime,(int)timeTotal);
                        }
				
						// Finishing marks the car, reports the time and rank to the scene, then
						// ends the race for this car.
						finished = true;
						gamescene.FinishGame(isAICar, this.gameObject.name,carData.GetCarData().carName, timeTotal,playerId);
					
						GameOver();
                        return;
                    }
                    else
                    {
						CheckPointIndexs.Clear();
                        // With three laps, the notice fires after the second crossing, when the
                        // round number reaches 2.
                        if (!isAICar && currentRoundNumber == GameScene.totalRoundNumber - 1)
                        {
                            gamescene.LastLap();
                        }
                        
                    }

                }
            }
            else if (TriggerName.Equals(CrossOriTriggerName))
            {
                // For 3 seconds the player's node search cannot settle on the node with zero
                // distance to the end.
                BanNearestNodeSearch = true;
                Invoke("ResetBanNearestFlag", 3);
                crossori = true;
            }
            else if (TriggerName.Equals(Tutorial_SelectControl))
            {
				// Hints are skipped on level index 3 unless GlobalDefine.IsGalaxyY() is true.
				if(!isAICar){
					if(!GlobalDefine.IsGalaxyY() && GameData.levelIndex == 3){
						return;
					}
                    TutorialManager.instance.onHintControlSelect();
                }
            }
            else if (TriggerName.Equals(Tutorial_Turn1))
            {
				if(!isAICar){
					if(!GlobalDefine.IsGalaxyY() && GameData.levelIndex == 3){
						return;
					}
                    TutorialManager.instance.onHintTurn1();
                }
            }
            else if (TriggerName.Equals(Tutorial_Turn2))
            {
				if(!isAICar){
					if(!GlobalDefine.IsGalaxyY() && GameData.levelIndex == 3){
						return;
					}
                    TutorialManager.instance.onHintTurn2();
                }
            }
            else if (TriggerName.Equals(Tutorial_Nitro))
            {
				if(!isAICar){
					if(!GlobalDefine.IsGalaxyY() && GameData.levelIndex == 3){
						return;
					}
                    TutorialManager.instance.onHintNitro();
                }
            }
            else if (TriggerName.Equals(Tutorial_Drift))
            {
                // The drift hint appears only under button steering.
                if (!isAICar && GamePreferences.Instance.ControlType == ControlType.Gear1)
                {
                    TutorialManager.instance.onHintDrift();
                }
            }
        }
        if (isAICar)
        {
            //玩家不会进入该区域
            if (Trigger.gameObject.layer == Var.LAYER_Brake)
            {
                // The zone's km/h cap is read from its XRoadBrakeRegion component, which must be
                // present on brake-layer triggers.
                InBrakeZone = true;
                braketargetspeed = Trigger.GetComponent<XRoadBrakeRegion>().maxSpeedKPH;
            }
        }
        else
        {
            if (Trigger.CompareTag("Nitro"))
            {
				if(!isAICar){
					AudioController.instance.play(AudioType.NosGet);
				}
                GetNitro(Trigger);
            }
        }
    }

    private void ResetBanNearestFlag()
    {
        BanNearestNodeSearch = false;
    }
    #region 计价方程
    /// <summary>
    /// These add to the saved player totals through PlayerData; no bounds are checked here.
    /// </summary>
    public void GetExp(int ExpAmount)
    {
        PlayerData.Instance.UserExp += ExpAmount;
    }

    public void GetCoin(int CoinAmount)
    {
        PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() + CoinAmount);
    }

    public void GetGold(int GoldAmount)
    {
        PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() + GoldAmount);
    }

    const string Nos1Get = "NOSBlue";
    const string Nos2Get = "NOSYellow";

    /// <summary>
    /// A pickup adds its ItemValue percent, or 33 without one. Example: nitroTime 2.2 of 6.6 gives
    /// 0.333 + 0.33 = 0.663, and nitroTime 4.38. The shown fraction is raised separately and may
    /// differ from nitroTime until the next recompute.
    /// </summary>
    public void GetNitro(Collider Trigger)
    {
        int pickupPercent = 33;
        if (Trigger.GetComponent<ItemValue>())
        {
            pickupPercent = Trigger.GetComponent<ItemValue>().Value;
        }
        nitroPercentX = nitroTime / nitroMaxTime;
        nitroPercentX += pickupPercent * 0.01f;
        nitroPercentX = Mathf.Clamp01(nitroPercentX);
        nitroPercentShow += pickupPercent * 0.01f;
        nitroPercentShow = Mathf.Clamp01(nitroPercentShow);
        nitroTime = nitroMaxTime * nitroPercentX;
        if (!GlobalDefine.IsSmallPhone())
        {
            // The 33 pickups use one FX name and all other values the second.
            if (pickupPercent == 33)
            {
                Singleton<FXManager>.Instance.NOSGet(Trigger.transform.position, Nos1Get);
            }
            else
            {
                Singleton<FXManager>.Instance.NOSGet(Trigger.transform.position, Nos2Get);
            }

        }
    }

    /// <summary>
    /// Tops the gauge up to half if it is lower, without changing nitroPercentX.
    /// </summary>
    public void GetNitroInTutorial()
    {
        if (nitroTime / nitroMaxTime < 0.5f)
        {
            nitroTime = 0.5f * nitroMaxTime;
            nitroPercentShow = 0.5f;
        }
    }
    #endregion
    private bool InBrakeZone = false;
    /// <summary>
    /// Leaving a brake zone releases the AI brake at once.
    /// </summary>
    private void OnTriggerExit(Collider co)
    {
        if (!isAICar)
        {
            return;
        }
        if (co.gameObject.layer == Var.LAYER_Brake)
        {
            InBrakeZone = false;
            inputBrakeL.pressed = false;
        }
    }
    private float braketargetspeed = 0;

    /// <summary>
    /// Hides the object for one scaled second, then shows it again.
    /// </summary>
    IEnumerator ShowNOSLater(GameObject nosGameObject)
    {
        GameHelper.SetActive(nosGameObject, false);
        yield return new WaitForSeconds(1);
        GameHelper.SetActive(nosGameObject, true);
    }

    //测试撞车
    private void ShowPlayerSelfDestroyScene(int type)
    {
        // The player's crash is always counted for missions. AI cars and a crash already in
        // progress are ignored; otherwise the crash scene starts.
        if (!isAICar)
        {
            ItemManager.Instance.UpdateMissionStatus(MissionType.Crash, 1);
        }
        if (isAICar || showingDestoryEffect)
        {
            return;
        }
        showingDestoryEffect = true;

        if (!isAICar)
        {
            crushtime++;
        }
        StartCoroutine(XShowDestoryScene(type));
    }

    //玩家正常重置
    private void ShowPlayerOtherDestroyScene(int type)
    {
		// Skips the crash animation and resets immediately.
		ResetCar();
    }

    /// <summary>
    /// Lowest height the car may reach during a crash animation, enforced in LateUpdate.
    /// </summary>
    private float destroyPositionY;

    /// <summary>
    /// Crash sequence. The speed guard is off for 5 s, the boost ends and sounds stop. Type −1
    /// shows the crash UI after 1 s and waits 1 s more. Other types slow time to 0.1, attach the
    /// car to the animation base, play a flip clip by type, set a floor 2 above the road and spawn
    /// an explosion; scaled waits of 0.15 s last about 1.5 s of real time. The car is then released
    /// 2 units behind the base along world z, and ResetCar restores time.
    /// </summary>
    private IEnumerator XShowDestoryScene(int type)
    {
		CanMaintainSpeed = false;
		CancelInvoke("ResetCanMaintainSpeed");
		Invoke("ResetCanMaintainSpeed",5);
        if (type == 1 || type == 2 || type == 0)
        {
            GameHelper.SetActive(carRank, false);
        }
        //Nitro
        SetNitroState(NosState.None);
        //Sound
        if (!isAICar)
        {
            AudioController.instance.stop(AudioType.Skid);
            PSStop();
        }
        StopSound();
        //Plan B
        if (type == -1)
        {
            yield return new WaitForSeconds(1.0f);

			Singleton<UIStateManager>.Instance.RunFunction("CarCrash",-1, null);

            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            // Change Time.Scale
            Time.timeScale = 0.1f;

            // Set
            Singleton<AnimationBase>.Instance.transform.position = carTransform.position;
            Singleton<AnimationBase>.Instance.transform.rotation = carTransform.rotation;
            carTransform.parent = Singleton<AnimationBase>.Instance.transform;
            GameHelper.ClearPosition(gameObject);
            // Animation
            if (type == 0)
            {
                carAnimation["carFlipOver"].speed = 1.0f;
                carAnimation.Play("carFlipOver");
            }
            else if (type == 1)
            {
                carAnimation["carFlipLeft"].speed = 1.0f;
                carAnimation.Play("carFlipLeft");
            }
            else if (type == 2)
            {
                carAnimation["carFlipRight"].speed = 1.0f;
                carAnimation.Play("carFlipRight");
            }
            else if (type == 3)
            {
                carAnimation["carFlipLeftx"].speed = 1.0f;
                carAnimation.Play("carFlipLeftx");
            }
            else if (type == 4)
            {
                carAnimation["carFlipRightx"].speed = 1.0f;
                carAnimation.Play("carFlipRightx");
            }

            // The mask contains only the road layer, so the floor ignores terrain.
            int layerMask = 1 << Var.LAYER_Road;
            RaycastHit hit;
            if (Physics.Raycast(carTransform.position, -Vector3.up, out hit, 100, layerMask))
            {
                // Example: car at 10 with road at 7 gives min(10, 9) = 9; with the road at 9 the
                // car's own 10 is used.
                destroyPositionY = Mathf.Min(carTransform.position.y, hit.point.y + 2);
            }
            else
            {
                destroyPositionY = carTransform.position.y;
            }

            // Play CrashParticle
            GameObject fxParticle = Singleton<FXManager>.Instance.CarExplosion(COM.position);
            if (fxParticle != null)
            {
                fxParticle.GetComponent<FXDestroyMove>().Init(COM);
            }

            if (isAICar)
            {
                yield return new WaitForSeconds(0.15f);
            }
            else
            {
                // A zero wait still yields one frame before the crash UI runs.
                yield return new WaitForSeconds(0);

                Singleton<UIStateManager>.Instance.RunFunction("CarCrash", 1, null);


                yield return new WaitForSeconds(0.15f);
            }

            // Recover Car Position
            carAnimation.Stop();
            carTransform.parent = null;
            carTransform.position = Singleton<AnimationBase>.Instance.transform.position - Vector3.forward * 2;
            carTransform.rotation = Singleton<AnimationBase>.Instance.transform.rotation;
        }

        ResetCar();
    }

    public void SetDecal()
    {

    }

    /// <summary>
    /// Mud is applied only while moving forward.
    /// </summary>
    public void SetMud(float MudDensity)
    {
        if (currentSpeed > 0.01f)
        {
            gamescene.InGamePage.InstantSetMud(MudDensity);
        }
    }

    /// <summary>
    /// Ends the race for this car without GameOver, so no freeze and no UI run; clearing autoGas
    /// stops the clock and holds the car still.
    /// </summary>
    public void Eliminate()
    {
        gameOver = true;

        eliminated = true;
        autoGas = false;
        ItemManager.Instance.UpdateMissionStatus(MissionType.SecondPrize, currentRank);
        ItemManager.Instance.UpdateMissionStatus(MissionType.LeastRank, currentRank);
    }

    /// <summary>
    /// Deactivates both AI dust anchors and clears any existing particles.
    /// </summary>
    public void HideDust()
    {

        AIDirtParent[0].gameObject.SetActiveRecursively(false);
        AIDirtParent[1].gameObject.SetActiveRecursively(false);
        if (DirtsEffect[0] != null)
        {
            DirtsEffect[0].Clear();
            DirtsEffect[1].Clear();
        }
    }
    public void ShowDust()
    {

        AIDirtParent[0].gameObject.SetActiveRecursively(true);
        AIDirtParent[1].gameObject.SetActiveRecursively(true);
    }

    public void SetGameoverState(bool ifgameover)
    {
        gameOver = ifgameover;
    }

    public bool GetGameoverState()
    {
        return gameOver;
    }

	/// <summary>
	/// Toggles the renderers collected in Awake; the objects stay active.
	/// </summary>
	public void ShowAllMeshes(){
		for (int i = 0; i < ShowedMeshs.Length; i++)
		{
			ShowedMeshs[i].enabled = true;
		}
	
	}
	
	public void HideAllMeshes(){
		for (int i = 0; i < ShowedMeshs.Length; i++)
		{
			ShowedMeshs[i].enabled = false;
		}
	}
	
    /// <summary>
    /// Acts only when slot 0 exists and is active, and slot 1 is then assumed to exist too.
    /// </summary>
    public void PSPlay()
    {
        if (DirtsEffect[0] != null && DirtsEffect[0].gameObject.active)
        {
            DirtsEffect[0].Play();
            DirtsEffect[1].Play();
        }
    }

    public void PSStop()
    {
        if (DirtsEffect[0] != null && DirtsEffect[0].gameObject.active)
        {
            DirtsEffect[0].Stop();
            DirtsEffect[1].Stop();
        }
    }

    public void EnterWaterZone()
    {
        gamescene.InGamePage.StartShowWater();
    }

    /// <summary>
    /// Step counter for random dust: starts far negative, rises by one each AI step and returns to
    /// 0 after a burst.
    /// </summary>
    private int PSPlayPoss = -10000;
    /// <summary>
    /// The chance per step is PSPlayPoss / 300000: at 3000 that is 1%. A hit plays dust for 1.5 s.
    /// </summary>
    private void RandomPSPlay()
    {
        PSPlayPoss++;

        if (UnityEngine.Random.Range(0, 300000) < PSPlayPoss)
        {
            CancelInvoke("PSStop");
            PSPlay();

            PSPlayPoss = 0;
            Invoke("PSStop", 1.5f);
        }
    }

    /// <summary>
    /// Equal when within 0.001.
    /// </summary>
    private bool FloatEqual(float a, float b)
    {
        return (Mathf.Abs(a - b) < 0.001f) ? true : false;
    }

    /// <summary>
    /// Maps sideways gravity to steer: 0 below the dead zone, ±1 past steermaxacc, and the k, b
    /// line between, with the sign opposite to the input. Example with steermaxacc 0.30: −0.2 gives
    /// 4.667 × 0.2 − 0.4 ≈ 0.533.
    /// </summary>
    private float Acc2SteerValue(float gravityacc)
    {
        abs = Mathf.Abs(gravityacc);
        if (abs < steerstartacc)
        {
            return 0;
        }
        if (abs > steermaxacc)
        {
            if (gravityacc > 0)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        if (gravityacc > 0)
        {
            return -Mathf.Abs(k * abs + b);
        }
        return Mathf.Abs(k * abs + b);
    }

    private float steerstartacc = 0.15f;
    private float steermaxacc = 0.30f;
    private float abs;
    private float k;
    private float b;

    /// <summary>
    /// Sensitivity 1 gives steermaxacc 0.30 and 0 gives 0.70. At 0.5: steermaxacc 0.50, k = 2 and b
    /// = 0, so full lock needs 0.5 of tilt.
    /// </summary>
    public void ChangeSensitive(float sensitivevalue)
    {
        steermaxacc = 0.30f + (1 - sensitivevalue) * 0.4f;
        k = 0.7f / (steermaxacc - 0.15f);
        b = 1 - 0.7f / (steermaxacc - 0.15f) * steermaxacc;
    }

    /// <summary>
    /// The player can boost when the shown fill is above 0.1, or while a boost is already running.
    /// </summary>
    public bool CanNitro()
    {
        if ((nitroPercent != null && nitroPercent.fillAmount > 0.1f) || nitroing)
            return true;
        return false;
    }
}

/*
 * Runs a first-person shooting player on a touch device. Each frame MSPFps has its MSP instance
 * read touches and sensors. It turns the result into yaw on its own transform and pitch on
 * PlayerCam by the chosen rotation mode, then eases the arms, field of view and crosshair offset
 * toward an aim or rest pose. Shoot, a public entry point, casts a spread of rays from the
 * crosshair, destroys the first object tagged Pigion it hits and raises static events. MSP also
 * draws the crosshair in OnGUI, TargetMSP tips targets by their distance to TargetSocle.target,
 * and the small remaining classes spin an object or hold settings.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CharacterController is required because Start fetches it for MovePlayer.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class MSPFps : MonoBehaviour
{
    //Control
    public MSP MSPControl = new MSP();
    /// <summary>
    /// Chooses how touch or sensors turn the player; Start sets it to Classic when the gyroscope is
    /// chosen on a device without one, and Update reads it only under the Classic control type from
    /// PersistentData.
    /// </summary>
    public RotateC RotateControl;

    private enum GUIComponent
    {
        Health, Bullet, Clip, Init
    }

    public enum RotateC
    {
        Classic, Accelerometer, gyroscope
    }

    //Avatar's control
    public float Sensitivity = 1.5f; //Phone sensitivity
    public float AccelerometerSensibility = 1.5f; //Coeficient de sensibilité de l'accéléroètre
    /// <summary>
    /// Divided by 270 in RotatePlayerbyAccelerometer; the default 135 gives an offset of 0.5, added
    /// to the accelerometer's x before it drives pitch.
    /// </summary>
    public float AccelAngleCorrector = 135f;
    /// <summary>
    /// Fraction of the remaining angle to the gyroscope attitude covered each frame, so 0.1 closes
    /// 10% per frame.
    /// </summary>
    public float GyroSmooth = 0.1f; //Fluidité de la rotation par gyroscope

    /// <summary>
    /// Per-weapon inspector settings plus runtime counters; the NonSerialized fields are set in
    /// Start or during play and are not saved with the scene.
    /// </summary>
    [System.Serializable]
    public class WeaponClass
    {
        public bool firearms;        //If the weapon can shoot
        public float fireRate;       //rate of fire in seconds
        public int bulletperClip;    //number of bullet in a cartridge or clip
        public int WeaponPower;      //Weapon power 
        public int currentBullet;    //Current bullet in use
        public GameObject Muzzle;    //Weapon muzzle
        public AudioClip shootSound; //weapon shoot sound

        public Texture[] WeaponBulletGUI; //GUI texture for bullet

        [System.NonSerialized]
        public int MaxNbrClip;  //Maximum number of clip. Set automatically depending of WeaponBulletGUI.Length

        [System.NonSerialized]
        public float NbClip;    //Number of clip
        [System.NonSerialized]
        public int bulletleft;  //Total of available bullet for a weapon
        [System.NonSerialized]
        public float nextFireTime;
        [System.NonSerialized]
        public float bulletinMagasine; //bullet per clip initialized

        /// <summary>
        /// Being NonSerialized, this keeps its initializer value and cannot be changed in the
        /// inspector; SlideGUIandArms uses it as the arms' aim pose.
        /// </summary>
        [System.NonSerialized]
        public Vector3 AimPosition = new Vector3(-0.1615f, -0.044f, -0.45f); //position de visée par arme

        /// <summary>
        /// Arm pitch while aiming; 358.5694 degrees is a tilt of about -1.43 degrees.
        /// </summary>
        public float AimAngle = 358.5694f;
    }
    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Units per second for MovePlayer; gravity is subtracted as a constant downward speed, not as
    /// an acceleration.
    /// </summary>
    public float speed = 10f;
    public float gravity = 8f;

    //Camera's control
    private CharacterController controller;

    /// <summary>
    /// rotationX and rotationY accumulate yaw and pitch in degrees across frames; only rotationY is
    /// clamped.
    /// </summary>
    private float rotationY;
    private float rotationX;
    /// <summary>
    /// Yaw that rotationX is added to; Start adds 90 for the skeet game types.
    /// </summary>
    private float originalRotation;
    private Transform myTransform;
    private int Health;
    private int BulletGUI;
    private RaycastHit hit;
    private float AxeXPos;
    private float AxeYPos;
    private float AxeZPos;
    private float AxeYCoef;

    private float GUIPosX;
    private float GUIPosXMax;
    private float GUIPosY;
    private float GUIPosYMax;
    private float GUIPosY2;
    private float GUIPosY2Max;

    private float InputX; //Slide's X
    private float InputY; //Slide's Y

    /// <summary>
    /// Base gains for touch rotation, scaled by Sensitivity times 0.01 and divided by DPI in
    /// RotatePlayer.
    /// </summary>
    private float sensitivityX = 2000f;
    private float sensitivityY = 900f;

    private float minimumY = -60f;
    private float maximumY = 60f;

    private float MaxHealth;
    private float MaxClip;

    public UnityEngine.Renderer Weapon1R;
    public UnityEngine.Renderer Weapon2R;
    public UnityEngine.Renderer Arm1R;
    public UnityEngine.Renderer Arm2R;
    /// <summary>
    /// Arm pitch at rest; Reload sets it to 7.5 and back to 0 in the same frame.
    /// </summary>
    private float Inclin;
    private float restFieldOfView;
    private float TBHA;
    private Quaternion initRot;
    public GameObject fracturedPigion;
    public bool hitTarget;
    private PersistentData persistentData;

    /// <summary>
    /// It is 0 until SlideGUIandArms first runs, which comes after the rotation step in Update, so
    /// the first frame adds no rotation.
    /// </summary>
    private float RotateCoef; //Coeficient de rotation (0.5 for aim and 1 for no aim)

    private float ZsmoothVal = 8f; //Smoothing regarding of aim

    [SerializeField]
    public GameObject dust;
    public GameObject Sparkle;

    public Transform AxeArms;
    public Transform PlayerCam;

    private WeaponClass CurrentWeapon;

    [SerializeField]
    public WeaponClass[] WeaponList;

    public float TimeBeforeHitAgain = 2f;

    private int muzzleRotate = 45;

    /// <summary>
    /// shotsFired counts target hits in the double modes only; shotsPerRound counts every accepted
    /// shot.
    /// </summary>
    public int shotsFired;
    public int shotsPerRound;

    public LayerMask collisionLayers = -1;
    /// <summary>
    /// True while a reload runs; it blocks Shoot and the aim branch of SlideGUIandArms.
    /// </summary>
    private bool reload;

    public delegate void ShotTriggerDouble();
    /// <summary>
    /// Static events shared by all instances; each is raised only when a ray hits a Pigion, after a
    /// null check, so no subscriber is needed.
    /// </summary>
    public static event ShotTriggerDouble OnShotTriggerDouble;

    public static event ShotTrigger OnShotTrigger;
    public static event HitTrigger OnHitTrigger;

    public delegate void HitTrigger();
    public delegate void ShotTrigger();

    /// <summary>
    /// Exists only in gyroscope mode, where RotatePlayerbyGyroscope dereferences it.
    /// </summary>
    private Transform Fakecam;

    private GameManager gameManager;

    void Awake()
    {
        if (GameObject.Find("PersistentData") != null)
        {
            persistentData = GameObject.Find("PersistentData").GetComponent<PersistentData>();
        }
        MSPControl.InitControl();
        ZsmoothVal = 10f;
        AxeYPos = 0.04f;
        // GUIPosY2Max is still 0 at this point, so this copies 0; the same line in Start copies
        // the value computed below.
        GUIPosY2 = GUIPosY2Max;
        AxeZPos = -0.1f;

        // Percent-of-screen limits: on a 1920x1080 screen GUIPosXMax is 28.8, GUIPosYMax 12.96 and
        // GUIPosY2Max 71.28 pixels.
        GUIPosXMax = 1.5f * MSPControl.ScreenSize.x / 100f;
        GUIPosYMax = 1.2f * MSPControl.ScreenSize.y / 100f;
        GUIPosY2Max = 6.6f * MSPControl.ScreenSize.y / 100f;
    }

    void Start()
    {         //Init
        // Both lookups expect objects named SpawnPoints and BrokenPigeon; Shoot later uses the
        // broken pigeon's rotation for spawned sparkles.
        gameManager = GameObject.Find("SpawnPoints").GetComponent<GameManager>();
        fracturedPigion = GameObject.Find("BrokenPigeon");

        // persistentData is dereferenced only when the PersistentData object exists, as found in
        // Awake.
        if (GameObject.Find("PersistentData") != null)
        {
            if (persistentData.controlType == PersistentData.ControlType.Classic)
            {
                if (RotateControl == RotateC.Accelerometer)
                {
                    MSPControl.AccelGyroCtrl = MSP.GyroAccel.Accelero;
                }
                else if (RotateControl == RotateC.gyroscope && SystemInfo.supportsGyroscope)
                {
                    MSPControl.AccelGyroCtrl = MSP.GyroAccel.Gyro;
                    // Builds camGrandParent, then camParent, then FakeCam4Gyro at the origin; a
                    // new GameObject has no parent, so myParent is null and the grandparent stays
                    // at scene root.
                    GameObject g1 = new GameObject("FakeCam4Gyro");
                    Fakecam = g1.transform;

                    var myParent = Fakecam.parent;

                    GameObject g2 = new GameObject("camParent");
                    g2.transform.position = Fakecam.position;
                    Fakecam.parent = g2.transform;

                    GameObject g3 = new GameObject("camGrandParent");
                    g3.transform.position = Fakecam.position;
                    g2.transform.parent = g3.transform;

                    g3.transform.parent = myParent;

                    // camParent's fixed (90, 90, 0) turn sits between the device attitude, applied
                    // to FakeCam's local rotation, and the world angles RotatePlayerbyGyroscope
                    // reads back.
                    g2.transform.eulerAngles = new Vector3(90, 90, 0);
                }
                else
                {
                    // Without gyroscope support, the gyroscope choice falls back to touch
                    // rotation.
                    RotateControl = RotateC.Classic;
                }
            }
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        MSPControl.InitControl();
        controller = GetComponent<CharacterController>();
        restFieldOfView = PlayerCam.GetComponent<Camera>().fieldOfView;
        // Skeet modes start yaw 90 degrees from the spawn facing.
        if (GameManager.instance.gameType == GameManager.GameType.Skeet || GameManager.instance.gameType == GameManager.GameType.Skeet2)
        {
            originalRotation = transform.rotation.eulerAngles.y + 90;
        }
        else
        {
            originalRotation = transform.rotation.eulerAngles.y;
        }
        myTransform = transform; // precaching
                                 //Launches of weapon and hp
        CurrentWeapon = WeaponList[0];
        // Health equals the count of life textures, so 3 textures give 3.
        MaxHealth = Health = MSPControl.LifeCounterGUI.Length;
        // One bullet texture is not counted as a clip: with 3 textures and 6 bullets per clip,
        // NbClip is 2 and bulletleft is 12.
        CurrentWeapon.NbClip = CurrentWeapon.MaxNbrClip = CurrentWeapon.WeaponBulletGUI.Length - 1;
        CurrentWeapon.bulletleft = (int)CurrentWeapon.NbClip * CurrentWeapon.bulletperClip;

        ZsmoothVal = 10f;
        AxeYPos = 0.04f;
        GUIPosY2 = GUIPosY2Max;
        AxeZPos = -0.1f;

        GUIPosXMax = 1.5f * MSPControl.ScreenSize.x / 100f;
        GUIPosYMax = 1.2f * MSPControl.ScreenSize.y / 100f;
        GUIPosY2Max = 6.6f * MSPControl.ScreenSize.y / 100f;

        // The loaded magazine starts full; Shoot counts it down outside Survival.
        CurrentWeapon.bulletinMagasine = CurrentWeapon.bulletperClip;
    }

    //support touch and swipe
    public void ChangeRotation(int rot)
    {
        // Subtracts rot degrees from yaw directly; the rotation modes in Update then slerp yaw
        // toward their own target each frame.
        Vector3 euler = transform.rotation.eulerAngles;
        euler.y -= rot;
        transform.eulerAngles = euler;
    }

    void Update()
    { //Update function
        // A stored controlTypeInt of 0 skips the whole frame, aim and HUD easing included; with no
        // key stored the frame runs.
        if (PlayerPrefs.HasKey("controlTypeInt") && PlayerPrefs.GetInt("controlTypeInt") == 0)
        {
            return;
        }

        // Reads touches and sensors into MSPControl before any rotation uses them.
        MSPControl.Command(); //Control control

        // Rotation runs only when PersistentData exists and selects the Classic control type.
        if (GameObject.Find("PersistentData") != null)
        {
            if (persistentData.controlType == PersistentData.ControlType.Classic)
            {
                switch (RotateControl)
                {
                    case RotateC.Classic:
                        RotatePlayer();
                        break;
                    case RotateC.Accelerometer:
                        RotatePlayerbyAccelerometer();
                        break;
                    case RotateC.gyroscope:
                        RotatePlayerbyGyroscope();
                        break;
                    default: break;
                }
            }
        }

        OthersPlayerControl();

    }

    void RotatePlayerbyGyroscope()
    {

        // Slerps by a fixed fraction per frame, so smoothing speed follows frame rate. Yaw goes to
        // the body and pitch less 60 degrees to the camera; roll is dropped.
        Fakecam.localRotation = Quaternion.Slerp(Fakecam.localRotation, MSPControl.GyroCoord, GyroSmooth);
        transform.rotation = Quaternion.Euler(0, Fakecam.eulerAngles.y, 0);
        PlayerCam.localRotation = Quaternion.Euler(Fakecam.eulerAngles.x - 60, 0, 0);
    }

    void RotatePlayerbyAccelerometer()
    {
        // With the default corrector of 135, CorrectAxis is 0.5, so an accelerometer x of -0.5
        // leaves pitch unchanged and any other tilt turns it.
        float CorrectAxis = AccelAngleCorrector / 270f;

        InputX = -MSPControl.Acceleration.y;
        InputY = -(CorrectAxis + MSPControl.Acceleration.x);

        // Adds once per frame without Time.deltaTime, so turn speed follows frame rate; aiming
        // halves it through RotateCoef.
        rotationX += InputX * RotateCoef * AccelerometerSensibility;
        rotationY += InputY * RotateCoef * AccelerometerSensibility;

        // Pitch is clamped to plus or minus 60, as in touch rotation.
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

        // Both eases cover 10% of the remaining angle per frame; pitch is negated, so a positive
        // rotationY looks up.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, originalRotation + rotationX, 0), 0.1f);
        PlayerCam.localRotation = Quaternion.Slerp(PlayerCam.localRotation, Quaternion.Euler(-rotationY, 0, 0), 0.1f);
    }

    void RotatePlayer()
    {
        // Degrees per slide unit: 2000 x 1.5 x 0.01 / DPI is 18.75 at DPI 1.6, and 900 gives 8.44
        // for pitch. A 10-pixel move at 60 fps is a slide of about 0.167, turning about 3.1
        // degrees.
        InputX = (MSPControl.Window2InputSlide.x) * ((sensitivityX * Sensitivity * 0.01f) / MSPControl.DPI);
        InputY = (MSPControl.Window2InputSlide.y) * ((sensitivityY * Sensitivity * 0.01f) / MSPControl.DPI);

        rotationX += InputX * RotateCoef;
        rotationY += InputY * RotateCoef;
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, originalRotation + rotationX, 0), 0.1f);
        PlayerCam.localRotation = Quaternion.Slerp(PlayerCam.localRotation, Quaternion.Euler(-rotationY, 0, 0), 0.1f);

    }

    void MovePlayer()
    {
        // 0.7071 is 1 over the square root of 2, so a full (1, 1) input moves as fast as (1, 0);
        // any input with both axes nonzero is scaled.
        float speedCoef = (MSPControl.Window1InputPad.x != 0 && MSPControl.Window1InputPad.y != 0) ? 0.7071f : 1f; //If player is moving on both analogic stick at the same time, it's mean it moves diagonally

        // The pad input is turned into world space by the player's yaw, scaled by speed, given a
        // constant downward part, then moved by frame time.
        moveDirection = (myTransform.TransformDirection(new Vector3(MSPControl.Window1InputPad.x * speedCoef, 0, MSPControl.Window1InputPad.y * speedCoef))); //Move
        moveDirection *= speed; //Apply speed variable
        moveDirection.y -= gravity;
        controller.Move(moveDirection * Time.smoothDeltaTime);


    }

    void OthersPlayerControl()
    {         //Update for external player components control 
        SlideGUIandArms(); //Move GUI and weapon according to pitch
    }

    void OnGUI()
    {        //For GUI counter
        MSPControl.OnGUIComponents();
    }

    public void Shoot()
    {

        if (CurrentWeapon.firearms)
        {
            // A shot is accepted only when more than fireRate seconds have passed since the last
            // one, a shell is loaded and no reload runs.
            if (Time.time > CurrentWeapon.nextFireTime + CurrentWeapon.fireRate && CurrentWeapon.bulletinMagasine >= 1 && !reload)
            { //If the bullet is not empty

                shotsPerRound++;

                GetComponent<AudioSource>().PlayOneShot(GameManager.instance.shotgunSound);

                // In Survival the shell icon at currentBullet empties and the fifth shot, index 4,
                // starts the timed refill; the magazine count is not lowered here.
                if (GameManager.instance.gameType == GameManager.GameType.Survival)
                {
                    gameManager.shellsArr[CurrentWeapon.currentBullet].sprite = gameManager.emptyShell;

                    if (CurrentWeapon.currentBullet == 4)
                    {
                        StartCoroutine(ReloadSurvival());
                    }
                }

                CurrentWeapon.currentBullet++;

                // Other modes use two shell icons: starting from 2, the first shot clears icon 1
                // and the second clears icon 0.
                if (GameManager.instance.gameType != GameManager.GameType.Survival)
                {
                    CurrentWeapon.bulletinMagasine--;

                    if (CurrentWeapon.bulletinMagasine == 1)
                    {
                        gameManager.shellsArr[1].sprite = null;
                    }

                    if (CurrentWeapon.bulletinMagasine == 0)
                    {
                        gameManager.shellsArr[0].sprite = null;
                    }
                }

                StartCoroutine(MuzzleFlash());

                CurrentWeapon.nextFireTime = Time.time;

                // Casts 60 rays; each gets a random length up to shotOffsetMax along the player's
                // up axis, turned by a random angle about its forward axis.
                int spreadAmount = 60;

                for (int i = 0; i < spreadAmount; i++)
                {

                    Vector3 vec = transform.up * UnityEngine.Random.Range(0f, GameManager.instance.shotOffsetMax);
                    vec = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), transform.forward) * vec;

                    // The offset's x and y are each added twice to the crosshair's screen point,
                    // the screen centre shifted by HUDPosition; HUDPosition's y is subtracted
                    // because screen coordinates grow upward while GUI coordinates grow downward.
                    Ray ray = PlayerCam.GetComponent<Camera>().ScreenPointToRay(new Vector3(MSPControl.HalfScreen.x + vec.x + MSPControl.HUDPosition.x + vec.x, MSPControl.HalfScreen.y + vec.y - MSPControl.HUDPosition.y + vec.y, 0));

                    // Rays reach 1000 units on all layers; a ray that hits nothing is skipped.
                    if (Physics.Raycast(ray.origin, ray.direction, out hit, 1000f))
                    {
                        if (hit.collider.tag == "Pigion")
                        {
                            // doubleHitCount rises on each target hit in every mode.
                            GameManager.instance.doubleHitCount++;
                            if (OnHitTrigger != null)
                                OnHitTrigger.Invoke();

                            if (GameManager.instance.gameType == GameManager.GameType.Clay || GameManager.instance.gameType == GameManager.GameType.Skeet || GameManager.instance.gameType == GameManager.GameType.Rabbit)
                            {
                                if (OnShotTrigger != null)
                                    OnShotTrigger.Invoke();
                            }

                            // Double modes raise OnShotTriggerDouble on every second hit: counts
                            // 2, 4 and 6 raise it, 1, 3 and 5 do not.
                            if (GameManager.instance.gameType == GameManager.GameType.Clay2 || GameManager.instance.gameType == GameManager.GameType.Skeet2)
                            {
                                shotsFired++;
                                GameManager.instance.doubleClaycount++;

                                if ((GameManager.instance.doubleClaycount % 2) == 0)
                                {

                                    if (OnShotTriggerDouble != null)
                                    {
                                        OnShotTriggerDouble.Invoke();
                                    }
                                }
                            }

                            // Destroying the target and breaking out means one shot removes at
                            // most one target, even if later rays would hit others.
                            Destroy(hit.transform.gameObject);
                            PoolBoss.SpawnInPool(Sparkle.transform, hit.point, fracturedPigion.transform.rotation);
                            break;
                        }
                        else
                        {
                            // A ray that hits anything else clears hitTarget.
                            hitTarget = false;
                        }
                    }
                }
            }
            else if (CurrentWeapon.Muzzle)
            {
                // A refused shot hides the muzzle.
                CurrentWeapon.Muzzle.SetActive(false);
            }
        }

    }



    IEnumerator MuzzleFlash()
    {
        CurrentWeapon.Muzzle.SetActive(true);
        // Shows the muzzle for 0.05 seconds per accepted shot.
        yield return new WaitForSeconds(0.05f);
        CurrentWeapon.Muzzle.SetActive(false);
    }

    public IEnumerator Reload()
    {
        // Sets and clears reload and Inclin in the same frame before yielding, so the magazine of
        // 2 is refilled at once and no reload pose appears.
        reload = true;
        Inclin = 7.5f;
        CurrentWeapon.bulletinMagasine = 2; //Chargement
        reload = false;
        Inclin = 0;
        yield return null;
    }

    public IEnumerator ReloadSurvivalForRetry()
    {
        // Refills the five Survival shells at once without setting reload.
        CurrentWeapon.currentBullet = 0; //Chargement
        CurrentWeapon.bulletinMagasine = 5; //Chargement

        GameManager.instance.FillUIShell();
        yield return null;
    }


    public IEnumerator ReloadSurvival()
    {
        // reload blocks shooting and aiming for 1.5 seconds plus one frame; the refill comes
        // before that last frame, so the shells show full first.
        reload = true;
        GameManager.instance.reloadTxt.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        GameManager.instance.reloadTxt.SetActive(false);
        CurrentWeapon.currentBullet = 0; //Chargement
        CurrentWeapon.bulletinMagasine = 5; //Chargement

        GameManager.instance.FillUIShell();
        yield return null;
        reload = false;
    }

    private void SlideGUIandArms()  //Slide on pitch
    {

        if (!MSPControl.AimPos)
        { //normal pos
            // At rest the crosshair eases toward (GUIPosX, GUIPosY - GUIPosY2) at rate 4 per
            // second.
            MSPControl.HUDPosition = Vector2.Lerp(MSPControl.HUDPosition, new Vector2(GUIPosX, -GUIPosY2 + GUIPosY), Time.deltaTime * 4);
            // The zoom eases back out; the arms' position eases back through ArmsDelay on them.
            PlayerCam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(PlayerCam.GetComponent<Camera>().fieldOfView, restFieldOfView, 0.1f);
            // The rest pose restores full turn speed and shows the crosshair again for firearms.
            AxeArms.localRotation = Quaternion.Slerp(AxeArms.localRotation, Quaternion.Euler(Inclin, 0, 0), 0.1f);
            RotateCoef = 1f;
            if (MSPControl.HideCrossHair && CurrentWeapon.firearms)
            {
                MSPControl.HideCrossHair = !MSPControl.HideCrossHair;
            }
        }
        else if (MSPControl.AimPos && !reload && CurrentWeapon.firearms)
        { //Aim position
            // When aiming during a reload or with a weapon that is not a firearm, neither branch
            // runs and every pose holds. The zoom eases toward 34 degrees only from wider views.
            if (PlayerCam.GetComponent<Camera>().fieldOfView > 34)
            {
                PlayerCam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(PlayerCam.GetComponent<Camera>().fieldOfView, 34, 0.1f);
            }

            // With defaults the aim target is (-0.1615, -0.004, -0.5): AimPosition plus AxeYPos
            // 0.04 and half of AxeZPos -0.1.
            AxeArms.localPosition = Vector3.Lerp(AxeArms.localPosition, new Vector3(CurrentWeapon.AimPosition.x, AxeYPos + CurrentWeapon.AimPosition.y, AxeZPos / 2 + CurrentWeapon.AimPosition.z), Time.deltaTime * ZsmoothVal);
            // The crosshair moves back to the screen centre, and the lines below hide it while
            // aiming.
            MSPControl.HUDPosition = Vector2.Lerp(MSPControl.HUDPosition, Vector3.zero, Time.deltaTime * 4);
            AxeArms.localRotation = Quaternion.Slerp(AxeArms.localRotation, Quaternion.Euler(CurrentWeapon.AimAngle, 0, 0), 0.1f);
            // Halves the touch and accelerometer turn rate for finer aim.
            RotateCoef = 0.5f;

            if (!MSPControl.HideCrossHair)
            {
                MSPControl.HideCrossHair = !MSPControl.HideCrossHair;
            }

        }
    }
}

/// <summary>
/// Used for target's customizing
/// </summary>
public class TargetMSP : MonoBehaviour
{

    /// <summary>
    /// Counts hits; more than 5 lays the target down until it is 10 units or more from the stand.
    /// </summary>
    public int hit;

    void Update()
    {
        // Needs a TargetSocle to have run Awake, or TargetSocle.target is null.
        float Dist = Vector3.Distance(transform.position, TargetSocle.target.transform.position);
        // Within 10 units and with at most 5 hits the target eases upright; at 10 units or more it
        // eases to -90 degrees and its hit count resets.
        if (Dist < 10 && hit <= 5)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0f, 0, 0), 0.3f);
        }
        else if (Dist >= 10)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(-90f, 0, 0), 0.5f);
            hit = 0;
        }
        else if (hit > 5 && Dist < 10)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(-90f, 0, 0), 0.5f);
        }
    }

    /// <summary>
    /// Counts one hit whatever the weapon power.
    /// </summary>
    public void Hit(int PowerofWeapon)
    {
        hit++;
    }
}

public class simpleRotate : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Spins 50 degrees per second about its own up axis.
        transform.Rotate(Vector3.up * Time.deltaTime * 50);
    }
}

/// <summary>
/// Holds a prefab, a count and three random rotation limits, also in edit mode.
/// </summary>
[ExecuteInEditMode]
public class TerrainRand : MonoBehaviour
{
    public GameObject prefab;
    public int count = 1000;
    public float randomRotationX;
    public float randomRotationY;
    public float randomRotationZ;
}

/// <summary>
/// Touch and sensor control owned by MSPFps: screen size, the finger slide, the device sensors and
/// the crosshair.
/// </summary>
[System.Serializable]
public class MSP
{
    /// <summary>
    /// Which sensor drives rotation; Start sets it from RotateC.
    /// </summary>
    public enum GyroAccel
    {
        Accelero, Gyro
    }

    public GyroAccel AccelGyroCtrl;
    /// <summary>
    /// Its length sets the player's starting health.
    /// </summary>
    public Texture[] LifeCounterGUI = new Texture[0];
    public bool HideCrossHair;
    public bool AimPos;
    public float DPI;
    public Vector2 HalfScreen;
    public Vector2 HUDPosition;
    public Vector2 ScreenSize;
    public Vector2 Window1InputPad;
    /// <summary>
    /// Latest finger slide in pixels times seconds, read by RotatePlayer.
    /// </summary>
    public Vector2 Window2InputSlide;
    public Quaternion GyroCoord;
    public Vector2 Acceleration;

    public void InitControl()
    {
        // Must run before MSPFps computes its HUD limits, since they scale with ScreenSize.
        ScreenSize = new Vector2(Screen.width, Screen.height);
        HalfScreen = ScreenSize / 2;
        // Screen.dpi is 0 when the platform cannot report it; 1.6 then stands for 160 dpi.
        DPI = Screen.dpi / 100;
        if (DPI == 0)
        {
            DPI = 1.6f;
        }
    }

    public void Command()
    {
        // With several touches, the last one in the list with a matching phase wins; a Began touch
        // leaves the slide unchanged, and with no touches it keeps its last value.
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Moved)
            {
                Window2InputSlide = t.deltaPosition * Time.smoothDeltaTime;
            }
            else if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                Window2InputSlide = Vector2.zero;
            }
        }
        // The z of Input.acceleration is dropped by the Vector2 conversion.
        Acceleration = Input.acceleration;
        GyroCoord = Input.gyro.attitude;
    }

    public void OnGUIComponents()
    {
        if (HideCrossHair || GameManager.instance.hideCrossHair)
        {
            return;
        }
        // Centred on the screen and moved by HUDPosition; GUI y grows downward.
        float size = ScreenSize.y / 10 * GameManager.instance.CrossHSizeCorrector;
        // On a 1080-pixel-tall screen with a corrector of 1, the crosshair is 108 pixels square.
        GUI.DrawTexture(new Rect(HalfScreen.x + HUDPosition.x - size / 2, HalfScreen.y + HUDPosition.y - size / 2, size, size), GameManager.instance.CrossHairGui);
    }
}

/// <summary>
/// The stand the targets measure their distance to.
/// </summary>
public class TargetSocle : MonoBehaviour
{
    /// <summary>
    /// Holds the last TargetSocle to run Awake; TargetMSP reads it every frame.
    /// </summary>
    public static GameObject target;

    void Awake()
    {
        target = gameObject;
    }
}

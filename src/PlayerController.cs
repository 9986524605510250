/*
 * Fires a shotgun spread from the screen centre, spending shells and updating the on-screen shell
 * icons. When a ray hits an object tagged "Exploder", it raises static events, explodes the object
 * and spawns pooled smoke. Which events fire depends on the game mode. The reload coroutines
 * refill the magazine: two shells through Reload, five through the survival variants. Start must
 * run before Shoot, because it fills HalfScreen, the aim point for every ray.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public delegate void ShotTrigger();
    public delegate void HitTrigger();
    public delegate void ShotTriggerDouble();

    /// <summary>
    /// Static events are shared by every instance and stay null until something subscribes, hence
    /// the null checks before each call.
    /// </summary>
    public static event ShotTrigger OnShotTrigger;
    public static event HitTrigger OnHitTrigger;
    public static event ShotTriggerDouble OnShotTriggerDouble;

    public Transform smoke;
    public GameObject muzzle;

    bool reload;
    public AudioSource shotgunSound;
    public float nextFireTime;
    public float fireRate;
    public Camera playerCam;
    int currentBullet;
    public Vector2 HalfScreen;
    public Vector2 ScreenSize;
    public int shotsFired;

    GameManager gameManager;

    RaycastHit hit;
    public int bulletperClip;
    public int shotsPerRound;
    public int randomSphereMult;
    public bool hitTarget;
    public int bulletinMagasine = 2;

    void Start()
    {
        gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
        ScreenSize = new Vector2(Screen.width, Screen.height);
        HalfScreen = ScreenSize / 2;
    }

    public void Shoot()
    {
        // nextFireTime holds the time of the last shot, so a shot needs more than fireRate seconds
        // since then; with fireRate 0.5 and a shot at 10.0, the next is allowed after 10.5.
        if (Time.time > nextFireTime + fireRate && bulletinMagasine >= 1)
        {
            shotgunSound.Play();
            bulletinMagasine--;
            if (GameManager.instance.gameType == GameManager.GameType.Survival)
            {
                // In survival, shells are indexed by currentBullet; emptying index 4, the fifth
                // shell, starts the 1.5 second survival reload.
                UIManager.instance.shellsArr[currentBullet].sprite = UIManager.instance.emptyShell;
                if (currentBullet == 4)
                {
                    StartCoroutine(ReloadSurvival());
                }
            }
            currentBullet++;
            if (GameManager.instance.gameType != GameManager.GameType.Survival)
            {
                // Outside survival the display has two shells: the first shot leaves a count of 1
                // and empties slot 1, the second empties slot 0.
                if (bulletinMagasine == 1)
                {
                    UIManager.instance.shellsArr[1].sprite = UIManager.instance.emptyShell;
                }
                if (bulletinMagasine == 0)
                {
                    UIManager.instance.shellsArr[0].sprite = UIManager.instance.emptyShell;
                }
            }
            StartCoroutine(MuzzleFlash());

            nextFireTime = Time.time;
            // This local, not the field of the same name, sets the count, so each shot casts at
            // most 50 rays.
            int shotsPerRound = 50;
            Vector3 lastRandom = Vector3.zero;
            hitTarget = false;
            for (var i = 0; i < shotsPerRound; i++)
            {

                if (hitTarget)
                    return;

                Vector3 random = transform.up * Random.Range(0f, 10f);
                random = Quaternion.AngleAxis(Random.Range(0f, 360f), transform.forward) * random;

                // Each ray aims at the screen centre offset by the x and y of a random unit-sphere
                // point times randomSphereMult; with 40, offsets stay within 40 pixels on each
                // axis.
                Ray ray = playerCam.ScreenPointToRay(new Vector3(
                    HalfScreen.x + Random.onUnitSphere.x * randomSphereMult, HalfScreen.y + Random.onUnitSphere.y * randomSphereMult, 0f));

                if (Physics.Raycast(ray.origin, ray.direction, out hit, 600f))
                {
                    // Only "Exploder" colliders count; hits on anything else keep hitTarget false
                    // and the loop tries the next ray.
                    if (hit.collider.tag == "Exploder")
                    {
                        hitTarget = true;
                        if (OnHitTrigger != null)
                        {
                            OnHitTrigger();
                        }
                        // OnHitTrigger fires for every hit, while OnShotTrigger fires only in the
                        // single-target modes.
                        if (GameManager.instance.gameType == GameManager.GameType.Clay ||
                            GameManager.instance.gameType == GameManager.GameType.Skeet ||
                            GameManager.instance.gameType == GameManager.GameType.Rabbit)
                        {
                            if (OnShotTrigger != null)
                            {
                                OnShotTrigger();
                            }
                        
                        }

                        if (GameManager.instance.gameType == GameManager.GameType.Clay2 ||
                            GameManager.instance.gameType == GameManager.GameType.Skeet2)
                        {
                            shotsFired += 1;
                            GameManager.instance.doubleClaycount += 1;
                            // In the doubles modes the shared counter rises per hit, and
                            // OnShotTriggerDouble fires on every second hit, such as at counts 2
                            // and 4.
                            if (GameManager.instance.doubleClaycount % 2 == 0)
                            {
                                if (OnShotTriggerDouble != null)
                                {
                                    OnShotTriggerDouble();
                                }
                            }
                        }
                        Exploder.Utils.ExploderSingleton.ExploderInstance.ExplodeObject(hit.transform.gameObject);
                        PoolBoss.SpawnInPool(smoke, hit.point, Quaternion.identity);
                        // Leaving after the first hit means one shot destroys at most one target.
                        break;
                    }
                    else
                    {
                        hitTarget = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the muzzle object for 0.05 seconds.
    /// </summary>
    IEnumerator MuzzleFlash()
    {
        muzzle.SetActive(true);
        yield return new WaitForSeconds(.05f);
        muzzle.SetActive(false);
    }

    /// <summary>
    /// Refills two shells at once and clears the reload flag a frame later; it changes no shell
    /// sprites.
    /// </summary>
    public IEnumerator Reload()
    {
        reload = true;
        bulletinMagasine = 2;

      
        yield return null;
        reload = false;
    }
    public IEnumerator ReloadSurvival()
    {
        reload = true;

        UIManager.instance.reloadTxt.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        UIManager.instance.reloadTxt.gameObject.SetActive(false);
        // Index and count reset only after the 1.5 second wait, so the magazine stays empty while
        // the reload text shows.
        currentBullet = 0;
        bulletinMagasine = 5;
        UIManager.instance.FillUIShell();

        yield return null;
        reload = false;
       
    }

    /// <summary>
    /// Same refill as the survival reload but immediate, with no reload text.
    /// </summary>
    public IEnumerator ReloadSurvivalForRetry()
    {
        currentBullet = 0;
        bulletinMagasine = 5;
        UIManager.instance.FillUIShell();
        yield return null;
    }

}

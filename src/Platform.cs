/*
 * Sets up a pooled platform each time it is enabled. It takes a new id from PlatformManager's
 * shared counter, rolls candy, spring and rock options against score thresholds in Difficulty, and
 * subscribes to game events. When the player's trigger enters during gameplay, it restores time
 * scale after a spring slowdown, moves the land marker under the player and may award a +1 bonus
 * for a close landing. It then starts a squash animation run by Update, makes any candy or spring
 * fall, and asks Player for a normal or long jump. A boundary contact makes PlatformManager place
 * a new platform at the far end and hides this platform object.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public int platformId;

    public Transform platformParent;
    public GameObject platform;
    public GameObject candyObject;
    public GameObject springObject;
    public Candy candyScript;
    public Spring springScript;
    public GameObject landPoint;
    public GameObject tutorial;
    public GameObject plusOne;
    public GameObject plusTwo;

    /// <summary>
    /// Set only when candy is rolled; it blocks a spring from appearing on the same platform.
    /// </summary>
    bool candyActivated;
    /// <summary>
    /// Set by Spring when the player touches it before landing; it turns this platform's landing
    /// jump into a long jump.
    /// </summary>
    public bool springTook;

    /// <summary>
    /// Becomes true once the player lands here; Spring ignores contacts after that.
    /// </summary>
    public bool infoPassedToPlayer;

    /// <summary>
    /// Squash animation progress. It runs from 0 to 2, where 0 to 1 is the shrink and 1 to 2 is the
    /// regrow.
    /// </summary>
    float t;
    Vector3 startPos, endPos;
    bool isToAnimate;

    Vector3 landPointPos;

    //First platform in the start is not given score+1 bonus, because if we give, there will be a situation where there woud be no platforms flying
    public static bool firstPlatformBonusIgnored;

    public GameObject rockHigh;
    public GameObject rockLow;
    /// <summary>
    /// Rock platforms skip the enlargement in OnSpringTaken.
    /// </summary>
    bool isRockActivated;

    public Transform spriteHolder;

    void OnEnable()
    {
        // The counter is incremented before it is read, so after PlatformManager.Awake zeroes it,
        // the first platform gets id 1.
        PlatformManager.platformCounter++;
        platformId = PlatformManager.platformCounter;
        infoPassedToPlayer = false;

        // Pooled platforms are re-enabled, so every per-use flag and child object is reset here
        // before the new rolls.
        candyActivated = false;
        springTook = false;
        candyObject.SetActive(false);
        springObject.SetActive(false);

        ActivatePowerups();

        landPoint.SetActive(false);
        tutorial.SetActive(false);
        plusOne.SetActive(false);
        plusTwo.SetActive(false);

        // The scale is set while the candy is detached, so it becomes a world scale; SetParent
        // then keeps that world size whatever scale the platform was given.
        candyObject.transform.SetParent(null);
        candyObject.transform.localScale = MyVectors.V3_zero_point_seven;
        candyObject.transform.SetParent(platformParent);

        rockHigh.SetActive(false);
        rockLow.SetActive(false);
        isRockActivated = false;
        // This may lower platformParent and show one rock.
        ActivateRocks();

        // Handlers are removed again in OnDisable, so a recycled platform never holds duplicate
        // subscriptions.
        GameManager.OnTutorial += OnTutorial;
        GameManager.OnGamePlay += OnGamePlay;
        PlatformManager.OnSpringTaken += OnSpringTaken;
        // Called directly as well, so a platform enabled while the tutorial is already running
        // shows its hint without waiting for the event.
        OnTutorial();
    }

    void OnDisable()
    {
        GameManager.OnTutorial -= OnTutorial;
        GameManager.OnGamePlay -= OnGamePlay;
        PlatformManager.OnSpringTaken -= OnSpringTaken;
    }

    void OnSpringTaken()
    {
        if (isRockActivated)
            return;

        // Enlarges the platform three ids after the spring platform. For example, with the spring
        // on id 10, the platform with id 13 scales its parent.
        if (platformId - 3 == PlatformManager.springEnabledPlatformId)
            platformParent.localScale = MyVectors.V2_one_point_five;
    }

    void OnGamePlay()
    {
        // A new gameplay session skips the bonus again on its first landing.
        firstPlatformBonusIgnored = false;
    }

    void OnTutorial()
    {
        if (GlobalData.isInTutorial)
        {
            tutorial.SetActive(true);
        }
    }

    void Start()
    {

    }

    void ActivatePowerups()
    {
        // Below Difficulty.powerupScore no candy or spring is rolled.
        if (ScoreManager.score < Difficulty.powerupScore)
            return;

        // The integer overload excludes the maximum, so rand is 0 to 99. With candyPercentage 20,
        // the 21 values 0 to 20 give candy.
        int rand = Random.Range(0, 100);

        //Candy Object
        if (rand <= Difficulty.candyPercentage)
        {
            candyObject.SetActive(true);
            candyActivated = true;
        }

        //Spring Object
        if (!candyActivated && ScoreManager.score >= Difficulty.nextSpringAtScore)
        {
            Difficulty.IncreaseNextSpringScore(ScoreManager.score);
            springObject.SetActive(true);
            PlatformManager.springEnabledPlatformId = platformId;
        }
    }

    void ActivateRocks()
    {
        // Rocks need the score strictly above the threshold; meeting it also advances the
        // threshold before the roll.
        if (ScoreManager.score > Difficulty.nextRockAtScore)
            Difficulty.IncreaseNextRockScore(ScoreManager.score);
        else
            return;

        int rand = Random.Range(0, 100);

        // Even odds. Values 50 to 99 give the low rock, with the parent dropped to a y between
        // -3.5 and -3. Otherwise the high rock is used, with y between -3.7 and -3.
        if (rand >= 50)
        {
            platformParent.localPosition = new Vector3(platformParent.localPosition.x, Random.Range(-3.5f, -3f), platformParent.localPosition.z);

            // The rock's local transform is set on every activation because the object is reused
            // from the pool.
            rockLow.transform.localPosition = new Vector3(-.4f, 0, 0);
            rockLow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 3));
            rockLow.transform.localScale = new Vector3(0.6f, 1, 1);

            isRockActivated = true;
            rockLow.SetActive(true);
        }
        else
        {
            platformParent.localPosition = new Vector3(platformParent.localPosition.x, Random.Range(-3.7f, -3f), platformParent.localPosition.z);

            rockHigh.transform.localPosition = new Vector3(0f, 0.05f, 0);
            rockHigh.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            rockHigh.transform.localScale = new Vector3(1, 1, 1);

            rockHigh.SetActive(true);
            isRockActivated = true;
        }
    }

    void OnTriggerEnter2D(Collider2D info)
    {
        int layer = info.gameObject.layer;

        //Game is in main menu
        if (!GlobalData.isInGamePlay && !GlobalData.isInTutorial)
        {
            // In the menu, only an idle player is bounced.
            if (GlobalData.isPlayerIdle)
            {
                Player.instance.Jump(JumpType.idleJump);
            }
            return;
        }

        //Jump on platform when not even tapped the screen !!
        if (!Player.instance.playerTapped && !GlobalData.isInTutorial)
        {
            Player.instance.Jump(JumpType.idleJump);
            return;
        }

        //Game is in tutorial mode
        if (!GlobalData.isInGamePlay && GlobalData.isInTutorial)
        {
            Player.instance.Jump(JumpType.normalJump);
            return;
        }

        if (layer == Layers.player)
        {
            // Spring records its own platform as slowPlatformId. Landing on that platform keeps
            // the 0.6 time scale, and the first landing on any other platform restores 1.
            if (GlobalData.isToResetTimeScale && platformId != GlobalData.slowPlatformId)
            {
                GlobalData.isToResetTimeScale = false;
                Time.timeScale = 1;
            }

            infoPassedToPlayer = true;
            // The marker takes the player's x but keeps the platform's y, so its local x is the
            // horizontal landing offset.
            landPointPos.x = Player.instance.point.position.x;
            landPointPos.y = landPoint.transform.position.y;
            landPoint.transform.position = landPointPos;

            // Runs after the marker is placed, because the bonus reads the marker's new local x.
            CheckToGiveBonusScore();

            landPoint.SetActive(true);

            // Restarts the squash timer that Update advances.
            t = 0;
            startPos = transform.localPosition;
            endPos = new Vector3(transform.localPosition.x, transform.localPosition.y - .25f, transform.localPosition.z);
            isToAnimate = true;

            CheckToFallCandyAndSpring();

            // springTook is set by Spring's trigger before the player reaches the platform.
            if (springTook)
            {
                Player.instance.Jump(JumpType.longJump);
            }
            else
            {
                Player.instance.Jump(JumpType.normalJump);
            }
        }
        else if (layer == Layers.boundary)
        {
            // Places a fresh platform at PlatformManager's far end, then hides this one.
            PlatformManager.instance.RecyclePlatform();
            platform.SetActive(false);
        }
    }

    void CheckToFallCandyAndSpring()
    {
        if (candyObject.activeInHierarchy)
        {
            // Candy and Spring run their own fall animations once these flags are set.
            candyScript.isToAnimate = true;
        }

        if (springObject.activeInHierarchy)
        {
            springScript.isToAnimate = true;
        }
    }

    void Update()
    {
        if (isToAnimate)
        {
            // Dividing by 0.1 makes each half of the squash last 0.1 seconds of scaled time, about
            // 0.2 seconds in total.
            t += Time.deltaTime / 0.1f;

            if (t <= 1)
            {
                spriteHolder.localScale = Vector3.Lerp(MyVectors.V3_one, MyVectors.V3_zero_point_eight, t);
            }

            if (t > 1)
            {
                // Vector3.Lerp clamps t, so the frame where t passes 2 leaves the sprite at full
                // scale.
                spriteHolder.localScale = Vector3.Lerp(MyVectors.V3_zero_point_eight, MyVectors.V3_one, (t - 1));
            }

            if (t >= 2)
            {
                t = 0;
                isToAnimate = false;
            }
        }
    }

    //Bonus = e.g. platform exactly placed below the player
    void CheckToGiveBonusScore()
    {
        // The tutorial never gives bonus points.
        if (GlobalData.isInTutorial)
            return;

        // Only the first landing after the flag is cleared is skipped; later landings are checked.
        if (!firstPlatformBonusIgnored)
        {
            firstPlatformBonusIgnored = true;
            return;
        }

        // The marker's offset from its parent in local units. For example, a local x of -0.2 gives
        // 0.2, which earns the bonus, while 0.5 does not.
        float dist = Mathf.Abs(landPoint.transform.localPosition.x);

        if (dist <= 0.35f)
        {
            plusOne.SetActive(true);
            ScoreManager.instance.UpdateScore(1);

            SoundManager.instance.PlaySound(SoundManager.instance.sound_plusOne);
        }
    }
}

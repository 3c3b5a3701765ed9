/*
 * Drives the menu and HUD. On enable it makes the fade images transparent and collapses
 * rectTransforms to zero scale, and Start plays the show animation unless the menu UI is disabled.
 * ShowUI and HideUI only load scale and colour targets and durations; Update plays them in two
 * phases on t1, an overshoot to midRectScale and then a settle. Starting gameplay hides the menu,
 * or slides the candy and score panels straight in, and then sets the gameplay flag 0.4 seconds
 * later. A candy increase plays a separate pulse on t.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public RectTransform[] rectTransforms;
    public Image[] imagesToFade;
    public RectTransform candy;
    public RectTransform score;

    /// <summary>
    /// Anchored positions. The visible panels sit 160 units in from each side; the hidden ones are
    /// pushed out to 500.
    /// </summary>
    Vector3 candyVisiblePos = new Vector3(160, -80, 0);
    Vector3 scoreVisiblePos = new Vector3(-160, -80, 0);
    Vector3 candyHiddenPos = new Vector3(-500f, -80, 0);
    Vector3 scoreHiddenPos = new Vector3(500f, -80, 0);

    public BlurOptimized blurOpimized;

    /// <summary>
    /// The rect count used by Update's loops, cached in OnEnable.
    /// </summary>
    int total;
    /// <summary>
    /// Blocks repeated hide requests until SetGamePlayVariables clears it.
    /// </summary>
    bool alreadyHidingUI;

    public GameObject incentiveService;
    public GameObject UIRubyCount;

    public GameObject tutorialOkButton;
    public GameObject tutorialHand;
    public GameObject tutorialBar;

    public GameObject scoreDataHolder;

    public Text UIBestScore;
    public Text UIScore;

    void Awake()
    {
        instance = (instance == null) ? this : instance;
    }

    void OnEnable()
    {
        GameManager.OnGamePlay += OnGamePlay;
        GameManager.OnGameOver += OnGameOver;
        GameManager.OnTutorial += OnTutorial;
        ScoreManager.OnScoreIncreased += OnScoreIncreased;
        ScoreManager.OnStarIncreased += OnStarIncreased;

        // Everything starts invisible, so the show animation grows it from nothing.
        HideUIObjects();
        SetTutorialUI(false);
        ShowLastGameScores();

        // Set after HideUIObjects, which uses its own local count.
        total = rectTransforms.Length;
    }

    void Start()
    {
        if (!GlobalData.disableMenuUI)
        {
            blurOpimized.enabled = (GlobalData.isDeviceHighEnd) ? true : false;
            ShowUI();
        }

        HideCandyAndScore();
    }

    void OnDisable()
    {
        GameManager.OnGamePlay -= OnGamePlay;
        GameManager.OnGameOver -= OnGameOver;
        GameManager.OnTutorial -= OnTutorial;
        ScoreManager.OnScoreIncreased -= OnScoreIncreased;
        ScoreManager.OnStarIncreased -= OnStarIncreased;
    }

    void HideUIObjects()
    {
        int total = imagesToFade.Length;

        for (int i = 0; i < total; i++)
        {
            imagesToFade[i].color = MyColors.zeroAlpha;
        }

        total = rectTransforms.Length;

        for (int i = 0; i < total; i++)
        {
            rectTransforms[i].localScale = MyVectors.V3_zero;
        }
    }

    void SetTutorialUI(bool value)
    {
        tutorialOkButton.SetActive(value);
        tutorialHand.SetActive(value);
        tutorialBar.SetActive(value);
    }

    void ShowLastGameScores()
    {
        // Each line is a localized label, a space and a stored number.
        UIBestScore.text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.best_score)) + " " + Stats.GetBestScore("Default");
        UIScore.text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.score)) + " " + Stats.GetLastGamePlayScore();
    }

    void ShowUI()
    {
        startRectScale = MyVectors.V3_zero;
        midRectScale = MyVectors.V3_one_point_two;
        endRectScale = MyVectors.V3_one;
        imagesStartColor = MyColors.zeroAlpha;
        imagesEndColor = MyColors.oneAlpha;
        // Showing takes 0.4 seconds to grow past full size, then 0.1 seconds to settle. HideUI
        // reverses this with 0.1 seconds and then 0.4 seconds.
        firstJobTime = 0.4f;
        secondJobTime = 0.1f;
        showingUI = true;
        isToAnimateUI = true;
    }

    void HideUI()
    {
        if (alreadyHidingUI)
        {
            return;
        }

        alreadyHidingUI = true;

        startRectScale = MyVectors.V3_one;
        midRectScale = MyVectors.V3_one_point_two;
        endRectScale = MyVectors.V3_zero;
        imagesStartColor = MyColors.oneAlpha;
        imagesEndColor = MyColors.zeroAlpha;
        firstJobTime = 0.1f;
        secondJobTime = 0.4f;
        showingUI = false;
        isToAnimateUI = true;
    }

    void HideCandyAndScore()
    {
        candy.anchoredPosition = candyHiddenPos;
        score.anchoredPosition = scoreHiddenPos;
    }

    void OnGamePlay()
    {
        if (!GlobalData.disableMenuUI)
            HideUI();
        else
        {
            // With the menu UI disabled there is nothing to hide, so the panels slide in over 0.2
            // seconds.
            Helper.instance.MoveTo(candy, candyHiddenPos, candyVisiblePos, 0.2f, null);
            Helper.instance.MoveTo(score, scoreHiddenPos, scoreVisiblePos, 0.2f, null);
        }

        // Until this delayed call runs, isInGamePlay stays false, and Platform contacts are
        // handled as menu or tutorial contacts.
        Invoke("SetGamePlayVariables", 0.4f);
    }

    void SetGamePlayVariables()
    {
        GlobalData.isInGamePlay = true;

        alreadyHidingUI = false;
        blurOpimized.enabled = false;
    }

    void OnGameOver()
    {
        // The next load of this UI plays the menu animation again.
        GlobalData.disableMenuUI = false;
    }

    void OnTutorial()
    {
        // The hand stays hidden until ShowTutorialHand is called.
        tutorialOkButton.SetActive(true);
        tutorialBar.SetActive(true);
    }

    void OnScoreIncreased()
    {
    }

    void OnStarIncreased()
    {
        isToAnimateCandy = true;
    }

    bool isToAnimateCandy, isToAnimateUI;

    //Common
    float t, t1;

    //UI
    Vector3 startRectScale;
    Vector3 midRectScale;
    Vector3 endRectScale;
    Color imagesStartColor;
    Color imagesEndColor;
    float firstJobTime;
    float secondJobTime;
    bool showingUI;

    void Update()
    {
        if (isToAnimateCandy)
        {
            // Each half of the candy pulse lasts 0.1 seconds, taking the scale from 1 to 1.2 and
            // back.
            t += Time.deltaTime / 0.1f;

            if (t <= 1)
            {
                candy.localScale = Vector3.Lerp(MyVectors.V3_one, MyVectors.V3_one_point_two, t);
            }

            if (t > 1)
            {
                candy.localScale = Vector3.Lerp(MyVectors.V3_one_point_two, MyVectors.V3_one, (t - 1));
            }

            if (t >= 2)
            {
                t = 0;
                isToAnimateCandy = false;
            }
        }

        if (isToAnimateUI)
        {
            if (t1 <= 1)
            {
                t1 += Time.deltaTime / firstJobTime;

                // Images fade inside the rect loop, so an image is animated only if its index is
                // below the rect count.
                for (int i = 0; i < total; i++)
                {
                    rectTransforms[i].localScale = Vector3.Lerp(startRectScale, midRectScale, t1);

                    if (showingUI && i < imagesToFade.Length)
                    {
                        imagesToFade[i].color = Color.Lerp(imagesStartColor, imagesEndColor, t1);
                    }
                }
            }

            // Both phases can run in one frame when t1 crosses 1.
            if (t1 > 1)
            {
                t1 += Time.deltaTime / secondJobTime;

                for (int i = 0; i < total; i++)
                {
                    rectTransforms[i].localScale = Vector3.Lerp(midRectScale, endRectScale, (t1 - 1));

                    if (!showingUI && i < imagesToFade.Length)
                    {
                        imagesToFade[i].color = Color.Lerp(imagesStartColor, imagesEndColor, (t1 - 1));
                    }
                }

                // While the menu is hiding outside the tutorial, the candy and score panels slide
                // in on the same phase timer.
                if (!showingUI && !GlobalData.isInTutorial)
                {
                    candy.anchoredPosition = Vector3.Lerp(candyHiddenPos, candyVisiblePos, (t1 - 1));
                    score.anchoredPosition = Vector3.Lerp(scoreHiddenPos, scoreVisiblePos, (t1 - 1));
                }
            }

            if (t1 >= 2)
            {
                // Resetting t1 lets the next ShowUI or HideUI start from the first phase.
                t1 = 0;
                isToAnimateUI = false;
            }
        }
    }

    public void ShowTutorialHand()
    {
        tutorialHand.SetActive(true);
    }

    public void HideTutorialHand()
    {
        tutorialHand.SetActive(false);
    }
}

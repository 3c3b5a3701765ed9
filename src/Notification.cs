/*
 * Drives one modal popup and one loading overlay on a shared canvas, reached through the static
 * Notify reference. OpenPopUp fills in the title and text, shows the buttons and icon that match a
 * TYPE, stores that TYPE in CURRENT_ACTION and animates the popup in. Submit later reads
 * CURRENT_ACTION to choose what runs once the closing animation ends, while the no-argument
 * ClosePopUp applies its own per-TYPE side effects. isClicked blocks repeated Submit calls until a
 * close completes, and isOpened tells ClosingPopUp whether to play its first zoom step. The
 * progress bar methods animate a separate panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static Notification Notify;
    public enum TYPE
    {
        ERROR,
        SUCCESS,
        RATE,
        REVIVAL_BY_VIDEO,
        REVIVAL_BY_COIN,
        ERROR_REVIVAL,
        PAUSE,
        FACEBOOK,
        EXIT,
        DOING_GREAT
    };

    [HideInInspector] public GameObject canvas;

    /// <summary>
    /// The kind of popup last opened; Submit and ClosePopUp branch on it. Before any OpenPopUp call
    /// it holds ERROR, the enum's default value.
    /// </summary>
    [HideInInspector] public TYPE CURRENT_ACTION;
    [HideInInspector] public Image NotificationPanel;
    [HideInInspector] public Text UIPopUpTitle, UIPopUpDescription;
    [HideInInspector] public GameObject UIParentPopUp, UIRateImage, UIVideoRevivalImage, UICoinRevivalImage, UISuccessImage, UIErrorImage, UIWowImage, UIPAUSEImage, UIFacebook;
    /// <summary>
    /// buttons[0] and buttons[1] are shown together for two-choice popups, and buttons[2] alone for
    /// single-button ones; buttonTexts uses the same indexes.
    /// </summary>
    [HideInInspector] public GameObject[] buttons;
    [HideInInspector] public Text[] buttonTexts;
    [HideInInspector] public GameObject UIParentProgressBar, UIProgressBarLoading;
    [HideInInspector] public Text UIProgressBarLoadingText;
    [HideInInspector] public Image UIProgressBarPanel;
    #region LOCALS
    /// <summary>
    /// Set by Submit and cleared inside each close callback, so calls made during the closing
    /// animation do nothing.
    /// </summary>
    bool isClicked;
    /// <summary>
    /// Set by OpenPopUp and cleared at the end of ClosingPopUp.
    /// </summary>
    [HideInInspector] public bool isOpened;
    #endregion

    void Awake()
    {
        if (Notify == null)
        {
            Notify = this;
        }
    }
	
    #region -- PROGRESS --

    /// <summary>
    /// The callback receives whatever ShowingProgressBar reports, after its zoom steps have played
    /// and the text fade has been started.
    /// </summary>
    public void ShowProgressBar(System.Action<bool> isShowing)
    {
        StartCoroutine(ShowingProgressBar((bool isShown) =>
        {
            if (isShown)
            {
                isShowing(true);
            }
            else
            {
                isShowing(false);
            }
        }));
    }

    /// <summary>
    /// Runs without a callback, so callers are not told when the progress parent has been
    /// deactivated.
    /// </summary>
    public void HideProgressBar()
    {
        StartCoroutine(HidingProgressBar());
    }

    #endregion

    #region -- OPEN / CLOSE / SUBMIT --

    /// <summary>
    /// Opens the pop up.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="description">Description.</param>
    /// <param name="T">T.</param>
    public void OpenPopUp(string title, string description, TYPE T)
    {
        // Marked open before any setup, so a ClosingPopUp started during the show animation still
        // plays its first zoom step.
        isOpened = true;
        canvas.SetActive(true);
        // Started before the switch, so the panel fade and the popup setup begin in the same
        // frame.
        StartCoroutine(Actions.FadeTo(NotificationPanel, 0.98f, 0.2f));
        UIPopUpTitle.text = title;
        UIPopUpDescription.text = description;

        // Each case sets every button and icon explicitly, so nothing from the previous popup
        // stays visible. A value outside the named members reaches default, which leaves the
        // canvas active with the previous buttons, icon and CURRENT_ACTION.
        switch (T)
        {
            case TYPE.SUCCESS:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                // Button labels are looked up in Localize by the name of a Messages member rather
                // than by a literal string.
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));
                CURRENT_ACTION = TYPE.SUCCESS;
                UISuccessImage.SetActive(true);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            case TYPE.ERROR:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));
                CURRENT_ACTION = TYPE.ERROR;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // Looks the same as ERROR; only CURRENT_ACTION differs, and that makes both ClosePopUp
            // and Submit load gameplay afterwards.
            case TYPE.ERROR_REVIVAL:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));
                CURRENT_ACTION = TYPE.ERROR_REVIVAL;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // Two-choice layout: resume and no, with the video icon.
            case TYPE.REVIVAL_BY_VIDEO:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));
                CURRENT_ACTION = TYPE.REVIVAL_BY_VIDEO;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(true);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // Same layout and labels as REVIVAL_BY_VIDEO, showing the coin icon instead.
            case TYPE.REVIVAL_BY_COIN:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));
                CURRENT_ACTION = TYPE.REVIVAL_BY_COIN;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(true);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // A yes/no pair with the rate icon. Submit calls RateApp.Rate, while the no-argument
            // ClosePopUp calls RateApp.IncreaseRateGamePlay.
            case TYPE.RATE:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.yes));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));
                CURRENT_ACTION = TYPE.RATE;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(true);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // PAUSE is the only case that skips the zoom-in coroutine: ShowingPopUPPause shows the
            // popup at full size at once and sets Time.timeScale to 0.
            case TYPE.PAUSE:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume));
                CURRENT_ACTION = TYPE.PAUSE;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(true);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                // Set to full scale directly because no zoom animation runs for this case.
                UIPAUSEImage.transform.localScale = PV.VECTOR_1;
                ShowingPopUPPause();
                break;
            case TYPE.FACEBOOK:
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);
                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.ok));
                CURRENT_ACTION = TYPE.FACEBOOK;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(true);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // EXIT reuses the error icon with a yes/no pair; Submit quits the application.
            case TYPE.EXIT:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.yes));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));
                CURRENT_ACTION = TYPE.EXIT;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(false);
                StartCoroutine(ShowingPopUp());
                break;
            // Offers share or no; Submit shares the last game score.
            case TYPE.DOING_GREAT:
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);
                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.share));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no));
                CURRENT_ACTION = TYPE.DOING_GREAT;
                UISuccessImage.SetActive(false);
                UIVideoRevivalImage.SetActive(false);
                UICoinRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIFacebook.SetActive(false);
                UIWowImage.SetActive(true);
                StartCoroutine(ShowingPopUp());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Closes without going through Submit, then applies follow-up work tied to CURRENT_ACTION once
    /// the animation ends. If the game is frozen (timeScale 0, as the PAUSE popup leaves it),
    /// GameManager.Resume runs before the closing coroutine starts.
    /// </summary>
    public void ClosePopUp()
    {
        if (Time.timeScale == 0)
        {
            GameManager.instance.Resume();
        }

        StartCoroutine(ClosingPopUp((bool isClosed) =>
        {
            // Runs for every TYPE, clearing the pause flag and the Submit guard.
            GlobalData.isInPause = false;
            isClicked = false;
            // All three revival-related types end by checking for a periodic revival offer and
            // loading the gameplay level.
            if (CURRENT_ACTION == TYPE.REVIVAL_BY_VIDEO || CURRENT_ACTION == TYPE.REVIVAL_BY_COIN || CURRENT_ACTION == TYPE.ERROR_REVIVAL)
            {
                AdExpert.instance.CheckToOfferPeriodicRevival();
                Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
            }
            if (CURRENT_ACTION == TYPE.PAUSE)
            {
                // Closing the pause popup this way also stores isRevived = 1 in PlayerPrefs and
                // switches the global flags back to gameplay. Submit's PAUSE path does none of
                // this.
                PlayerPrefs.SetInt("isRevived", 1);
                GlobalData.isInGameOver = false;
                GlobalData.isInGamePlay = true;
            }

            if (CURRENT_ACTION == TYPE.RATE)
            {
                RateApp.IncreaseRateGamePlay();
            }
        }));
    }

    /// <summary>
    /// Plays the same closing animation with no per-TYPE side effects, then forwards the result to
    /// done. ClosingPopUp always reports true.
    /// </summary>
    public void ClosePopUp(System.Action<bool> done)
    {
        StartCoroutine(ClosingPopUp((bool isClosed) =>
        {
            if (isClosed)
            {
                done(true);
            }
            else
            {
                done(false);
            }
        }));
    }

    public void Submit()
    {
        // Ignores calls while an earlier Submit is still closing. Every named case resets
        // isClicked in its callback; only an out-of-range value that reaches default leaves it
        // set.
        if (!isClicked)
        {
            isClicked = true;
            switch (CURRENT_ACTION)
            {
                case TYPE.SUCCESS:
                    ClosePopUp((bool isClosed) =>
                    {
                        isClicked = false;
                    });
                    break;
                case TYPE.ERROR:
                    ClosePopUp((bool isClosed) =>
                    {
                        isClicked = false;
                    });
                    break;
                case TYPE.ERROR_REVIVAL:
                    ClosePopUp((bool isClosed) =>
                    {
                        isClicked = false;
                        Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
                    });
                    break;
                case TYPE.RATE:
                    // ClosingPopUp has already cleared RateApp.isNeedToShow; it is set false again
                    // after RateApp.Rate runs.
                    ClosePopUp((bool isClosed) =>
                    {
                        RateApp.Rate();
                        isClicked = false;
                        RateApp.isNeedToShow = false;
                    });
                    break;
                case TYPE.REVIVAL_BY_VIDEO:
                    // The video revival reports an analytics event before reviving; the coin
                    // revival below revives without reporting.
                    ClosePopUp((bool isClosed) =>
                    {
						com.ralvetro.services.Analytics.AnalyticsService.Report ("Expert_Revival_Took_By_Video");
                        GameManager.instance.ExpertRevival();
                        isClicked = false;
                    });
                    break;
                case TYPE.REVIVAL_BY_COIN:
                    ClosePopUp((bool isClosed) =>
                    {
                        GameManager.instance.ExpertRevival();
                        isClicked = false;
                    });
                    break;
                case TYPE.PAUSE:
                    // Resume runs at once, before the close animation. The other cases do their
                    // work in the callback.
                    GameManager.instance.Resume();
                    ClosePopUp((bool isClosed) =>
                    {
                        GlobalData.isInPause = false;
                        isClicked = false;
                    });
                    break;
                case TYPE.FACEBOOK:
                    ClosePopUp((bool isClosed) =>
                    {
                        isClicked = false;
                    });
                    break;
                case TYPE.EXIT:
                    ClosePopUp((bool isClosed) =>
                    {
                        isClicked = false;
                        // The application quits only after the close animation completes.
                        Application.Quit();
                    });
                    break;
                case TYPE.DOING_GREAT:
                    ClosePopUp((bool isClosed) =>
                    {
                        isClicked = false;
                        // Shares the score returned by Stats.GetLastGamePlayScore after the popup
                        // has closed.
                        FBActionHandler.Instance.ShareScoreOnFB(Stats.GetLastGamePlayScore());
                    });
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    #region -- IENUMARETORS --

    /// <summary>
    /// Shows the pause popup within one call: canvas on, panel alpha set through Colors.Alpha,
    /// popup at full scale and progress panel alpha at 1. timeScale is set to 0 last, so all of
    /// this is in place before the game stops.
    /// </summary>
    void ShowingPopUPPause()
    {
        canvas.SetActive(true);
        NotificationPanel.color = Colors.Alpha(NotificationPanel.color, 220);
        UIParentPopUp.transform.localScale = PV.VECTOR_1;
        UIProgressBarPanel.color = new Color(UIProgressBarPanel.color.r, UIProgressBarPanel.color.g, UIProgressBarPanel.color.b, 1);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Zooms the loading graphic to PV.VECTOR_1_P3 and then back to PV.VECTOR_1, waiting
    /// PV.WAIT_FOR_P2 after each step. It then starts the text fade and reports true without
    /// waiting for that fade to end.
    /// </summary>
    IEnumerator ShowingProgressBar(System.Action<bool> isShown)
    {
        canvas.SetActive(true);
        StartCoroutine(Actions.FadeTo(UIProgressBarPanel, 0.9f, 0.2f));
        UIParentProgressBar.SetActive(true);
        StartCoroutine(Actions.ZoomTo(UIProgressBarLoading, PV.VECTOR_1_P3, 0.2f));
        yield return PV.WAIT_FOR_P2;
        StartCoroutine(Actions.ZoomTo(UIProgressBarLoading, PV.VECTOR_1, 0.2f));
        yield return PV.WAIT_FOR_P2;
        StartCoroutine(Actions.FadeTo(UIProgressBarLoadingText, 1.2f, 0.2f));
        isShown(true);
    }

    /// <summary>
    /// Reverses ShowingProgressBar: one zoom to PV.VECTOR_1_P3, then a zoom to PV.VECTOR_0
    /// alongside both fades. The parent is deactivated only after a second wait, so those
    /// animations can play first.
    /// </summary>
    IEnumerator HidingProgressBar()
    {
        StartCoroutine(Actions.ZoomTo(UIProgressBarLoading, PV.VECTOR_1_P3, 0.2f));
        yield return PV.WAIT_FOR_P2;
        StartCoroutine(Actions.ZoomTo(UIProgressBarLoading, PV.VECTOR_0, 0.2f));
        StartCoroutine(Actions.FadeTo(UIProgressBarLoadingText, -0.1f, 0.2f));
        StartCoroutine(Actions.FadeTo(UIProgressBarPanel, -0.1f, 0.2f));
        yield return PV.WAIT_FOR_P2;
        UIParentProgressBar.SetActive(false);
    }

    /// <summary>
    /// The panel color is set straight to Color.black, then the popup zooms to PV.VECTOR_1_P3 and
    /// settles at PV.VECTOR_1.
    /// </summary>
    IEnumerator ShowingPopUp()
    {
        NotificationPanel.color = Color.black;
        StartCoroutine(Actions.ZoomTo(UIParentPopUp, PV.VECTOR_1_P3, 0.2f));
        yield return PV.WAIT_FOR_P2;
        StartCoroutine(Actions.ZoomTo(UIParentPopUp, PV.VECTOR_1, 0.2f));
    }

    /// <summary>
    /// Clears RateApp.isNeedToShow on every close, whatever the TYPE.
    /// </summary>
    IEnumerator ClosingPopUp(System.Action<bool> isClosed)
    {
        RateApp.isNeedToShow = false;
        // When nothing is open the first zoom is skipped, but the coroutine still waits, shrinks,
        // fades and deactivates.
        if (isOpened)
        {
            StartCoroutine(Actions.ZoomTo(UIParentPopUp, PV.VECTOR_1_P3, 0.2f));
        }

        yield return PV.WAIT_FOR_P2;
        StartCoroutine(Actions.ZoomTo(UIParentPopUp, PV.VECTOR_0, 0.2f));
        StartCoroutine(Actions.FadeTo(NotificationPanel, -0.1f, 0.2f));
        yield return PV.WAIT_FOR_P2;
        // isOpened is cleared and the canvas hidden before the callback runs, so callbacks see the
        // popup as closed.
        isOpened = false;
        canvas.SetActive(false);
        // Always reports true. Both ClosePopUp overloads rely on this callback to run their
        // follow-up work.
        isClosed(true);
        yield return null;
    }

    #endregion
}

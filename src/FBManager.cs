/*
 * Wraps the Facebook Unity SDK for the game: initialization, login, profile and app-link lookup,
 * sharing, invites, gift and challenge requests, and reading and posting scores. Each public
 * method starts an asynchronous SDK call, and a private callback stores what comes back in this
 * object's properties and reports the outcome through FBActionHandler.FireFBEvent with an
 * FB_EVENTS value. One instance lives across scene loads, created on demand by Instance. InitFB
 * has to finish, ending in SetInit, before a login. A successful login calls GetProfile, and the
 * game learns of the login only when that profile request fires LOGIN_SUCCESS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Facebook.Unity;
using FBIntegration;

public class FBManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; stays null until an FBManager component has awoken.
    /// </summary>
    private static FBManager _instance = null;

    public bool IsLoggedIn { get; set; }
    public string ProfileName { get; set; }
    public string ID { get; set; }
    public string Score { get; set; }
    public Sprite ProfilePic { get; set; }
    public string AppLinkURL { get; set; }

    /// <summary>
    /// scoresList and friendList are filled by ScoresCallback and FriendListCallback using
    /// Util.DeserializeScores.
    /// </summary>
    public List<object> scoresList { get; set; }
    public List<object> friendList { get; set; }
    public List<object> invitableFriendList { get; set; }
    /// <summary>
    /// True while a CheckFBNet probe is in flight.
    /// </summary>
    private bool isFBChecking;

    public static bool fbInitCalled;

    /// <summary>
    /// Unity runs Awake during AddComponent, and Awake sets _instance, so the value returned after
    /// creating the object is the new component.
    /// </summary>
    public static FBManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject fbObj = new GameObject("FBManager");
                fbObj.AddComponent<FBManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // force this class as DDOL
        DontDestroyOnLoad(gameObject);
        // A later FBManager that awakes replaces this reference, and both objects survive scene
        // loads.
        _instance = this;
    }

    /// <summary>
    /// Initilaize Facebook SDK
    /// </summary>
    /// <param name="appID"> pass Facebook app ID </param>
    public void InitFB(string appID = "")
    {
        // When the SDK is not yet initialized, FB.Init runs and SetInit continues the flow once it
        // completes.
        if (!FB.IsInitialized)
        {
            // The default empty appID selects the Init overload without an explicit app ID; any
            // other value is passed through.
            if (appID == string.Empty)
            {
                FB.Init(SetInit, OnHideUnity);
            }
            else
            {
                FB.Init(appID: appID, onInitComplete: SetInit, onHideUnity: OnHideUnity);
            }
        }
        else
        {
            // Already initialized, signal an app activation App Event
            IsLoggedIn = FB.IsLoggedIn;
            // On repeat calls nothing is re-initialized: the login state is copied from the SDK
            // and an app activation is logged.
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Checks the FB net.
    /// </summary>
    /// <param name="success">success boollean</param>
    public void CheckFBNet(Action<bool> success)
    {
        // While a probe is pending, further calls return at once and their success callbacks are
        // never invoked.
        if (isFBChecking)
        {
            return;
        }
        isFBChecking = true;
        // Probes connectivity with a small Graph API read of the user's first name; a cancelled
        // result or a non-empty error reports false, anything else reports true.
        FB.API("/me?fields=first_name", HttpMethod.GET, delegate (IGraphResult result)
        {
            // Cleared before calling success, so the callback can start another probe itself.
            isFBChecking = false;
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                success(false);
            }
            else
            {
                success(true);
            }
        }, null);
    }

    /// <summary>
    /// sign in with the read permissions
    /// </summary>
    public void LogInFB()
    {
        // Only read permissions are requested here; the publish permission is asked for separately
        // in AuthCallBack.
        List<string> permissions = new List<string>() { "public_profile", "user_friends" };
        FB.LogInWithReadPermissions(permissions, AuthCallBack);
    }


    /// <summary>
    /// Sorts a login result into three outcomes: an error, a logged-in session, or a session that
    /// is still not logged in.
    /// </summary>
    private void AuthCallBack(ILoginResult result)
    {
        if (result.Error != null)
        {
            // Network-type errors fire CONNECTION_FAILURE first, and LOGIN_FAILED follows in every
            // error case.
            if (result.Error.Contains("CONNECTION_FAILURE") || result.Error.Contains("ERR_NAME_NOT_RESOLVED") ||
                result.Error.Contains("ERR_INTERNET_DISCONNECTED"))
            {
                FBActionHandler.FireFBEvent(FB_EVENTS.CONNECTION_FAILURE);
            }

            FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_FAILED);

            Instance.IsLoggedIn = false;
        }
        else if (FB.IsLoggedIn)
        {
            IsLoggedIn = true;
            // LOGIN_SUCCESS is not fired here; DisplayUsername fires it once the profile request
            // succeeds.
            GetProfile();

            // A token without publish_actions opens a second login for that permission; its result
            // is only logged and does not change IsLoggedIn.
            if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                Debug.Log("publish action not found");
                List<string> permissions = new List<string>() { "publish_actions" };
                FB.LogInWithPublishPermissions(permissions, delegate (ILoginResult lresult)
                {
                    Debug.Log("publish " + lresult.ToString());
                });
            }
        }
        else
        {
            Debug.Log("FB is not logged in");
            Instance.IsLoggedIn = false;

            // send UN successful login event to our game
            FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_FAILED);
        }
    }

    /// <summary>
    /// Called when the Facebook SDK has finished initializing.
    /// </summary>
    private void SetInit()
    {
        // A session restored during init skips the login dialog and goes straight to fetching the
        // profile.
        if (FB.IsLoggedIn)
        {
            Debug.Log("FB is logged in");
            GetProfile();
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("FB is not logged in");
        }

        IsLoggedIn = FB.IsLoggedIn;
    }

    /// <summary>
    /// Pauses game time while the SDK hides the game, for example behind a dialog, and resumes it
    /// at normal speed when the game is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void FetchUserID()
    {
        // Unlike GetProfile, this fetch fires no event on either outcome.
        FB.API("/me?fields=first_name", HttpMethod.GET, InstertUserID);
    }
    /// <summary>
    /// On success copies the name and id from the response; on error ProfileName and ID keep their
    /// previous values.
    /// </summary>
    public void InstertUserID(IResult result)
    {

        if (result.Error == null)
        {

            // Concatenating with "" turns the dictionary's object values into strings.
            this.ProfileName = "" + result.ResultDictionary["first_name"];
            this.ID = "" + result.ResultDictionary["id"];

        }
    }

    /// <summary>
    /// Gets the profile.
    /// </summary>
    public void GetProfile()
    {
        // Starts two independent requests: DisplayUsername stores the name and fires the login
        // outcome, and DealWithAppLink sets AppLinkURL, which Share and Invite need.
        FB.API("/me?fields=first_name", HttpMethod.GET, DisplayUsername);
        FB.GetAppLink(DealWithAppLink);
    }

    public void CheckNetConnection()
    {
        // GetUserInfo sorts the outcome into HOST_FOUND, UNKNOWN_HOST or CONNECTION_FAILURE.
        FB.API("/me?fields=first_name", HttpMethod.GET, GetUserInfo);
    }

    void GetUserInfo(IResult result)
    {
        if (result.Error == null)
        {
            FBActionHandler.FireFBEvent(FB_EVENTS.HOST_FOUND);
        }
        else
        {
            // An unknown-host error fires its own event; any other error is a connection failure.
            if (result.Error.Contains("UnknownHostException"))
            {
                FBActionHandler.FireFBEvent(FB_EVENTS.UNKNOWN_HOST);
                // Returning here keeps an unknown-host error from also firing CONNECTION_FAILURE.
                return;
            }
            FBActionHandler.FireFBEvent(FB_EVENTS.CONNECTION_FAILURE);
        }
    }

    void DealWithAppLink(IAppLinkResult result)
    {
        // Without a deep-link URL from the SDK, the configured appLinkId on FBActionHandler is
        // used instead.
        if (!string.IsNullOrEmpty(result.Url))
        {
            AppLinkURL = "" + result.Url + "";
            Debug.Log(AppLinkURL);
        }
        else
        {
            AppLinkURL = FBActionHandler.Instance.appLinkId;
        }
    }

    /// <summary>
    /// Ends the login flow: success stores the name and id and fires LOGIN_SUCCESS, and an error
    /// resets IsLoggedIn and fires LOGIN_FAILED.
    /// </summary>
    void DisplayUsername(IResult result)
    {
        if (result.Error == null)
        {
            this.ProfileName = "" + result.ResultDictionary["first_name"];
            this.ID = "" + result.ResultDictionary["id"];

            // send successful login event to our game
            FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_SUCCESS);

        }
        else
        {
            Instance.IsLoggedIn = false;

            // send UN successful login event to our game
            FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_FAILED);
            Debug.Log("user name error " + result.Error);
        }
    }

    void DisplayProfilePic(IGraphResult result)
    {
        if (result.Texture != null)
        {
            // Takes the 128 by 128 region that starts at the texture's bottom-left corner, with
            // the sprite pivot also at the bottom-left.
            ProfilePic = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
        }
    }

    /// <summary>
    /// Share this instance.
    /// </summary>
    public void Share()
    {
        // AppLinkURL must already hold an absolute URI, normally set by GetProfile through
        // DealWithAppLink, because new Uri rejects null and relative strings.
        FB.FeedShare(
        string.Empty,
        new Uri(AppLinkURL),
        "Hello this is the title",
        "This is the caption",
        "Check out this game",
        new Uri(FBActionHandler.Instance.fbShareImageLink),
        string.Empty,
        ShareCallback
        );
    }

    /// <summary>
    /// Only logs the outcome; no FB_EVENTS value is fired for this share.
    /// </summary>
    private void ShareCallback(IResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Share Cancelled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error on share!");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            // Succes dialog ...
            Debug.Log("Success on share");
        }
    }

    /// <summary>
    /// Invite Your Friends
    /// </summary>

    public void Invite()
    {
        // Same AppLinkURL precondition as Share; the outcome is only logged by InviteCallback.
        FB.Mobile.AppInvite(
            new Uri(AppLinkURL),
            new Uri(FBActionHandler.Instance.fbShareImageLink),
            InviteCallback
        );
    }

    /// <summary>
    /// Sends the gift.
    /// </summary>
    /// <param name="IDs">I ds.</param>
    public void SendGift(List<string> IDs = null)
    {
        // Probes connectivity first, so GIFT_SEND_FAILED fires without any dialog when the network
        // check fails.
        Instance.CheckFBNet(success =>
        {
            if (success)
            {
                // The message is the gift amount, a space, then the localized currency text; for
                // example a giftAmount of 5 gives "5 " followed by that text.
                FB.AppRequest(
                    FBActionHandler.Instance.giftAmount + " " + Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.currency)),
                    OGActionType.SEND,
                    FBActionHandler.Instance.giftId,
                    IDs,
                    string.Empty,
                    Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.send_gift)),
                    SendGiftCallback
                );
            }
            else
            {
                FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_FAILED);
            }

        });
    }

    /// <summary>
    /// Checks the result keys in a fixed order (cancelled, then error, then request), so exactly
    /// one event fires, or none if no key is present.
    /// </summary>
    void SendGiftCallback(IAppRequestResult result)
    {
        object obj = null;
        if (result.ResultDictionary.TryGetValue("cancelled", out obj))
        {
            FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_CANCELLED);
        }
        else if (result.ResultDictionary.TryGetValue("error", out obj))
        {
            FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_FAILED);
        }
        else if (result.ResultDictionary.TryGetValue("request", out obj))
        {
            FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_SUCCESS);
        }
    }

    public string Replace100(string str, int index, int length, string replace)
    {
        return str.Remove(index, Math.Min(length, str.Length - index)).Insert(index, replace);
    }
    /// <summary>
    /// Share the Score on FB,It not depend any position in string.
    /// </summary>
    /// <param name="success">Success boolean.</param>
    /// <param name="score">New high score of bowling game</param>
    public void ShareScoreOnFB(Action<bool> success, int score)
    {
        string txt = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.just_managed_a_score));
        // The localized text is expected to contain "100"; its first occurrence becomes the score.
        txt = Replace100(txt, txt.IndexOf("100"), 3, score.ToString());
        // A zero score discards that text and shares the localized download message instead.
        if (score == 0)
        {
            txt = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.download_this_amazing_game));
        }

        // The shared link is the configured appLinkId, not AppLinkURL, so this works without
        // GetProfile having run.
        FB.ShareLink(
            new Uri(FBActionHandler.Instance.appLinkId),
            Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.shared_title)),
            txt,
            new Uri(FBActionHandler.Instance.fbShareImageLink),
            delegate (IShareResult result)
            {
                if (result.Cancelled)
                {
                    FBActionHandler.FireFBEvent(FB_EVENTS.SHARE_CANCELLED);
                }
                else if (!string.IsNullOrEmpty(result.Error))
                {
                    FBActionHandler.FireFBEvent(FB_EVENTS.SHARE_FAILED);
                }

                // On failure the specific event fires before success(false); on success,
                // success(true) runs before SHARE_SUCCESS fires.
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    success(false);
                }
                else
                {
                    success(true);
                    FBActionHandler.FireFBEvent(FB_EVENTS.SHARE_SUCCESS);
                }
            }
        );
    }

    /// <summary>
    /// Request the specified IDs and highScore.
    /// </summary>
    /// <param name="IDs">I ds.</param>
    /// <param name="highScore">High score.</param>
    public void RequestChallenge(List<string> IDs = null, int highScore = 0)
    {
        string data = string.Empty;
        string message = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.just_managed_a_score));
        message = Replace100(message, message.IndexOf("100"), 3, highScore.ToString());
        string title = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.challenge));
        // Attaches the score as JSON request data, for example a highScore of 250 gives
        // {"challenge_score":250}.
        data = "{\"challenge_score\":" + highScore + "}";

        Instance.CheckFBNet(success =>
        {
            if (success)
            {
                // Passes the message and recipient IDs, no filters, exclusions or recipient limit,
                // then the JSON data, the title and the callback.
                FB.AppRequest(
                    message,
                    IDs,
                    null,
                    null,
                    null,
                    data,
                    title,
                    AppRequestCallback
                );
            }
            else
            {
                FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_FAILED);
            }

        });
    }

    /// <summary>
    /// An error is handled first and returns, so a failed request never fires the cancelled or
    /// success events.
    /// </summary>
    void AppRequestCallback(IAppRequestResult result)
    {
        Debug.Log("AppRequestCallback");

        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_FAILED);
            return;
        }

        object obj = null;

        if (result.ResultDictionary.TryGetValue("cancelled", out obj))
        {
            Debug.Log("Request cancelled");
            FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_CANCELLED);
        }
        else if (result.ResultDictionary.TryGetValue("request", out obj))
        {
            Debug.Log("Request sent");
            FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_SUCCESS);
        }
    }

    private void InviteCallback(IResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Invite Cancelled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error on invite!");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            // Success
            Debug.Log("Success on Invite");
        }
    }

    /// <summary>
    /// Invites the non app users.
    /// </summary>
    public void InviteNonAppUsers()
    {
        // Probes connectivity, then offers a request dialog filtered to friends who do not use the
        // app, capped at 30 recipients.
        Instance.CheckFBNet(success =>
        {
            if (success)
            {
                string msg = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.download_this_amazing_game));
                List<object> filter = new List<object>();
                filter.Add("app_non_users");

                FB.AppRequest(
                    msg,
                    null,
                    filter,
                    null,
                    30,
                    null,
                    Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.invite_your_friends)),
                    InviteAppUsersCallback
                );
            }
            else
            {
                FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_FAILED);
            }

        });
    }

    /// <summary>
    /// Invite your friends
    /// </summary>
    public void InviteAppUsers()
    {
        string msg = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.invite_your_friends));
        List<object> filter = new List<object>() { "app_users" };
        // Unlike InviteNonAppUsers, there is no connectivity probe and no title, and the filter
        // targets friends who already use the app.
        FB.AppRequest(msg, null, filter, null, null, null, null, InviteAppUsersCallback);

    }

    /// <summary>
    /// Cancellation is checked before the error, and success requires a non-empty raw result; if
    /// none of these holds, no event fires.
    /// </summary>
    private void InviteAppUsersCallback(IAppRequestResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Invite Cancelled");
            FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_CANCELLED);
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error on Invite!");
            FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_FAILED);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_SUCCESS);

            // Success
            Debug.Log("Success on Invite");
        }

    }

    /// <summary>
    /// Scores and friend lists
    /// </summary>

    public void QueryScores()
    {
        // Starts a chain: the scores are read first, and the friend list is requested only after
        // the scores succeed.
        FB.API("/app/scores?fields=score", HttpMethod.GET, ScoresCallback);
    }

    private void ScoresCallback(IResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_SCORE_FAILED);
            return;
        }

        // The score panel is loaded before FRIEND_SCORE_SUCCESS fires, and only then is the
        // friends request sent.
        scoresList = Util.DeserializeScores(result.RawResult);
        FBActionHandler.Instance.LoadScorePanel();
        FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_SCORE_SUCCESS);
        FB.API("/me/friends", HttpMethod.GET, FriendListCallback);
    }

    private void FriendListCallback(IResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_LIST_FAILED);
            return;
        }

        FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_LIST_SUCCESS);
        // FRIEND_LIST_SUCCESS fires before friendList is replaced; LoadFriends runs after the new
        // list is stored.
        friendList = Util.DeserializeScores(result.RawResult);
        FBActionHandler.Instance.LoadFriends();
    }
    /// <summary>
    /// Gets the friends.
    /// </summary>
    public void GetFriends()
    {
        // Builds "/me/friends?fields=id,first_name,picture.width(128).height(128)&limit=10".
        string query = "/me/friends?fields=id,first_name,picture.width(" + 128 + ").height(" + 128 + ")&limit=" + 10;
        FB.API(query, HttpMethod.GET, GetFriendsCallback);
    }

    /// <summary>
    /// Logs errors only; a successful result is not stored anywhere.
    /// </summary>
    void GetFriendsCallback(IGraphResult result)
    {
        Debug.Log("GetFriendsCallback");
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }
    }

    private void checkSendScorePermission()
    {
        // Only logs whether the current token carries publish_actions.
        if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            Debug.Log("have publish actions");
        }
        else
        {
            Debug.Log("no publish actions");
        }
    }
    /// <summary>
    /// Posts the score when it beats the score already stored.
    /// </summary>
    /// <param name="score">The new high score of the game</param>
    public void SendScore(int score)
    {
        //To send score we have to check if new high score is less than old score
        FB.API("/me/scores?fields=score",
            HttpMethod.GET,
            delegate (IGraphResult result)
            {
                if (result.Error != null)
                {
                    FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_FAILED);
                    Debug.LogError(result.Error);
                    return;
                }
                // Reads the first entry of the stored scores and refreshes ProfileName and ID from
                // its user object before comparing.
                JSONNode resultParsed = JSON.Parse(result.RawResult);
                ProfileName = "" + (string)resultParsed["data"][0]["user"]["name"];
                ID = "" + (string)resultParsed["data"][0]["user"]["id"];
                // check old score
                if (resultParsed["data"][0]["score"].AsInt >= score)
                {
                    // A new score that is not strictly higher is rejected without a POST; with 300
                    // stored, both 250 and 300 fire SCORE_SEND_FAILED.
                    FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_FAILED);
                    return;
                }

                Dictionary<string, string> scoreData = new Dictionary<string, string>();
                // The score is posted as its decimal string form.
                scoreData["score"] = "" + score;

                FB.API("/me/scores",
                    HttpMethod.POST,
                    delegate (IGraphResult result1)
                    {
                        if (result1.Error != null)
                        {
                            FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_FAILED);
                            Debug.LogError(result1.Error);
                            return;
                        }

                        FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_SUCCESS);
                    }, scoreData);
            }, null);
    }
}

// The start's jobs around the runs: pause, pop-ups, shop, rubies, push gifts, sign-in, Facebook, menus.
using System;
using Facebook.Unity;
using UnityApp.Ads;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppJobTests : GameTest
{
    static string Shown
    {
        // This is everything from " shows=" to the end of State. If State has no such part,
        // IndexOf gives -1 and Substring throws.
        get { return State.Substring(State.IndexOf(" shows=")); }
    }

    static string Label(string name)
    {
        // This reads the text of the Text component on the object found by that name, such as the
        // shop's currency label.
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void PauseFreezesTheRunUnderThePausePopupAndItsButtonResumes()
    {
        PlayerPrefs.SetInt("keyFirstTimeTutorial", 1);
        Load("GamePlay");
        // The tap 0.5 s into the run starts a jump, so the pause comes while the player is in the
        // air and moving.
        Run("click Play", "wait 0.5", "tap", "wait 0.2", "press GameManager.Pause");
        // State and height are taken before the one-second wait. Equal values after it show that
        // nothing moved while paused.
        string paused = State;
        float y = Player.instance.transform.position.y;
        Run("wait 1");

        Assert.Contains("run=pause", paused);
        Assert.Contains("speed=0 sound=on popup=[PAUSED|Resume the game?|Popup2=RESUME]", paused);
        Assert.Equal(paused, State);
        Assert.Equal(y, Player.instance.transform.position.y);
        // Popup2 is the pause pop-up's single RESUME button.
        Run("click Popup2", "wait 0.5");
        Assert.Contains("run=play", State);
        Assert.Contains("speed=1 sound=on popup=none", State);
        Assert.NotEqual(y, Player.instance.transform.position.y);
    }

    [Fact]
    public void PopupsOpenSubmitAndCloseAndTheProgressBarShowsAndHides()
    {
        Load("GamePlay");
        Notification n = Notification.Notify;
        n.OpenPopUp("Rate", "Like it?", Notification.TYPE.RATE);
        Run("wait 0.5");
        // RATE puts YES on Popup0 and NO on Popup1, and clicking NO closes the pop-up.
        Assert.Contains("popup=[Rate|Like it?|Popup0=YES,Popup1=NO]", State);
        Run("click Popup1", "wait 0.5");
        Assert.Contains("popup=none", State);
        n.OpenPopUp("Done", "Saved", Notification.TYPE.SUCCESS);
        Run("wait 0.5");
        // SUCCESS has only OK, on Popup2.
        Assert.Contains("popup=[Done|Saved|Popup2=OK]", State);
        Run("click Popup2", "wait 0.5");
        Assert.Contains("popup=none", State);

        bool shown = false;
        // The callback receives the bar's shown state, which is true half a second later.
        n.ShowProgressBar(s => shown = s);
        Assert.Contains(" progress", State);
        Run("wait 0.5");
        Assert.True(shown);
        n.HideProgressBar();
        Run("wait 0.5");
        Assert.DoesNotContain(" progress", State);
        Assert.Equal(0f, n.NotificationPanel.color.a); // hiding leaves no dimmed panel behind
        n.ShowProgressBar(s => shown = s);
        Run("wait 0.5");
        Assert.Equal(0.9f, n.UIProgressBarPanel.color.a, 3); // and the bar's own panel shows again
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShopSellsForHundredVcAndWhenShortShakesAndAVideoGivesTheCharacter()
    {
        Load("GamePlay");
        // The 1.1 s wait lets first launch give char3, so the shop opens with char3 owned and
        // selected.
        Run("wait 1.1", "click Shop", "wait 0.1");
        // 100 vc is exactly char0's price, as its card shows.
        IStore.Give("vc", 100);
        Assert.Equal("100", Label("Currency"));
        Assert.Contains("cards=[char0:locked,char1:locked,char2:locked,char3:owned:selected,char4:locked", State);
        Assert.Equal("char0", GameObject.Find("char0").transform.Find("Name").GetComponent<Text>().text);
        Assert.Equal("100", GameObject.Find("char0").transform.Find("Price").GetComponent<Text>().text);

        // Buying char0 spends all 100 vc and selects it, while char3 stays owned. The Celebration
        // sound marks the purchase.
        Run("click char0", "wait 0.2");
        Assert.Contains("vc=0", State);
        Assert.Equal("0", Label("Currency"));
        Assert.Contains("cards=[char0:owned:selected,char1:locked,char2:locked,char3:owned,", State);
        Assert.Contains("sound: Celebration", Printed);

        // With 0 vc, char1 cannot be bought. The shortage sound plays, the Characters panel scales
        // above 1.05 as it shakes, and WatchVideo appears right after char1's card in the shown
        // list.
        Run("click char1", "wait 0.1");
        Assert.Contains("sound: NotEnoughRuby", Printed);
        Assert.True(GameObject.Find("Characters").transform.localScale.x > 1.05f);
        Assert.Contains(",char1,WatchVideo,char2,", Shown);
        AdManager.videoLoaded = false; // the video fails to show: char1 stays locked
        Run("click WatchVideo", "wait 1.2");
        Assert.Contains("char1:locked", State);
        AdManager.videoLoaded = true;
        // Once a video can show, watching it unlocks and selects char1 with no vc spent.
        Run("click char1", "wait 0.1", "click WatchVideo", "wait 1.2");
        Assert.Contains("ad: rewarded video", Printed);
        Assert.Contains("char0:owned,char1:owned:selected,", State);

        Run("click Back", "wait 0.1");
        Assert.Contains("scene=GamePlay run=menu", State);
        // Back on the menu, the player wears the very sprite object held by playerData[1].
        Assert.Same(PurchaseManager.instance.playerData[1].sprite, Player.instance.playerRend.sprite);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShopSelectsAnOwnedCharacterForFreeAndItsPlayStartsARun()
    {
        PlayerPrefs.SetInt("keyFirstTimeTutorial", 1);
        Load("GamePlay");
        // Owning char5 beforehand makes the click a free selection rather than a purchase.
        IStore.Give("char5", 1);
        Run("wait 1.1", "click Shop", "wait 0.1", "click char5", "wait 0.2");
        Assert.Contains("char3:owned,char4:locked,char5:owned:selected,", State);
        // The selection is saved as the last player index, which the next run uses.
        Assert.Equal(5, PurchaseManager.instance.GetLastPlayerIndex());
        Run("click Play", "wait 0.5");
        Assert.Contains("scene=GamePlay run=play", State);
        Assert.Same(PurchaseManager.instance.playerData[5].sprite, Player.instance.playerRend.sprite);
    }

    [Fact]
    public void FirstLaunchGivesChar3AndThePlayerWearsIt()
    {
        Load("GamePlay");
        // char3 is given after the first second, not on load. The next load already dresses the
        // player in it.
        Assert.False(IStore.IsPurchased("char3"));
        Run("wait 1");
        Assert.True(IStore.IsPurchased("char3"));
        Assert.Equal(3, PurchaseManager.instance.GetLastPlayerIndex());
        Load("GamePlay");
        Assert.Same(PurchaseManager.instance.playerData[3].sprite, Player.instance.playerRend.sprite);
    }

    [Fact]
    public void RemoveAdsAnswersUnpaidAndRestoreShowsThenHidesTheProgressBar()
    {
        Load("GamePlay");
        // The market does not pay here, so RemoveAd ends in the OOPS! pop-up, nothing is bought,
        // and the button stays shown.
        Run("click Shop", "wait 0.1", "click RemoveAd", "wait 0.5");
        Assert.Contains("popup=[OOPS!|There was a problem during purchase.|Popup2=OK]", State);
        Assert.False(IStore.IsPurchased(".removead"));
        Assert.Contains("RemoveAd", Shown);
        // Restore shows the progress bar at once and hides it within half a second.
        Run("click Popup2", "wait 0.5", "click Restore");
        Assert.Contains("popup=none progress", State);
        Run("wait 0.5");
        Assert.DoesNotContain(" progress", State);
    }

    [Fact]
    public void RubyForVideoShowsWhileAVideoIsReadyUnder100AndGives25InSteps()
    {
        Load("GamePlay");
        Run("wait 0.2");
        // The button shows while a video is loaded and vc is under 100. The 3 s waits show that
        // its visibility is rechecked over time.
        Assert.Contains("RubyForVideo", Shown);
        AdManager.videoLoaded = false;
        Run("wait 3");
        Assert.DoesNotContain("RubyForVideo", Shown);
        AdManager.videoLoaded = true;
        Run("wait 3");
        AdManager.videoLoaded = false; // the video fails to show: no reward
        // A video that fails to show gives no reward.
        Run("click RubyForVideo", "wait 1.5");
        Assert.Equal(0, IStore.GetBalance("vc"));
        AdManager.videoLoaded = true;
        // A successful video hides the button at once and logs the rewarded video.
        Run("wait 3", "click RubyForVideo");
        Assert.Contains("ad: rewarded video", Printed);
        Assert.DoesNotContain("RubyForVideo", Shown);

        // The 25 vc arrive over many frames: after 1.1 s some but not all have come, and after 2.1
        // s the full 25, along with the particles and the Celebration sound.
        Run("wait 1.1");
        Assert.InRange(IStore.GetBalance("vc"), 1, 24);
        Assert.Contains("particles: " + RubyForVideo.instance.particle.name, Printed);
        Assert.Contains("sound: Celebration", Printed);
        Run("wait 1");
        Assert.Equal(25, IStore.GetBalance("vc"));
        // 25 + 75 = 100, which is no longer under 100, so the button hides.
        IStore.Give("vc", 75);
        Run("wait 3");
        Assert.DoesNotContain("RubyForVideo", Shown);
    }

    [Fact]
    public void PushGiftShowsOnTheMenuAndGivesItsVc()
    {
        Load("GamePlay");
        // This sends a gift of 40 vc titled Hello; on the menu the gift panel opens with it.
        Run("wait 0.6", "push 40 Hello");
        Assert.Contains("gift=[Hello|A gift for you]", State);
        Run("wait 1");
        Assert.Equal(40, IStore.GetBalance("vc"));
        // GiftOk only closes the panel, since the vc was given before it.
        Run("click GiftOk", "wait 0.5");
        Assert.DoesNotContain("gift=", State);
    }

    [Fact]
    public void PushGiftDuringARunWaitsForTheMenu()
    {
        PlayerPrefs.SetInt("keyFirstTimeTutorial", 1);
        Load("GamePlay");
        // During a run the gift is held back: no panel and no vc.
        Run("click Play", "wait 0.5", "push 30", "wait 0.6");
        Assert.DoesNotContain("gift=", State);
        Assert.Equal(0, IStore.GetBalance("vc"));
        // The run ends without a further tap, and the held gift then shows under the default title
        // CONGRATULATIONS !
        Run("tap", "wait 4");
        Assert.Contains("run=over", State);
        Assert.Contains("gift=[CONGRATULATIONS !|A gift for you]", State);
        Run("wait 1");
        Assert.Equal(30, IStore.GetBalance("vc"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SignInAtStartReportsTheBestAndOpensLeaderboardAndAchievements()
    {
        // This records a best of 42, which sign-in at load reports to the leaderboard.
        Stats.UpdateStats(42, 0, 10f);
        Load("GamePlay");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(42L, Social.BestScore(SocialService.LeaderboardID));
        Run("click Leaderboard", "press Buttons.Achievement");
        Assert.Contains("leaderboard: YOUR_LEADERBOARD_ID=42", Printed);
        Assert.Contains("achievements", Printed);

        // After sign-out and a refused sign-in, Leaderboard opens nothing and the signed-in flag
        // reads 0.
        Run("press Buttons.SignOut");
        Social.refuseSignIn = true;
        Run("click Leaderboard");
        Assert.Equal(0, PlayerPrefs.GetInt(SocialService.PLAYER_SIGNED_IN));
        // Splitting by the marker gives one part more than its occurrences, so exactly one
        // leaderboard line exists: the earlier one.
        Assert.Equal(1, Printed.Split("leaderboard:").Length - 1);
    }

    [Fact]
    public void FacebookLogsInAndItsCallsSucceedAndShowFriendsScores()
    {
        // The FB class used here reads friends and their scores from this variable, which is set
        // before the scene loads.
        Environment.SetEnvironmentVariable(FB.FriendsVariable, "Ann=40,Bob=7");
        Load("GamePlay");
        Run("click FbLogin");
        FBManager fb = FBManager.Instance;
        Assert.True(fb.IsLoggedIn);
        Assert.Equal("Player", fb.ProfileName);
        Assert.Equal("https://example.com/app", fb.AppLinkURL);
        Assert.Contains("analytics: Facebook_Logged_In", Printed);

        Run("press FBManager.Share", "press FBManager.Invite", "press FBManager.SendGift",
            "press FBManager.RequestChallenge", "press FBManager.InviteNonAppUsers", "press FBManager.SendScore 12",
            "press FBManager.QueryScores", "press FBManager.GetFriends");
        Assert.Contains("Success on share", Printed);
        Assert.Contains("Success on Invite", Printed);
        // The logged lines come in call order. The challenge text shows score 0 because no run has
        // been played.
        Assert.Equal(new[] { "shared https://example.com/app Hello this is the title", "invite https://example.com/app",
            "request 10 Rubies", "request I just managed a score of 0! Can you beat it?",
            "request Download this amazing game!", "score 12" },
            Lines("facebook: "));
        // Each call raises one event, in order. Share and Invite report through the printed
        // Success lines instead.
        Assert.Equal(new[] { "LOGIN_SUCCESS", "GIFT_SEND_SUCCESS", "CHALLENGE_SUCCESS", "INVITE_SUCCESS",
            "SCORE_SEND_SUCCESS", "FRIEND_SCORE_SUCCESS", "FRIEND_LIST_SUCCESS" }, Lines("FB event "));
        // The friends' scores follow the player's own 12 in the order the variable gives them, not
        // sorted.
        Assert.Contains(" fbscores=[Player 12;Ann 40;Bob 7] fbfriends=[Ann;Bob] ", State);
        Assert.DoesNotContain("error", Printed);
    }

    [Fact]
    public void FacebookCallsFailWhileLoggedOut()
    {
        Load("GamePlay");
        // While logged out, each call fails with its own event and nothing reaches Facebook.
        Run("press FBManager.SendGift", "press FBManager.RequestChallenge", "press FBManager.InviteNonAppUsers",
            "press FBManager.QueryScores");
        Assert.False(FBManager.Instance.IsLoggedIn);
        Assert.Equal(new[] { "GIFT_SEND_FAILED", "CHALLENGE_FAILED", "INVITE_FAILED", "FRIEND_SCORE_FAILED" },
            Lines("FB event "));
        Assert.DoesNotContain("facebook:", Printed);
    }

    [Fact]
    public void MoreMenuOpensAndClosesAndShareClosesItThenAsksWritePermission()
    {
        Load("GamePlay");
        Run("click More", "wait 0.5");
        // MoreMenu.isOpen is static and follows the menu's open state.
        Assert.True(MoreMenu.isOpen);
        Assert.Contains("MoreHolder,Share,Stats,", Shown);
        Run("click Close", "wait 0.5");
        Assert.False(MoreMenu.isOpen);
        Assert.DoesNotContain("MoreHolder", Shown);

        // Share closes the menu first; the write-storage permission is asked only between 0.3 and
        // 0.6 s later.
        Run("click More", "wait 0.5", "click Share", "wait 0.3");
        Assert.DoesNotContain("permission", Printed);
        Run("wait 0.3");
        Assert.False(MoreMenu.isOpen);
        Assert.Contains("permission: write storage granted", Printed);
    }

    [Fact]
    public void MusicToggleSilencesSoundsAndResetWipesTheSavedGame()
    {
        Load("GamePlay");
        // Toggling music off also silences the Button sound.
        Run("click Music", "press Buttons.PlaySound");
        Assert.Contains("sound=off", State);
        Assert.DoesNotContain("sound: Button", Printed);
        // With music on the sound plays, and the third click turns music off again.
        Run("click Music", "press Buttons.PlaySound", "click Music");
        Assert.Contains("sound: Button", Printed);

        Stats.UpdateStats(9, 1, 5f);
        IStore.Give("vc", 50);
        Player before = Player.instance;
        // Reset wipes stats and vc and reloads the scene, so Player.instance becomes a new object.
        Run("press Buttons.ResetGameData", "wait 0.1");
        Assert.NotSame(before, Player.instance);
        Assert.Contains("best=0 games=0 vc=0 speed=1 sound=on", State);
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesAndWatchAdShowsAVideo()
    {
        // The stats screen shows these as 1 game, best and total 30, an average of 30 / 1 = 30,
        // and 125 s as 2m 5s.
        Stats.UpdateStats(30, 2, 125f);
        Load("GamePlay");
        Run("press Buttons.WatchAd");
        Assert.Contains("ad: rewarded video", Printed);
        Run("click More", "wait 0.5", "click Stats", "wait 0.1");
        Assert.Contains("scene=Stats", State);
        Assert.Contains("stats=[best:30,games:1,total:30,average:30,time:2m 5s]", State);
        Run("click Back", "wait 0.1");
        Assert.Contains("scene=GamePlay run=menu", State);
        foreach (string scene in new[] { "FortuneWheel", "Language", "MoreGames" })
        {
            // Each scene button is tried from a fresh GamePlay, because the previous pass left
            // GamePlay for another scene.
            Load("GamePlay");
            Run("click More", "wait 0.5", "click " + scene, "wait 0.1");
            Assert.StartsWith("scene=" + scene + " ", State);
        }
        Assert.Empty(Engine.Exceptions);
    }
}

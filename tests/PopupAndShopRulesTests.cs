// Pop-up rules (each type's buttons and image, revival close, pause), the shop's rules and the currency steps.
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityApp.Ads;
using UnityEngine;
using Xunit;
using TYPE = Notification.TYPE;

public class PopupAndShopRulesTests : GameTest
{
    [Fact]
    public void EachPopupTypeShowsItsOwnButtonsAndOnlyItsImage()
    {
        Load("GamePlay");
        // EXIT and ERROR_REVIVAL reuse ErrorImage. Two-button types put YES, RESUME or SHARE on
        // Popup0 and NO on Popup1, and single-button types use Popup2.
        var table = new (TYPE type, string buttons, string image)[]
        {
            (TYPE.RATE, "Popup0=YES,Popup1=NO", "RateImage"),
            (TYPE.SUCCESS, "Popup2=OK", "SuccessImage"),
            (TYPE.REVIVAL_BY_VIDEO, "Popup0=RESUME,Popup1=NO", "VideoRevivalImage"),
            (TYPE.ERROR, "Popup2=OK", "ErrorImage"),
            (TYPE.REVIVAL_BY_COIN, "Popup0=RESUME,Popup1=NO", "CoinRevivalImage"),
            (TYPE.FACEBOOK, "Popup2=OK", "FacebookImage"),
            (TYPE.EXIT, "Popup0=YES,Popup1=NO", "ErrorImage"),
            (TYPE.DOING_GREAT, "Popup0=SHARE,Popup1=NO", "WowImage"),
            (TYPE.ERROR_REVIVAL, "Popup2=OK", "ErrorImage"),
            (TYPE.PAUSE, "Popup2=RESUME", "PauseImage"),
        };
        Notification n = Notification.Notify;
        // These are all eight images a pop-up can show; after each opening, only the row's one may
        // be active.
        var images = new[] { n.UIRateImage, n.UIVideoRevivalImage, n.UICoinRevivalImage, n.UISuccessImage,
            n.UIErrorImage, n.UIWowImage, n.UIPAUSEImage, n.UIFacebook };
        foreach (var row in table)
        {
            // Each pop-up opens over the last without closing it, so a type's buttons and image
            // must replace the previous ones.
            n.OpenPopUp("T", "D", row.type);
            Frames(30);
            Assert.Contains("popup=[T|D|" + row.buttons + "]", State);
            // CURRENT_ACTION holds the type of the last pop-up opened.
            Assert.Equal(row.type, n.CURRENT_ACTION);
            Assert.Equal(new[] { row.image }, images.Where(i => i.activeSelf).Select(i => i.name));
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DecliningARevivalReloadsAndOffersThePeriodicRevivalFrom30()
    {
        var table = new (TYPE type, int score, bool offered)[]
        {
            (TYPE.REVIVAL_BY_VIDEO, 30, true), (TYPE.REVIVAL_BY_COIN, 30, true), (TYPE.REVIVAL_BY_VIDEO, 29, false),
        };
        PlayerPrefs.SetInt("keyFirstAd", 1); // revivals are offered once the first ad is served
        foreach (var row in table)
        {
            // The flag is static and survives Load, so it is cleared before each row.
            AdExpert.IsPeriodicVideoRevivalPending = false;
            Load("GamePlay");
            Notification before = Notification.Notify;
            ScoreManager.score = row.score;
            before.OpenPopUp("T", "D", row.type);
            // Popup1 is NO, and declining reloads GamePlay, so Notification.Notify becomes a new
            // object.
            Run("wait 0.5", "click Popup1", "wait 0.5");
            Assert.NotSame(before, Notification.Notify);
            // At score 30 the periodic revival is pending and Revive shows, whichever revival was
            // declined; at 29, neither.
            Assert.Equal(row.offered, AdExpert.IsPeriodicVideoRevivalPending);
            Assert.Equal(row.offered, State.Contains("Revive"));
        }
    }

    [Fact]
    public void ResumingACoinRevivalRestartsTheRunAndLeavesLaterPopupsWorking()
    {
        Load("GamePlay");
        Stats.UpdateStats(12, 0, 1f);
        Notification.Notify.OpenPopUp("T", "D", TYPE.REVIVAL_BY_COIN);
        // RESUME on a coin revival starts play again, and State then reads score 12.
        Run("wait 0.5", "click Popup0", "wait 1");
        Assert.Contains("run=play score=12", State);
        // A later SUCCESS pop-up still opens and closes normally.
        Notification.Notify.OpenPopUp("T", "D", TYPE.SUCCESS);
        Run("wait 0.5", "click Popup2", "wait 0.5");
        Assert.Contains("popup=none", State);
    }

    [Fact]
    public void PauseIsAlsoResumedByClosingItsPopup()
    {
        PlayerPrefs.SetInt("keyFirstTimeTutorial", 1);
        Load("GamePlay");
        Run("click Play", "wait 0.3", "press GameManager.Pause", "wait 0.2");
        // Closing the pause pop-up directly, not through its button, also resumes at speed 1 and
        // sets isRevived to 1.
        Notification.Notify.ClosePopUp();
        Run("wait 0.5");
        Assert.Contains("run=play", State);
        Assert.Contains("speed=1 ", State);
        Assert.Contains("popup=none", State);
        Assert.Equal(1, PlayerPrefs.GetInt("isRevived"));
    }

    // Loads GamePlay (the store and the default character), then the shop.
    static void OpenShop()
    {
        Load("GamePlay");
        // The 70 frames give the default character time to be handed out before the shop loads.
        Frames(70);
        Load("Purchase");
        Frames(2);
    }

    static PlayerData Card(int i)
    {
        // These are the shop scene's cards, indexed as charN.
        return PurchaseSceneManager.instance.playerData[i];
    }

    [Fact]
    public void ALockedCardTooDearOffersNoVideoWhenAdsAreRemovedOrNoVideoIsLoaded()
    {
        OpenShop();
        // 99 vc is too little for a locked card, so clicking one gives the shortage sound.
        IStore.Give("vc", 99);
        PlayerPrefs.SetInt(".removead", 1);
        Run("click char4", "wait 0.1");
        Assert.Contains("sound: NotEnoughRuby", Printed);
        // With ads removed, the WatchVideo button stays hidden.
        Assert.False(Card(4).watchVideoGO.activeSelf);
        PlayerPrefs.SetInt(".removead", 0);
        AdManager.videoLoaded = false;
        Run("wait 1", "click char6", "wait 0.1");
        // With ads allowed but no video loaded, it stays hidden too; nothing is bought and the 99
        // vc are untouched.
        Assert.False(Card(6).watchVideoGO.activeSelf);
        Assert.False(IStore.IsPurchased("char6"));
        Assert.Equal(99, IStore.GetBalance("vc"));
    }

    [Fact]
    public void DefaultCharacterIsGivenOncePerInstall()
    {
        Load("GamePlay");
        Frames(70);
        PurchaseManager.instance.SelectPlayer(PurchaseManager.instance.playerData[1]);
        // Once another character is selected and char3 taken back, the next load does not give
        // char3 again and char1 stays selected.
        StoreInventory.TakeItem("char3", 1);
        Load("GamePlay");
        Frames(70);
        Assert.False(IStore.IsPurchased("char3"));
        Assert.Equal(1, PurchaseManager.instance.GetLastPlayerIndex());
    }

    [Fact]
    public void UnlockRandomUniquePlayerPicksOnlyUnownedCharacters()
    {
        Load("GamePlay");
        Frames(70);
        // Six of char0 to char7 are owned, so only char2 and char6 are left.
        foreach (int i in new[] { 0, 1, 3, 4, 5, 7 })
        {
            IStore.Give("char" + i, 1);
        }
        IStore.Give("vc", 200);
        // Each call picks an unowned character at random, so the two picks are sorted before the
        // check. The 200 vc cover both, leaving 0, and no pop-up is left open.
        PurchaseManager.instance.UnlockRandomUniquePlayer();
        int first = PurchaseManager.instance.GetLastPlayerIndex();
        PurchaseManager.instance.UnlockRandomUniquePlayer();
        int second = PurchaseManager.instance.GetLastPlayerIndex();
        Assert.Equal(new[] { 2, 6 }, new[] { first, second }.OrderBy(x => x));
        Assert.Equal(0, IStore.GetBalance("vc"));
        Assert.All(Enumerable.Range(0, 8), i => Assert.True(IStore.IsPurchased("char" + i)));
        Assert.Contains("popup=none", State);
    }

    [Fact]
    public void StoreFailuresShowTheErrorPopupAndHideTheProgressBar()
    {
        Load("GamePlay");
        // A progress bar is up when the purchase is tried, so the failure can be seen to hide it.
        Notification.Notify.ShowProgressBar(shown => { });
        Run("wait 0.5");
        Assert.Contains(" progress", State);
        // The market does not pay by default, so the purchase fails with the OOPS! pop-up.
        IStore.Buy("char1");
        Run("wait 0.5");
        Assert.Contains("popup=[OOPS!|There was a problem during purchase.|Popup2=OK]", State);
        Assert.DoesNotContain(" progress", State);
        Assert.False(IStore.IsPurchased("char1"));

        Run("click Popup2", "wait 0.5");
        // With the market paying, the same path succeeds with no pop-up.
        SoomlaStore.marketPays = true;
        IStore.Buy(".removead");
        Run("wait 0.5");
        Assert.Contains("popup=none", State);
        Assert.True(IStore.IsPurchased(".removead"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GetBalanceReadsZeroWhenTheStoreFails()
    {
        // Before any scene loads, the balance reads 0, and an unknown item also reads 0.
        Assert.Equal(0, IStore.GetBalance("vc"));
        Load("GamePlay");
        Assert.Equal(0, IStore.GetBalance("nothing"));
    }

    // The balance changes frame by frame while CurrencyManager gives or takes.
    static List<int> Steps(System.Action start)
    {
        var steps = new List<int>();
        int last = IStore.GetBalance("vc");
        start();
        // 261 frames are enough for the 250 steps of the largest amount here.
        for (int i = 0; i <= 260; i++)
        {
            int now = IStore.GetBalance("vc");
            if (now != last)
            {
                // Only frames where the balance moved are recorded, each as its signed change.
                steps.Add(now - last);
            }
            last = now;
            Frames(1);
        }
        return steps;
    }

    static List<int> Expected(int step, int count, int remainder)
    {
        var list = Enumerable.Repeat(step, count).ToList();
        // A zero remainder adds no final step.
        if (remainder != 0)
        {
            list.Add(remainder);
        }
        return list;
    }

    [Fact]
    public void CurrencyMovesInStepsOfCeilOnePercentOver2Point6WithTheRemainderLast()
    {
        Load("GamePlay");
        // The step is ceil(amount / 100 / 2.6). 1000 gives ceil(3.85) = 4, 250 times, and 25 gives
        // 1, 25 times. 700 gives ceil(2.69) = 3, 233 times, plus 1; taking 700 mirrors this with
        // negative steps.
        Assert.Equal(Expected(4, 250, 0), Steps(() => CurrencyManager.instance.GiveVirtualCurrency(1000)));
        Assert.Equal(Expected(1, 25, 0), Steps(() => CurrencyManager.instance.GiveVirtualCurrency(25)));
        Assert.Equal(Expected(3, 233, 1), Steps(() => CurrencyManager.instance.GiveVirtualCurrency(700)));
        Assert.Equal(Expected(-3, 233, -1), Steps(() => CurrencyManager.instance.TakeVirtualCurrency(700)));
        // 1000 + 25 + 700 − 700 = 1025.
        Assert.Equal(1025, IStore.GetBalance("vc"));
    }
}

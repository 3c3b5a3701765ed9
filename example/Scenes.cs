// Scenes: builds the game's scenes in code from the project's classes, as Unity's scene files would.
//
// Physics (world units and seconds; the constants below):
//   Gravity 9.81 x gravityScale 3.6 = 35.3 down; player mass 1.0105 (so a hop takes exactly 0.6 s),
//   box 0.8 x 0.8, starting at (0, -2). Platforms: trigger 2 x 0.5 times the pooled root's scale
//   (0.9..1 while the best is under 25), 4.75 apart, tops at about -5.4..-7.4; a rock is a pillar
//   (Boundary) from 1 below the platform's centre down, 0.3 wider than the platform on each side; the
//   ground's top is at -9.5. The camera (size 7, 3.9 each side) rides on the player; the trigger at
//   its left edge recycles each platform it passes.
//   Menu: the player idles on the first platform (x 0): bounce (0,16)/m = 15.8 up, 3.5 high, 0.9 s.
//   Run: a bounce (8,16)/m = (7.92, 15.8) lasts 0.9 s, 3.5 high and 7.1 long, so without a tap it
//   clears the next platform and falls to the ground (death). A tap sets the fall to 19.8/s and the
//   player lands 0.15..0.2 s later: tap 0.3..0.6 s after a bounce (best 0.45) to land on the next
//   platform; +1 more within 0.35 of its centre. The first tap of a run (any time while idling, best
//   near the top of a bounce) drops the player back onto the first platform.
//   The player always moves 7.92/s right, so with "tap" then "wait 0.583" (36 frames a hop) it keeps
//   landing until the score passes 25 (then bounces get longer and platforms wider apart).
//   Spring: +2, slow motion (time 0.6) until the next landing and a long bounce (15,20)/m, 5.5 high
//   and 16.6 long: tap 0.27..0.47 s (real) after it to land on the next platform, 0.67..0.95 s on the
//   second, 1.13..1.6 s on the third (enlarged 1.5 times).
//   Tutorial: the first Play bounces the player off the first platform into the next platform's
//   marker (3.4 left of its centre, 0.6..4.6 up), which freezes it; a tap adds (7.5,-15) to its kept
//   velocity and it drops onto that platform, bounces and freezes at the following marker.
using System;
using System.Collections.Generic;
using System.Reflection;
using com.ralvetro.services.PushNotificationService;
using GameToChillFor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

public static class Scenes
{
    public const float GravityScale = 3.6f, PlayerMass = 1.0105f, PlayerSize = 0.8f;
    public const float PlatformWidth = 2f, PlatformHeight = 0.5f, PlatformParentY = -3.3f;
    public const float CameraSize = 7f, CameraAspect = 0.5625f, GroundTop = -9.5f;

    static GameObject prefabs, platformPrefab;
    static GameObject[] cards;
    static Sprite blank;

    // The current scene's roots and the panels State() names when they show.
    public static readonly List<GameObject> Roots = new List<GameObject>();
    public static readonly List<GameObject> Panels = new List<GameObject>();
    static readonly List<GameObject> sliding = new List<GameObject>();

    public static void Register()
    {
        SceneManager.Register("GamePlay", GamePlay);
        SceneManager.Register("Purchase", Purchase);
        SceneManager.Register("Stats", StatsScene);
        SceneManager.Register("FortuneWheel", Begin);
        SceneManager.Register("Language", Begin);
        SceneManager.Register("MoreGames", Begin);
    }

    // ---- Scenes ----

    static void GamePlay()
    {
        Begin();
        // Components that outlive a reload; DontDestroy keeps the first such object.
        var dd = Root("DontDestroy");
        dd.AddComponent<DontDestroy>();
        dd.AddComponent<AdExpert>();
        dd.AddComponent<RateApp>();
        dd.AddComponent<Navigation>();
        var sound = dd.AddComponent<SoundManager>();
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(sound, new AudioClip(f.Name.Substring("sound_".Length)));
            }
        }
        dd.AddComponent<CurrencyManager>();
        dd.AddComponent<SocialService>();
        var push = dd.AddComponent<PushNotificationHandler>();
        Set(push, "oneSignalId_Android", "example-onesignal-id");
        Set(push, "googleAppId", "example-google-id");
        Set(push, "SCENE_TO_SHOW_PN", "GamePlay");
        Set(push, "averageScoreThreshold", 50);
        Set(push, "expertScoreThreshold", 150);

        // The player, with the camera that follows it and the camera's recycling edge.
        var playerGo = Root("Player", 0, -2f, Layers.player);
        var player = playerGo.AddComponent<Player>();
        var rb = playerGo.GetComponent<Rigidbody2D>();
        rb.gravityScale = GravityScale;
        rb.mass = PlayerMass;
        Box(playerGo, PlayerSize, PlayerSize, false);
        player.playerRend = playerGo.AddComponent<SpriteRenderer>();
        player.springNormal = Spr("SpringNormal", playerGo, 0, -0.6f).gameObject;
        player.springLong = Spr("SpringLong", playerGo, 0, -0.6f).gameObject;
        player.point = Obj("Point", playerGo, 0, -PlayerSize / 2).transform;
        var camGo = Obj("Main Camera", playerGo);
        camGo.transform.localPosition = new Vector3(0, 1f, -10f);
        var cam = camGo.AddComponent<Camera>();
        cam.orthographicSize = CameraSize;
        cam.aspect = CameraAspect;
        var blur = camGo.AddComponent<BlurOptimized>();
        Box(Obj("CameraEdge", camGo, -CameraSize * CameraAspect - 0.5f, 0, Layers.boundary), 1f, 60f, true);

        // The world: backgrounds, the ground and the platforms.
        var world = Root("World");
        var bg = Spr("Background", world, 0, -3f);
        bg.sprite = MakeSprite(1200, 1600);
        bg.gameObject.AddComponent<Tiling>();
        bg.gameObject.AddComponent<BgComponents>().components = new[]
        {
            Spr("Hills", bg.gameObject).gameObject, Spr("Trees", bg.gameObject).gameObject,
            Spr("Clouds", bg.gameObject).gameObject
        };
        var ground = Obj("Ground", world, 0, GroundTop - 1.5f);
        Box(ground, 100000f, 3f, false);
        ground.AddComponent<Boundary>().landPoint = Spr("LandPoint", ground).gameObject;
        var platforms = Obj("Platforms", world);
        platforms.AddComponent<PlatformManager>().platformPrefab = platformPrefab;
        platforms.AddComponent<Difficulty>();

        // Game logic.
        var game = Root("Game");
        Obj("GameManager", game).AddComponent<GameManager>();
        var buttons = Obj("Buttons", game).AddComponent<Buttons>();
        Obj("Helper", game).AddComponent<Helper>();
        Obj("GreatScoreShare", game).AddComponent<GreatScoreShare>();
        Obj("PurchaseManager", game).AddComponent<PurchaseManager>().purchaseableItems = cards;

        // UI.
        var ui = Root("Canvas");
        var header = Obj("Header", ui, 0, 900);
        var resize = header.AddComponent<ForceResize>();
        resize.rect = Rect(header);
        resize.scaleIPhone4 = resize.scaleIPhone5 = resize.scaleIPad = Vector3.one;
        resize.ancorIPhone4 = resize.ancorIPad = new Vector3(0, 880, 0);
        resize.ancorIPhone5 = new Vector3(0, 900, 0);
        var candy = Panel("CandyCounter", header);
        var score = Panel("ScoreCounter", header);
        candy.transform.localPosition = new Vector3(-500, -80, 0);
        score.transform.localPosition = new Vector3(500, -80, 0);
        sliding.Add(candy.gameObject);
        sliding.Add(score.gameObject);
        var scores = Obj("ScoreManager", ui).AddComponent<ScoreManager>();
        Set(scores, "UIGamePlayStar", Txt("StarText", candy.gameObject));
        Set(scores, "UIGamePlayScore", Txt("ScoreText", score.gameObject));

        var title = Panel("Title", ui);
        var menu = Panel("Menu", ui);
        var play = Btn("Play", menu);
        var anim = play.gameObject.AddComponent<ButtonAnimation2>();
        anim.rect1 = Rect(Img("Image", play.gameObject).gameObject);
        anim.rect2 = Rect(Img("Lock", play.gameObject).gameObject);
        play.transition = Selectable.Transition.None;
        play.onClick.AddListener(buttons.Play);
        Btn("Shop", menu).onClick.AddListener(buttons.Purchase);
        Btn("Leaderboard", menu).onClick.AddListener(buttons.Leaderboard);
        Btn("Music", menu).onClick.AddListener(buttons.MusicToggle);
        var more = Btn("More", menu);
        var revive = Btn("Revive", menu);
        revive.onClick.AddListener(buttons.Resume);
        var rubyButton = Btn("RubyForVideo", menu);

        var scorePanel = Panel("Scores", ui);
        var um = Obj("UIManager", ui).AddComponent<UIManager>();
        um.rectTransforms = new[] { Rect(title.gameObject), Rect(menu.gameObject), Rect(scorePanel.gameObject) };
        um.imagesToFade = new[] { title, menu, scorePanel };
        um.candy = Rect(candy.gameObject);
        um.score = Rect(score.gameObject);
        um.blurOpimized = blur;
        um.scoreDataHolder = scorePanel.gameObject;
        um.UIBestScore = Txt("BestScore", scorePanel.gameObject);
        um.UIScore = Txt("LastScore", scorePanel.gameObject);
        um.UIRubyCount = Txt("RubyCount", header).gameObject;
        um.incentiveService = rubyButton.gameObject;
        var ok = Btn("TutorialOk", ui, "OK");
        ok.onClick.AddListener(buttons.TutorialDone);
        um.tutorialOkButton = ok.gameObject;
        um.tutorialHand = Panel("TutorialHand", ui).gameObject;
        um.tutorialBar = Panel("TutorialBar", ui).gameObject;

        var best = Obj("BestScoreManager", ui).AddComponent<BestScoreManager>();
        // The script only ever hides bestScoreParent, so the badge, text and particles sit beside it.
        best.bestScoreParent = Obj("BestScoreParent", scorePanel);
        best.bestScoreBadgeImage = Panel("BestBadge", scorePanel);
        best.bestScoreBadgeGO = best.bestScoreBadgeImage.gameObject;
        best.bestScoreBadgeRect = Rect(best.bestScoreBadgeGO);
        best.bestScoreText = Txt("best_score", scorePanel).gameObject;
        best.bestScoreText.AddComponent<UILocalization>();
        best.bestScoreParticlesHighEnd = new[] { Particles("BestParticlesHigh", scorePanel) };
        best.bestScoreParticlesLowEnd = new[] { Particles("BestParticlesLow", scorePanel) };

        var adServer = Obj("AdServer", game).AddComponent<AdServer>();
        adServer.revivalButton = revive.gameObject;
        var ruby = Obj("RubyForVideo", game).AddComponent<RubyForVideo>();
        ruby.rubyForVideo = rubyButton.gameObject;
        ruby.particle = Particles("RubyParticles", header);
        rubyButton.onClick.AddListener(ruby.ShowVideo);

        // Facebook bar.
        var fbGo = Obj("FBUI", ui);
        var fbBar = Panel("FbBar", ui).gameObject;
        fbGo.AddComponent<FBUI>().fbBar = fbBar;
        var fb = fbGo.AddComponent<FBActionHandler>();
        fb.appLinkId = "https://example.com/app";
        fb.fbShareImageLink = "https://example.com/share.png";
        fb.giftAmount = 10;
        fb.giftId = "gift";
        fb.UIScores = Txt("FbScoreList", fbBar);
        fb.UIFriends = Txt("FbFriendList", fbBar);
        Btn("FbLogin", fbBar).onClick.AddListener(() => FBManager.Instance.LogInFB());
        Btn("FbShare", fbBar).onClick.AddListener(() => FBManager.Instance.Share());
        Btn("FbInvite", fbBar).onClick.AddListener(() => FBManager.Instance.Invite());
        Btn("FbScores", fbBar).onClick.AddListener(() => FBManager.Instance.QueryScores());

        // More menu: a dark layer (tap closes) and a holder of buttons that slides in.
        var mm = Obj("MoreMenu", ui).AddComponent<MoreMenu>();
        var black = Img("BlackLayer", mm.gameObject);
        var holder = Panel("MoreHolder", mm.gameObject);
        Set(mm, "blackLayer", black.gameObject);
        Set(mm, "blackLayerImage", black);
        Set(mm, "holder", Rect(holder.gameObject));
        Set(mm, "alphaTransparency", 0.7f);
        more.onClick.AddListener(mm.OpenPopup);
        black.gameObject.AddComponent<Button>().onClick.AddListener(mm.ClosePopup);
        var h = holder.gameObject;
        Btn("Share", h, "share").onClick.AddListener(buttons.Share);
        Btn("Stats", h).onClick.AddListener(buttons.StatsPage);
        Btn("Rate", h).onClick.AddListener(buttons.Rate);
        Btn("Achievements", h).onClick.AddListener(buttons.Achievement);
        Btn("SignIn", h).onClick.AddListener(buttons.SignIn);
        Btn("SignOut", h).onClick.AddListener(buttons.SignOut);
        Btn("RemoveAd", h).onClick.AddListener(buttons.RemoveAd);
        Btn("Tutorial", h).onClick.AddListener(buttons.Tutorial);
        Btn("FortuneWheel", h).onClick.AddListener(buttons.FortuneWheel);
        Btn("Language", h).onClick.AddListener(buttons.Language);
        Btn("MoreGames", h).onClick.AddListener(buttons.Moregames);
        Btn("Close", h).onClick.AddListener(mm.ClosePopup);
        black.gameObject.SetActive(false);
        h.SetActive(false);

        // The push gift pop-up.
        var gift = Obj("Gift", ui).AddComponent<PushNotification>();
        var giftBack = Img("GiftBackground", gift.gameObject);
        var giftPopup = Panel("GiftPopup", gift.gameObject);
        Set(gift, "background", giftBack.gameObject);
        Set(gift, "blackLayerRend", giftBack);
        Set(gift, "components", giftPopup.gameObject);
        Set(gift, "componentRect", Rect(giftPopup.gameObject));
        Set(gift, "lightRend", Img("GiftLight", giftPopup.gameObject));
        Set(gift, "giftBox", Img("GiftBox", giftPopup.gameObject).gameObject);
        Set(gift, "UITitle", Txt("GiftTitle", giftPopup.gameObject));
        Set(gift, "UIMessage", Txt("GiftText", giftPopup.gameObject));
        Btn("GiftOk", giftPopup.gameObject, "OK").onClick.AddListener(gift.HideNotification);
        giftBack.gameObject.SetActive(false);
        giftPopup.gameObject.SetActive(false);

        MakePopup(ui);
        Activate(dd, playerGo, world, game, ui);
    }

    static void Purchase()
    {
        Begin();
        Root("Main Camera", 0, 0).AddComponent<Camera>().orthographicSize = CameraSize;
        var game = Root("Game");
        Obj("PurchaseManager", game).AddComponent<PurchaseManager>().purchaseableItems = cards;
        Obj("Helper", game).AddComponent<Helper>();
        var buttons = Obj("Buttons", game).AddComponent<Buttons>();

        var ui = Root("Canvas");
        var psm = Obj("PurchaseSceneManager", ui).AddComponent<PurchaseSceneManager>();
        Set(psm, "currencyInfo", Txt("Currency", ui));
        var restore = Btn("Restore", ui);
        restore.onClick.AddListener(buttons.RestorePurchase);
        Set(psm, "restorePurchaseButton", restore.gameObject);
        var removeAd = Btn("RemoveAd", ui);
        removeAd.onClick.AddListener(buttons.RemoveAd);
        psm.removeAdButton = removeAd.gameObject;
        var holder = Panel("Characters", ui).gameObject;
        holder.AddComponent<GridLayoutGroup>().cellSize = new Vector2(200, 200);
        Set(psm, "characterHolder", holder);
        Obj("Shaker", ui).AddComponent<Shaker>().objectToShake = holder;
        Btn("Back", ui).onClick.AddListener(buttons.Back);
        Btn("Play", ui).onClick.AddListener(buttons.PlayFromPurchaseScene);
        MakePopup(ui);
        Activate(game, ui);
    }

    static void StatsScene()
    {
        Begin();
        var ui = Root("Canvas");
        var stats = Obj("Stats", ui).AddComponent<Stats>();
        stats.UIBestScore = Txt("BestScore", ui);
        stats.UIGamePlayed = Txt("GamePlayed", ui);
        stats.UITotalScore = Txt("TotalScore", ui);
        stats.UIAverageScore = Txt("AverageScore", ui);
        stats.UITimeSpent = Txt("TimeSpent", ui);
        Btn("Back", ui).onClick.AddListener(Obj("Buttons", ui).AddComponent<Buttons>().Back);
        Activate(ui);
    }

    // The pop-up of GamePlay and Purchase: title, text, eight images, three buttons, progress bar.
    static Notification MakePopup(GameObject parent)
    {
        var n = Obj("Notification", parent).AddComponent<Notification>();
        n.canvas = Obj("PopupCanvas", n.gameObject);
        n.NotificationPanel = Img("PopupPanel", n.canvas);
        var pop = n.UIParentPopUp = Obj("PopUp", n.canvas);
        pop.transform.localScale = Vector3.zero;
        n.UIPopUpTitle = Txt("PopupTitle", pop);
        n.UIPopUpDescription = Txt("PopupText", pop);
        n.UIRateImage = Img("RateImage", pop).gameObject;
        n.UIVideoRevivalImage = Img("VideoRevivalImage", pop).gameObject;
        n.UICoinRevivalImage = Img("CoinRevivalImage", pop).gameObject;
        n.UISuccessImage = Img("SuccessImage", pop).gameObject;
        n.UIErrorImage = Img("ErrorImage", pop).gameObject;
        n.UIWowImage = Img("WowImage", pop).gameObject;
        n.UIPAUSEImage = Img("PauseImage", pop).gameObject;
        n.UIFacebook = Img("FacebookImage", pop).gameObject;
        Txt("paused", n.UIPAUSEImage).gameObject.AddComponent<UILocalization>();
        n.buttons = new GameObject[3];
        n.buttonTexts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            Button b = Btn("Popup" + i, pop);
            n.buttons[i] = b.gameObject;
            n.buttonTexts[i] = b.transform.GetChild(0).GetComponent<Text>();
            if (i == 1)
            {
                b.onClick.AddListener(n.ClosePopUp);
            }
            else
            {
                b.onClick.AddListener(n.Submit);
            }
        }
        n.UIParentProgressBar = Obj("ProgressBar", n.canvas);
        n.UIProgressBarPanel = Img("ProgressPanel", n.UIParentProgressBar);
        n.UIProgressBarLoading = Img("Loading", n.UIParentProgressBar).gameObject;
        n.UIProgressBarLoadingText = Txt("LoadingText", n.UIParentProgressBar, "Loading...");
        n.UIParentProgressBar.SetActive(false);
        n.canvas.SetActive(false);
        return n;
    }

    // ---- Prefabs: active objects under an inactive holder that survives loads ----

    static void Begin()
    {
        Roots.Clear();
        Panels.Clear();
        sliding.Clear();
        if (prefabs != null)
        {
            return;
        }
        blank = MakeSprite(64, 64);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        platformPrefab = MakePlatform();
        cards = new GameObject[8];
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i] = MakeCard(i);
        }
    }

    // Pooled root -> PlatformParent -> Body (Platform, trigger) -> sprites, markers, rocks, spring, candy.
    static GameObject MakePlatform()
    {
        var root = Obj("Platform", prefabs);
        var parent = Obj("PlatformParent", root, 0, PlatformParentY);
        var body = Obj("Body", parent, 0, 0, Layers.platform);
        Box(body, PlatformWidth, PlatformHeight, true);
        var p = body.AddComponent<Platform>();
        p.platform = root;
        p.platformParent = parent.transform;
        var sprites = Obj("Sprites", body);
        sprites.AddComponent<LandComponents>().components = new[]
        {
            Spr("Grass", sprites).gameObject, Spr("Sand", sprites).gameObject, Spr("Snow", sprites).gameObject
        };
        p.spriteHolder = sprites.transform;
        p.landPoint = Spr("LandPoint", body, 0, PlatformHeight / 2).gameObject;
        p.tutorial = Obj("TutorialMarker", body, -3.4f, 2.6f);
        Box(p.tutorial, 0.3f, 4f, true);
        p.tutorial.AddComponent<Tutorial>();
        p.plusOne = Spr("PlusOne", body, 0, 1.2f).gameObject;
        p.plusTwo = Spr("PlusTwo", body, 0, 1.6f).gameObject;
        p.rockHigh = Rock("RockHigh", body);
        p.rockLow = Rock("RockLow", body);
        p.springObject = Obj("Spring", body, 0, 1f);
        Box(p.springObject, 0.6f, 0.6f, true);
        p.springScript = p.springObject.AddComponent<Spring>();
        p.springScript.platform = p;
        p.candyObject = Obj("Candy", body, 0, 1f);
        Box(p.candyObject, 0.6f, 0.6f, true);
        p.candyScript = p.candyObject.AddComponent<Candy>();
        p.candyScript.candyParticles = Particles("CandyParticles", body);
        return root;
    }

    // A rock pillar under the platform; its top is 1 below the platform's centre, so a good landing
    // never touches it, but a short drop hits its side.
    static GameObject Rock(string name, GameObject body)
    {
        var rock = Spr(name, body).gameObject;
        Box(rock, 2.6f, 8f, false).offset = new Vector2(0, -5f);
        rock.AddComponent<Boundary>().landPoint = Spr("LandPoint", rock).gameObject;
        return rock;
    }

    static GameObject MakeCard(int i)
    {
        var card = Obj("char" + i, prefabs);
        card.AddComponent<Image>().sprite = blank;
        card.AddComponent<Button>();
        var d = card.AddComponent<PlayerData>();
        d.name = d.storeId = "char" + i;
        d.index = i;
        d.price = GlobalData.playerPrice;
        d.sprite = MakeSprite(128, 128);
        Txt("Name", card, d.name);
        d.priceGO = Txt("Price", card, d.price.ToString()).gameObject;
        d.watchVideoGO = Btn("WatchVideo", card).gameObject;
        d.lockGO = Img("Lock", card).gameObject;
        d.selectGO = Img("Select", card).gameObject;
        Img("Image", card).sprite = d.sprite;
        return card;
    }

    // ---- Helpers ----

    // Creates a root, inactive until Activate, so its scripts wake with their fields filled.
    static GameObject Root(string name, float x = 0, float y = 0, int layer = 0)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.layer = layer;
        go.transform.localPosition = new Vector3(x, y, 0);
        Roots.Add(go);
        return go;
    }

    static void Activate(params GameObject[] roots)
    {
        foreach (GameObject go in roots)
        {
            go.SetActive(true);
        }
    }

    static GameObject Obj(string name, Object parent, float x = 0, float y = 0, int layer = 0)
    {
        var go = new GameObject(name);
        go.layer = layer;
        go.transform.SetParent((parent as GameObject ?? ((Component)parent).gameObject).transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Txt(string name, Object parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Object parent)
    {
        var i = Obj(name, parent).AddComponent<Image>();
        i.sprite = blank;
        return i;
    }

    // An image State() names when it shows.
    static Image Panel(string name, Object parent)
    {
        var i = Img(name, parent);
        Panels.Add(i.gameObject);
        return i;
    }

    // A button with an image and a label (the name unless given).
    static Button Btn(string name, Object parent, string label = null)
    {
        var b = Img(name, parent).gameObject.AddComponent<Button>();
        var t = Txt(label ?? "Text", b.gameObject, label ?? name);
        if (label != null && typeof(Messages).GetField(label) != null)
        {
            t.gameObject.AddComponent<UILocalization>();
        }
        return b;
    }

    static SpriteRenderer Spr(string name, Object parent, float x = 0, float y = 0)
    {
        var r = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        r.sprite = blank;
        return r;
    }

    static ParticleSystem Particles(string name, Object parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        var b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    static RectTransform Rect(GameObject go)
    {
        return go.GetComponent<RectTransform>();
    }

    static Sprite MakeSprite(int w, int h)
    {
        return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    }

    // Sets a field by name, private [SerializeField]s too.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
    }

    // Names of the scene's shown panels and buttons: active, not scaled to nothing (counters: not slid
    // off to x +-500).
    public static List<string> Shown()
    {
        var names = new List<string>();
        foreach (GameObject root in Roots)
        {
            if (root != null)
            {
                Walk(root.transform, names);
            }
        }
        return names;
    }

    static void Walk(Transform t, List<string> names)
    {
        if (!t.gameObject.activeInHierarchy || Mathf.Abs(t.lossyScale.x) < 0.01f
            || (sliding.Contains(t.gameObject) && Mathf.Abs(t.localPosition.x) >= 500))
        {
            return;
        }
        if (Panels.Contains(t.gameObject) || t.GetComponent<Button>() != null)
        {
            names.Add(t.name);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Walk(t.GetChild(i), names);
        }
    }
}

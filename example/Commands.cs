// Commands: runs one typed command line (wait, tap, press, click, push, state, seed) and tells the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using com.ralvetro.services.PushNotificationService;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
    /// <summary>
    /// One sixtieth of a second; Wait turns seconds into a whole count of these, and tap steps
    /// exactly one.
    /// </summary>
    public const float Frame = 1f / 60;

    // Runs one command line; output and errors go to Console.Out.
    public static void Run(string line)
    {
        // A null line becomes empty so that it returns with blank and # lines. A trimmed non-empty
        // line always has a first word, so words[0] is safe below.
        line = line?.Trim() ?? "";
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // The text after the command word, with its inner spacing kept. click passes all of it to
        // GameObject.Find so that a name with spaces still works, and push cuts the title out of
        // it.
        string rest = line.Substring(words[0].Length).Trim();
        try
        {
            // Commands that read words[1] are refused here with one message instead of an index
            // error. tap and state need no argument and are not listed.
            if (words.Length < 2 && Array.IndexOf(new[] { "wait", "press", "click", "push", "seed" }, words[0]) >= 0)
            {
                throw new ArgumentException("missing argument");
            }
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes "0.5" parse the same under any machine locale. A
                    // malformed number throws FormatException and ends in the catch below.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Engine.Tap();
                    // After the tap comes one Engine.Step of a single Frame, the same step Wait
                    // repeats.
                    Engine.Step(Frame);
                    break;
                case "press":
                    Press(words);
                    break;
                case "click":
                    Click(rest);
                    break;
                case "push":
                    // The title is whatever follows the amount. For "push 50 Big gift", words[1]
                    // is "50" and the title is "Big gift"; with the amount alone the title is
                    // null. The amount goes into virtualCurrency as unparsed text.
                    string title = words.Length > 2 ? rest.Substring(words[1].Length).Trim() : null;
                    OneSignal.Deliver(title, "A gift for you",
                        new Dictionary<string, object> { { "virtualCurrency", words[1] } });
                    break;
                case "state":
                    Console.Out.WriteLine(State());
                    break;
                case "seed":
                    // Seeding UnityEngine.Random makes later random draws repeat from run to run
                    // with the same number.
                    UnityEngine.Random.InitState(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    // An unknown command prints an error line instead of throwing, so both kinds
                    // of failure look alike to whatever feeds Run.
                    Console.Out.WriteLine("error: unknown command '" + words[0] + "'");
                    break;
            }
        }
        catch (Exception e)
        {
            // A method called through reflection in Press throws wrapped in
            // TargetInvocationException. Unwrapping it prints the game's own message rather than
            // the wrapper's.
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            // Every failure becomes one "error: command: message" line, so no exception leaves Run
            // from the switch.
            Console.Out.WriteLine("error: " + words[0] + ": " + e.Message);
        }
    }

    // Frames of 1/60 s for the given seconds.
    public static void Wait(float seconds)
    {
        // The count is rounded, not truncated. 0.5 s gives 30 frames, 0.01 s (0.6 frames) gives 1,
        // and 0.005 s (0.3 frames) gives none.
        int frames = (int)Math.Round(seconds / Frame);
        // The loop ends early once Application.quitRequested is true, so a long wait stops when
        // quitting is requested.
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Step(Frame);
        }
    }

    // press Type.Method [args]: what a UI button does, on the active component of that type.
    static void Press(string[] words)
    {
        // LastIndexOf keeps the dots of a namespaced type: "A.B.Go" gives type "A.B" and method
        // "Go". A dot at 0 (".Go") or no dot at all is refused.
        int dot = words[1].LastIndexOf('.');
        if (dot <= 0)
        {
            throw new ArgumentException("use press Type.Method [args]");
        }
        string typeName = words[1].Substring(0, dot), methodName = words[1].Substring(dot + 1);
        Type type = null;
        // Only the assembly holding GameManager is searched, by short or full name. The loop does
        // not break, so if several types share a short name the last one GetTypes yields wins.
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
        {
            if (t.Name == typeName || t.FullName == typeName)
            {
                type = t;
            }
        }
        if (type == null)
        {
            throw new ArgumentException("no type " + typeName);
        }
        // Only a Component subtype is looked up in the scene; any other type goes straight to the
        // Instance fallback.
        object target = typeof(Component).IsAssignableFrom(type) ? Object.FindObjectOfType(type) : null;
        // The second test catches a destroyed Unity object, which equals null through Unity's
        // overloaded == even though the reference itself is not null.
        if (target == null || (target is Object o && o == null))
        {
            // A lazily made singleton (FBManager.Instance) when none is active.
            PropertyInfo p = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
            target = p?.GetValue(null);
        }
        // The words after Type.Method are the arguments. They were split on spaces, so no argument
        // can contain a space.
        string[] args = new string[words.Length - 2];
        Array.Copy(words, 2, args, 0, args.Length);
        // Every public overload with that name is tried in GetMethods order, and the first one
        // TryConvert accepts is the one that runs. So "3" can land on a string or an int
        // parameter, depending on which overload comes first.
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
        {
            object[] values;
            if (m.Name != methodName || !TryConvert(m.GetParameters(), args, out values))
            {
                continue;
            }
            // A static method runs with no target. The missing-target error is raised only after
            // an instance overload has matched the arguments.
            if (!m.IsStatic && target == null)
            {
                throw new InvalidOperationException("no active " + typeName);
            }
            object result = m.Invoke(m.IsStatic ? null : target, values);
            // The result is joined as text, so a null return prints nothing after " = ".
            if (m.ReturnType != typeof(void))
            {
                Console.Out.WriteLine(words[1] + " = " + result);
            }
            return;
        }
        throw new ArgumentException("no public " + words[1] + " taking " + args.Length + " argument(s) like these");
    }

    // Numbers, strings, booleans, enum names and null; missing optional parameters take their default.
    static bool TryConvert(ParameterInfo[] ps, string[] args, out object[] values)
    {
        // values is assigned first because an out parameter must be set even when false is
        // returned.
        values = new object[ps.Length];
        // Extra arguments never match. Missing trailing arguments match only when their parameters
        // are optional, and those take DefaultValue.
        if (args.Length > ps.Length)
        {
            return false;
        }
        for (int i = 0; i < ps.Length; i++)
        {
            Type t = ps[i].ParameterType;
            if (i >= args.Length)
            {
                if (!ps[i].IsOptional)
                {
                    return false;
                }
                values[i] = ps[i].DefaultValue;
                continue;
            }
            try
            {
                // "null" is turned into null only for reference types, so a string parameter gets
                // null rather than the word. A Nullable parameter falls through to the last branch
                // and refuses the overload.
                if (args[i] == "null" && !t.IsValueType)
                {
                    values[i] = null;
                }
                else if (t == typeof(string))
                {
                    values[i] = args[i];
                }
                else if (t.IsEnum)
                {
                    // Names match without regard to case, and Enum.Parse also takes a number such
                    // as "2".
                    values[i] = Enum.Parse(t, args[i], true);
                }
                else if (t.IsPrimitive)
                {
                    // Primitives include bool, char, the integer types and float or double, so
                    // "true" and "1.5" parse. Malformed or overflowing text throws and is caught
                    // below as no match.
                    values[i] = Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Structs, classes and arrays cannot be written as text, so the overload is
                    // skipped.
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        return true;
    }

    // click Name: pointer down and up on the object, then its Button's onClick; only a name that
    // state lists under shows, as a player can reach only what shows.
    static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        // Find sees only active objects, and the name must also appear in Scenes.Shown, the same
        // list State prints under shows.
        if (go == null || !Scenes.Shown().Contains(name))
        {
            throw new ArgumentException("no shown object " + name);
        }
        var data = new PointerEventData();
        // All down handlers run before any up handler, in GetComponents order. They fire even on
        // an object without a Button, which only fails afterwards at the Button check.
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
        {
            h.OnPointerDown(data);
        }
        foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>())
        {
            h.OnPointerUp(data);
        }
        Button b = go.GetComponent<Button>();
        if (b == null)
        {
            throw new ArgumentException(name + " has no Button");
        }
        // Invoking onClick calls its listeners directly, without the Button's interactable check.
        b.onClick.Invoke();
    }

    // One line of what a player sees.
    public static string State()
    {
        // Space-separated key=value fields in a fixed order. The optional parts (progress, gift,
        // cards, stats, Facebook lists) appear only when present.
        var s = new StringBuilder();
        s.Append("scene=").Append(Application.loadedLevelName);
        // The first flag that is true wins, so a paused game over reads "pause". With no flag set
        // the run is "menu".
        s.Append(" run=").Append(GlobalData.isInPause ? "pause" : GlobalData.isInGameOver ? "over"
            : GlobalData.isInTutorial ? "tutorial" : GlobalData.isInGamePlay ? "play" : "menu");
        s.Append(" score=").Append(ScoreManager.score).Append(" stars=").Append(ScoreManager.star);
        s.Append(" last=").Append(Stats.GetLastGamePlayScore()).Append(" best=").Append(Stats.GetBestScore()).Append(" games=").Append(Stats.GetGamePlayed());
        s.Append(" vc=").Append(IStore.GetBalance("vc"));
        s.Append(" speed=").Append(Time.timeScale.ToString(CultureInfo.InvariantCulture));
        // This is the key SoundManager writes. A missing key reads 0, so sound shows "on" until it
        // is toggled.
        s.Append(" sound=").Append(PlayerPrefs.GetInt("keySoundOff") == 1 ? "off" : "on");
        s.Append(" popup=").Append(Popup());
        Notification n = Notification.Notify;
        // progress is a bare word, present only while the progress bar's parent is active in the
        // hierarchy.
        if (n != null && n.UIParentProgressBar.activeInHierarchy)
        {
            s.Append(" progress");
        }
        PushNotification gift = PushNotification.Instance;
        if (gift != null && gift.isActiveAndEnabled)
        {
            // These private fields of PushNotification are reached through Field. The gift is
            // listed only while its components object is active.
            var components = (GameObject)Field(gift, "components");
            if (components.activeInHierarchy)
            {
                s.Append(" gift=[").Append(((Text)Field(gift, "UITitle")).text).Append('|')
                    .Append(((Text)Field(gift, "UIMessage")).text).Append(']');
            }
        }
        // Cards appear only in the Purchase scene, each as name:locked or name:owned plus
        // ":selected", e.g. "Fox:owned:selected". Null entries are skipped.
        if (Application.loadedLevelName == "Purchase" && PurchaseSceneManager.instance != null
            && PurchaseSceneManager.instance.playerData != null)
        {
            var cards = new List<string>();
            foreach (PlayerData d in PurchaseSceneManager.instance.playerData)
            {
                if (d != null)
                {
                    cards.Add(d.name + (d.lockGO.activeSelf ? ":locked" : ":owned")
                        + (d.selectGO.activeSelf ? ":selected" : ""));
                }
            }
            s.Append(" cards=[").Append(string.Join(",", cards)).Append(']');
        }
        Stats stats = Stats.instance;
        if (stats != null && stats.UIBestScore != null)
        {
            s.Append(" stats=[best:").Append(stats.UIBestScore.text).Append(",games:").Append(stats.UIGamePlayed.text)
                .Append(",total:").Append(stats.UITotalScore.text).Append(",average:").Append(stats.UIAverageScore.text)
                .Append(",time:").Append(stats.UITimeSpent.text).Append(']');
        }
        List<string> shown = Scenes.Shown();
        FBActionHandler fb = FBActionHandler.Instance;
        // The Facebook score and friend lists are printed only while FbBar is among the shown
        // names.
        if (fb != null && shown.Contains("FbBar"))
        {
            AppendLines(s, "fbscores", fb.UIScores.text);
            AppendLines(s, "fbfriends", fb.UIFriends.text);
        }
        s.Append(" shows=[").Append(string.Join(",", shown)).Append(']');
        return s.ToString();
    }

    // " name=[line;line]" for a list's text, nothing while it is empty.
    static void AppendLines(StringBuilder s, string name, string lines)
    {
        // "Ann 40\nBob 7\n" becomes "[Ann 40;Bob 7]". Trailing newlines are trimmed first so that
        // no empty last entry appears. Empty text adds nothing.
        if (lines.Length > 0)
        {
            s.Append(' ').Append(name).Append("=[").Append(lines.TrimEnd('\n').Replace('\n', ';')).Append(']');
        }
    }

    // The open pop-up as [title|text|button=label,...], or none.
    static string Popup()
    {
        Notification n = Notification.Notify;
        // Returns none when there is no Notification, when it is not opened, or when its canvas is
        // inactive.
        if (n == null || !n.isOpened || !n.canvas.activeInHierarchy)
        {
            return "none";
        }
        var buttons = new List<string>();
        // buttons and buttonTexts are paired by index. Only active buttons are listed, e.g.
        // "[Title|Text|Ok=OK]".
        for (int i = 0; i < n.buttons.Length; i++)
        {
            if (n.buttons[i].activeSelf)
            {
                buttons.Add(n.buttons[i].name + "=" + n.buttonTexts[i].text);
            }
        }
        return "[" + n.UIPopUpTitle.text + "|" + n.UIPopUpDescription.text + "|" + string.Join(",", buttons) + "]";
    }

    /// <summary>
    /// The lookup covers public and private instance fields. GetField gives null for an unknown
    /// name, and the GetValue call on that null then throws.
    /// </summary>
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .GetValue(target);
    }
}

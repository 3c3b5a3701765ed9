// Shared set-up of the tests: a fresh engine, the scripts' statics as at start, empty PlayerPrefs and
// fresh service stand-ins, then the example's scenes; printed lines are kept for the asserts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Facebook.Unity;
using Soomla.Store;
using UnityApp.Ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    const float FRAME = 1f / 60f;

    static readonly Dictionary<FieldInfo, object> statics = TakeStatics();

    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        foreach (KeyValuePair<FieldInfo, object> pair in statics)
        {
            pair.Key.SetValue(null, pair.Value);
        }
        PlayerPrefs.DeleteAll();
        Social.Reset();
        FB.Reset();
        OneSignal.Reset();
        SoomlaStore.Reset();
        AdManager.Reset();
        Environment.SetEnvironmentVariable(FB.FriendsVariable, null);
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
        Scenes.Register();
    }

    /// <summary>
    /// The writable statics of the game and the example, read before any test runs.
    /// </summary>
    static Dictionary<FieldInfo, object> TakeStatics()
    {
        Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
        foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(Scenes).Assembly })
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;

                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsInitOnly && !field.IsLiteral)
                        values[field] = field.GetValue(null);
                }
            }
        }
        return values;
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(FRAME);
        }
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    protected static string State
    {
        get { return Commands.State(); }
    }

    protected string Printed
    {
        get { return output.ToString(); }
    }

    // What follows the prefix on each printed line that starts with it, in order.
    protected string[] Lines(string prefix)
    {
        List<string> found = new List<string>();
        foreach (string line in Printed.Replace("\r", "").Split('\n'))
        {
            if (line.StartsWith(prefix))
            {
                found.Add(line.Substring(prefix.Length));
            }
        }
        return found.ToArray();
    }
}

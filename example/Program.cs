// Program: the example's start; loads "GamePlay" and runs typed commands from standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("GamePlay");
        Engine.Step(Commands.Frame);
        // When input comes from a file or a pipe, each command is echoed so the output reads as a
        // transcript.
        bool echo = Console.IsInputRedirected;
        string line;
        // The loop stops at end of input, where ReadLine gives null, or once a quit is requested.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are not echoed, but they still reach
            // Commands.Run.
            if (echo && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
            {
                Console.Out.WriteLine("> " + line.Trim());
            }
            Commands.Run(line);
        }
        return 0;
    }
}

// Stand-in for Unity's Debug log (UnityEngine): prints to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("error: " + Text(message));
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}

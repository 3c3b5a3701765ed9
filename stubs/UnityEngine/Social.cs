// Stand-in for Unity's Social API (UnityEngine, UnityEngine.SocialPlatforms): a local sign-in and
// leaderboards kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        // Stand-in only: set by tests to make sign-in fail.
        public static bool refuseSignIn;

        private static readonly LocalUser user = new LocalUser();
        private static readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>(StringComparer.Ordinal);

        public static ILocalUser localUser { get { return user; } }

        /// <summary>
        /// Unity hands the score to the active social platform; this stub only keeps each board's
        /// highest score in memory, and only when signed in.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                long best;
                if (!boards.TryGetValue(board, out best) || score > best)
                {
                    boards[board] = score;
                }
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>
        /// Unity opens the platform's leaderboard UI; this stub prints each kept board=score pair
        /// in ordinal order.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            if (boards.Count == 0)
            {
                Console.Out.WriteLine("leaderboard: empty");
                return;
            }
            Console.Out.WriteLine("leaderboard: " + string.Join(" ", boards.Select(b => b.Key + "=" + b.Value)));
        }

        public static void ShowAchievementsUI()
        {
            Console.Out.WriteLine("achievements");
        }

        // Stand-in only: the best score kept for a board, or null.
        public static long? BestScore(string board)
        {
            long best;
            return boards.TryGetValue(board, out best) ? best : (long?)null;
        }

        // Stand-in only (used by PlayGamesPlatform.SignOut).
        public static void SignOut()
        {
            user.signedIn = false;
        }

        // Stand-in only: signed out, no boards, sign-in allowed.
        public static void Reset()
        {
            user.signedIn = false;
            boards.Clear();
            refuseSignIn = false;
        }

        private sealed class LocalUser : ILocalUser
        {
            public bool signedIn;

            public bool authenticated { get { return signedIn; } }

            public void Authenticate(Action<bool> callback)
            {
                if (!refuseSignIn)
                {
                    signedIn = true;
                }
                if (callback != null)
                {
                    callback(signedIn);
                }
            }
        }
    }
}

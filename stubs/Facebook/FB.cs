// Stand-in for the Facebook SDK (Facebook.Unity): sign-in and social calls answered in memory; what
// it posts or sends prints a "facebook: ..." line, and the friends come from FACEBOOK_FRIENDS.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public static class FB
    {
        // The one local user a log-in signs in.
        private const string UserName = "Player";
        private const string UserId = "10000";

        // The user's friends and their scores, name=score with a comma between ("Ann=40,Bob=7").
        public const string FriendsVariable = "FACEBOOK_FRIENDS";

        private static int lastScore;
        private static int requestCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Marks init done and calls onInitComplete at once. onHideUnity is never called here,
        /// unlike the SDK, which calls it when its dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// The app id is ignored here.
        /// </summary>
        public static void Init(string appID, InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Init(onInitComplete, onHideUnity);
        }

        // An app event; nothing to record here.
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        // Stand-in only (tests): logs out, forgets init and the posted score.
        public static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            lastScore = 0;
            requestCount = 0;
        }

        /// <summary>
        /// No dialog is shown, so log-in always succeeds and grants every requested permission. In
        /// the SDK the user can cancel or decline.
        /// </summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // A second log-in keeps the permissions granted before and adds the new ones.
            List<string> granted = new List<string>();
            if (AccessToken.CurrentAccessToken != null)
            {
                granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
            }
            foreach (string p in permissions ?? new string[0])
            {
                if (!granted.Contains(p))
                {
                    granted.Add(p);
                }
            }
            AccessToken.CurrentAccessToken = new AccessToken { Permissions = granted };

            Dictionary<string, object> reply = new Dictionary<string, object>
            {
                { "user_id", UserId },
                { "granted_permissions", granted.ToArray() }
            };
            callback?.Invoke(Success(reply));
        }

        /// <summary>
        /// No network request is made here: a few Graph paths are answered from memory, and any
        /// other query returns an error result.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Result result = Answer(query ?? "", method, formData);
            callback?.Invoke(result);
        }

        private static Result Answer(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            if (!IsLoggedIn)
            {
                return Failure("not logged in");
            }

            // The path without its query string and slashes at the ends.
            string path = query.Split('?')[0].Trim('/').ToLowerInvariant();

            if (method == HttpMethod.POST)
            {
                string text;
                int score;
                if (path == "me/scores" && formData != null && formData.TryGetValue("score", out text)
                    && int.TryParse(text, out score))
                {
                    lastScore = score;
                    Console.WriteLine("facebook: score " + score);
                    return Success(new Dictionary<string, object> { { "success", true } });
                }
                return Failure("unsupported POST " + query);
            }

            switch (path)
            {
                case "me":
                    return Success(new Dictionary<string, object> { { "first_name", UserName }, { "id", UserId } });
                case "me/scores":
                    return Success(Data(new List<object> { Entry(UserName, UserId, lastScore) }));
                case "app/scores":
                    List<object> scores = Friends();
                    scores.Insert(0, Entry(UserName, UserId, lastScore));
                    return Success(Data(scores));
                case "me/friends":
                    return Success(Data(Friends().ConvertAll(e => ((Dictionary<string, object>)e)["user"])));
                default:
                    return Failure("unsupported GET " + query);
            }
        }

        private static Dictionary<string, object> Data(List<object> entries)
        {
            return new Dictionary<string, object> { { "data", entries } };
        }

        private static Dictionary<string, object> Entry(string name, string id, int score)
        {
            Dictionary<string, object> user = new Dictionary<string, object> { { "name", name }, { "id", id } };
            return new Dictionary<string, object> { { "score", score }, { "user", user } };
        }

        // A score entry for each friend in FACEBOOK_FRIENDS, ids following the user's; a score that
        // is not a number counts 0.
        private static List<object> Friends()
        {
            List<object> entries = new List<object>();
            string[] friends = (Environment.GetEnvironmentVariable(FriendsVariable) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < friends.Length; i++)
            {
                string[] parts = friends[i].Split('=');
                int score;
                int.TryParse(parts.Length > 1 ? parts[1] : "", out score);
                entries.Add(Entry(parts[0].Trim(), (10001 + i).ToString(), score));
            }
            return entries;
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // The app was not opened from a link: no Url.
            callback?.Invoke(Success(new Dictionary<string, object>()));
        }

        /// <summary>
        /// Only link and linkName are used, and no dialog is shown, so a share always succeeds and
        /// is never cancelled as it can be in the SDK.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            callback?.Invoke(Posted("shared " + link + " " + linkName));
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            FacebookDelegate<IShareResult> callback)
        {
            callback?.Invoke(Posted("shared " + contentURL + " " + contentTitle));
        }

        private static Result Posted(string what)
        {
            Console.WriteLine("facebook: " + what);
            return Success(new Dictionary<string, object> { { "postId", UserId + "_" + NextId() } });
        }

        /// <summary>
        /// No request dialog is shown, so every request succeeds. actionType, objectId, data and
        /// title are ignored.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
            string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(RequestSent(message, to));
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, string title,
            FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(RequestSent(message, to));
        }

        private static Result RequestSent(string message, IEnumerable<string> to)
        {
            Console.WriteLine("facebook: request " + message);
            return Success(new Dictionary<string, object>
            {
                { "request", NextId() },
                { "to", new List<string>(to ?? new string[0]) }
            });
        }

        private static string NextId()
        {
            requestCount++;
            return (900000 + requestCount).ToString();
        }

        private static Result Success(Dictionary<string, object> reply)
        {
            // The dictionary is read back from the JSON, as the SDK does (numbers come back as long).
            string raw = JsonSerializer.Serialize(reply);
            return new Result { RawResult = raw, ResultDictionary = (Dictionary<string, object>)Util.Deserialize(raw) };
        }

        private static Result Failure(string error)
        {
            Result result = Success(new Dictionary<string, object> { { "error", error } });
            result.Error = error;
            return result;
        }

        public static class Mobile
        {
            /// <summary>
            /// Always reports didComplete as true, with no invite dialog and previewImageUrl
            /// ignored.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Console.WriteLine("facebook: invite " + appLinkUrl);
                callback?.Invoke(Success(new Dictionary<string, object> { { "didComplete", true } }));
            }
        }
    }
}

// Stand-in for Google Play Games' platform (GooglePlayGames): signs the Social stand-in out.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance { get { return instance; } }

        // Stand-in only: true once Activate has run.
        public static bool activated;

        public static PlayGamesPlatform Activate()
        {
            activated = true;
            return instance;
        }

        public void SignOut()
        {
            UnityEngine.Social.SignOut();
        }
    }
}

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

        public static PlayGamesPlatform Activate()
        {
            return instance;
        }

        public void SignOut()
        {
            UnityEngine.Social.SignOut();
        }
    }
}

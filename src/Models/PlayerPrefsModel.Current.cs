using President.App;
using President.Networking;

namespace President.Models
{
    public partial class PlayerPrefsModel
    {
        private static PlayerPrefsModel s_current;

        /// <summary>
        /// The preferences the game runs with: Main's once it has loaded them, before that the
        /// saved ones, loaded here once.
        /// </summary>
        public static PlayerPrefsModel current
        {
            get
            {
                if (SingletonBehaviour<Main>.hasInstance && SingletonBehaviour<Main>.Instance.playerPrefsModel != null)
                {
                    return SingletonBehaviour<Main>.Instance.playerPrefsModel;
                }
                return s_current ?? (s_current = Load());
            }
        }

        /// <summary>
        /// What the last failed download found (AssetDownloader): NETWORK when the network could
        /// not be reached, so sending again is of no use. Not saved.
        /// </summary>
        public Pinging.Result lastPingResult { get; set; }
    }
}

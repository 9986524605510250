// Stand-ins for the outside kits and services: Exploder (the fragments are art, so the object just
// goes), PoolBoss (spawns a copy), Heyzap ads and the Google Play Games leaderboard (they log what
// they were asked to show).
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        public void ExplodeObject(GameObject obj)
        {
            Destroy(obj);
        }
    }
}

namespace Exploder.Utils
{
    public class ExploderSingleton : MonoBehaviour
    {
        public static ExploderObject ExploderInstance;

        void Awake()
        {
            ExploderInstance = GetComponent<ExploderObject>();
        }
    }
}

public static class PoolBoss
{
    public static Transform SpawnInPool(Transform prefab, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(prefab, position, rotation);
    }
}

namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public static void Show()
        {
            Debug.Log("Ad: interstitial shown");
        }
    }

    public static class HZVideoAd
    {
        public static void Show()
        {
            Debug.Log("Ad: video shown");
        }

        // No ad network answers here, so no video is ever loaded.
        public static bool IsAvailable() { return false; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Leaderboard shown: " + leaderboardId);
        }
    }
}

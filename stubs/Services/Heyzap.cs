// Stand-in for the Heyzap ad network SDK (interstitials and rewarded videos).
// It is a stand-in: no network, nothing drawn. Fetch makes a tag's ad available at once and
// ShowWithOptions reports show/hide to the listener synchronously, with the app paused and resumed
// (OnApplicationPause) in between as a full-screen ad does on a device. Each request prints one line.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int flags)
        {
            Debug.Log("[ads] heyzap started: publisher " + publisherId + ", flags " + flags);
        }
    }

    public class HZShowOptions
    {
        public string Tag { get; set; }
    }

    public class HZIncentivizedShowOptions : HZShowOptions
    {
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        /// <summary>Each tag shown, in order (test side).</summary>
        public static List<string> shown = new List<string>();

        private static readonly HashSet<string> available = new HashSet<string>();
        private static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch(string tag)
        {
            available.Add(tag);
            Debug.Log("[ads] interstitial fetched: " + tag);
            listener?.Invoke("available", tag);
        }

        public static bool IsAvailable(string tag)
        {
            return available.Contains(tag);
        }

        public static void ShowWithOptions(HZShowOptions options)
        {
            string tag = options?.Tag;
            if (!available.Remove(tag))
            {
                Debug.Log("[ads] interstitial failed: " + tag + " (not loaded)");
                listener?.Invoke("failed", tag);
                return;
            }
            shown.Add(tag);
            Debug.Log("[ads] interstitial shown: " + tag);
            listener?.Invoke("show", tag);
            // A full-screen ad sends the app to the background and back.
            UnityEngine.Engine.Broadcast("OnApplicationPause", true);
            UnityEngine.Engine.Broadcast("OnApplicationPause", false);
            listener?.Invoke("hide", tag);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        /// <summary>Each tag shown, in order (test side).</summary>
        public static List<string> shown = new List<string>();

        private static readonly HashSet<string> available = new HashSet<string>();
        private static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch(string tag)
        {
            available.Add(tag);
            Debug.Log("[ads] rewarded video fetched: " + tag);
            listener?.Invoke("available", tag);
        }

        public static bool IsAvailable(string tag)
        {
            return available.Contains(tag);
        }

        public static void ShowWithOptions(HZIncentivizedShowOptions options)
        {
            string tag = options?.Tag;
            if (!available.Remove(tag))
            {
                Debug.Log("[ads] rewarded video failed: " + tag + " (not loaded)");
                listener?.Invoke("failed", tag);
                return;
            }
            shown.Add(tag);
            Debug.Log("[ads] rewarded video shown: " + tag);
            listener?.Invoke("show", tag);
            listener?.Invoke("incentivized_result_complete", tag);
            UnityEngine.Engine.Broadcast("OnApplicationPause", true);
            UnityEngine.Engine.Broadcast("OnApplicationPause", false);
            listener?.Invoke("hide", tag);
        }
    }
}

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

    /// <summary>
    /// One kind of ad: the tags fetched and shown, and the listener told of each step.
    /// </summary>
    internal class AdUnit
    {
        readonly string kind;
        readonly HashSet<string> available = new HashSet<string>();
        internal readonly List<string> shown = new List<string>();
        internal System.Action<string, string> listener;

        internal AdUnit(string kind)
        {
            this.kind = kind;
        }

        internal void Fetch(string tag)
        {
            available.Add(tag);
            Debug.Log("[ads] " + kind + " fetched: " + tag);
            listener?.Invoke("available", tag);
        }

        internal bool IsAvailable(string tag)
        {
            return available.Contains(tag);
        }

        /// <summary>
        /// An available ad is used up: show, the result if any, hide. Otherwise it failed.
        /// </summary>
        internal void Show(string tag, string result)
        {
            if (!available.Remove(tag))
            {
                Debug.Log("[ads] " + kind + " failed: " + tag + " (not loaded)");
                listener?.Invoke("failed", tag);
                return;
            }
            shown.Add(tag);
            Debug.Log("[ads] " + kind + " shown: " + tag);
            listener?.Invoke("show", tag);
            if (result != null)
                listener?.Invoke(result, tag);
            // A full-screen ad sends the app to the background and back.
            UnityEngine.Engine.Broadcast("OnApplicationPause", true);
            UnityEngine.Engine.Broadcast("OnApplicationPause", false);
            listener?.Invoke("hide", tag);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static readonly AdUnit unit = new AdUnit("interstitial");

        /// <summary>Each tag shown, in order (test side).</summary>
        public static List<string> shown => unit.shown;

        public static void SetDisplayListener(AdDisplayListener displayListener) => unit.listener = displayListener == null ? null : displayListener.Invoke;
        public static void Fetch(string tag) => unit.Fetch(tag);
        public static bool IsAvailable(string tag) => unit.IsAvailable(tag);
        public static void ShowWithOptions(HZShowOptions options) => unit.Show(options?.Tag, null);
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static readonly AdUnit unit = new AdUnit("rewarded video");

        /// <summary>Each tag shown, in order (test side).</summary>
        public static List<string> shown => unit.shown;

        public static void SetDisplayListener(AdDisplayListener displayListener) => unit.listener = displayListener == null ? null : displayListener.Invoke;
        public static void Fetch(string tag) => unit.Fetch(tag);
        public static bool IsAvailable(string tag) => unit.IsAvailable(tag);
        public static void ShowWithOptions(HZIncentivizedShowOptions options) => unit.Show(options?.Tag, "incentivized_result_complete");
    }
}

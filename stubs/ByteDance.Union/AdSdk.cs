// Stand-in for the ByteDance ad SDK (ByteDance.Union). No ad service can be reached here: a load
// answers on a later frame, as a network would, with an ad, or with null while NoFill is set (a
// test or the host sets it). A shown video ends after VideoSeconds of engine time; a reward video
// then calls its reward back, a full-screen video its close.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public static class AdNative
    {
        public static bool NoFill;
        public const float VideoSeconds = 1f;

        static void Later(float seconds, Action action)
        {
            double at = PlayerLoop.time + seconds;
            Action hook = null;
            hook = () =>
            {
                if (PlayerLoop.time < at) return;
                PlayerLoop.updateHooks.Remove(hook);
                action();
            };
            PlayerLoop.updateHooks.Add(hook);
        }

        public static void LoadRewardVideoAd(Action<RewardVideoAd> onLoad)
        {
            bool fill = !NoFill;
            Later(0, () => onLoad(fill ? new RewardVideoAd() : null));
        }

        public static void LoadFullScreenVideoAd(Action<FullScreenVideoAd> onLoad)
        {
            bool fill = !NoFill;
            Later(0, () => onLoad(fill ? new FullScreenVideoAd() : null));
        }

        internal static void Play(string kind, Action onEnd)
        {
            UnityEngine.Debug.Log("[ad] " + kind + " video playing");
            Later(VideoSeconds, () =>
            {
                UnityEngine.Debug.Log("[ad] " + kind + " video ended");
                onEnd?.Invoke();
            });
        }
    }

    public class RewardVideoAd : IDisposable
    {
        public void ShowRewardVideoAd(Action onRewardVerify) => AdNative.Play("reward", onRewardVerify);
        public void Dispose() { }
    }

    public class FullScreenVideoAd : IDisposable
    {
        public void ShowFullScreenVideoAd(Action onAdClose) => AdNative.Play("full-screen", onAdClose);
        public void Dispose() { }
    }
}

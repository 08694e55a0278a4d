using System;
using ByteDance.Union;

/// <summary>
/// 广告：激励视频和全屏视频的加载、播放和释放
/// </summary>
public class AdvertisingManager
{
    private RewardVideoAd cls_RewardAd;
    private FullScreenVideoAd cls_FullScreenAd;

    /// <summary>
    /// 加载激励视频，加载失败时回调null
    /// </summary>
    public void LoadRewardAd(Action<RewardVideoAd> act_Loaded)
    {
        AdNative.LoadRewardVideoAd(ad =>
        {
            // A failed load stores null, so a later Show does nothing.
            cls_RewardAd = ad;
            act_Loaded?.Invoke(ad);
        });
    }

    /// <summary>
    /// 播放激励视频，看完后发放奖励
    /// </summary>
    public void ShowRewardAd(Action act_Reward)
    {
        // With no loaded ad nothing is shown and act_Reward is never called.
        cls_RewardAd?.ShowRewardVideoAd(act_Reward);
    }

    /// <summary>
    /// 加载全屏视频，加载失败时回调null
    /// </summary>
    public void LoadFullScreenVideoAd(Action<FullScreenVideoAd> act_Loaded)
    {
        AdNative.LoadFullScreenVideoAd(ad =>
        {
            cls_FullScreenAd = ad;
            act_Loaded?.Invoke(ad);
        });
    }

    /// <summary>
    /// 播放全屏视频，关闭时回调
    /// </summary>
    public void ShowFullScreenVideoAd(Action act_Closed)
    {
        cls_FullScreenAd?.ShowFullScreenVideoAd(act_Closed);
    }

    /// <summary>
    /// 释放广告
    /// </summary>
    public void DisposeAds()
    {
        cls_RewardAd?.Dispose();
        // Cleared so a second DisposeAds, or a Show after it, does nothing.
        cls_RewardAd = null;
        cls_FullScreenAd?.Dispose();
        cls_FullScreenAd = null;
    }
}

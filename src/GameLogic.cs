using QFramework;
using UnityEngine;

/// <summary>
/// 游戏逻辑入口：在启动物体上，版本检查结束后才被启用
/// </summary>
public class GameLogic : MonoBehaviour
{
    public static GameLogic Instance { get; private set; }

    /// <summary>
    /// 声音管理
    /// </summary>
    public AudioSoundManager Cls_AudioManager { get; private set; }

    /// <summary>
    /// 广告
    /// </summary>
    public AdvertisingManager Cls_Advertising { get; private set; }

    void Start()
    {
        // Set in Start, not Awake, so Instance stays null until the version check has enabled this
        // component.
        Instance = this;
        Cls_AudioManager = new GameObject("AudioSoundManager").AddComponent<AudioSoundManager>();
        Cls_AudioManager.transform.SetParent(transform);
        Cls_Advertising = new AdvertisingManager();
        //关卡管理和UI管理（UI管理打开主界面）
        gameObject.AddComponent<PerimeterManager>();
        gameObject.AddComponent<UIMonoManager>();
        //开始游戏：播放背景音乐
        EventCenter.BroadCast((int)PerimeterManager.EnumGameManager.startGame);
    }
}

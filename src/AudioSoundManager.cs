using System.Collections.Generic;
using QFramework;
using UnityEngine;

/// <summary>
/// 声音管理：一个背景音乐的AudioSource，每个音效一个AudioSource
/// </summary>
public class AudioSoundManager : MonoBehaviour
{
    private AudioSource as_Bg;
    private Dictionary<string, AudioSource> dic_Effects = new Dictionary<string, AudioSource>();
    private bool is_EffectOn = true;

    void Awake()
    {
        // The background source is made in Awake; every source added later belongs to one effect.
        as_Bg = gameObject.AddComponent<AudioSource>();
        as_Bg.loop = true;
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void FnPlayBg(string str_Name)
    {
        as_Bg.clip = Singleton<ResourcesManager>.Instance.FnGetAudioByName(str_Name);
        as_Bg.Play();
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public void FnSetBgOnOff(bool isOn)
    {
        // Muting keeps the track playing in place, so switching back on resumes it rather than
        // restarting it.
        as_Bg.mute = !isOn;
    }

    /// <summary>
    /// 音效开关：关闭时正在播放的音效静音，新的音效不再播放
    /// </summary>
    public void FnSetEffectOnOff(bool isOn)
    {
        is_EffectOn = isOn;
        foreach (var source in dic_Effects.Values)
        {
            source.mute = !isOn;
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void FnPlayEffect(string str_Name, bool isLoop = false)
    {
        // While effects are off a new effect is not even created, and switching on later does not
        // start it.
        if (!is_EffectOn) return;
        AudioSource source;
        if (!dic_Effects.TryGetValue(str_Name, out source))
        {
            // One source per name, so replaying an effect restarts it instead of overlapping it.
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Singleton<ResourcesManager>.Instance.FnGetAudioByName(str_Name);
            dic_Effects.Add(str_Name, source);
        }
        source.loop = isLoop;
        // Unmuted because a source muted by FnSetEffectOnOff(false) would otherwise stay silent.
        source.mute = false;
        source.Play();
    }

    /// <summary>
    /// 停止音效
    /// </summary>
    public void FnStopEffect(string str_Name)
    {
        AudioSource source;
        if (dic_Effects.TryGetValue(str_Name, out source))
        {
            source.Stop();
        }
    }
}

/// <summary>
/// 资源名称：音效、材质和图集中的精灵
/// </summary>
public enum CommonEnum
{
    Effect_PressSound,
    Effect_VictorySound,
    Effect_FailSound,
    Effect_KeySound,
    GrayUI,
    LightUI,
    js_jiesuanxx1,
    js_jiesuanxx2,
    zc_guanka1,
    zc_guanka2,
    img_gkxx1,
    img_gkxx2,
}

/// <summary>
/// 音效名称
/// </summary>
public enum EffectEnum
{
    /// <summary>
    /// The same name in CommonEnum has the value 3; here it is 0.
    /// </summary>
    Effect_KeySound,
}

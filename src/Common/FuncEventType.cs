namespace Common.BDEvent
{
    /// <summary>
    /// 功能事件id
    /// </summary>
    public static class FuncEventType
    {
        /// <summary>
        /// 游戏界面开始（重新开始）一个关卡
        /// </summary>
        public const int LoadLevelSuccess = 3001;
    }
}

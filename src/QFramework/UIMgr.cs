using System;
using QFramework.PerimeterGame;

namespace QFramework
{
    public static partial class UIMgr
    {
        /// <summary>
        /// 打开热更新加载界面，界面初始化时执行hotFix（下载热更新）
        /// </summary>
        public static UILoading OpenLoadingPanel(UILoadingData data, Action hotFix)
        {
            data = data ?? new UILoadingData();
            // Any HotFix already in data is replaced; null data gets a new object.
            data.HotFix = hotFix;
            return OpenPanel<UILoading>(UILevel.Const, data);
        }
    }
}

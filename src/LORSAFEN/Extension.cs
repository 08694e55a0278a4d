using UnityEngine;

namespace LORSAFEN.Extension
{
    /// <summary>
    /// 扩展方法
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// 转成整形，不能转换时为0
        /// </summary>
        public static int TryToIntOrZero(this string str)
        {
            int value;
            // TryParse leaves 0 on failure, so null, "12.5" and out-of-range numbers all give 0.
            int.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 显示隐藏组件所在的物体
        /// </summary>
        public static void SetActive(this Component component, bool isActive)
        {
            // This hides the whole GameObject, with every other component and child on it.
            component.gameObject.SetActive(isActive);
        }

        public static void SetLocalPosition(this Transform tr, Vector3 v3)
        {
            tr.localPosition = v3;
        }

        /// <summary>
        /// 按欧拉角设置本地旋转
        /// </summary>
        public static void SetLocalRotation(this Transform tr, Vector3 v3)
        {
            // Unity applies the angles about Z, then X, then Y.
            tr.localRotation = Quaternion.Euler(v3);
        }

        public static void SetLocalScale(this Transform tr, Vector3 v3)
        {
            tr.localScale = v3;
        }
    }
}

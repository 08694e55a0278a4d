namespace QFramework
{
    /// <summary>
    /// 错误日志（放在QFramework中，全局命名空间MyDebug会遮住全局的同名类）
    /// </summary>
    public static class MyDebug
    {
        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}

namespace MyDebug
{
    /// <summary>
    /// 日志输出
    /// </summary>
    public static class Log
    {
        public static void Invoke(object message)
        {
            // This goes to Unity's normal log, not the error log.
            UnityEngine.Debug.Log(message);
        }
    }
}

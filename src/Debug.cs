/// <summary>
/// 日志：遮住UnityEngine.Debug，log给 using Debug = Debug.log; 的文件用
/// </summary>
public class Debug
{
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public class log
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}

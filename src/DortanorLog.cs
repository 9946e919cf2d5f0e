/*
 * Routes error messages to the engine's error log.
 */
using UnityEngine;

//日志输出
public static class DortanorLog
{
    //输出错误信息
    public static void Error(string message)
    {
        Debug.LogError(message);
    }
}

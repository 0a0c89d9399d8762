/*
 * Hooks Unity's log event on construction. For errors and exceptions only, it appends one entry
 * stamped with local time, followed by the stack trace, on every such message.
 */
using System;
using System.IO;
using UnityEngine;

// 에러와 예외 로그를 persistentDataPath 의 Log.txt 에 남긴다
public class LogHandler
{
    public LogHandler()
    {
        Application.logMessageReceived += onLog;
    }

    void onLog(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Error && type != LogType.Exception) return;

        string line = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}: {2}\n{3}\n", DateTime.Now, type, condition, stackTrace);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "Log.txt"), line);
    }
}

/*
 * Stand-in for the logging part of the Barebones master-server framework (Barebones.Logging and its
 * Logs helper), written from the calls in src/: named loggers with a level, writing through UnityEngine.Debug.
 */
using UnityEngine;

namespace Barebones.Logging
{
    public enum LogLevel { Debug, Info, Warn }

    public class BmLogger
    {
        public readonly string Name;
        public LogLevel LogLevel = LogLevel.Info;

        public BmLogger(string name)
        {
            Name = name;
        }

        public void Debug(object message) { Log(LogLevel.Debug, message); }

        public void Info(object message) { Log(LogLevel.Info, message); }

        public void Warn(object message) { Log(LogLevel.Warn, message); }

        private void Log(LogLevel level, object message)
        {
            if (level < LogLevel)
                return;
            var text = "[" + level + " | " + Name + "] " + message;
            if (level == LogLevel.Warn) UnityEngine.Debug.LogWarning(text);
            else UnityEngine.Debug.Log(text);
        }
    }
}

namespace Barebones.MasterServer
{
    public static class Logs
    {
        public static void Error(object message)
        {
            Debug.LogError(message);
        }
    }
}

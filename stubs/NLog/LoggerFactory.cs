// Stand-in for NLog.LoggerFactory, which the NLog package does not hold (called by src/QuizRoomTerminator.cs and
// src/RemoteControlPanel.cs): it hands on to the package's LogManager.GetLogger.
namespace NLog
{
    public static class LoggerFactory
    {
        public static Logger GetLogger(string name)
        {
            return LogManager.GetLogger(name);
        }
    }
}

// Stand-in for UnityEngine.Debug: messages are kept (EngineHost.Log) and echoed when the host asks.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Write("Log", message);
        }

        public static void Log(object message, Object context)
        {
            EngineHost.Write("Log", message);
        }

        public static void LogError(object message)
        {
            EngineHost.Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            EngineHost.Write("Exception", exception);
        }

        /// <summary>
        /// Draws nothing here; Unity shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}

// Stand-in for GameSparks.Core.GS and GSInstance: the availability and sign-in notifications, raised by GameSparksServer.
using System;

namespace GameSparks.Core
{
    public static class GS
    {
        public static Action<bool> GameSparksAvailable { get; set; }

        public static Action<string> GameSparksAuthenticated { get; set; }

        /// <summary>True while whoever plays the server has set any handler.</summary>
        public static bool Available
        {
            get { return GameSparksServer.Available; }
        }
    }

    // A type only: the game's request classes take one as a constructor parameter; none is ever made.
    public sealed class GSInstance
    {
        GSInstance()
        {
        }
    }
}

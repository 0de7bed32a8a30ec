using System.Runtime.CompilerServices;

namespace SytaNia.Desktop.Reunion.Utils
{
    public static class DetectionTimeouts
    {
        /// <summary>
        /// Delay between detection polls.
        /// </summary>
        public static int PollIntervalMs = 200; //milliseconds
        public static int DetectionTimeoutMs = 60000; //milliseconds
        public static int ShowBcSlowLoadingSec = 10; //seconds
        /// <summary>
        /// Read by DetectionState before Waiting becomes Cancel.
        /// </summary>
        public static int MaxUnknownStateWaiting = 5; //seconds - max time to stay in Waiting state with unknown flags
        /// <summary>
        /// Colons are escaped because custom TimeSpan formats need literal separators escaped.
        /// </summary>
        public static string WaitingFormat = "mm\\:ss";
    }

}

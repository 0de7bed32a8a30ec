namespace SytaNia.Desktop.Reunion.Utils.Browser.Core
{
    /// <summary>
    /// Lifecycle state of a browser session.
    /// </summary>
    public enum SessionState
    {
        /// <summary>The session has not been started.</summary>
        NotStarted,

        /// <summary>The session is starting.</summary>
        Starting,

        /// <summary>The session is closing.</summary>
        Closing,

        /// <summary>The session is closed.</summary>
        Closed,

        /// <summary>The session failed.</summary>
        Failed
    }
}

namespace SytaNia.Desktop.Reunion.Utils
{
    /// <summary>
    /// States of the POS DOM.
    /// </summary>
    public enum DomState
    {
        /// <summary>Initial state.</summary>
        Waiting,

        /// <summary>Authentication is in progress.</summary>
        Authenticating,

        /// <summary>Authentication completed.</summary>
        AuthenticationFinished,

        /// <summary>BC is loading.</summary>
        BcLoading,

        /// <summary>POS is ready.</summary>
        PosReady,

        /// <summary>POS is loading.</summary>
        PosLoading,

        /// <summary>The operation was cancelled.</summary>
        Cancel,

        /// <summary>The connection to BC was lost.</summary>
        BcLost,

        /// <summary>A message dialog is displayed.</summary>
        MessageDialog,

        /// <summary>The token was cancelled.</summary>
        TokenCancelled,

        /// <summary>The operation timed out.</summary>
        Timeout,

        /// <summary>An exception occurred.</summary>
        Exception
    }
}

namespace SytaNia.Desktop.Reunion.Utils.Browser.Utilities
{
    /// <summary>
    /// Aggregate state of the page.
    /// </summary>
    public enum PageState
    {
        /// <summary>The page is still loading.</summary>
        Waiting,

        /// <summary>Windows authentication detected.</summary>
        WindowsAuthDetected,

        /// <summary>SaaS authentication detected.</summary>
        SaasAuthDetected,

        /// <summary>Authentication is in progress.</summary>
        Authenticating,

        /// <summary>Authentication has completed.</summary>
        AuthenticationComplete,

        /// <summary>BC is loading.</summary>
        BcLoading,

        /// <summary>BC is ready.</summary>
        BcReady,

        /// <summary>POS is loading.</summary>
        PosLoading,

        /// <summary>POS is ready.</summary>
        PosReady,

        /// <summary>A message dialog is displayed.</summary>
        MessageDialog,

        /// <summary>The connection was lost.</summary>
        ConnectionLost,

        /// <summary>The operation was cancelled.</summary>
        Cancelled,

        /// <summary>The operation timed out.</summary>
        Timeout,

        /// <summary>An exception occurred.</summary>
        Exception
    }
}

using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using System.Net.Http;
using System.Threading;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch
{
    /// <summary>
    /// Per-run launch context. Contains all state and configuration needed for a single browser launch.
    /// </summary>
    public class RunContext
    {
        /// <summary>
        /// Browser startup configuration (settings file, URLs, browser type, etc.).
        /// </summary>
        public MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig Conf { get; set; }

        /// <summary>
        /// Application settings with external URLs and configuration.
        /// </summary>
        public MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings AppSettings { get; set; }

        /// <summary>
        /// Launch-specific startup configuration.
        /// </summary>
        public BrowserStartupConfig StartupConfig { get; set; }

        /// <summary>
        /// Resolved browser configuration.
        /// </summary>
        public Configuration.BrowserConfiguration BrowserConfiguration { get; set; }

        /// <summary>
        /// User data directory for the browser profile.
        /// </summary>
        public string UserDataDir { get; set; }

        /// <summary>
        /// Target URL the browser navigates to.
        /// </summary>
        public string TargetUrl { get; set; }

        /// <summary>
        /// The active browser session for this run.
        /// </summary>
        public BrowserSession CurrentSession { get; set; }

        /// <summary>
        /// HTTP client for this run.
        /// </summary>
        public HttpClient HttpClient { get; set; }

        /// <summary>
        /// Cancellation token for this run.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// Lifecycle callbacks for this run.
        /// </summary>
        public BrowserLifecycleCallbacks Callbacks { get; set; }
    }
}

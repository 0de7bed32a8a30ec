/*
 * Runs one kiosk browser session: it starts the browser process, runs window and state monitors,
 * turns messages from the page into phase commands, and routes both user-requested and
 * process-exit shutdowns through events that fire at most once. The constructor captures the
 * current SynchronizationContext. RequestShutdown, RaiseSessionClosed and StopAllMonitors post
 * their work to that context when it exists and run inline when it does not. The usual order is
 * StartSplashAsync, which starts the process and hooks its exit through SetMainProcess, then
 * StartMonitoringAsync. Page messages reach OnBrowserMessageReceived, which raises
 * PhaseCommandReceived with a sequence name of "main", "shutdown" or "exit".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Bridge;
using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.DevTools;
using SytaNia.Desktop.Reunion.Utils.Browser.Display;
using SytaNia.Desktop.Reunion.Utils.Browser.Lifecycle;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Core
{

    public class BrowserSession
    {
        /// <summary>
        /// Shared with callers through GetConfiguration. StartSplashAsync writes its Url, so that
        /// change stays for every later reader of this instance.
        /// </summary>
        private readonly BrowserConfiguration configuration;
        private readonly DualDisplayMonitor dualMonitor;
        private readonly EarlyWindowPositioner earlyWindowPositioner;
        private readonly WindowPositioner windowPositioner;
        private readonly BrowserStateMonitor stateMonitor;
        private readonly BrowserCleanupManager cleanupManager;
        /// <summary>
        /// This flag and userShutdownRequested are each set once under their own lock and never
        /// reset, so each session instance raises OnSessionClosed and OnUserRequestedShutdown at
        /// most once.
        /// </summary>
        private bool sessionClosedRaised = false;
        private bool userShutdownRequested = false;
        private readonly object sessionClosedLock = new object();
        private readonly object userShutdownLock = new object();
        /// <summary>
        /// Null when the session is built on a thread with no context, such as a thread-pool
        /// thread. Then every posting path below runs synchronously on the caller's thread.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        public BrowserProcess MainProcess { get; private set; }
        public BrowserWindow MainWindow { get; private set; }
        public BrowserWindow DualWindow { get; private set; }
        public StartupBrowserBridge StartupBrowserBridge { get; set; }
        public BrowserProcess AuthenticationBrowserProcess { get; private set; }
        public BrowserWindow AuthenticationBrowserWindow { get; private set; }
        public SessionState State { get; private set; }
        public SettingsConfig AppConfig { get; }
        public BrowserStartupConfig StartupConfig { get; private set; }
        /// <summary>
        /// These three values are copied once from the startup config. The cancelStartup phase
        /// command checks them.
        /// </summary>
        public bool CancelRequiresAuth { get; private set; }
        public string ExitUsername { get; private set; }
        public string ExitPassword { get; private set; }

        public event EventHandler<PhaseCommandEventArgs> PhaseCommandReceived;
        public Task<bool> ServiceCheckTask { get; set; }
        public event Action OnSessionClosed;
        public event Action OnUserRequestedShutdown;

        internal BrowserConfiguration GetConfiguration()
        {
            return configuration;
        }

        internal WindowPositioner GetWindowPositioner()
        {
            return windowPositioner;
        }
        /// <summary>
        /// Throws ArgumentNullException when startupConfig, startupConfig.Config or chromeConfig is
        /// null. The exception for the inner config is reported under the name "Config". Build the
        /// session on the thread whose context the events should run on.
        /// </summary>
        public BrowserSession(BrowserStartupConfig startupConfig, BrowserConfiguration chromeConfig)
        {
            StartupConfig = startupConfig ?? throw new ArgumentNullException(nameof(startupConfig));
            AppConfig = startupConfig.Config ?? throw new ArgumentNullException("Config");
            configuration = chromeConfig ?? throw new ArgumentNullException(nameof(chromeConfig));
            
            CancelRequiresAuth = startupConfig.CancelRequiresAuth;
            ExitUsername = startupConfig.ExitUsername;
            ExitPassword = startupConfig.ExitPassword;
            synchronizationContext = SynchronizationContext.Current;
            dualMonitor = new DualDisplayMonitor(this);
            earlyWindowPositioner = new EarlyWindowPositioner(this);
            windowPositioner = new WindowPositioner(this);
            stateMonitor = new BrowserStateMonitor(this, 2000);
            // Every process passed to SetMainProcess is registered with this manager, which works
            // against the configured user data directory.
            cleanupManager = new BrowserCleanupManager(configuration.UserDataDirectory);
        }

        /// <summary>
        /// On success the started process becomes MainProcess and State becomes Starting. If the
        /// start fails or throws, a Failed result is returned and State keeps its previous value.
        /// Exceptions are turned into Failed results and are not rethrown.
        /// </summary>
        public async Task<PhaseResult> StartSplashAsync(CancellationToken cancellationToken)
        {
            LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "--- StartStartupBrowserAsync BEGIN ---");

            try
            {
                var browserConfig = GetConfiguration();
                var localization = StartupConfig.Localization;
                var styles = StartupConfig.Styles;

                // The waiting-page URL replaces the configured Url only when DevTools is enabled.
                // Otherwise the browser opens whatever Url the configuration already holds.
                if (!StartupConfig.DisableDevTools)
                {
                    string waitingUrl = browserConfig.GetWaitingPageUrl(localization, styles);
                    browserConfig.Url = waitingUrl;
                }

                // The process is built after the Url assignment so that it picks up the waiting
                // page.
                var process = new BrowserProcess(browserConfig);

                if (!await process.StartAsync())
                {
                    return PhaseResult.Failed("Failed to start browser process.");
                }

                // This registers the process for cleanup and subscribes to its exit before State
                // changes, so an exit right after startup still reaches RaiseSessionClosed.
                SetMainProcess(process);
                State = SessionState.Starting;
                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}StartChromeKioskAsync exception: {ex}");
                return PhaseResult.Failed("Start browser kiosk failed: " + ex.Message);
            }
        }

        /// <summary>
        /// No-op when nothing was started or the session is already closed. Otherwise it runs
        /// the once-only shutdown pipeline (monitors, DevTools, browser processes, temporary files).
        /// </summary>
        public async Task CloseAsync()
        {
            if (State == SessionState.NotStarted || State == SessionState.Closed)
                return;

            try
            {
                LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "CloseAsync() called - triggering shutdown pipeline via OnUserRequestedShutdown");
                // State becomes Closed only in RaiseSessionClosedInternal. So a second CloseAsync
                // before the process exits passes the guard above, its RequestShutdown is ignored
                // as a duplicate, and it still waits the full delay.
                RequestShutdown();
                // RequestShutdown may only post the work. The fixed 3000 ms wait gives the
                // posted shutdown pipeline time to run before the caller continues; nothing here
                // awaits its completion.
                await Task.Delay(3000);
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, BrowserRun.LogPrefix + "Error in CloseAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// With dual display on, the early positioner and the DevTools display monitor start
        /// concurrently. Both tasks must finish before the state monitor gets its thresholds and
        /// starts. Without dual display, only the state monitor runs.
        /// </summary>
        public async Task StartMonitoringAsync(CancellationToken cancellationToken)
        {
            if (configuration.EnableDualDisplay)
            {
                await Task.WhenAll(
                    earlyWindowPositioner.StartAsync(cancellationToken),
                    dualMonitor.StartAsync(cancellationToken)
                );
                LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Dual display monitors started (early positioner + DevTools monitor)");
            }

            stateMonitor.SetThresholds(
                configuration.MonitoringThresholds
            );
            await stateMonitor.StartAsync(cancellationToken);
        }

        /// <summary>
        /// With a context, the message handler is detached on the context thread. The blocking Stop
        /// calls then run on a thread-pool thread, so the context thread is not held. Post returns
        /// at once, so the caller may continue before the monitors have stopped. Without a context,
        /// everything runs synchronously.
        /// </summary>
        public void StopAllMonitors()
        {
            if (synchronizationContext != null)
            {
                synchronizationContext.Post(async _ =>
                {
                    try
                    {
                        if (MainWindow != null)
                        {
                            try { MainWindow.MessageReceived -= OnBrowserMessageReceived; }
                            catch (Exception ex) { LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error unsubscribing MainWindow.MessageReceived: " + ex.Message); }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error during UI unsubscribe in StopAllMonitors: " + ex.Message);
                    }

                    await Task.Run(() => StopAllMonitorsInternal());
                }, null);
            }
            else
            {
                try
                {
                    if (MainWindow != null)
                    {
                        try { MainWindow.MessageReceived -= OnBrowserMessageReceived; }
                        catch (Exception ex) { LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error unsubscribing MainWindow.MessageReceived: " + ex.Message); }
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error during unsubscribe in StopAllMonitors (no context): " + ex.Message);
                }

                StopAllMonitorsInternal();
            }
        }

        /// <summary>
        /// Only signals the monitors and does not wait for them. RaiseSessionClosedInternal calls
        /// this first so that every monitor hears the stop request at once, even though
        /// StopAllMonitors may defer the actual Stop calls.
        /// </summary>
        private void SignalMonitorsStop()
        {
            try
            {
                earlyWindowPositioner?.SignalStop();
                dualMonitor?.SignalStop();
                stateMonitor?.SignalStop();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error signalling monitors to stop: " + ex.Message);
            }
        }

        /// <summary>
        /// The three Stop calls share one try block. If one throws, the ones after it are not
        /// called for this pass, and the error is only logged.
        /// </summary>
        private void StopAllMonitorsInternal()
        {
            {
                LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Stopping all monitors");

                try
                {
                    earlyWindowPositioner?.Stop();
                    dualMonitor?.Stop();
                    stateMonitor?.Stop();
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Error, BrowserRun.LogPrefix + "Error stopping monitors: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Passing null just clears MainProcess. If a process raises its exit event more than once,
        /// the once-only flag in RaiseSessionClosed absorbs the repeats.
        /// </summary>
        internal void SetMainProcess(BrowserProcess process)
        {
            MainProcess = process;

            if (process != null)
            {
                cleanupManager.TrackProcess(process);
                
                process.ProcessExited += OnBrowserProcessExited;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Subscribed to MainProcess exit event (PID: {process.ProcessId})");
            }
        }

        /// <summary>
        /// MainWindow is read by StopAllMonitors, SendAuthError and CheckCancelRequestAsync, and
        /// each of them handles a null window in its own way.
        /// </summary>
        internal void SetMainWindow(BrowserWindow window)
        {
            MainWindow = window;
        }

        internal void SetDualWindow(BrowserWindow window)
        {
            DualWindow = window;
        }

        public BrowserCleanupManager CleanupManager => cleanupManager;

        /// <summary>
        /// The flag is checked and set under the lock, but the handler runs outside it, so
        /// subscribers never run while the lock is held. For example, with two calls the first
        /// posts RequestShutdownInternal and the second only logs the duplicate.
        /// </summary>
        public void RequestShutdown()
        {
            bool shouldInvoke = false;
            
            lock (userShutdownLock)
            {
                if (!userShutdownRequested)
                {
                    userShutdownRequested = true;
                    shouldInvoke = true;
                    LogService.GetInstance().Log(LogLevel.Info, 
                        BrowserRun.LogPrefix + "User requested shutdown - triggering shutdown pipeline");
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Info, 
                        BrowserRun.LogPrefix + "User shutdown already requested, ignoring duplicate");
                }
            }
            
            if (shouldInvoke)
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(_ =>
                    {
                        RequestShutdownInternal();
                    }, null);
                }
                else
                {
                    RequestShutdownInternal();
                }
            }
        }

        /// <summary>
        /// When no handler is attached, only a warning is logged. The flag is already set, so
        /// attaching a handler later and calling RequestShutdown again will not invoke it.
        /// </summary>
        private void RequestShutdownInternal()
        {
            if (OnUserRequestedShutdown == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "OnUserRequestedShutdown undefined");
            }
            OnUserRequestedShutdown?.Invoke();
        }

        /// <summary>
        /// This flag is separate from the one used by RequestShutdown, so a single session can
        /// raise both OnUserRequestedShutdown and OnSessionClosed, each once.
        /// </summary>
        internal void RaiseSessionClosed()
        {
            bool shouldInvoke = false;
            
            lock (sessionClosedLock)
            {
                if (!sessionClosedRaised)
                {
                    sessionClosedRaised = true;
                    shouldInvoke = true;
                    LogService.GetInstance().Log(LogLevel.Info, 
                        BrowserRun.LogPrefix + "Session closed (process terminated) - cleanup only");
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Info, 
                        BrowserRun.LogPrefix + "OnSessionClosed already raised, ignoring duplicate call");
                }
            }
            
            if (shouldInvoke)
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(_ =>
                    {
                        RaiseSessionClosedInternal();
                    }, null);
                }
                else
                {
                    RaiseSessionClosedInternal();
                }
            }
        }

        private void RaiseSessionClosedInternal()
        {
            // Closed is set first, so any CloseAsync from this point on returns at once. The
            // monitors are signalled and stopped before subscribers of OnSessionClosed run.
            State = SessionState.Closed;
            SignalMonitorsStop();

            try
            {
                StopAllMonitors();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error stopping monitors during session-closed cleanup: " + ex.Message);
            }

            if (OnSessionClosed == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "OnSessionClosed undefined");
            }
            OnSessionClosed?.Invoke();
        }

        /// <summary>
        /// The message type decides the route. For "phaseCommand" the state field holds the command
        /// name. For "posCommand" the name comes from the "function" entry in data. Any other type
        /// is only logged.
        /// </summary>
        public void OnBrowserMessageReceived(object sender, BrowserMessageReceivedEventArgs e)
        {
            var message = e.Message;
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Browser message received: type={message.type}, state={message.state}");

            if (message.type == "phaseCommand")
            {
                HandlePhaseCommand(message.state, message.data);
            }

            if (message.type == "posCommand")
            {
                HandlePosCommand(message.state, message.data);
            }
        }

        /// <summary>
        /// Only "ExitApp" produces a phase command, mapped to the "exit" sequence. "Initialized"
        /// and unknown functions are logged and change nothing. The command argument is not read
        /// here.
        /// </summary>
        private async void HandlePosCommand(string command, System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> data)
        {
            if (data.ContainsKey("function"))
            {
                var function = data["function"].GetString();
                LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Browser command: " + function);
                switch (function)
                {
                    case "ExitApp":
                        LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Browser command: Exit");
                        RaisePhaseCommand("exit");
                        break;
                    case "Initialized":
                        LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Browser initialized (ignoring)");
                        break;
                    default:
                        LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Unknown POS command: " + function);
                        break;
                }
            }
            else
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Browser command: function not found");
            }
        }

        /// <summary>
        /// Both "startMainPhase" and "timeout" lead to the "main" sequence. "cancelStartup" leads
        /// to "shutdown", but only after the credential check passes when CancelRequiresAuth is
        /// set.
        /// </summary>
        private async void HandlePhaseCommand(string command, System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> data)
        {
            switch (command)
            {
                case "startMainPhase":
                    LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Browser command: Start Main Phase");
                    RaisePhaseCommand("main");
                    break;

                case "cancelStartup":
                    if (CancelRequiresAuth)
                    {
                        // Both "username" and "password" must be present. If either is missing,
                        // the exit-auth modal is shown again and no command is raised.
                        if (!data.TryGetValue("username", out var usernameElement) || !data.TryGetValue("password", out var passwordElement))
                        {
                            LogService.GetInstance().Log(LogLevel.Error, BrowserRun.LogPrefix + "Auth required but credentials missing");
                            await SendAuthError("Credentials required");
                            return;
                        }

                        string username = usernameElement.GetString();
                        string password = passwordElement.GetString();

                        LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + $"Cancel with auth: username='{username}'");

                        // This is an ordinal, case-sensitive comparison with the stored exit
                        // credentials. Any mismatch in either value keeps the browser running and
                        // shows the modal with a retry message.
                        if (username != ExitUsername || password != ExitPassword)
                        {
                            LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Invalid credentials");
                            await SendAuthError("Invalid credentials. Please try again.");
                            return;
                        }
                        LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Valid credentials");
                    }
                    LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Browser command: Cancel Startup");
                    RaisePhaseCommand("shutdown");
                    break;

                case "timeout":
                    LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Browser timeout - continuing with main phase");
                    RaisePhaseCommand("main");
                    break;

                default:
                    LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Unknown phase command: " + command);
                    break;
            }
        }

        /// <summary>
        /// Every caller here omits data, so the event args carry a null Data. Subscribers run
        /// synchronously on the calling thread. With no subscriber the command is dropped after a
        /// warning.
        /// </summary>
        private void RaisePhaseCommand(string sequenceName, object data = null)
        {
            if (PhaseCommandReceived == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "PhaseCommandReceived undefined");
            }
            PhaseCommandReceived?.Invoke(this, new PhaseCommandEventArgs(sequenceName, data));
        }

        /// <summary>
        /// Re-shows the exit authentication modal in the main window, using the script from
        /// JavascriptInjections and the given error text.
        /// </summary>
        private async Task SendAuthError(string errorMessage)
        {
            await MainWindow?.ExecuteScriptAsync(
                JavascriptInjections.ShowExitAuthModal(errorMessage)
            );
        }

        /// <summary>
        /// A null return means no cancel was found and the caller should go on. A Cancelled result
        /// means the user cancelled startup.
        /// </summary>
        public async Task<PhaseResult> CheckCancelAndReturnResultAsync()
        {
            if (await CheckCancelRequestAsync())
            {
                return PhaseResult.Cancelled("User canceled startup");
            }
            return null;
        }
        
        /// <summary>
        /// Reads the page-global flag window.browserWaitingCanceled through script execution. The
        /// result is false when there is no window, no DevTools connection, a result other than
        /// "true", or an exception, so a failure is never read as a cancel.
        /// </summary>
        public async Task<bool> CheckCancelRequestAsync()
        {
            try
            {
                var window = MainWindow;
                if (window == null || window.DevToolsConnection == null)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "CheckCancelRequest: No window/connection available");
                    return false;
                }
                
                var cancelClicked = await window.ExecuteScriptAsync("window.browserWaitingCanceled");
                
                // The case-insensitive match accepts "true" in any casing. The null-conditional
                // with == true turns a null script result into false.
                if (cancelClicked?.Equals("true", StringComparison.OrdinalIgnoreCase) == true)
                {
                    LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Cancel detected (auth already verified via messaging)");
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Error checking cancel request: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The PID shown is 0 when the sender is not a BrowserProcess. Only exceptions thrown while
        /// RaiseSessionClosed runs here are caught. With a context, the posted cleanup runs later,
        /// outside this try block.
        /// </summary>
        private void OnBrowserProcessExited(object sender, EventArgs e)
        {
            int pid = (sender as BrowserProcess)?.ProcessId ?? 0;
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Browser process exited detected (PID: {pid})");
            try
            {
                RaiseSessionClosed();
                LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Session closed event triggered after browser exit");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, BrowserRun.LogPrefix + "Error raising session closed: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Carries the sequence name chosen by the session, such as "main", "shutdown" or "exit", plus
    /// optional extra data.
    /// </summary>
    public class PhaseCommandEventArgs : EventArgs
    {
        public string SequenceName { get; }
        public object Data { get; }

        public PhaseCommandEventArgs(string sequenceName, object data)
        {
            SequenceName = sequenceName;
            Data = data;
        }
    }

    public static class BrowserShutdownJavascript
    {
        /// <summary>
        /// The flag becomes the lowercase text "true" or "false", and both dictionaries are
        /// serialized with System.Text.Json default options. A null dictionary becomes the text
        /// "null". All three strings are passed unchanged to
        /// JavascriptInjections.BrowserShutdownHtml.
        /// </summary>
        public static string Get(bool requiresAuth, Dictionary<string, string> localization, Dictionary<string, object> styles)
        {
            string authModeStr = requiresAuth ? "true" : "false";
            string localizationJson = System.Text.Json.JsonSerializer.Serialize(localization);
            string stylesJson = System.Text.Json.JsonSerializer.Serialize(styles);
            
            return JavascriptInjections.BrowserShutdownHtml(authModeStr, localizationJson, stylesJson);
        }
    }
}

/*
 * Runs one browser launch. Run builds a RunContext from the settings, the shared HttpClient, the
 * callbacks and a token, and executes the startup phase sequence. It then either triggers the main
 * phase itself or waits for phase commands raised by the session. The commands "main", "exit" and
 * "shutdown" arrive through OnPhaseCommandReceived, which runs the main and monitoring sequences,
 * the exit executor, or a shutdown. Failure paths and the shutdown command lead into
 * ExecuteEmergencyShutdownAsync, which stops the browser, deletes the user data folder through
 * BrowserDirectoryCleanup and clears the tracked session. Outcomes are reported through
 * BrowserLifecycleCallbacks.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch;

/// <summary>
/// Callbacks for browser lifecycle events.
/// </summary>
public class BrowserLifecycleCallbacks
{
    /// <summary>
    /// Invoked through InvokeStartupFail when a startup or main phase sequence fails and the result
    /// is not a cancellation.
    /// </summary>
    public Action<PhaseResult>? OnStartupFail { get; set; }
    /// <summary>
    /// Invoked through InvokeRuntimeException for exceptions in Run or in a phase command,
    /// including cancellation of the run token.
    /// </summary>
    public Action<Exception>? OnRuntimeException { get; set; }
    /// <summary>
    /// Receives the session and the user data folder from InvokeClose; unlike the other wrappers,
    /// InvokeClose logs nothing when no handler is set.
    /// </summary>
    public Action<BrowserSession, string>? OnSessionClose { get; set; }
    /// <summary>
    /// Invoked when a phase result reports cancellation or when a "shutdown" command arrives.
    /// </summary>
    public Action? OnUserCancel { get; set; }
    public Action? OnUserRequestedShutdown { get; set; }
    /// <summary>
    /// A missing handler logs a warning, and the ?. call then does nothing; an exception thrown by
    /// the handler is logged and never reaches the code that reported the failure.
    /// </summary>
    public void InvokeStartupFail(PhaseResult result)
    {
        try
        {
            if (OnStartupFail == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}OnStartupFail undefined", LogType.App, "");
            }
            OnStartupFail?.Invoke(result);
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, "Error in OnStartupFail callback: " + ex.Message, LogType.App, "");
        }
    }

    public void InvokeRuntimeException(Exception ex)
    {
        try
        {
            if (OnRuntimeException == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}OnRuntimeException undefined", LogType.App, "");
            }
            OnRuntimeException?.Invoke(ex);
        }
        catch (Exception logEx)
        {
            LogService.GetInstance().Log(LogLevel.Error, "Error in OnRuntimeException callback: " + logEx.Message, LogType.App, "");
        }
    }

    public void InvokeClose(BrowserSession session, string userDataDir)
    {
        try
        {
            OnSessionClose?.Invoke(session, userDataDir);
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, "Error in OnClose callback: " + ex.Message, LogType.App, "");
        }
    }
    public void InvokeUserCancel()
    {
        try
        {
            if (OnUserCancel == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}OnUserCancel undefined", LogType.App, "");
            }
            OnUserCancel?.Invoke();
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, "Error in OnUserCancel callback: " + ex.Message, LogType.App, "");
        }
    }

}
/// <summary>
/// Encapsulates all browser launch session state and logic.
/// </summary>
public class BrowserLaunchSession
{
    /// <summary>
    /// Kept only so it can be copied into the RunContext when Run starts.
    /// </summary>
    private SettingsConfig config;
    private AppSettings appSettings;

    /// <summary>
    /// Built once in the constructor from the optional handlers and passed to the phases through
    /// the RunContext.
    /// </summary>
    private BrowserLifecycleCallbacks callbacks;
    /// <summary>
    /// Null until Run starts; CreatePhaseExecutor throws while it is null, and every executor
    /// receives this same context object.
    /// </summary>
    private RunContext? phaseContext;
    /// <summary>
    /// Set when an exit command starts and reset only if the exit reports failure, so a second exit
    /// command is ignored while one is running or after one has succeeded.
    /// </summary>
    private bool isExitInProgress;
    /// <summary>
    /// Guards reads and clears of the current session and the check-and-set of isExitInProgress.
    /// </summary>
    private readonly object sessionLock = new object();

    /// <summary>
    /// Gets the current browser session.
    /// </summary>
    public BrowserSession? GetCurrentSession()
    {
        lock (sessionLock)
        {
            return phaseContext?.CurrentSession;
        }
    }

    /// <summary>
    /// Clears the current session. Called when the session shuts down.
    /// </summary>
    private void ClearCurrentSession()
    {
        // Called from the finally of every emergency shutdown, so GetCurrentSession returns null
        // afterwards even if the shutdown steps threw.
        lock (sessionLock)
        {
            if (phaseContext != null)
            {
                phaseContext.CurrentSession = null;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Session tracking stopped", LogType.App, "");
            }
        }
    }

    /// <summary>
    /// Creates the PhaseExecutor from RunContext
    /// </summary>
    private PhaseExecutor CreatePhaseExecutor()
    {
        if (phaseContext == null)
        {
            throw new InvalidOperationException("RunContext not initialized");
        }
        return new PhaseExecutor(phaseContext);
    }
    /// <summary>
    /// Constructor for BrowserLaunchSession.
    /// </summary>
     public BrowserLaunchSession(
         SettingsConfig config,
         AppSettings appSettings,

         Action<PhaseResult>? onStartupFail = null,
         Action<Exception>? onRuntimeException = null,
         Action<BrowserSession, string>? onSessionClose = null,
         Action? onUserCancel = null)
     {
         this.config = config;
         this.appSettings = appSettings;
         this.callbacks = new BrowserLifecycleCallbacks
         {
             OnStartupFail = onStartupFail,
             OnRuntimeException = onRuntimeException,
             OnSessionClose = onSessionClose,
             OnUserCancel = onUserCancel
         };
     }

    /// <summary>
    /// Main entry point for session launch.
    /// </summary>
    public async void Run(CancellationToken runToken = default)
    {
        // Because the method is async void, callers cannot await it or observe its errors; every
        // exception is therefore caught below and reported through the callbacks.
        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}=== Run START (phase sequence orchestration) ===", LogType.App, "");

        try
        {
            // A new context is created on each call, so calling Run again replaces the context and
            // the session it tracks.
            phaseContext = new RunContext
            {
                Conf = config,
                AppSettings = appSettings,
                HttpClient = httpClient,
                Callbacks = callbacks,
                CancellationToken = runToken
            };

            var startupSequence = new StartupPhaseSequence();

            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Executing sequence: {nameof(StartupPhaseSequence)}", LogType.App, "");
            var startupResult = await startupSequence.ExecuteAsync(CreatePhaseExecutor());

            // A failed result that has CanContinue set is treated like success, and the run goes
            // on to command handling.
            if (!startupResult.Success && !startupResult.CanContinue)
            {
                HandleFailure(startupResult);
                await ExecuteEmergencyShutdownAsync();
                return;
            }

            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}StartupPhaseSequence complete - browser is now in control", LogType.App, "");


            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Waiting for browser commands (startMainPhase, cancelStartup, timeout)...", LogType.App, "");
            // If startup produced no session, nothing subscribes to commands and the run ends
            // after logging.
            if (phaseContext?.CurrentSession != null)
            {
                var sessionForCleanup = phaseContext.CurrentSession;

                // Commands from the session arrive in OnPhaseCommandReceived; the closed handler
                // below removes both subscriptions when the session closes.
                sessionForCleanup.PhaseCommandReceived += OnPhaseCommandReceived;
                // Declared as null first so the lambda can refer to itself and unsubscribe on its
                // own.
                Action? onSessionClosedCleanup = null;
                onSessionClosedCleanup = () =>
                {
                    try { sessionForCleanup.OnSessionClosed -= onSessionClosedCleanup; } catch { }
                    try { sessionForCleanup.PhaseCommandReceived -= OnPhaseCommandReceived; } catch { }
                };
                sessionForCleanup.OnSessionClosed += onSessionClosedCleanup;

                // A missing StartupConfig counts as DevTools enabled here, so messages are
                // flushed, and as not disabled below, so the main phase is not triggered directly.
                if (phaseContext.CurrentSession.StartupConfig?.DisableDevTools != true)
                {
                    await CreatePhaseExecutor().CreateDevToolsExecutor().FlushBrowserMessagesAsync();
                }
                // we have to trigger main phase backend side if dev tools is disabled
                // otherwise warmly waiting for command
                var startupCfg = phaseContext?.CurrentSession?.StartupConfig;
                if (startupCfg?.DisableDevTools ?? false)
                {
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}DevTools disabled — triggering main phase directly",
                        LogType.App, "");
                    await RunMainPhaseSequenceAsync();
                }
            }

            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}=== Run END (startup complete, awaiting browser commands) ===", LogType.App, "");
        }
        catch (OperationCanceledException)
        {
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Cancelled by token", LogType.App, "");
            // Cancellation is reported as a runtime exception rather than a user cancel, and the
            // browser is then shut down.
            NotifyRuntimeException(new OperationCanceledException("Operation was cancelled"));
            await ExecuteEmergencyShutdownAsync();
        }
        catch (Exception ex)
        {
            NotifyRuntimeException(ex);
            await ExecuteEmergencyShutdownAsync();
        }
    }

    /// <summary>
    /// Shared HTTP client for the browser session.
    /// </summary>
    private static readonly HttpClient httpClient = new()
    {
        Timeout = TimeSpan.FromSeconds(30)
    };

    /// <summary>
    /// As an async void event handler, it catches exceptions from any sequence, reports them and
    /// follows them with an emergency shutdown, since the session that raised the event cannot
    /// observe them.
    /// </summary>
    private async void OnPhaseCommandReceived(object? sender, PhaseCommandEventArgs e)
    {
        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Phase command received: " + e.SequenceName, LogType.App, "");

        try
        {
            // Names are matched exactly and case-sensitively; unknown names are only logged.
            switch (e.SequenceName)
            {
                case "main":
                    {
                        await RunMainPhaseSequenceAsync();
                        break;
                    }

                case "exit":
                    {
                        // The check and the set happen under one lock, so two concurrent exit
                        // commands cannot both pass.
                        lock (sessionLock)
                        {
                            if (isExitInProgress)
                            {
                                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Exit already in progress, ignoring duplicate exit command", LogType.App, "");
                                return;
                            }
                            isExitInProgress = true;
                        }

                        var exitResult = await CreatePhaseExecutor().CreateExitExecutor().HandleExitAsync();
                        // The flag is reset only on failure, so a later exit command can try
                        // again; after a success it stays set.
                        if (!exitResult.Success)
                        {
                            isExitInProgress = false;
                        }
                        break;
                    }

                case "shutdown":
                    {
                        await RunShutdownAsync();
                        break;
                    }

                default:
                    {
                        LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Unknown phase sequence: {e.SequenceName}", LogType.App, "");
                        break;
                    }
            }
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Error executing phase sequence '{e.SequenceName}': {ex.Message}", LogType.App, "");
            NotifyRuntimeException(ex);
            await ExecuteEmergencyShutdownAsync();
        }
    }

    /// <summary>
    /// Executes the main phase sequence (user-initiated), then the monitoring sequence.
    /// </summary>
    private async Task RunMainPhaseSequenceAsync()
    {
        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Starting MainPhaseSequence...", LogType.App, "");

        var mainPhase = new MainPhaseSequence();
        var result = await mainPhase.ExecuteAsync(CreatePhaseExecutor());

        if (!result.Success && !result.CanContinue)
        {
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}MainPhaseSequence failed", LogType.App, "");
            HandleFailure(result);
            await ExecuteEmergencyShutdownAsync();
            return;
        }

        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}MainPhaseSequence complete - starting monitoring", LogType.App, "");

        // Monitoring starts only after the main sequence succeeded or failed with CanContinue, and
        // it uses the run's cancellation token.
        var monitors = new MonitorPhaseSequence(phaseContext.CancellationToken);
        await monitors.ExecuteAsync(CreatePhaseExecutor());

        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}MonitorPhaseSequence started (long-running)", LogType.App, "");
    }

    /// <summary>
    /// Executes shutdown sequence.
    /// </summary>
    private async Task RunShutdownAsync()
    {
        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Shutting down (user requested)...", LogType.App, "");
        // Reported to the host as a user cancellation before the browser is shut down.
        NotifyUserCancellation();
        await ExecuteEmergencyShutdownAsync();
    }

    /// <summary>
    /// Handles phase failure by distinguishing cancellation from error.
    /// </summary>
    private void HandleFailure(PhaseResult result)
    {
        // A cancelled result goes to OnUserCancel and any other failure to OnStartupFail, so the
        // host receives exactly one of the two for each failure.
        if (result.IsCancelled)
        {
            NotifyUserCancellation();
            return;
        }

        NotifyStartupFailure(result);
    }

    private void NotifyUserCancellation()
    {
        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}User cancelled startup", LogType.App, "");
        if (callbacks == null)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}callbacks undefined", LogType.App, "");
        }
        callbacks?.InvokeUserCancel();
    }

    private void NotifyStartupFailure(PhaseResult result)
    {
        LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Startup failure: " + result.ErrorMessage, LogType.App, "");

        if (callbacks == null)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}callbacks undefined", LogType.App, "");
        }
        callbacks?.InvokeStartupFail(result);
    }

    /// <summary>
    /// Unhandled exception to inform other part of system
    /// </summary>
    private void NotifyRuntimeException(Exception ex)
    {
        // Logs the exception, then forwards it to the wrapper, which in turn logs any exception
        // thrown by the handler.
        LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Runtime exception: " + ex.Message, LogType.App, "");

        if (callbacks == null)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}callbacks undefined", LogType.App, "");
        }
        callbacks?.InvokeRuntimeException(ex);
    }

    /// <summary>
    /// Emergency shutdown - closes browser and cleans up resources.
    /// Called if startup fails, a runtime exception occurs or the user shuts down.
    /// </summary>
    private async Task ExecuteEmergencyShutdownAsync()
    {
        try
        {
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}ExecuteEmergencyShutdownAsync - Starting emergency cleanup", LogType.App, "");

            // Throws if no RunContext exists yet; the catch below logs that, and the session is
            // still cleared.
            await CreatePhaseExecutor().CreateShutdownExecutor().ExecuteEmergencyShutdownAsync();

            // Folder deletion is skipped when the context has no user data path. It shares the
            // single-slot lock in BrowserDirectoryCleanup, so it returns false if another cleanup
            // holds that lock for more than 30 seconds.
            if (!string.IsNullOrEmpty(phaseContext?.UserDataDir))
            {
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Cleaning up directories during emergency shutdown", LogType.App, "");
                await CleanupDirectoriesAsync(phaseContext.UserDataDir);
            }

            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}ExecuteEmergencyShutdownAsync - Emergency cleanup complete", LogType.App, "");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}ExecuteEmergencyShutdownAsync error: " + ex.Message, LogType.App, "");
        }
        finally
        {
            // Runs whether the shutdown succeeded or threw.
            ClearCurrentSession();
        }
    }

    private async Task CleanupDirectoriesAsync(string userDataDir)
    {
        try
        {
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Cleaning up main user data directory: {userDataDir}", LogType.App, "");
            // Uses the same values as the defaults, three attempts with 500 ms pauses; a false
            // result is only logged.
            bool mainCleaned = await BrowserDirectoryCleanup.CleanupUserDataDirectoryAsync(userDataDir, 3, 500);

            if (mainCleaned)
            {
                LogService.GetInstance().Log(LogLevel.Info,
                    $"{BrowserRun.LogPrefix}Main user data directory cleaned successfully", LogType.App, "");
            }
            else
            {
                LogService.GetInstance().Log(LogLevel.Warning,
                    $"{BrowserRun.LogPrefix}Failed to fully clean up main user data directory", LogType.App, "");
            }

        }
        catch (Exception ex)
        {
            // Exceptions escaping the cleanup are logged here so they cannot abort the emergency
            // shutdown.
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Error cleaning up directories: {ex.Message}", LogType.App, "");
        }
    }



}

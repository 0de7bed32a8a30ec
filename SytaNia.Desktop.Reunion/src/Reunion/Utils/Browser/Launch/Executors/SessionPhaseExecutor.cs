using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences;
using SytaNia.Desktop.Reunion.Utils.Browser.Utilities;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors;

/// <summary>
/// Executes session-related phases.
/// Handles creating and managing the browser session.
/// </summary>
public class SessionPhaseExecutor
{
    private readonly RunContext ctx;
    private readonly ShutdownPhaseExecutor shutdownExecutor;

    public SessionPhaseExecutor(RunContext context, ShutdownPhaseExecutor shutdownExecutor)
    {
        ctx = context ?? throw new ArgumentNullException(nameof(context));
        this.shutdownExecutor = shutdownExecutor ?? throw new ArgumentNullException(nameof(shutdownExecutor));
    }

    /// <summary>
    /// Creates a new browser session and sets up event handlers.
    /// </summary>
    public Task<PhaseResult> CreateSessionAsync()
    {
        // A new session replaces any previous one in the context; handlers below attach only to
        // this new session.
        ctx.CurrentSession = new BrowserSession(ctx.StartupConfig, ctx.BrowserConfiguration);

        // Set up close handlers
        ctx.CurrentSession.OnUserRequestedShutdown += OnUserRequestedShutdown;
        // Both handlers end with OnSessionClose, which gets the current session and data
        // directory.
        ctx.CurrentSession.OnSessionClosed += OnSessionClosed;

        // Start service checking in parallel - runs while splash is shown
        ctx.CurrentSession.ServiceCheckTask = StartServiceCheckingAsync();

        return Task.FromResult(PhaseResult.Successful());
    }

    /// <summary>
    /// Handles user-initiated shutdown requests.
    /// </summary>
    private async void OnUserRequestedShutdown()
    {
        // async void because it is an event handler; every exception is caught so none escapes to
        // the caller.
        LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}OnUserRequestedShutdown: User requested shutdown - running shutdown pipeline", LogType.App, "");

        try
        {
            // Create shutdown sequence and run it through PhaseExecutor
            var shutdownSequence = new ShutdownPhaseSequence(ctx.CurrentSession);
            await shutdownSequence.ExecuteAsync(new PhaseExecutor(ctx));

            LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Shutdown pipeline complete", LogType.App, "");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Error in shutdown pipeline: {ex.Message}", LogType.App, "");
        }
        finally
        {
            // Notify that the session has closed
            ctx.Callbacks.InvokeClose(ctx.CurrentSession, ctx.UserDataDir);
        }
    }

    /// <summary>
    /// Handles session closed event (process terminated externally).
    /// </summary>
    private void OnSessionClosed()
    {
        // No shutdown pipeline runs here, since the browser process is already gone.
        LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}OnSessionClosed: Process terminated - cleanup only", LogType.App, "");
        ctx.Callbacks.InvokeClose(ctx.CurrentSession, ctx.UserDataDir);
    }

    /// <summary>
    /// Starts the splash screen.
    /// </summary>
    public async Task<PhaseResult> StartAsync()
    {
        return await ctx.CurrentSession.StartSplashAsync(ctx.CancellationToken);
    }

    /// <summary>
    /// Starts service checking in parallel via BrowserServiceChecker.
    /// </summary>
    private Task<bool> StartServiceCheckingAsync()
    {
        try
        {
            // Skip if service checking is disabled
            if (!ctx.CurrentSession.AppConfig.DisableWhenOffline)
            {
                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Service checking is disabled (DisableWhenOffline=false)", LogType.App, "");
                return Task.FromResult(true);
            }

            LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Starting service checker in parallel...", LogType.App, "");

            var checker = new BrowserServiceChecker(ctx.CurrentSession);
            return checker.CheckServicesAsync(ctx.CancellationToken);
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}StartServiceCheckingAsync exception: {ex.Message}", LogType.App, "");
            // Setup errors give a false result and are not thrown, so session creation still
            // succeeds.
            return Task.FromResult(false);
        }
    }
}

/*
 * Fills in the RunContext fields that later phases read: the startup config, target URL, user data
 * directory and the BrowserConfiguration that CreateSessionAsync in SessionPhaseExecutor passes to
 * the new BrowserSession. PrepareAsync runs its steps strictly in order, checking the run's token
 * after the slow steps and throwing when it is cancelled rather than returning a result. Orphaned
 * browsers tied to the prepared data directory are killed before launch, and a missing browser
 * executable stops the phase with Failed.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Display;
using SytaNia.Desktop.Reunion.Utils.Browser.Lifecycle;
using SytaNia.Desktop.Reunion.Utils.Browser.Utilities;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.IO;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors;

/// <summary>
/// Executes the preparation phase of browser launch.
/// Handles configuration loading, browser detection, data directory setup, and cleanup of orphaned processes.
/// </summary>
public class PreparePhaseExecutor
{
    private readonly RunContext ctx;

    public PreparePhaseExecutor(RunContext context)
    {
        ctx = context ?? throw new ArgumentNullException(nameof(context));
    }

    /// <summary>
    /// Prepares the browser launch environment.
    /// </summary>
    public async Task<PhaseResult> PrepareAsync()
    {
        ctx.CancellationToken.ThrowIfCancellationRequested();

        // Configure browser
        ctx.StartupConfig = BrowserStartupConfig.Get(ctx.Conf, ctx.AppSettings);
        // Taken from the same Conf.Url that BrowserConfiguration.Create receives below;
        // NavigateToTargetUrlAsync and WaitForPosReadyAsync read it later.
        ctx.TargetUrl = ctx.Conf.Url;

        // Setup data directory
        ctx.UserDataDir = await BrowserDirectoryCleanup.PrepareDataDirectory();
        // Each check follows an awaited step, so a cancellation is noticed before the next step's
        // side effects begin.
        ctx.CancellationToken.ThrowIfCancellationRequested();

        // Seed password manager prefs before cleanup
        BrowserPreferencesSeeder.SeedPasswordManagerDisabled(ctx.UserDataDir);

        // Clean up orphaned browser processes for THIS user data directory only
        await CleanupOrphanedBrowsersForThisDirectory();
        ctx.CancellationToken.ThrowIfCancellationRequested();

        // Create browser configuration
        ctx.BrowserConfiguration = BrowserConfiguration.Create(ctx.Conf.Url, ctx.StartupConfig.BrowserType, ctx.AppSettings.MainWindowFullScreen);
        ctx.BrowserConfiguration.UserDataDirectory = ctx.UserDataDir;
        // Set to true unconditionally, whatever the startup config contains.
        ctx.BrowserConfiguration.EnableDualDisplay = true;
        ctx.BrowserConfiguration.HasCredentials = ctx.StartupConfig.NeedsAuthentication;
        ctx.BrowserConfiguration.MainWindowMonitorIndex = ctx.StartupConfig.MainDisplayIndex;
        ctx.BrowserConfiguration.DualWindowMonitorIndex = ctx.StartupConfig.SecondaryDisplayIndex;
        ctx.BrowserConfiguration.DualWindowStartInKioskMode = ctx.AppSettings.DualDisplayWindowFullScreen;

        // Set initial window position to target display
        var monitors = NativeMethods.GetAllMonitors();
        // Example: with two monitors, index 0 or 1 moves the window's top-left to that monitor's
        // rectangle; index 2 fails the check and WindowX and WindowY keep their defaults.
        if (ctx.StartupConfig.MainDisplayIndex < monitors.Count)
        {
            var targetMonitor = monitors[ctx.StartupConfig.MainDisplayIndex];
            ctx.BrowserConfiguration.WindowX = targetMonitor.rcMonitor.Left;
            ctx.BrowserConfiguration.WindowY = targetMonitor.rcMonitor.Top;
            LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Initial window position set to monitor {ctx.StartupConfig.MainDisplayIndex} at ({targetMonitor.rcMonitor.Left},{targetMonitor.rcMonitor.Top})", LogType.App, "");
        }

        ctx.BrowserConfiguration.ExitRequiresAuth = ctx.StartupConfig.CancelRequiresAuth;

        // Apply executable path override if configured
        if (!string.IsNullOrWhiteSpace(ctx.StartupConfig.BrowserExecutablePath))
        {
            ctx.BrowserConfiguration.BrowserExecutablePath = ctx.StartupConfig.BrowserExecutablePath;
        }

        // Verify browser executable exists
        var browserExecPath = ctx.BrowserConfiguration.GetBrowserExecutablePath();
        // Checked after the override is applied, so a configured path that does not exist fails
        // the phase, and on failure the monitoring settings below are never copied.
        if (!File.Exists(browserExecPath))
        {
            return PhaseResult.Failed($"Browser executable not found at: {browserExecPath}");
        }

        // Apply monitoring configuration
        ctx.BrowserConfiguration.MonitoringThresholds = ctx.StartupConfig.MonitoringThresholds;
        ctx.BrowserConfiguration.AutoRestoreFocus = ctx.StartupConfig.AutoRestoreFocus;
        ctx.BrowserConfiguration.AutoRestorePosition = ctx.StartupConfig.AutoRestorePosition;
        ctx.BrowserConfiguration.AutoRestoreMaximize = ctx.StartupConfig.AutoRestoreMaximize;
        ctx.BrowserConfiguration.DisableDevTools = ctx.StartupConfig.DisableDevTools;

        return PhaseResult.Successful();
    }

    /// <summary>
    /// Clean up orphaned browser processes using the current user data directory.
    /// </summary>
    private async Task CleanupOrphanedBrowsersForThisDirectory()
    {
        // Any exception from the cleanup is logged as a warning and swallowed, so PrepareAsync
        // goes on to build the configuration even if orphaned processes remain.
        try
        {
            LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Checking for orphaned browsers in user data directory: {ctx.UserDataDir}", LogType.App, "");

            // Built from the data directory prepared earlier in PrepareAsync, which must therefore
            // be set before this method runs.
            var cleanupManager = new BrowserCleanupManager(ctx.UserDataDir);
            await cleanupManager.KillOrphanedBrowsersAsync();

            LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Orphaned browser cleanup complete", LogType.App, "");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Error during orphaned browser cleanup: {ex.Message}", LogType.App, "");
        }
    }
}

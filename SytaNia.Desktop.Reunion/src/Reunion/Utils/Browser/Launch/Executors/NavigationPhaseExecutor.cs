/*
 * Drives the browser's main window through DevTools after launch: it navigates to the run's target
 * URL and waits for the page load event, injects the AppShell scripts, and polls the page until
 * the POS interface is detected. Every method reads the main window from the RunContext's current
 * session and fails early if that window or its DevTools connection is missing, so the session
 * must already be started. Most outcomes, including cancellation and timeouts, come back as
 * Failed, SoftFailed, Cancelled or Successful PhaseResult values rather than as exceptions.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.DevTools;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors;

/// <summary>
/// Executes navigation and JavaScript injection phases.
/// Handles navigating to target URL and injecting AppShell interface.
/// </summary>
public class NavigationPhaseExecutor
{
    /// <summary>
    /// Shared run state; this class reads the current session, target URL, startup config and
    /// cancellation token from it but never assigns them.
    /// </summary>
    private readonly RunContext ctx;

    public NavigationPhaseExecutor(RunContext context)
    {
        ctx = context ?? throw new ArgumentNullException(nameof(context));
    }

    /// <summary>
    /// Navigates the browser to the target URL.
    /// </summary>
    public async Task<PhaseResult> NavigateToTargetUrlAsync()
    {
        var window = ctx.CurrentSession.MainWindow;
        if (window?.DevToolsConnection == null)
        {
            return PhaseResult.Failed("Main window or DevTools connection not initialized");
        }

        var targetUrl = ctx.TargetUrl;
        Action<System.Text.Json.JsonElement>? loadHandler = null;
        try
        {
            // Completed by the load-event handler or cancelled by the linked token, so awaiting it
            // is the signal that navigation finished or gave up.
            var loadCompletionSource = new TaskCompletionSource<bool>();

            using var timeoutCts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(30));
            // Fires when either the run's token or the 30-second timer fires, so one registration
            // covers both caller cancellation and timeout.
            using var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(ctx.CancellationToken, timeoutCts.Token);
            // Cancelling the source makes the later await throw TaskCanceledException, an
            // OperationCanceledException, which the first catch turns into the timed-out failure.
            linkedCts.Token.Register(() => loadCompletionSource.TrySetCanceled());

            loadHandler = json =>
            {
                // TrySetResult ignores later load events and any load arriving after cancellation,
                // so repeated events cannot throw.
                loadCompletionSource.TrySetResult(true);
            };

            // Page domain events are only delivered after Page.enable, and the handler is
            // subscribed before the navigation script runs, so a fast load event cannot be missed.
            await window.DevToolsConnection!.SendCommandAsync(new { method = "Page.enable", @params = new { } });
            window.DevToolsConnection.Subscribe("Page.loadEventFired", loadHandler);
            try
            {
                // Navigation runs as an injected script in the page; if this throws, the wait is
                // skipped and the general catch reports the message.
                await window.ExecuteScriptAsync(JavascriptInjections.NavigateTo(targetUrl));
                await loadCompletionSource.Task;
                return PhaseResult.Successful();
            }
            finally
            {
                // Runs on success, timeout and error alike, so no handler stays subscribed on the
                // connection after the method returns.
                window.DevToolsConnection.Unsubscribe("Page.loadEventFired", loadHandler);
            }
        }
        catch (OperationCanceledException)
        {
            return PhaseResult.Failed("Navigation cancelled or timed out after 30 seconds");
        }
        catch (Exception ex)
        {
            return PhaseResult.Failed($"Navigation failed: {ex.Message}");
        }
    }

    /// <summary>
    /// Injects the basic AppShell interface into the browser.
    /// </summary>
    public async Task<PhaseResult> InjectInAppShellAsync()
    {
        var window = ctx.CurrentSession.MainWindow;
        if (window?.DevToolsConnection == null)
        {
            return PhaseResult.Failed("Main window or DevTools connection not initialized");
        }

        // Script errors are not caught here and reach the caller instead of becoming a Failed
        // result.
        await window.ExecuteScriptAsync(JavascriptInjections.InAppshell());
        return PhaseResult.Successful();
    }

    /// <summary>
    /// Injects AppShell bridge for the secondary/dual window.
    /// </summary>
    public async Task<PhaseResult> InjectAppShellBridgeAsync()
    {
        var window = ctx.CurrentSession.MainWindow;
        if (window?.DevToolsConnection == null)
        {
            return PhaseResult.Failed("Main window or DevTools connection not initialized");
        }

        // Inject InAppshell flag
        await window.ExecuteScriptAsync(JavascriptInjections.InAppshell());

        // Inject chrome.webview postMessage API
        await window.ExecuteScriptAsync(JavascriptInjections.ChromeWebviewPostMessageApi());

        // Verify and re-inject if needed
        await window.ExecuteScriptAsync(JavascriptInjections.ChromeWebviewPostMessageVerification());

        return PhaseResult.Successful();
    }

    /// <summary>
    /// Waits for POS to be ready by detecting the POS interface.
    /// </summary>
    public async Task<PhaseResult> WaitForPosReadyAsync()
    {
        // Skip POS detection for non-POS URLs
        if ((ctx.StartupConfig?.DisablePosDetection ?? false) || (!string.IsNullOrEmpty(ctx.TargetUrl) && !WebDetectionUtil.IsPosUrl(ctx.TargetUrl)))
        {
            // Reached when detection is disabled in config, or the target URL is non-empty and not
            // recognised as POS; an empty URL still goes through detection. Skipping is reported
            // as SoftFailed, distinct from Failed.
            LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Skipping POS detection (non-POS URL or disabled)", LogType.App, "");
            return PhaseResult.SoftFailed("POS detection skipped (non-POS or disabled)");
        }

        // Only when authentication is needed does the loop tolerate cancelled or timed-out
        // attempts, and only within 60 seconds of the first attempt.
        var isWindowsAuthentication = ctx.StartupConfig?.NeedsAuthentication ?? false;
        var startTime = DateTime.UtcNow;
        const int AuthenticationTimeoutMs = 60000;  // Extended timeout for authentication flows

        // Each pass is one detection attempt; only the authentication retries below loop again,
        // every other outcome returns.
        while (!ctx.CancellationToken.IsCancellationRequested)
        {
            // A fresh detector per attempt is bound to the session's current main window, and the
            // static DetectionState end states are reset to PosReady alone, since that state is
            // shared rather than owned by the detector.
            var detectionUtil = new Utilities.BrowserWebDetectionUtil(ctx.CurrentSession.MainWindow);
            Utilities.DetectionState.ClearEndStates();
            Utilities.DetectionState.AddEndState(Utilities.PageState.PosReady, false);

            var attemptStart = DateTime.UtcNow;
            var state = await detectionUtil.WaitForDetectionAsync(ctx.CancellationToken, 60000, 200);

            if (state.State == Utilities.PageState.Cancelled)
            {
                // Check if browser process has exited
                var mainProcess = ctx.CurrentSession.MainProcess;
                // An exited browser process ends the phase at once, and RaiseSessionClosed lets
                // session listeners run their close handling before Cancelled is returned.
                if (mainProcess != null && !mainProcess.IsRunning)
                {
                    LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Browser process has exited (PID: {mainProcess.ProcessId}) - triggering silent cleanup", LogType.App, "");
                    ctx.CurrentSession.RaiseSessionClosed();
                    return PhaseResult.Cancelled("Browser process terminated");
                }

                // For Windows Authentication: detection cancellation is expected during auth dialog
                // Continue waiting if browser is still running
                if (isWindowsAuthentication)
                {
                    // Measured from the first attempt's start, so the retries stop once 60000 ms
                    // have passed overall, not per attempt.
                    if ((DateTime.UtcNow - startTime).TotalMilliseconds < AuthenticationTimeoutMs)
                    {
                        LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}DOM unreachable but browser is running, retrying POS detection (authentication dialog may be active)...", LogType.App, "");
                        // The one-second pause keeps the retry from spinning; if the token fires
                        // during it, Task.Delay throws instead of the loop returning Cancelled.
                        await Task.Delay(1000, ctx.CancellationToken);
                        continue;
                    }
                }

                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Detection cancelled and browser is still running: {state.LastException}", LogType.App, "");
                return PhaseResult.Cancelled($"Detection failed: {state.LastException}");
            }

            if (state.State == Utilities.PageState.PosReady)
            {
                return PhaseResult.Successful();
            }

            // For Windows Authentication: timeout is expected during authentication
            if (state.State == Utilities.PageState.Timeout && isWindowsAuthentication)
            {
                // A timed-out attempt itself lasts the whole window, so the window is checked at
                // the attempt's start.
                if ((attemptStart - startTime).TotalMilliseconds < AuthenticationTimeoutMs)
                {
                    // Example: the first attempt starts at 0 ms and times out, 0 < 60000 so it
                    // retries at once; if that one also runs its full window and starts at or past
                    // 60000 ms, it falls through to SoftFailed.
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}POS not ready yet, authentication may still be in progress, continuing to wait...", LogType.App, "");
                    continue;
                }
            }

            // POS unreachable but browser is alive — don't close it, allow user navigation
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}POS not detected — browser alive, allowing user to continue", LogType.App, "");
            // Any other state, a timeout without authentication, or an exhausted authentication
            // window ends here as a soft failure that leaves the browser open.
            return PhaseResult.SoftFailed("POS not detected — continuing");
        }

        // Reached only when the token is already cancelled as the loop condition is checked.
        return PhaseResult.Cancelled("Cancelled");
    }
}

/*
 * Runs the window-related launch phases against the shared RunContext's current session. Capture
 * finds the visible, titled, non-DevTools window with the lowest handle value among the session
 * main process's windows and stores it on the session's main window. Validation and positioning
 * read the configured monitor index and treat a missing monitor, a zero-size monitor or one with
 * coordinates beyond ±20000 as unusable; they then leave the window where it is and still report
 * success. The foreground step only acts once capture has stored a handle, and
 * ExecutePhasesSequentiallyAsync chains phases, stopping at the first failed result.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Display;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Log = MelriVik.Omni.Domain.DataModel.Base.Log;
using static SytaNia.Desktop.Reunion.Utils.Browser.Display.NativeMethods;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors
{
    /// <summary>
    /// Executes and Prepares Process and Window based phases and tasks of the 
    /// Browser-run Launch Pipeline
    /// </summary>
    public class WindowPhaseExecutor
    {
        /// <summary>
        /// Shared run state; every phase reads and writes the session through ctx.CurrentSession,
        /// so this executor holds no state of its own.
        /// </summary>
        private readonly RunContext ctx;

        /// <summary>
        /// Constructor of the WindowPhaseExecuter
        /// </summary>
        /// <exception cref="System.ArgumentNullException"></exception>
        public WindowPhaseExecutor(RunContext context)
        {
            // A null context is rejected here, so later phases only dereference ctx.CurrentSession
            // and never check ctx itself.
            ctx = context ?? throw new ArgumentNullException("context");
        }

        /// <summary>
        /// Captures and Sets the Window Handle of the MainWindow Object and the current Browser-Session for future needs
        /// </summary>
        public async Task<PhaseResult> CaptureWindowHandleAsync()
        {
            try
            {
                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}=== Capturing Window Handle ===");

                //warum auch immer when tool is in debug mode and process is not removed or same app is launched while 1st is still runinng
                //we get a Ressource already exists exception, by by ensuring the main window is not null we avoid this
                if (ctx.CurrentSession.MainWindow == null) { 
                    // IsMain marks this wrapper as the session's primary window; its NativeWindow
                    // stays unset until CaptureMainWindowHandleNow fills it.
                    var window = new BrowserWindow { IsMain = true };
                    ctx.CurrentSession.SetMainWindow(window);
                    LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Initialized BrowserWindow wrapper object");
                }
                else
                {
                    LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}BrowserWindow already exists, skipping initialization");
                }
                // WebView2 creates window asynchronously - need to wait and find it
                var success = await CaptureMainWindowHandleNow();
                // A false result covers a null process, no matching visible windows, or only
                // DevTools windows; the reason is logged inside the helper and only a generic
                // message is returned.
                if (!success)
                {
                    return PhaseResult.Failed("Failed to capture window handle");
                }

                // The handle is logged only when NativeWindow holds a value; success is returned
                // either way once capture reported true.
                var win = ctx.CurrentSession.MainWindow;
                if (win != null)
                {
                    if (win.NativeWindow != null)
                    {
                        LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Successfully captured window handle: {win.NativeWindow.Value.Handle}");
                    }
                }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                // Exceptions from session access or the native calls become a failed phase instead
                // of propagating, so ExecutePhasesSequentiallyAsync sees an ordinary failed
                // result.
                return PhaseResult.Failed("Window handle capture error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true without searching when a non-zero handle is already stored, so calling
        /// capture twice does not replace an earlier result.
        /// </summary>
        private async Task<bool> CaptureMainWindowHandleNow()
        {
            var window = ctx.CurrentSession.MainWindow;
            if (window == null)
            {
                LogService.GetInstance().Log(Log.LogLevel.Warning, $"{BrowserRun.LogPrefix}MainWindow is null, cannot capture handle");
                return false;
            }

            // NativeWindow is a nullable struct, so both the HasValue check and a non-zero Handle
            // are needed before it counts as captured.
            if (window.NativeWindow != null && window.NativeWindow.Value.Handle != IntPtr.Zero)
            {
                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Window handle already captured: {window.NativeWindow.Value.Handle}");
                return true;
            }

            // The process id comes from the session's main process; without it there is nothing to
            // match windows against.
            var process = ctx.CurrentSession.MainProcess;
            if (process == null)
            {
                LogService.GetInstance().Log(Log.LogLevel.Warning, $"{BrowserRun.LogPrefix}MainProcess is null, cannot capture handle");
                return false;
            }

            LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Searching for window handle for process {process.ProcessId}");

            // Give WebView2 a moment to create its window
            await Task.Delay(500);

            // A single enumeration after a fixed 500 ms wait; there is no retry, so a window that
            // appears later leaves the capture failed.
            var allWindows = FindAllWindowsByProcessId(process.ProcessId);
            LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Found {allWindows.Count} visible window(s) for process");

            if (allWindows.Count == 0)
            {
                LogService.GetInstance().Log(Log.LogLevel.Warning, $"{BrowserRun.LogPrefix}No visible windows found for process {process.ProcessId}");
                return false;
            }

            // Get the window with the LOWEST handle number (earliest created = main window)
            // DevTools windows are created AFTER the main window, so they get higher handle numbers
            var mainWindow = allWindows
                .OrderBy(w => w.Handle.ToInt64())
                .Where(w => !w.Title.Contains("Developer Tools") && !w.Title.Contains("DevTools"))
                .FirstOrDefault();

            // WindowInfo is a struct, so FirstOrDefault yields a default value with Handle ==
            // IntPtr.Zero when every window was filtered out; this check detects that case.
            if (mainWindow.Handle == IntPtr.Zero)
            {
                LogService.GetInstance().Log(Log.LogLevel.Warning, $"{BrowserRun.LogPrefix}No valid main window handle found (all windows are DevTools?)");
                return false;
            }

            // Update the browser window with the found handle
            window.NativeWindow = new WindowInfo { Handle = mainWindow.Handle, ProcessId = process.ProcessId, Title = mainWindow.Title };
            // The stored WindowInfo uses the session's process id rather than the id read back
            // from the enumeration, though both are equal for any matched window.
            LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Captured window handle: {mainWindow.Handle}, Title: '{mainWindow.Title}'");
            return true;
        }

        /// <summary>
        /// Collects every visible top-level window of the given process that has a non-empty title,
        /// in the order EnumWindows reports them.
        /// </summary>
        private List<WindowInfo> FindAllWindowsByProcessId(int processId)
        {
            var windows = new List<WindowInfo>();
            // EnumWindows calls the lambda synchronously for each top-level window before
            // returning, so the list is complete when it is returned.
            NativeMethods.EnumWindows((hWnd, lParam) =>
            {
                // Returning true from the callback means "continue enumeration"; hidden windows
                // are skipped rather than stopping the walk.
                if (!NativeMethods.IsWindowVisible(hWnd))
                {
                    return true;
                }

                // The uint process id is compared with the int parameter by widening both to long,
                // so positive ids match as expected.
                NativeMethods.GetWindowThreadProcessId(hWnd, out uint windowProcessId);

                if (windowProcessId == processId)
                {
                    // GetWindowText copies at most Capacity-1 characters plus a terminator, so
                    // titles longer than 511 characters are truncated.
                    var titleBuilder = new System.Text.StringBuilder(512);
                    NativeMethods.GetWindowText(hWnd, titleBuilder, titleBuilder.Capacity);

                    var title = titleBuilder.ToString();
                    // Untitled windows are dropped, which also keeps the DevTools title filter in
                    // the caller from seeing empty strings.
                    if (!string.IsNullOrEmpty(title))
                    {
                        windows.Add(new WindowInfo
                        {
                            Handle = hWnd,
                            ProcessId = (int)windowProcessId,
                            Title = title
                        });
                    }
                }

                // Enumeration continues to the last window; there is no early stop after the first
                // match.
                return true;
            }, IntPtr.Zero);

            return windows;
        }

        /// <summary>
        /// Validates configuration before window positioning attempt
        /// Detects shadow monitors and EXTREME coordinates (disconnected monitors retain original coords)
        /// Gracefully falls back to primary monitor if target is invalid
        /// </summary>
        public Task<PhaseResult> ValidateMonitorConfigurationAsync()
        {
            try
            {
                // Only MainWindowMonitorIndex is read from the configuration; everything else
                // comes from the live monitor list.
                var config = ctx.CurrentSession.GetConfiguration();

                // ===== DEBUG: Print ALL detected monitors with full details =====
                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}=== MONITOR DETECTION DEBUG ===");
                // The list index used throughout is the position in the list GetAllMonitors
                // returns, which is what MainWindowMonitorIndex is compared with.
                var allMonitorsDebug = NativeMethods.GetAllMonitors();
                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}CRITICAL: Total monitors detected: {allMonitorsDebug.Count}");
                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}CRITICAL: Requested monitor index: {config.MainWindowMonitorIndex}");

                // These counters and the index list feed only the summary log; the decision below
                // re-checks the target monitor on its own.
                int validMonitorCount = 0;
                int shadowMonitorCount = 0;
                var validMonitorIndices = new List<int>();

                for (int i = 0; i < allMonitorsDebug.Count; i++)
                {
                    var monitorDebug = allMonitorsDebug[i];
                    var widthDebug = monitorDebug.rcMonitor.Right - monitorDebug.rcMonitor.Left;
                    var heightDebug = monitorDebug.rcMonitor.Bottom - monitorDebug.rcMonitor.Top;

                    // Bit 1 of dwFlags is the Win32 primary-monitor flag; it only selects the
                    // PRIMARY or SECONDARY label.
                    var isPrimary = (monitorDebug.dwFlags & 1) != 0;

                    // Check for shadow monitors (disconnected monitors retain original coordinates)
                    var isShadowMonitor = widthDebug == 0 || heightDebug == 0;

                    // Check for extreme coordinates (even negative values beyond -20000)
                    var isExtremeCoordinates = Math.Abs(monitorDebug.rcMonitor.Left) > 20000 ||
                                              Math.Abs(monitorDebug.rcMonitor.Top) > 20000;

                    // Check for negative coordinates (valid for left/top monitors)
                    var isNegativeCoordinates = monitorDebug.rcMonitor.Left < 0 || monitorDebug.rcMonitor.Top < 0;

                    // Valid monitor criteria: non-zero dimensions AND reasonable coordinates (allow negatives within limits)
                    if (!isShadowMonitor && !isExtremeCoordinates)
                    {
                        // Example: rcMonitor (-1920,0)-(0,1080) gives 1920x1080 with a left value
                        // within ±20000, so it counts as valid and is labelled NEGATIVE COORDS.
                        validMonitorCount++;
                        validMonitorIndices.Add(i);
                    }
                    else
                    {
                        // Example: rcMonitor (-32000,-32000)-(-30080,-30920) has non-zero size but
                        // |Left| > 20000, so it is counted here as shadow and labelled EXTREME
                        // COORDS.
                        shadowMonitorCount++;
                    }

                    // Labels are ranked: a zero-size monitor shows only SHADOW/DISCONNECTED even
                    // if its coordinates are also extreme or negative.
                    var statusList = new List<string>();
                    if (isPrimary) statusList.Add("PRIMARY");
                    else statusList.Add("SECONDARY");

                    if (isShadowMonitor) statusList.Add("SHADOW/DISCONNECTED");
                    else if (isExtremeCoordinates) statusList.Add("EXTREME COORDS");
                    else if (isNegativeCoordinates) statusList.Add("NEGATIVE COORDS");
                    else statusList.Add("VALID");

                    var status = string.Join(" | ", statusList);

                    LogService.GetInstance().Log(Log.LogLevel.Info,
                        $"{BrowserRun.LogPrefix}  Monitor {i}: {widthDebug}x{heightDebug} at Position({monitorDebug.rcMonitor.Left},{monitorDebug.rcMonitor.Top}) to ({monitorDebug.rcMonitor.Right},{monitorDebug.rcMonitor.Bottom}) [{status}]");

                    if (isShadowMonitor)
                    {
                        LogService.GetInstance().Log(Log.LogLevel.Warning,
                            $"{BrowserRun.LogPrefix}     Monitor {i} is DISCONNECTED/SHADOW - Windows still remembers this monitor!");
                    }
                }

                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}MONITOR SUMMARY:");
                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}   Total detected: {allMonitorsDebug.Count}");
                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}   Valid monitors: {validMonitorCount} (indexes: {string.Join(", ", validMonitorIndices)})");
                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}   Shadow/disconnected: {shadowMonitorCount}");

                // Never fail if monitor index is invalid or shadow - gracefully fallback to primary
                if (config.MainWindowMonitorIndex >= allMonitorsDebug.Count)
                {
                    // Every fallback branch still returns success, so a bad monitor setting never
                    // halts the pipeline; only an exception does.
                    LogService.GetInstance().Log(Log.LogLevel.Info,
                        $"{BrowserRun.LogPrefix}WARNING: Requested monitor {config.MainWindowMonitorIndex} does NOT exist! Only {allMonitorsDebug.Count} monitor(s) available. Continuing with primary monitor.");
                    return Task.FromResult(PhaseResult.Successful());
                }

                // The target monitor's size and position are checked again with the same zero-size
                // and 20000 limits used in the loop above.
                var targetMonitor = allMonitorsDebug[config.MainWindowMonitorIndex];
                var width = targetMonitor.rcMonitor.Right - targetMonitor.rcMonitor.Left;
                var height = targetMonitor.rcMonitor.Bottom - targetMonitor.rcMonitor.Top;

                // Check for shadow monitor (zero dimensions)
                if (width == 0 || height == 0)
                {
                    LogService.GetInstance().Log(Log.LogLevel.Info,
                        $"{BrowserRun.LogPrefix}WARNING: Target monitor {config.MainWindowMonitorIndex} has ZERO dimensions (shadow/disconnected monitor). Continuing with primary monitor.");
                    return Task.FromResult(PhaseResult.Successful());
                }

                // Check for extreme coordinates (disconnected monitors retain original coords like -20000 or 20000)
                if (Math.Abs(targetMonitor.rcMonitor.Left) > 20000 || Math.Abs(targetMonitor.rcMonitor.Top) > 20000)
                {
                    LogService.GetInstance().Log(Log.LogLevel.Info,
                        $"{BrowserRun.LogPrefix}WARNING: Target monitor {config.MainWindowMonitorIndex} has EXTREME coordinates (likely disconnected). Continuing with primary monitor.");
                    return Task.FromResult(PhaseResult.Successful());
                }

                LogService.GetInstance().Log(Log.LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Target monitor {config.MainWindowMonitorIndex} validated: {width}x{height}");

                return Task.FromResult(PhaseResult.Successful());
            }
            catch (Exception ex)
            {
                return Task.FromResult(PhaseResult.Failed($"Monitor configuration validation failed: {ex.Message}"));
            }
        }

        /// <summary>
        /// Positions the main browser window on the configured monitor
        /// Never fails when monitor is invalid - gracefully falls back to primary monitor position
        /// </summary>
        public async Task<PhaseResult> PositionWindowOnMonitorAsync()
        {
            try
            {
                var config = ctx.CurrentSession.GetConfiguration();
                var window = ctx.CurrentSession.MainWindow;

                var allMonitors = NativeMethods.GetAllMonitors();
                // Repeats the validation checks because this phase may run without the validation
                // phase and must not index past the monitor list.
                if (config.MainWindowMonitorIndex >= allMonitors.Count)
                {
                    LogService.GetInstance().Log(Log.LogLevel.Info,
                        $"{BrowserRun.LogPrefix}WARNING: Cannot position window - requested monitor {config.MainWindowMonitorIndex} does not exist (only {allMonitors.Count} available). Using primary monitor.");
                    // On fallback the window is not moved; the 500 ms pause is the only action
                    // before reporting success.
                    await Task.Delay(500);
                    return PhaseResult.Successful();
                }

                // Width and height are derived from rcMonitor, the full monitor bounds, and passed
                // to the positioner together with the index.
                var monitorInfo = allMonitors[config.MainWindowMonitorIndex];
                var monitorWidth = monitorInfo.rcMonitor.Right - monitorInfo.rcMonitor.Left;
                var monitorHeight = monitorInfo.rcMonitor.Bottom - monitorInfo.rcMonitor.Top;

                // Check for shadow monitor (zero dimensions or extreme coordinates, as in the validation step)
                if (monitorWidth == 0 || monitorHeight == 0 ||
                    Math.Abs(monitorInfo.rcMonitor.Left) > 20000 || Math.Abs(monitorInfo.rcMonitor.Top) > 20000)
                {
                    LogService.GetInstance().Log(Log.LogLevel.Info,
                        $"{BrowserRun.LogPrefix}WARNING: Cannot position window - monitor {config.MainWindowMonitorIndex} has zero dimensions or extreme coordinates (shadow/disconnected). Using primary monitor.");
                    await Task.Delay(500);
                    return PhaseResult.Successful();
                }

                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Moving window to monitor {config.MainWindowMonitorIndex} ({monitorWidth}x{monitorHeight})");
                // Placement itself is delegated to the session's positioner; any exception it
                // throws is caught below and turned into success.
                await ctx.CurrentSession.GetWindowPositioner().PositionMainWindowAsync(window, config.MainWindowMonitorIndex, monitorWidth, monitorHeight);
                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Window positioned on monitor {config.MainWindowMonitorIndex}");
                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                // Positioning errors are logged at Info level and reported as success, so a failed
                // move never stops the launch.
                LogService.GetInstance().Log(Log.LogLevel.Info,
                    $"{BrowserRun.LogPrefix}Window positioning failed: {ex.Message}. Continuing with primary monitor.");
                return PhaseResult.Successful();
            }
        }

        /// <summary>
        /// Brings window to foreground
        /// </summary>
        public Task<PhaseResult> BringWindowToForegroundAsync()
        {
            try
            {
                // Depends on CaptureWindowHandleAsync having stored a non-zero handle; otherwise
                // this phase logs and succeeds without acting.
                var window = ctx.CurrentSession.MainWindow;
                if (window == null || window.NativeWindow == null || window.NativeWindow.Value.Handle == IntPtr.Zero)
                {
                    LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}Cannot bring window to foreground - no valid handle (non-critical)");
                    return Task.FromResult(PhaseResult.Successful());
                }

                var windowHandle = window.NativeWindow.Value.Handle;
                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Bringing window to foreground: {windowHandle}");

                // Two proven techniques for bypassing focus restrictions
                NativeMethods.SetForegroundWindow(windowHandle);
                // The return values of SetForegroundWindow and SetFocus are not checked, so the
                // success log is written even if Windows refused the focus change.
                NativeMethods.SetFocus(windowHandle);
                LogService.GetInstance().Log(Log.LogLevel.Debug, $"{BrowserRun.LogPrefix}Window brought to foreground successfully");
                return Task.FromResult(PhaseResult.Successful());
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}Failed to bring window to foreground: {ex.Message}");
                return Task.FromResult(PhaseResult.Successful());
            }
        }

        /// <summary>
        /// Executes phases sequentially with proper error handling
        /// </summary>
        /// <param name="phases">Phases to execute</param>
        /// <returns>Result of pipeline execution</returns>
        public async Task<PhaseResult> ExecutePhasesSequentiallyAsync(IEnumerable<Func<Task<PhaseResult>>> phases)
        {
            // Phases are started one at a time; each factory is invoked only after the previous
            // phase finished successfully, so later phases never start after a failure.
            foreach (var phaseFunc in phases)
            {
                PhaseResult res;
                try
                {
                    // ConfigureAwait(false) lets later phases resume on a thread-pool thread
                    // instead of the caller's synchronization context.
                    res = await phaseFunc().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(Log.LogLevel.Warning, $"{BrowserRun.LogPrefix}Phase threw exception: {ex.Message}");
                    return PhaseResult.Failed("Phase exception: " + ex.Message);
                }

                // A null result is treated as a failure, the same as Success == false.
                if (res == null || !res.Success)
                {
                    var err = res?.ErrorMessage ?? "Phase returned null or unsuccessful result";
                    LogService.GetInstance().Log(Log.LogLevel.Info, $"{BrowserRun.LogPrefix}Pipeline halted: " + err);
                    // The failing phase's own result is returned unchanged so its message reaches
                    // the caller; a new failed result is built only when the phase returned null.
                    return res ?? PhaseResult.Failed(err);
                }
            }

            // An empty phase sequence also ends here and counts as success.
            return PhaseResult.Successful();
        }
    }
}

/*
 * Places browser windows on configured monitors using Win32 calls. A WindowPositioner is built
 * around one BrowserSession, and each method reads that session's configuration, main process and
 * main window afresh. The main window path checks which monitor holds the window's centre; when
 * that differs from the configured index, it moves the window to the target monitor, waits and
 * maximizes it. The dual window path waits for a second visible window of the browser process and
 * binds its handle to the given BrowserWindow. It then moves that window to the dual monitor and,
 * if configured, makes it fullscreen. The main window's native handle must be set before this,
 * because that handle is how the dual window is told apart from the main one.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

using BrowserSession = SytaNia.Desktop.Reunion.Utils.Browser.Core.BrowserSession;
using BrowserWindow = SytaNia.Desktop.Reunion.Utils.Browser.Core.BrowserWindow;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Display
{
    /// <summary>
    /// Handles precise window positioning on specific monitors
    /// </summary>
    public class WindowPositioner
    {
        /// <summary>
        /// Source of configuration, main process and main window; every method reads it again, so
        /// changes made to the session between calls are seen.
        /// </summary>
        private readonly BrowserSession session;

        public WindowPositioner(BrowserSession session)
        {
            // A null session is rejected here, so the other members can use it without checks.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Position the main window based on configuration
        /// </summary>
        public async Task PositionMainWindowAsync(BrowserWindow window)
        {
            // A null window is logged and ignored here, while the four-argument overload throws
            // for the same input.
            if (window == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Cannot position null window");
                return;
            }

            // Configuration and monitor list are read on each call, so a monitor added or removed
            // since the last call is reflected.
            var config = session.GetConfiguration();
            var monitors = NativeMethods.GetAllMonitors();

            // Validate monitor index
            if (config.MainWindowMonitorIndex >= monitors.Count)
            {
                // An index at or past the monitor count, for example 2 when two monitors exist,
                // ends the call here and the window is not moved.
                LogService.GetInstance().Log(LogLevel.Warning,
                    $"{BrowserRun.LogPrefix}Monitor {config.MainWindowMonitorIndex} not available. Using primary.");
                return;
            }

            // Check which monitor the window is currently on
            if (window.NativeWindow.HasValue)
            {
                // Reads the window's current screen rectangle so its centre can be matched to a
                // monitor below.
                NativeMethods.GetWindowRect(window.NativeWindow.Value.Handle, out NativeMethods.RECT currentRect);
                var currentMonitor = GetMonitorIndexForWindow(currentRect, monitors);

                // A window already centred on the target monitor is left alone; a result of -1
                // never equals a valid index, so a window on no monitor is always moved.
                if (currentMonitor == config.MainWindowMonitorIndex)
                {
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}Main window already on target monitor {config.MainWindowMonitorIndex} - no move needed");
                    return;
                }

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Main window currently on monitor {currentMonitor}, moving to monitor {config.MainWindowMonitorIndex}");
            }

            // Reached when the window is on another monitor, on none, or has no native window; in
            // the last case the overload below throws InvalidOperationException because the handle
            // is missing.
            var targetMonitor = monitors[config.MainWindowMonitorIndex];
            // Full monitor bounds are used, not the work area: rcMonitor with Left 1920, Right
            // 3840, Top 0 and Bottom 1080 gives 1920x1080.
            var width = targetMonitor.rcMonitor.Right - targetMonitor.rcMonitor.Left;
            var height = targetMonitor.rcMonitor.Bottom - targetMonitor.rcMonitor.Top;

            await PositionMainWindowAsync(window, config.MainWindowMonitorIndex, width, height);
        }

        /// <summary>
        /// Returns the index in monitors of the display that contains the centre of windowRect, or
        /// -1 when none does. Ranges are half-open, so a centre lying exactly on a shared edge
        /// belongs to the monitor whose Left or Top equals it.
        /// </summary>
        private int GetMonitorIndexForWindow(NativeMethods.RECT windowRect, List<NativeMethods.MONITORINFO> monitors)
        {
            // Calculate window center point
            int windowCenterX = (windowRect.Left + windowRect.Right) / 2;
            // Example: a rectangle from (1920,0) to (3840,1080) has centre (2880,540), which lies
            // on a monitor spanning X 1920 to 3840 and not on one spanning X 0 to 1920; integer
            // division drops any half pixel.
            int windowCenterY = (windowRect.Top + windowRect.Bottom) / 2;

            // Check which monitor contains this point
            for (int i = 0; i < monitors.Count; i++)
            {
                var monitor = monitors[i].rcMonitor;
                if (windowCenterX >= monitor.Left && windowCenterX < monitor.Right &&
                    windowCenterY >= monitor.Top && windowCenterY < monitor.Bottom)
                {
                    // The first match wins, so if monitor rectangles overlap, the lower index is
                    // returned.
                    return i;
                }
            }

            // On no monitor (minimized or off-screen): -1, so the window is moved
            return -1;
        }

        /// <summary>
        /// Move window to specific monitor using Windows API
        /// </summary>
        public async Task PositionMainWindowAsync(BrowserWindow window, int targetMonitorIndex, int monitorWidth, int monitorHeight)
        {
            // Unlike the configuration-based overload, this one throws on bad input, so callers
            // must handle ArgumentNullException and InvalidOperationException.
            if (window == null)
            {
                throw new ArgumentNullException(nameof(window), "Cannot position null window");
            }

            if (!window.NativeWindow.HasValue || window.NativeWindow.Value.Handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("Window must have a valid native handle before positioning");
            }

            try
            {
                // Use MoveToMonitor which handles sizing and positioning
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Moving window to monitor {targetMonitorIndex} ({monitorWidth}x{monitorHeight})");

                // Index and size are passed to MoveToMonitor as given; this method does not check
                // them against the current monitor list.
                var result = window.MoveToMonitor(targetMonitorIndex, monitorWidth, monitorHeight);

                // The move result is only logged; the method goes on to wait and maximize whatever
                // it returned.
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}MoveToMonitor result: {result}");

                // Give the window a moment to settle after move
                await Task.Delay(200);

                // Maximize using native Windows API (ShowWindow SW_MAXIMIZE)
                // This is the most reliable way to maximize, especially for cross-monitor moves
                if (window.NativeWindow.HasValue)
                {
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}Maximizing window using native Windows API");

                    // The window is maximized on whatever monitor it currently occupies.
                    NativeMethods.ShowWindow(window.NativeWindow.Value.Handle, NativeMethods.SW_MAXIMIZE);
                }

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Window positioned and maximized on monitor {targetMonitorIndex}");
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown with a bare throw, which keeps the
                // original stack trace and lets the caller see the failure.
                LogService.GetInstance().Log(LogLevel.Error,
                    BrowserRun.LogPrefix + $"Error positioning window: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Position dual window based on configuration using CDP
        /// </summary>
        public async Task PositionDualWindowAsync(BrowserWindow window)
        {
            // Null is logged and ignored, as in the main overload; any failure after this point is
            // caught at the end and only logged, so callers can't tell success from failure.
            if (window == null)
            {
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Cannot position null window");
                return;
            }

            try
            {
                var config = session.GetConfiguration();

                // Always log dual window configuration for debugging
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Dual window positioning starting (Main kiosk mode: {config.StartInKioskMode}, Dual fullscreen: {config.DualWindowStartInKioskMode})");
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Browser type: {config.BrowserName}");

                // Give the browser a short moment to create the window
                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + "EARLY positioning: Minimal delay before searching for dual window");
                // The longest wait for a second window is this 200 ms plus up to 15 polling delays
                // of 200 ms, about 3.2 seconds in all.
                await Task.Delay(200);

                // Get monitor info first
                var monitors = NativeMethods.GetAllMonitors();

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}=== Dual Window Monitor Selection ===");
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Total monitors available: {monitors.Count}");
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Requested monitor index: {config.DualWindowMonitorIndex}");
                // Log each available monitor
                for (int i = 0; i < monitors.Count; i++)
                {
                    var mon = monitors[i];
                    var width = mon.rcMonitor.Right - mon.rcMonitor.Left;
                    var height = mon.rcMonitor.Bottom - mon.rcMonitor.Top;
                    var isPrimary = (mon.dwFlags & 1) != 0; // MONITORINFOF_PRIMARY
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}  Monitor {i}: {width}x{height} at ({mon.rcMonitor.Left},{mon.rcMonitor.Top}) {(isPrimary ? "[PRIMARY]" : "")}");
                }

                // This check runs after the monitors are logged, so the log shows which indexes
                // existed when the requested one was missing.
                if (config.DualWindowMonitorIndex >= monitors.Count)
                {
                    LogService.GetInstance().Log(LogLevel.Warning,
                        $"{BrowserRun.LogPrefix}Dual display monitor {config.DualWindowMonitorIndex} not available. Monitor count: {monitors.Count}");
                    return;
                }

                // Get the browser process ID
                var browserPid = session.MainProcess?.ProcessId ?? 0;
                // A zero PID ends the call, whether the main process is absent or its ProcessId is
                // zero, because the window search below is restricted to this PID.
                if (browserPid == 0)
                {
                    LogService.GetInstance().Log(LogLevel.Warning,
                        $"{BrowserRun.LogPrefix}No process ID available for dual window");
                    return;
                }

                // First, find the main window handle so we can exclude it
                IntPtr mainWindowHandle = session.MainWindow?.NativeWindow?.Handle ?? IntPtr.Zero;

                // Without the main handle, every browser window would pass the exclusion filter
                // below and the main window could be picked and moved, so the call stops here.
                if (mainWindowHandle == IntPtr.Zero)
                {
                    LogService.GetInstance().Log(LogLevel.Error,
                        BrowserRun.LogPrefix + "CRITICAL: Main window handle is ZERO - cannot identify dual window!");
                    LogService.GetInstance().Log(LogLevel.Error,
                        BrowserRun.LogPrefix + "This likely means GetWindowHandleAsync was not called before dual window creation!");
                    return;
                }

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Main window handle: {mainWindowHandle}");

                // ADDITIONAL SAFETY: Also track by TargetId
                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + $"Main window TargetId: {session.MainWindow?.TargetId}");

                // VERIFICATION: Double-check the window is still valid and not the main window
                var dualTargetId = window.TargetId;
                var mainTargetId = session.MainWindow?.TargetId;

                // The TargetId checks are a guard separate from the handle check: a missing id, or
                // one equal to the main window's id, stops the call before any window is searched.
                if (string.IsNullOrEmpty(dualTargetId))
                {
                    LogService.GetInstance().Log(LogLevel.Error,
                        BrowserRun.LogPrefix + "CRITICAL: Dual window has NO TargetId! Cannot safely identify window.");
                    return;
                }

                // When the main window or its TargetId is null, mainTargetId is null and differs
                // from any non-empty dualTargetId, so this check passes.
                if (dualTargetId == mainTargetId)
                {
                    LogService.GetInstance().Log(LogLevel.Error,
                        $"{BrowserRun.LogPrefix}CRITICAL ERROR: Dual window TargetId ({dualTargetId}) matches main window TargetId ({mainTargetId})!");
                    LogService.GetInstance().Log(LogLevel.Error,
                        BrowserRun.LogPrefix + "This should NEVER happen - refusing to position window!");
                    return;
                }

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Verified TargetId: Dual ({dualTargetId}) != Main ({mainTargetId})");

                // Find all browser windows from our process
                var windows = FindAllWindowsByProcessName("chrome", browserPid);

                // The list holds only visible, titled top-level windows owned by exactly
                // browserPid whose process is named chrome; for an Edge process this search is
                // empty, which leads to the msedge search below.
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Found {windows.Count} Chrome windows for process {browserPid}");

                // Edge support: Also look for Edge windows if Chrome didn't find enough
                if (config.BrowserType == BrowserType.Edge && windows.Count < 2)
                {
                    LogService.GetInstance().Log(LogLevel.Debug,
                        BrowserRun.LogPrefix + "Searching for Edge (msedge) windows as well...");
                    // Both searches filter on the same PID, and a process has a single name, so at
                    // most one of the chrome and msedge searches can return windows and AddRange
                    // adds no duplicates.
                    var edgeWindows = FindAllWindowsByProcessName("msedge", browserPid);
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}Found {edgeWindows.Count} Edge windows for process {browserPid}");

                    // Add Edge windows to the list
                    if (edgeWindows.Count > 0)
                    {
                        windows.AddRange(edgeWindows);
                        LogService.GetInstance().Log(LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}Combined total: {windows.Count} browser windows");
                    }
                }

                // If only 1 window found, wait for dual window to appear
                int attemptCount = 0;
                int maxAttempts = 15; // 3 seconds total (15 * 200ms)

                // The loop stops as soon as two windows exist or after 15 attempts; if the first
                // search already found two, it does not run at all.
                while (windows.Count < 2 && attemptCount < maxAttempts)
                {
                    attemptCount++;
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}Polling for dual window... attempt {attemptCount}/{maxAttempts} ({windows.Count} window(s) found)");
                    await Task.Delay(200);

                    // Each attempt replaces the list with a fresh search instead of adding to it,
                    // so windows closed in the meantime drop out.
                    windows = FindAllWindowsByProcessName("chrome", browserPid);

                    // Also check Edge windows
                    if (config.BrowserType == BrowserType.Edge)
                    {
                        var edgeWindows = FindAllWindowsByProcessName("msedge", browserPid);
                        if (edgeWindows.Count > 0)
                        {
                            windows.AddRange(edgeWindows);
                        }
                    }

                    if (windows.Count >= 2)
                    {
                        LogService.GetInstance().Log(LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}Dual window found after {attemptCount} attempts ({attemptCount * 200}ms)");
                        break;
                    }
                }

                // Fewer than two windows is only logged; the code carries on, and a single window
                // that is not the main one is still taken as the dual window.
                if (windows.Count < 2)
                {
                    LogService.GetInstance().Log(LogLevel.Warning,
                        $"{BrowserRun.LogPrefix}Only found {windows.Count} window(s) after {maxAttempts} attempts (3 seconds)");
                }

                for (int i = 0; i < windows.Count; i++)
                {
                    var w = windows[i];
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}  Window {i}: Handle={w.Handle}, Title='{w.Title}', PID={w.ProcessId}");
                }

                // Find the window that is NOT the main window
                WindowInfo? dualWindow = windows
                    .Where(w => w.Handle != mainWindowHandle)
                    .FirstOrDefault();

                // WindowInfo is a value type, so with no match FirstOrDefault gives a default
                // entry with a zero Handle rather than null; the zero-handle test is what catches
                // an empty result.
                if (dualWindow == null || dualWindow.Value.Handle == IntPtr.Zero)
                {
                    LogService.GetInstance().Log(LogLevel.Error,
                        $"{BrowserRun.LogPrefix}Could not find dual window handle. Total windows: {windows.Count}");
                    return;
                }

                // Repeats the exclusion the filter applied, as a last check before the handle is
                // bound to window and moved.
                if (dualWindow.Value.Handle == mainWindowHandle)
                {
                    LogService.GetInstance().Log(LogLevel.Error,
                        $"{BrowserRun.LogPrefix}CRITICAL ERROR: Dual window handle matches main window handle! Handle={dualWindow.Value.Handle}");
                    LogService.GetInstance().Log(LogLevel.Error,
                        BrowserRun.LogPrefix + "This should NEVER happen - refusing to position window to prevent moving main window!");
                    return;
                }

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Found dual window: Handle={dualWindow.Value.Handle}, Title='{dualWindow.Value.Title}'");
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Verified: Dual handle ({dualWindow.Value.Handle}) != Main handle ({mainWindowHandle})");

                // IMPORTANT: Update the window with this new native window
                window.NativeWindow = dualWindow;

                // Move to the specific monitor using native window positioning
                var targetMonitor = monitors[config.DualWindowMonitorIndex];
                // Size comes from rcMonitor as for the main window, e.g. 2560x1440 for a monitor
                // from (0,0) to (2560,1440); the index was checked against the count earlier, so
                // this lookup stays in range.
                var monitorWidth = targetMonitor.rcMonitor.Right - targetMonitor.rcMonitor.Left;
                var monitorHeight = targetMonitor.rcMonitor.Bottom - targetMonitor.rcMonitor.Top;

                var isPrimaryDual = (targetMonitor.dwFlags & 1) != 0;
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Target monitor {config.DualWindowMonitorIndex} {(isPrimaryDual ? "[PRIMARY]" : "[SECONDARY]")} ({monitorWidth}x{monitorHeight})");

                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + "INSTANT positioning: Moving dual window immediately (no notification delay)");

                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + "=== Using Hybrid Approach: Windows API + Browser Notifications ===");

                // STEP 1: Move window position using Windows API
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Step 1: Moving window to monitor {config.DualWindowMonitorIndex}");
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}  Window handle being moved: {dualWindow.Value.Handle}");
                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + $"Window title: '{dualWindow.Value.Title}'");

                // This runs after window.NativeWindow was set to the found handle, so the move and
                // the later SetFullscreenAsync are called on the rebound window; the move result
                // is only logged.
                var moveResult = window.MoveToMonitor(config.DualWindowMonitorIndex, monitorWidth, monitorHeight);
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}MoveToMonitor result: {moveResult}");

                // Edge needs more time to settle after move
                int moveSettleTime = config.BrowserType == BrowserType.Edge ? 500 : 200;
                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Waiting {moveSettleTime}ms for window to settle after move");
                await Task.Delay(moveSettleTime);

                // STEP 2: Set fullscreen state
                // Always bring dual window to foreground before fullscreen so it is the active, visible window.
                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + "Bringing dual window to foreground after move");
                // Foreground and focus are set before any fullscreen or maximize step, and the 100
                // ms pause gives the activation time to take effect before that step.
                NativeMethods.SetForegroundWindow(dualWindow.Value.Handle);
                NativeMethods.SetFocus(dualWindow.Value.Handle);
                await Task.Delay(100);

                // Only kiosk mode is made fullscreen and size-checked; windowed mode keeps
                // whatever size MoveToMonitor produced and only logs it.
                if (config.DualWindowStartInKioskMode)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Step 2: Setting window to fullscreen");

                    bool fullscreenSuccess = false;
                    // DevTools fullscreen is used when a connection exists; otherwise the window
                    // is maximized natively, which fills the monitor's work area rather than its
                    // full bounds.
                    if (window.DevToolsConnection != null)
                    {
                        LogService.GetInstance().Log(LogLevel.Debug,
                            BrowserRun.LogPrefix + "Using DevTools Browser.setWindowBounds for true fullscreen");
                        fullscreenSuccess = await window.SetFullscreenAsync();
                        LogService.GetInstance().Log(LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}SetFullscreenAsync result: {fullscreenSuccess}");
                    }
                    else
                    {
                        LogService.GetInstance().Log(LogLevel.Warning,
                            BrowserRun.LogPrefix + "No DevTools connection - falling back to maximize");
                        fullscreenSuccess = NativeMethods.ShowWindow(dualWindow.Value.Handle, NativeMethods.SW_MAXIMIZE);
                        LogService.GetInstance().Log(LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}ShowWindow(SW_MAXIMIZE) result: {fullscreenSuccess}");
                    }
                    // Give Edge extra time for the fullscreen bounds to apply
                    if (config.BrowserType == BrowserType.Edge)
                    {
                        LogService.GetInstance().Log(LogLevel.Debug,
                            BrowserRun.LogPrefix + "Additional 300ms delay for Edge fullscreen processing");
                        // Edge waits 300 ms here and Chrome 200 ms before the final size is read
                        // back.
                        await Task.Delay(300);
                    }
                    else
                    {
                        await Task.Delay(200);
                    }

                    // STEP 3: Verify final window size and fullscreen handling
                    if (NativeMethods.GetWindowRect(dualWindow.Value.Handle, out NativeMethods.RECT finalRect))
                    {
                        int finalWidth = finalRect.Right - finalRect.Left;
                        int finalHeight = finalRect.Bottom - finalRect.Top;

                        LogService.GetInstance().Log(LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}Final window size: {finalWidth}x{finalHeight} (expected: {monitorWidth}x{monitorHeight})");

                        // A 20-pixel margin allows for borders: on a 1920x1080 monitor, any window
                        // of at least 1900x1060 counts as filling it. Either outcome is only
                        // logged, and nothing is retried.
                        if (finalWidth >= monitorWidth - 20 && finalHeight >= monitorHeight - 20)
                        {
                            LogService.GetInstance().Log(LogLevel.Debug,
                                BrowserRun.LogPrefix + "Dual window successfully positioned and maximized!");

                            if (window.DevToolsConnection != null)
                            {
                                LogService.GetInstance().Log(LogLevel.Debug,
                                    $"Dual window on monitor {config.DualWindowMonitorIndex}");
                            }
                        }
                        else
                        {
                            LogService.GetInstance().Log(LogLevel.Warning,
                                BrowserRun.LogPrefix + "Window size mismatch - may not be fully maximized");
                        }
                    }
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Debug,
                        BrowserRun.LogPrefix + "Dual window configured for windowed mode (DualWindowStartInKioskMode=false) - skipping fullscreen and size verification");
                    // Log final window size for diagnostics
                    if (NativeMethods.GetWindowRect(dualWindow.Value.Handle, out NativeMethods.RECT dualFinalRect))
                    {
                        int dualWidth = dualFinalRect.Right - dualFinalRect.Left;
                        int dualHeight = dualFinalRect.Bottom - dualFinalRect.Top;
                        LogService.GetInstance().Log(LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}Dual window size {dualWidth}x{dualHeight} on monitor {config.DualWindowMonitorIndex} (windowed - full-monitor size not expected)");
                    }
                }

                // This final log runs whether or not kiosk mode was set, and depends only on the
                // DevTools connection.
                if (window.DevToolsConnection != null)
                {
                    LogService.GetInstance().Log(LogLevel.Debug,
                        $"{BrowserRun.LogPrefix}Dual window on monitor {config.DualWindowMonitorIndex}");
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Debug,
                        BrowserRun.LogPrefix + "Step 4: Skipping browser notifications (no DevTools connection for dual window)");
                }

                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + "=== Dual window positioning complete ===");
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here after the message and stack trace are logged;
                // unlike the four-argument PositionMainWindowAsync, nothing is rethrown.
                LogService.GetInstance().Log(LogLevel.Error,
                    BrowserRun.LogPrefix + "Error positioning dual window: " + ex.Message);
                LogService.GetInstance().Log(LogLevel.Error,
                    BrowserRun.LogPrefix + "Stack trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Bring a window to foreground
        /// </summary>
        public void BringToForeground(BrowserWindow window)
        {
            // The null-conditional covers both a null window and a missing native window in one
            // test, before the handle is compared with zero.
            if (window?.NativeWindow == null || window.NativeWindow.Value.Handle == IntPtr.Zero)
            {
                LogService.GetInstance().Log(LogLevel.Warning,
                    BrowserRun.LogPrefix + "Cannot bring window to foreground - no handle");
                return;
            }

            try
            {
                // Acts on whatever handle window holds now; for a dual window, that is the handle
                // bound by PositionDualWindowAsync.
                NativeMethods.SetForegroundWindow(window.NativeWindow.Value.Handle);
                NativeMethods.SetFocus(window.NativeWindow.Value.Handle);

                LogService.GetInstance().Log(LogLevel.Debug,
                    BrowserRun.LogPrefix + "Brought window to foreground: " + window.Title);

                LogService.GetInstance().Log(LogLevel.Debug,
                    $"{BrowserRun.LogPrefix}Foreground window handle: {window.NativeWindow.Value.Handle}");
            }
            catch (Exception ex)
            {
                // Failures are logged only as warnings, so a failed activation never reaches the
                // caller.
                LogService.GetInstance().Log(LogLevel.Warning,
                    BrowserRun.LogPrefix + "Error bringing window to foreground: " + ex.Message);
            }
        }

        // Helper method to find ALL visible, titled windows by process name and optional process ID.
        // When filterProcessId is set, only windows with that exact PID are included.
        private List<WindowInfo> FindAllWindowsByProcessName(string processName, int? filterProcessId = null)
        {
            // Filled by the EnumWindows callback below. The callback runs inside the EnumWindows
            // call, so the list is complete when that call returns and follows EnumWindows order,
            // which decides which window FirstOrDefault picks as the dual window.
            var windows = new List<WindowInfo>();

            NativeMethods.EnumWindows((hWnd, lParam) =>
            {
                // Check if window is visible
                if (!NativeMethods.IsWindowVisible(hWnd))
                    return true;

                // Get process ID for this window
                NativeMethods.GetWindowThreadProcessId(hWnd, out uint windowPid);

                // If filterProcessId is set, only include windows from that exact process (no fallback)
                if (filterProcessId.HasValue && windowPid != filterProcessId.Value)
                    return true;

                try
                {
                    // Process.GetProcessById throws when the process has exited; the catch below
                    // skips such windows and enumeration goes on.
                    var process = Process.GetProcessById((int)windowPid);

                    if (process.ProcessName.Equals(processName, StringComparison.OrdinalIgnoreCase))
                    {
                        var titleBuilder = new StringBuilder(512);
                        // The title is read into a 512-character buffer, so longer titles are cut
                        // short; only the empty check and the logs use it.
                        NativeMethods.GetWindowText(hWnd, titleBuilder, titleBuilder.Capacity);
                        var title = titleBuilder.ToString();

                        // Untitled windows are dropped, so a browser window that has not set a
                        // title yet is not found until it does; the polling loop in
                        // PositionDualWindowAsync covers that delay.
                        if (!string.IsNullOrEmpty(title))
                        {
                            windows.Add(new WindowInfo
                            {
                                Handle = hWnd,
                                ProcessId = (int)windowPid,
                                Title = title
                            });
                        }
                    }
                }
                catch
                {
                    // Ignore any process that's no longer available
                }

                // Returning true tells EnumWindows to continue; every path returns true, so all
                // top-level windows are visited.
                return true;
            }, IntPtr.Zero);

            return windows;
        }
    }
}

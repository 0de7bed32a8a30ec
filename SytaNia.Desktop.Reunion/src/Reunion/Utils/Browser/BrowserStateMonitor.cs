/*
 * Polls a browser session on a fixed interval, keeps the latest main window, dual window and
 * process readings under one lock, and reports changes through events and log lines. StartAsync
 * launches MonitorLoopAsync, which each cycle reads Win32 window state and process counters,
 * optionally runs small scripts over a window's DevTools connection, and stores the results.
 * Changes are dispatched on thread-pool tasks, so subscriber code runs outside the polling loop.
 * Window changes lead to placement and kiosk checks and to focus, position and maximize
 * restoration driven by the session configuration. Reported metric samples go through either fixed
 * default warnings or configured thresholds that track exceeded and restored transitions, and an
 * optional second loop logs a threshold summary. Stop or SignalStop cancels the shared token that
 * ends both loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Display;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using static SytaNia.Desktop.Reunion.Utils.Browser.Launch.BrowserRun;

namespace SytaNia.Desktop.Reunion.Utils.Browser;

/// <summary>
/// Monitors browser state and responds to changes
/// </summary>
public class BrowserStateMonitor
{
    /// <summary>
    /// Source of the windows, process, configuration and positioner read on every cycle; the
    /// constructor rejects null.
    /// </summary>
    private readonly BrowserSession session;
    /// <summary>
    /// Guards the three current-state fields; the public getters, SetThresholds and each update
    /// step take it, and event dispatch is queued from inside it but runs after it is released.
    /// </summary>
    private readonly object stateLock = new object();
    /// <summary>
    /// Created on each StartAsync run and linked to the caller's token, so either the caller or
    /// Stop/SignalStop can end both loops; Stop disposes and clears it.
    /// </summary>
    private CancellationTokenSource monitorCts;
    /// <summary>
    /// Task of the polling loop; StartAsync treats a non-null task that has not completed as a run
    /// already in progress.
    /// </summary>
    private Task monitorTask;
    /// <summary>
    /// Only set when threshold monitoring is enabled at start; it uses the same token as the
    /// polling loop, and Stop clears it without waiting on it.
    /// </summary>
    private Task healthCheckTask;
    /// <summary>
    /// Delay between polling cycles, passed unchanged to Task.Delay; while the main process is
    /// running each cycle also spends about 500 ms sampling CPU, so with the default 2000 ms a full
    /// cycle takes at least 2.5 s.
    /// </summary>
    private readonly int monitoringIntervalMs;

    /// <summary>
    /// Compared against each new reading of the main window; it starts as default, so the first
    /// reading that differs from the default is treated as a change.
    /// </summary>
    private BrowserWindowState currentMainWindowState;
    private BrowserWindowState currentDualWindowState;
    /// <summary>
    /// Latest sample, replaced on every successful metrics read even when no event is raised; the
    /// periodic health check reads this one.
    /// </summary>
    private BrowserPerformanceMetrics currentPerformanceMetrics;
    // The sample last reported, which each new sample is compared against, so slow growth adds up.
    private BrowserPerformanceMetrics reportedPerformanceMetrics;
    
    // Threshold monitoring
    private MonitoringThresholds thresholds;
    /// <summary>
    /// Per-metric exceed/restore status kept across samples, so CheckThreshold raises events on
    /// transitions instead of on every sample above a limit.
    /// </summary>
    private ThresholdState memoryThresholdState;
    private ThresholdState cpuThresholdState;
    private ThresholdState domNodesThresholdState;
    private ThresholdState jsHeapThresholdState;
    private ThresholdState threadsThresholdState;

    /// <summary>
    /// Event fired when main window state changes
    /// </summary>
    public event Action<BrowserWindowState> OnMainWindowStateChanged;

    /// <summary>
    /// Event fired when dual window state changes
    /// </summary>
    public event Action<BrowserWindowState> OnDualWindowStateChanged;

    /// <summary>
    /// Event fired when performance metrics are updated
    /// </summary>
    public event Action<BrowserPerformanceMetrics> OnPerformanceMetricsUpdated;

    /// <summary>
    /// Event fired when state issues are detected
    /// </summary>
    public event Action<string> OnStateWarning;

    /// <summary>
    /// Event fired when a threshold is exceeded
    /// </summary>
    public event Action<string, double, double> OnThresholdExceeded; // metricName, currentValue, threshold

    /// <summary>
    /// Event fired when a threshold is restored (back to normal)
    /// </summary>
    public event Action<string, double, double> OnThresholdRestored; // metricName, currentValue, threshold

    /// <summary>
    /// monitoringIntervalMs is not checked here and reaches Task.Delay as given. Thresholds start
    /// as a new MonitoringThresholds until SetThresholds replaces them.
    /// </summary>
    public BrowserStateMonitor(BrowserSession session, int monitoringIntervalMs = 2000)
    {
        this.session = session ?? throw new ArgumentNullException(nameof(session));
        this.monitoringIntervalMs = monitoringIntervalMs;
        this.currentMainWindowState = default;
        this.currentDualWindowState = default;
        this.currentPerformanceMetrics = default;
        this.thresholds = new MonitoringThresholds(); // Default thresholds
        this.memoryThresholdState = new ThresholdState();
        this.cpuThresholdState = new ThresholdState();
        this.domNodesThresholdState = new ThresholdState();
        this.jsHeapThresholdState = new ThresholdState();
        this.threadsThresholdState = new ThresholdState();
    }

    /// <summary>
    /// Gets the current main window state
    /// </summary>
    public BrowserWindowState MainWindowState
    {
        // Read under stateLock so a caller sees the value as one update step assigned it.
        get
        {
            lock (stateLock)
            {
                return currentMainWindowState;
            }
        }
    }

    /// <summary>
    /// Gets the current dual window state
    /// </summary>
    public BrowserWindowState DualWindowState
    {
        get
        {
            lock (stateLock)
            {
                return currentDualWindowState;
            }
        }
    }

    /// <summary>
    /// Gets the current performance metrics
    /// </summary>
    public BrowserPerformanceMetrics PerformanceMetrics
    {
        // Returns the latest sample, which may not yet have been announced through
        // OnPerformanceMetricsUpdated.
        get
        {
            lock (stateLock)
            {
                return currentPerformanceMetrics;
            }
        }
    }

    /// <summary>
    /// Sets monitoring thresholds for performance monitoring
    /// </summary>
    /// <param name="monitoringThresholds">Thresholds to apply</param>
    public void SetThresholds(MonitoringThresholds monitoringThresholds)
    {
        lock (stateLock)
        {
            // A null argument falls back to a fresh default set. The periodic health check is only
            // started in StartAsync, so enabling thresholds after start does not start it, though
            // CheckPerformanceIssues uses the new set on the next reported sample.
            thresholds = monitoringThresholds ?? new MonitoringThresholds();
            LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Monitoring thresholds configured: {thresholds}");
        }
    }

    /// <summary>
    /// Starts monitoring browser state
    /// </summary>
    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // Only a task that has not completed counts as running; a finished or faulted previous run
        // falls through and is replaced below.
        if (monitorTask != null && !monitorTask.IsCompleted)
        {
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Browser state monitor already running");
            return;
        }

        LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Starting browser state monitor (interval: {monitoringIntervalMs}ms)");

        // Cancel any existing monitoring
        monitorCts?.Cancel();
        // Releases the source of a previous finished run before a new one is created; cancelling
        // it first also ends a health check loop still waiting on its token.
        monitorCts?.Dispose();

        // Create new cancellation token source that's linked to the provided token
        monitorCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        // Capture any exceptions that might occur during startup
        monitorTask = MonitorLoopAsync(monitorCts.Token);
        
        // Give the task a moment to start and check for immediate errors
        await Task.Delay(100);
        
        // A fault within the first 100 ms is logged and its base exception rethrown to the caller;
        // anything later is handled inside MonitorLoopAsync.
        if (monitorTask.IsFaulted)
        {
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Browser state monitor failed to start: " + monitorTask.Exception?.GetBaseException().Message);
            throw monitorTask.Exception?.GetBaseException() ?? new Exception("Browser state monitor failed to start");
        }

        LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Browser state monitor started successfully");
        
        // Start periodic health check if any threshold monitoring is enabled
        if (thresholds.IsAnyMonitoringEnabled())
        {
            // Not awaited; it runs until the shared token is cancelled. Whether it starts is
            // decided once here from the thresholds current at start.
            healthCheckTask = PeriodicHealthCheckLoopAsync(monitorCts.Token);
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Periodic health check enabled: " + thresholds.GetEnabledMonitoringSummary());
        }
    }

    /// <summary>
    /// Signal monitoring to stop without blocking
    /// </summary>
    public void SignalStop()
    {
        try
        {
            // Only requests cancellation: it neither waits for the loops nor disposes or clears
            // the source, so a later Stop still does that work. The catch covers a source that has
            // already been disposed.
            monitorCts?.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // Already disposed
        }
    }

    /// <summary>
    /// Stops monitoring browser state
    /// </summary>
    public void Stop()
    {
        LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Stopping browser state monitor");

        // Cancelling first makes the pending Task.Delay in each loop end with
        // OperationCanceledException, which each loop treats as a normal stop.
        monitorCts?.Cancel();
        
        // Wait for the task to complete (with timeout to prevent hanging)
        try
        {
            // Waits at most two seconds; if the loop is still running after that, Stop carries on
            // and disposes the source anyway. Only the polling task is waited on, not the health
            // check task.
            monitorTask?.Wait(TimeSpan.FromSeconds(2));
        }
        catch (AggregateException)
        {
            // Task cancellation is expected
        }
        
        // Clearing the fields lets a later StartAsync begin a fresh run instead of reporting one
        // already running.
        monitorCts?.Dispose();
        monitorCts = null;
        monitorTask = null;
        healthCheckTask = null;
        
        LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Browser state monitor stopped");
    }

    /// <summary>
    /// Main monitoring loop
    /// </summary>
    private async Task MonitorLoopAsync(CancellationToken cancellationToken)
    {
        try
        {
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Browser state monitor loop starting");
            
            // Each cycle waits first, so the first readings arrive one interval after start; main
            // window, dual window and metrics are then read in that order, each awaited before the
            // next.
            while (!cancellationToken.IsCancellationRequested)
            {
                // Cancellation during the delay throws OperationCanceledException, handled below
                // as a normal stop.
                await Task.Delay(monitoringIntervalMs, cancellationToken);

                // Update main window state
                await UpdateMainWindowStateAsync();

                // Update dual window state if available
                if (session.DualWindow != null)
                {
                    // The dual window is only polled while the session has one; otherwise
                    // currentDualWindowState keeps its last value.
                    await UpdateDualWindowStateAsync();
                }

                // Update performance metrics
                await UpdatePerformanceMetricsAsync();
            }
            
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Browser state monitor loop ending normally");
        }
        catch (OperationCanceledException)
        {
            // Normal cancellation
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Browser state monitor cancelled");
        }
        catch (Exception ex)
        {
            // Any other exception ends the loop; it is logged but not rethrown, so the task
            // completes normally and no polling happens until the next StartAsync.
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Browser state monitor error: " + ex.Message);
        }
    }

    /// <summary>
    /// Updates the main window state
    /// </summary>
    private async Task UpdateMainWindowStateAsync()
    {
        try
        {
            BrowserWindow window = session.MainWindow;
            // A window without a native handle is skipped, so the stored state keeps its last
            // value instead of becoming a closed state.
            if (window?.NativeWindow == null)
                return;

            // Read outside the lock because it awaits native calls and possibly a DevTools script.
            var newState = await GetWindowStateAsync(window);

            lock (stateLock)
            {
                // Relies on BrowserWindowState's Equals; only a reading that differs replaces the
                // stored state and raises the event.
                if (!currentMainWindowState.Equals(newState))
                {
                    // Kept before the overwrite so the queued task can log which fields changed.
                    var previousState = currentMainWindowState;
                    currentMainWindowState = newState;

                    // Fire event on background thread to avoid blocking
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            // Runs on a thread-pool task after the lock is released, so subscriber
                            // code never runs under stateLock, and successive changes may reach
                            // handlers on different threads.
                            OnMainWindowStateChanged?.Invoke(newState);

                            // Log significant changes
                            if (previousState.IsForeground != newState.IsForeground)
                            {
                                LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Main window foreground changed: {previousState.IsForeground} ? {newState.IsForeground}");
                            }

                            if (previousState.MonitorIndex != newState.MonitorIndex)
                            {
                                LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Main window monitor changed: {previousState.MonitorIndex} ? {newState.MonitorIndex}");
                            }

                            if (previousState.IsMaximized != newState.IsMaximized)
                            {
                                LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Main window maximized changed: {previousState.IsMaximized} ? {newState.IsMaximized}");
                            }

                            // Placement, kiosk and auto-restore checks run only when the state
                            // changed, not on every poll.
                            CheckWindowStateIssues(newState, "Main");
                        }
                        catch (Exception handlerEx)
                        {
                            // Don't let handler exceptions propagate back to the monitor
                            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error in main window state change handler: " + handlerEx.Message);
                        }
                    });
                }
            }
        }
        catch (Exception ex)
        {
            // A failed read is logged and the cycle goes on to the dual window and metrics.
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error updating main window state: " + ex.Message);
        }
    }

    /// <summary>
    /// Updates the dual window state
    /// </summary>
    private async Task UpdateDualWindowStateAsync()
    {
        try
        {
            BrowserWindow window = session.DualWindow;
            if (window?.NativeWindow == null)
                return;

            var newState = await GetWindowStateAsync(window);

            lock (stateLock)
            {
                if (!currentDualWindowState.Equals(newState))
                {
                    var previousState = currentDualWindowState;
                    currentDualWindowState = newState;

                    // Fire event on background thread to avoid blocking
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            // Same dispatch as the main window path, except that a change in
                            // IsMaximized is not logged here.
                            OnDualWindowStateChanged?.Invoke(newState);

                            // Log significant changes
                            if (previousState.IsForeground != newState.IsForeground)
                            {
                                LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Dual window foreground changed: {previousState.IsForeground} ? {newState.IsForeground}");
                            }

                            if (previousState.MonitorIndex != newState.MonitorIndex)
                            {
                                LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Dual window monitor changed: {previousState.MonitorIndex} ? {newState.MonitorIndex}");
                            }

                            CheckWindowStateIssues(newState, "Dual");
                        }
                        catch (Exception handlerEx)
                        {
                            // Don't let handler exceptions propagate back to the monitor
                            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error in dual window state change handler: " + handlerEx.Message);
                        }
                    });
                }
            }
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error updating dual window state: " + ex.Message);
        }
    }

    /// <summary>
    /// Gets the state of a window
    /// </summary>
    private async Task<BrowserWindowState> GetWindowStateAsync(BrowserWindow window)
    {
        // IsOpen starts true and Timestamp is taken before any native call; every other field
        // keeps its default unless a check below sets it.
        var state = new BrowserWindowState
        {
            IsOpen = true,
            Timestamp = DateTime.UtcNow
        };

        // Returns an otherwise empty state with IsOpen false for a missing window or handle; both
        // update callers already skip such windows before calling.
        if (window == null || !window.NativeWindow.HasValue)
        {
            state.IsOpen = false;
            return state;
        }

        IntPtr handle = window.NativeWindow.Value.Handle;

        // Check visibility and foreground
        state.IsVisible = NativeMethods.IsWindowVisible(handle);
        IntPtr foregroundWindow = NativeMethods.GetForegroundWindow();
        // True only when the current foreground window's handle equals this window's handle.
        state.IsForeground = foregroundWindow == handle;

        // Get window position and size
        if (NativeMethods.GetWindowRect(handle, out NativeMethods.RECT rect))
        {
            state.X = rect.Left;
            state.Y = rect.Top;
            // Size comes from the outer window rectangle; for example Left 100 and Right 1100 give
            // Width 1000.
            state.Width = rect.Right - rect.Left;
            state.Height = rect.Bottom - rect.Top;

            // Find which monitor contains this window
            var monitors = NativeMethods.GetAllMonitors();
            // The recorded index is the position in GetAllMonitors' list, which
            // CheckWindowStateIssues and AutoRestoreWindowStateAsync compare with the configured
            // monitor indexes.
            for (int i = 0; i < monitors.Count; i++)
            {
                var monitor = monitors[i];
                // The window is placed by its center point; with Left 100 and Right 1100 the
                // center X is 100 + 1000 / 2 = 600.
                int windowCenterX = rect.Left + (rect.Right - rect.Left) / 2;
                int windowCenterY = rect.Top + (rect.Bottom - rect.Top) / 2;

                // Left and Top are inclusive and Right and Bottom exclusive, so a center exactly
                // on a shared edge, such as X 1920 between two 1920-pixel monitors side by side,
                // belongs only to the monitor whose Left is 1920. If no monitor contains the
                // center, MonitorIndex and the monitor size keep their defaults.
                if (windowCenterX >= monitor.rcMonitor.Left &&
                    windowCenterX < monitor.rcMonitor.Right &&
                    windowCenterY >= monitor.rcMonitor.Top &&
                    windowCenterY < monitor.rcMonitor.Bottom)
                {
                    state.MonitorIndex = i;
                    state.MonitorWidth = monitor.rcMonitor.Right - monitor.rcMonitor.Left;
                    state.MonitorHeight = monitor.rcMonitor.Bottom - monitor.rcMonitor.Top;
                    // The lowest bit of dwFlags marks the primary monitor.
                    state.IsPrimaryMonitor = (monitor.dwFlags & 1u) != 0u;
                    // The first monitor containing the center wins.
                    break;
                }
            }

            // Check if maximized (rough heuristic)
            if (state.MonitorWidth > 0 && state.MonitorHeight > 0)
            {
                // Counts as maximized when each side is within 20 pixels of the monitor's; on a
                // 1920x1080 monitor a 1904x1050 window passes on width (1904 >= 1900) but fails on
                // height (1050 < 1060). Skipped when no monitor matched, leaving IsMaximized
                // false.
                state.IsMaximized = state.Width >= (state.MonitorWidth - 20) &&
                                  state.Height >= (state.MonitorHeight - 20);
            }
        }

        // Check if minimized
        var placement = new NativeMethods.WINDOWPLACEMENT();
        // GetWindowPlacement requires length to hold the structure size before the call.
        placement.length = System.Runtime.InteropServices.Marshal.SizeOf(placement);
        if (NativeMethods.GetWindowPlacement(handle, ref placement))
        {
            // showCmd 2 is the minimized show state; if the call fails IsMinimized stays false.
            state.IsMinimized = placement.showCmd == 2;
        }

        // Try to check fullscreen mode via JavaScript
        if (window.DevToolsConnection != null)
        {
            try
            {
                // Only a result of true, ignoring case and surrounding whitespace, sets
                // IsFullscreen; any script error leaves it false.
                var result = await window.ExecuteScriptAsync("document.fullscreenElement !== null");
                state.IsFullscreen = result?.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) == true;
            }
            catch
            {
                // Ignore JavaScript errors
            }
        }

        return state;
    }

    /// <summary>
    /// Updates performance metrics
    /// </summary>
    private async Task UpdatePerformanceMetricsAsync()
    {
        try
        {
            var mainProcess = session.MainProcess;
            // No running main process means no sample: the stored metrics and threshold states
            // stay unchanged this cycle.
            if (mainProcess == null || !mainProcess.IsRunning)
                return;

            var metrics = new BrowserPerformanceMetrics
            {
                Timestamp = DateTime.UtcNow
            };

            // Get process metrics
            try
            {
                // Opened by ID each cycle and disposed at the end of the block; if the process has
                // exited meanwhile, the catch below logs and the cycle records nothing.
                using var proc = System.Diagnostics.Process.GetProcessById(mainProcess.ProcessId);
                // Byte counts become megabytes by dividing by 1024 * 1024; 524,288,000 bytes gives
                // 500.0 MB.
                metrics.WorkingSetMemoryMB = proc.WorkingSet64 / (1024.0 * 1024.0);
                metrics.PrivateMemoryMB = proc.PrivateMemorySize64 / (1024.0 * 1024.0);
                metrics.VirtualMemoryMB = proc.VirtualMemorySize64 / (1024.0 * 1024.0);
                
                // CPU usage will be calculated asynchronously to avoid blocking
                try
                {
                    // CPU is measured as processor time used over a 500 ms wall-clock window, so
                    // this method takes at least that long each cycle.
                    var startTime = proc.TotalProcessorTime;
                    var startSystemTime = DateTime.UtcNow;
                    
                    // Brief async delay for CPU calculation (this won't block the UI thread)
                    await Task.Delay(500);
                    
                    var endTime = proc.TotalProcessorTime;
                    var endSystemTime = DateTime.UtcNow;

                    var cpuTime = (endTime - startTime).TotalMilliseconds;
                    var elapsedTime = (endSystemTime - startSystemTime).TotalMilliseconds;
                    // The ratio is summed over all cores, so it can exceed 100 percent: 800 ms of
                    // processor time in 500 ms elapsed gives 160. Any failure here records 0
                    // instead of dropping the sample.
                    var cpuUsage = cpuTime / elapsedTime;
                    metrics.CpuUsagePercent = cpuUsage * 100;
                }
                catch
                {
                    metrics.CpuUsagePercent = 0;
                }

                // Thread and handle counts are read after the CPU window, so they are slightly
                // later than the memory figures.
                metrics.ThreadCount = proc.Threads.Count;
                metrics.HandleCount = proc.HandleCount;
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error reading performance metrics: " + ex.Message);
                // Without process figures the whole sample is dropped, JavaScript figures
                // included.
                return;
            }

            // Get JavaScript metrics if DevTools is available
            if (session.MainWindow?.DevToolsConnection != null)
            {
                try
                {
                    // The script itself returns 0 when performance.memory is absent, so a zero
                    // heap can mean the figure was not available.
                    var jsHeapResult = await session.MainWindow.ExecuteScriptAsync("performance.memory ? performance.memory.usedJSHeapSize / (1024 * 1024) : 0");
                    // Parsed with the invariant culture so a decimal point in the script result
                    // reads the same under any system locale; an unparsable result leaves
                    // JavaScriptHeapMB at its default and is logged.
                    if (double.TryParse(jsHeapResult, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double jsHeap))
                    {
                        metrics.JavaScriptHeapMB = jsHeap;
                    }
                    else
                    {
                        LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + $"Failed to parse JS heap size: '{jsHeapResult}'");
                    }

                    // Counts every element in the document via getElementsByTagName('*').
                    var domResult = await session.MainWindow.ExecuteScriptAsync("document.getElementsByTagName('*').length");
                    if (int.TryParse(domResult, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int domCount))
                    {
                        metrics.DomNodeCount = domCount;
                    }
                    else
                    {
                        LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + $"Failed to parse DOM node count: '{domResult}'");
                    }
                }
                catch
                {
                    // Ignore JavaScript performance errors
                }
            }

            lock (stateLock)
            {
                // A sample is reported only when working set moved more than 50 MB or CPU more
                // than 10 points from the last reported sample; with 300 MB reported, samples of
                // 320 and 340 MB are stored silently and 360 MB, 60 MB away, is reported.
                bool hasSignificantChange = false;
                
                // Check if there's been a significant change in memory or CPU usage since the last report
                if (Math.Abs(reportedPerformanceMetrics.WorkingSetMemoryMB - metrics.WorkingSetMemoryMB) > 50.0)
                {
                    hasSignificantChange = true;
                }

                if (Math.Abs(reportedPerformanceMetrics.CpuUsagePercent - metrics.CpuUsagePercent) > 10.0)
                {
                    hasSignificantChange = true;
                }

                // The stored sample is replaced every cycle whether or not it is reported.
                currentPerformanceMetrics = metrics;

                if (hasSignificantChange)
                {
                    // Only reported samples become the new baseline for the next comparison.
                    reportedPerformanceMetrics = metrics;
                    // Fire event on background thread to avoid blocking
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            OnPerformanceMetricsUpdated?.Invoke(metrics);
                            // Warnings and threshold checks run only on reported samples, so a DOM
                            // or heap figure crossing its limit without a 50 MB or 10-point move
                            // is not checked until a later reported sample.
                            CheckPerformanceIssues(metrics);
                        }
                        catch (Exception handlerEx)
                        {
                            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error in performance metrics handler: " + handlerEx.Message);
                        }
                    });
                }
            }
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Error updating performance metrics: " + ex.Message);
        }
    }

    /// <summary>
    /// Checks for window state issues and auto-restores if needed
    /// </summary>
    private void CheckWindowStateIssues(BrowserWindowState state, string windowName)
    {
        // Called from the state-change task, so it runs on a thread-pool thread and reads the
        // configuration afresh on each change.
        var config = session.GetConfiguration();

        // Check monitor placement
        if (windowName == "Main" && state.MonitorIndex != config.MainWindowMonitorIndex)
        {
            // Raised on every change while the window stays off its configured monitor, not only
            // on the first.
            string warning = $"{windowName} window is on monitor {state.MonitorIndex}, expected monitor {config.MainWindowMonitorIndex}";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + warning);
            OnStateWarning?.Invoke(warning);
        }
        else if (windowName == "Dual" && session.GetConfiguration().EnableDualDisplay && state.MonitorIndex != config.DualWindowMonitorIndex)
        {
            // Dual placement is only checked while dual display is enabled in the configuration.
            string warning = $"{windowName} window is on monitor {state.MonitorIndex}, expected monitor {config.DualWindowMonitorIndex}";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + warning);
            OnStateWarning?.Invoke(warning);
        }

        // Check maximize state in kiosk mode
        bool shouldBeMaximized = windowName == "Main" ? config.StartInKioskMode : config.DualWindowStartInKioskMode;
        // A minimized window is not reported as unmaximized; the dual window uses its own kiosk
        // flag.
        if (shouldBeMaximized && !state.IsMaximized && !state.IsMinimized)
        {
            string warning = $"{windowName} window is not maximized in kiosk mode";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + warning);
            OnStateWarning?.Invoke(warning);
        }

        // Auto-restore functionality
        AutoRestoreWindowStateAsync(state, windowName);
    }

    /// <summary>
    /// Auto-restores window state if needed
    /// </summary>
    private async Task AutoRestoreWindowStateAsync(BrowserWindowState state, string windowName)
    {
        try
        {
            // CheckWindowStateIssues starts this without awaiting it, so the handler returns
            // before any restore happens and errors land in the catch below. Focus, position and
            // maximize are handled in that order.
            var config = session.GetConfiguration();

            // Auto-restore focus if window lost it and is supposed to be in focus
            if (config.AutoRestoreFocus && !state.IsForeground && windowName == "Main")
            {
                // Focus is only restored for the main window, on each change that finds it out of
                // the foreground while AutoRestoreFocus is set.
                LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Auto-restoring focus to " + windowName + " window");
                await RestoreFocusAsync();
            }

            // Auto-restore position on multi-monitor setup
            if (config.AutoRestorePosition)
            {
                // Position restore applies to both windows and does not check EnableDualDisplay.
                int expectedMonitor = windowName == "Main" ? config.MainWindowMonitorIndex :
                                    config.DualWindowMonitorIndex;

                if (state.MonitorIndex != expectedMonitor)
                {
                    LogService.GetInstance().Log(
                        LogLevel.Warning,
                        $"{LogPrefix}Auto-restoring {windowName} window to monitor {expectedMonitor}");
                    await RestorePositionAsync(windowName, expectedMonitor);
                }
            }

            // Auto-restore maximize state of the main window in kiosk mode
            if (windowName == "Main" && config.AutoRestoreMaximize && config.StartInKioskMode && !state.IsMaximized && !state.IsMinimized)
            {
                // Maximize restoration covers only the main window and uses its kiosk flag; a dual
                // window out of kiosk state is only warned about.
                LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Auto-restoring maximize state for " + windowName + " window");
                await RestoreMaximizeAsync();
            }
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Error in auto-restore: " + ex.Message);
        }
    }

    /// <summary>
    /// Restores window focus
    /// </summary>
    private async Task RestoreFocusAsync()
    {
        try
        {
            BrowserWindow window = session.MainWindow; // Focus restoration is mainly for main window
            if (window?.NativeWindow == null)
                return;

            // Windows may refuse to move a window to the foreground, so a false return is logged
            // as a warning and not retried.
            bool success = NativeMethods.SetForegroundWindow(window.NativeWindow.Value.Handle);
            // The pause comes before the result is logged; the foreground is not checked again
            // afterwards.
            await Task.Delay(100);
            
            if (success)
            {
                LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Window focus restored successfully");
            }
            else
            {
                LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "SetForegroundWindow returned false - focus may not be restored");
            }
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Failed to restore focus: " + ex.Message);
        }
    }

    /// <summary>
    /// Restores window position
    /// </summary>
    private async Task RestorePositionAsync(string windowName, int targetMonitor)
    {
        try
        {
            // Any name other than Main selects the dual window.
            var window = windowName == "Main" ? session.MainWindow : session.DualWindow;
            if (window == null)
                return;

            // The positioner places the window from its own settings; targetMonitor only appears
            // in the log line.
            var positioner = session.GetWindowPositioner();
            if (windowName == "Main")
            {
                await positioner.PositionMainWindowAsync(window);
            }
            else
            {
                await positioner.PositionDualWindowAsync(window);
            }

            LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Window position restored to monitor {targetMonitor}");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Failed to restore position: " + ex.Message);
        }
    }

    /// <summary>
    /// Restores maximize state
    /// </summary>
    private async Task RestoreMaximizeAsync()
    {
        try
        {
            BrowserWindow window = session.MainWindow; // Maximize restoration is mainly for main window
            if (window == null)
                return;

            // The maximize state is restored by switching the window to fullscreen.
            await window.SetFullscreenAsync();

            await Task.Delay(100);

            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Window maximize state restored");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Failed to restore maximize: " + ex.Message);
        }
    }

    /// <summary>
    /// Checks performance metrics for issues
    /// </summary>
    private void CheckPerformanceIssues(BrowserPerformanceMetrics metrics)
    {
        // Use threshold-based monitoring if thresholds are configured
        if (thresholds.IsAnyMonitoringEnabled())
        {
            // Enabled thresholds replace the default warnings entirely; the fixed limits only
            // apply when no threshold monitoring is enabled.
            CheckThresholdBasedPerformance(metrics);
            return;
        }

        // Fallback to default performance warnings if no thresholds are set
        CheckDefaultPerformanceWarnings(metrics);
    }

    /// <summary>
    /// Default performance warnings (fallback when no thresholds are configured)
    /// </summary>
    private void CheckDefaultPerformanceWarnings(BrowserPerformanceMetrics metrics)
    {
        // Memory usage warnings
        if (metrics.WorkingSetMemoryMB > 1024) // > 1GB
        {
            // Fixed limits are 1024 MB working set, 80 percent CPU and 10,000 DOM nodes; each
            // warning repeats on every reported sample above its limit, with no restore message,
            // and JS heap and threads are not checked here.
            string warning = $"High memory usage detected: {metrics.WorkingSetMemoryMB:F0} MB";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + warning);
            OnStateWarning?.Invoke(warning);
        }

        // CPU usage warnings
        if (metrics.CpuUsagePercent > 80)
        {
            string warning = $"High CPU usage detected: {metrics.CpuUsagePercent:F1}%";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + warning);
            OnStateWarning?.Invoke(warning);
        }

        // DOM node warnings
        if (metrics.DomNodeCount > 10000)
        {
            string warning = $"Excessive DOM nodes detected: {metrics.DomNodeCount}";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + warning);
            OnStateWarning?.Invoke(warning);
        }
    }

    /// <summary>
    /// Threshold-based performance monitoring with smart alerting
    /// </summary>
    private void CheckThresholdBasedPerformance(BrowserPerformanceMetrics metrics)
    {
        // Log current metrics if detailed logging is enabled
        if (thresholds.EnableDetailedLogging)
        {
            // Logs every reported sample at Debug level, not only threshold crossings.
            LogService.GetInstance().Log(LogLevel.Debug, 
                $"{LogPrefix}[MONITOR] Memory:{metrics.WorkingSetMemoryMB:F0}MB CPU:{metrics.CpuUsagePercent:F1}% " +
                $"DOM:{metrics.DomNodeCount} JSHeap:{metrics.JavaScriptHeapMB:F1}MB Threads:{metrics.ThreadCount}");
        }

        // Check each configured threshold
        if (thresholds.MemoryThresholdMB > 0)
        {
            // A threshold of zero or less turns that metric off; integer metrics such as DOM nodes
            // and threads are compared as doubles.
            CheckThreshold("Memory", metrics.WorkingSetMemoryMB, thresholds.MemoryThresholdMB, 
                memoryThresholdState, "MB");
        }

        if (thresholds.CpuThresholdPercent > 0)
        {
            CheckThreshold("CPU", metrics.CpuUsagePercent, thresholds.CpuThresholdPercent, 
                cpuThresholdState, "%");
        }

        if (thresholds.DomNodesThreshold > 0)
        {
            CheckThreshold("DOM Nodes", metrics.DomNodeCount, thresholds.DomNodesThreshold, 
                domNodesThresholdState);
        }

        if (thresholds.JsHeapThresholdMB > 0)
        {
            CheckThreshold("JS Heap", metrics.JavaScriptHeapMB, thresholds.JsHeapThresholdMB, 
                jsHeapThresholdState, "MB");
        }

        if (thresholds.ThreadCountThreshold > 0)
        {
            CheckThreshold("Threads", metrics.ThreadCount, thresholds.ThreadCountThreshold, 
                threadsThresholdState);
        }
    }

    /// <summary>
    /// Checks a specific threshold and manages alert state
    /// </summary>
    private void CheckThreshold(string metricName, double currentValue, double threshold, 
        ThresholdState state, string unit = "")
    {
        // Strictly greater: a value equal to the limit counts as normal, so 1024.0 against 1024 is
        // normal and 1024.1 is exceeded. Normal to exceeded fires OnThresholdExceeded, exceeded to
        // normal fires OnThresholdRestored, and staying exceeded only logs a repeat after the
        // health check interval.
        bool isCurrentlyExceeded = currentValue > threshold;
        
        // Threshold exceeded for the first time
        if (isCurrentlyExceeded && !state.IsExceeded)
        {
            state.IsExceeded = true;
            state.LastExceededTime = DateTime.UtcNow;
            // ExceededCount grows once per transition into the exceeded state, not once per
            // sample.
            state.ExceededCount++;
            
            string message = $"{metricName} threshold EXCEEDED: {currentValue:F1}{unit} > {threshold:F1}{unit}";
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + message);
            OnStateWarning?.Invoke(message);
            // OnStateWarning is raised only on this first crossing; restore and repeat messages do
            // not raise it.
            OnThresholdExceeded?.Invoke(metricName, currentValue, threshold);
            
            // Show notification if enabled
            if (thresholds.ShowBrowserNotifications)
            {
                // Not awaited; the notification task logs its own failures.
                _ = ShowBrowserNotificationAsync($"{metricName}: {currentValue:F1}{unit} > {threshold:F1}{unit}", "warning");
            }
        }
        // Threshold restored (back to normal)
        else if (!isCurrentlyExceeded && state.IsExceeded)
        {
            state.IsExceeded = false;
            state.LastRestoredTime = DateTime.UtcNow;
            
            // Measured from LastExceededTime, which the repeat branch moves forward, so after a
            // repeat alert the duration counts from that alert.
            var timeExceeded = state.LastRestoredTime - state.LastExceededTime;
            string message = $"{metricName} threshold RESTORED: {currentValue:F1}{unit} <= {threshold:F1}{unit} " +
                           $"(was exceeded for {timeExceeded.TotalMinutes:F1}min)";
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + message);
            OnThresholdRestored?.Invoke(metricName, currentValue, threshold);
            
            // Show notification if enabled
            if (thresholds.ShowBrowserNotifications)
            {
                _ = ShowBrowserNotificationAsync($"{metricName}: {currentValue:F1}{unit} (normal)", "success");
            }
        }
        // Threshold still exceeded - repeat the alert once per health check interval
        else if (isCurrentlyExceeded && state.IsExceeded)
        {
            var timeSinceAlert = DateTime.UtcNow - state.LastExceededTime;
            // Reuses the health check interval as the repeat period; with 5 minutes, a metric
            // still above its limit 6 minutes after the last alert logs again at the next reported
            // sample.
            var repeatInterval = TimeSpan.FromMinutes(thresholds.PeriodicHealthCheckMinutes);
            
            if (timeSinceAlert >= repeatInterval)
            {
                string message = $"{metricName} STILL EXCEEDED: {currentValue:F1}{unit} > {threshold:F1}{unit} " +
                               $"(for {timeSinceAlert.TotalMinutes:F0}min)";
                LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + message);
                
                // Show notification if enabled
                if (thresholds.ShowBrowserNotifications)
                {
                    _ = ShowBrowserNotificationAsync($"{metricName}: {currentValue:F1}{unit} (for {timeSinceAlert.TotalMinutes:F0}min)", "warning");
                }
                
                // Update last alert time to prevent spam
                state.LastExceededTime = DateTime.UtcNow;
            }
        }
    }

    /// <summary>
    /// Shows browser notification if DevTools is available
    /// </summary>
    private async Task ShowBrowserNotificationAsync(string message, string type)
    {
        try
        {
            var window = session.MainWindow;
            // Only the main window is used; without a DevTools connection nothing is shown and
            // only a Debug line is written.
            if (window?.DevToolsConnection == null)
            {
                LogService.GetInstance().Log(LogLevel.Debug, LogPrefix + "Cannot show browser notification: No DevTools connection");
                return;
            }

            // Single quotes and line feeds are escaped before the text goes to the script builder;
            // other characters pass through unchanged.
            var escapedMessage = message.Replace("'", "\\'").Replace("\n", "\\n");
            var escapedType = type.Replace("'", "\\'");

            var result = await window.ExecuteScriptAsync(
                Browser.DevTools.JavascriptInjections.BrowserThresholdNotification(escapedMessage, escapedType));

            LogService.GetInstance().Log(LogLevel.Debug, LogPrefix + "Browser notification shown: " + "Result: " + result);
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Warning, LogPrefix + "Failed to show browser notification: " + ex.Message);
        }
    }

    /// <summary>
    /// Periodic health check loop that logs current threshold status at the configured interval
    /// </summary>
    private async Task PeriodicHealthCheckLoopAsync(CancellationToken cancellationToken)
    {
        try
        {
            // The interval is read once at start, so later SetThresholds calls do not change it.
            var interval = TimeSpan.FromMinutes(thresholds.PeriodicHealthCheckMinutes);
            LogService.GetInstance().Log(LogLevel.Info, $"{LogPrefix}Periodic health check loop starting (interval: {interval.TotalMinutes}min)");

            while (!cancellationToken.IsCancellationRequested)
            {
                // Waits first, so the first summary appears one full interval after start.
                await Task.Delay(interval, cancellationToken);

                // Get current metrics snapshot
                var currentMetrics = PerformanceMetrics;
                
                // Create a summary of all enabled thresholds and their current status
                var healthCheckSummary = BuildHealthCheckSummary(currentMetrics);
                
                // The summary uses the latest stored sample, which may be newer than the last
                // sample that went through the threshold checks.
                LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "[HEALTH CHECK] " + healthCheckSummary);

                // Check if any thresholds are currently exceeded
                var exceededThresholds = GetExceededThresholds();
                // Exceeded status comes from the per-metric threshold states, not from comparing
                // the snapshot above against the limits.
                if (exceededThresholds.Any())
                {
                    LogService.GetInstance().Log(
                        LogLevel.Warning, 
                        $"{LogPrefix}[HEALTH CHECK] Thresholds exceeded: {string.Join(", ", exceededThresholds)}");
                }
            }
        }
        catch (OperationCanceledException)
        {
            LogService.GetInstance().Log(LogLevel.Info, LogPrefix + "Periodic health check cancelled");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, LogPrefix + "Periodic health check error: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds a health check summary string for all enabled thresholds
    /// </summary>
    private string BuildHealthCheckSummary(BrowserPerformanceMetrics metrics)
    {
        // Adds one part per positive threshold, current value over limit, joined with " | ", for
        // example "Mem:812/1024MB | Threads:45/200"; the result is empty when no threshold is
        // positive.
        var summaryParts = new List<string>();

        if (thresholds.MemoryThresholdMB > 0)
        {
            summaryParts.Add($"Mem:{metrics.WorkingSetMemoryMB:F0}/{thresholds.MemoryThresholdMB:F0}MB");
        }

        if (thresholds.CpuThresholdPercent > 0)
        {
            summaryParts.Add($"CPU:{metrics.CpuUsagePercent:F1}/{thresholds.CpuThresholdPercent:F0}%");
        }

        if (thresholds.DomNodesThreshold > 0)
        {
            summaryParts.Add($"DOM:{metrics.DomNodeCount}/{thresholds.DomNodesThreshold}");
        }

        if (thresholds.JsHeapThresholdMB > 0)
        {
            summaryParts.Add($"JSHeap:{metrics.JavaScriptHeapMB:F1}/{thresholds.JsHeapThresholdMB:F0}MB");
        }

        if (thresholds.ThreadCountThreshold > 0)
        {
            summaryParts.Add($"Threads:{metrics.ThreadCount}/{thresholds.ThreadCountThreshold}");
        }

        return string.Join(" | ", summaryParts);
    }

    /// <summary>
    /// Gets list of thresholds that are currently exceeded
    /// </summary>
    private List<string> GetExceededThresholds()
    {
        // Durations count from LastExceededTime, so after a repeat alert they show the time since
        // that alert rather than since the first crossing.
        var exceeded = new List<string>();

        if (memoryThresholdState.IsExceeded)
            exceeded.Add($"Memory (for {(DateTime.UtcNow - memoryThresholdState.LastExceededTime).TotalMinutes:F0}min)");

        if (cpuThresholdState.IsExceeded)
            exceeded.Add($"CPU (for {(DateTime.UtcNow - cpuThresholdState.LastExceededTime).TotalMinutes:F0}min)");

        if (domNodesThresholdState.IsExceeded)
            exceeded.Add($"DOM (for {(DateTime.UtcNow - domNodesThresholdState.LastExceededTime).TotalMinutes:F0}min)");

        if (jsHeapThresholdState.IsExceeded)
            exceeded.Add($"JSHeap (for {(DateTime.UtcNow - jsHeapThresholdState.LastExceededTime).TotalMinutes:F0}min)");

        if (threadsThresholdState.IsExceeded)
            exceeded.Add($"Threads (for {(DateTime.UtcNow - threadsThresholdState.LastExceededTime).TotalMinutes:F0}min)");

        return exceeded;
    }
}

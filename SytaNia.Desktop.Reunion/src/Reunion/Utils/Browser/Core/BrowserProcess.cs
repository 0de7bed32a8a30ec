using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Core
{
    /// <summary>
    /// Wrapper around Process for browser management.
    /// Uses Interlocked operations for thread-safety without locks.
    /// </summary>
    public class BrowserProcess : IDisposable
    {
        /// <summary>
        /// Owns the Process. Both CloseAsync and Dispose unsubscribe Exited, dispose the process
        /// and set this field to null.
        /// </summary>
        private Process process;
        private readonly BrowserConfiguration config;
        private bool disposed;
        /// <summary>
        /// This flag never returns to 0, so after the first CloseAsync call IsRunning stays false
        /// and later closes return at once.
        /// </summary>
        private int isClosing;  // 1 = closing in progress (use Interlocked)
        private int exitEventRaised;  // 1 = exit event already raised (prevents double-raise)

        public event EventHandler ProcessExited;

        public int ProcessId => process?.Id ?? 0;

        public bool IsRunning
        {
            get
            {
                try
                {
                    // Check Interlocked flag first (fast path)
                    if (Interlocked.CompareExchange(ref isClosing, 0, 0) == 1)
                    {
                        return false;  // Process is no longer running if closing
                    }

                    // Check process state after flag check
                    return process != null && !process.HasExited;
                }
                catch (InvalidOperationException)
                {
                    // HasExited throws if process was never started or is disposed
                    return false;
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}IsRunning check exception: {ex.Message}");
                    return false;
                }
            }
        }

        public BrowserProcess(BrowserConfiguration config)
        {
            this.config = config ?? throw new ArgumentNullException(nameof(config));
        }

        /// <summary>
        /// Returns false when Process.Start gives back null. Launch exceptions are logged and
        /// rethrown rather than turned into false.
        /// </summary>
        public async Task<bool> StartAsync()
        {
            try
            {
                string path = config.GetBrowserExecutablePath();
                string browserName = config.BrowserName;

                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = path,
                    Arguments = config.ToCommandLineArguments(),
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Starting {browserName} process: {psi.FileName}");
                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Arguments: {psi.Arguments}");

                // This replaces any earlier process without disposing it or removing its Exited
                // handler.
                process = Process.Start(psi);
                
                if (process == null)
                {
                    LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Failed to start {browserName} process");
                    return false;
                }

                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}{browserName} process started with PID: {process.Id}");
                // Exited only fires when EnableRaisingEvents is true. The handler is attached first,
                // so a process that has already exited, for which setting the flag raises the
                // event at once, is still reported.
                process.Exited += OnProcessExited;
                process.EnableRaisingEvents = true;

                // Wait a bit for process to initialize
                await Task.Delay(500);

                return true;
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Exception starting browser: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Tries CloseMainWindow first, then waits up to timeoutMs (10 s by default) before calling
        /// Kill. On every path the process is disposed and the field is cleared in the finally
        /// block.
        /// </summary>
        public async Task CloseAsync(int timeoutMs = 10000)
        {
            // Check and set isClosing flag atomically using Interlocked
            // CompareExchange returns the original value, so if it was 1, we're already closing
            if (Interlocked.CompareExchange(ref isClosing, 1, 0) == 1)
            {
                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Close already in progress, skipping duplicate close attempt");
                return;
            }

            try
            {
                if (process == null)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Process is null, nothing to close");
                    return;
                }

                // Capture process info safely
                int pid = 0;
                // This starts as true so that if the reads below fail, the code treats the process
                // as already gone.
                bool hasExited = true;
                try
                {
                    pid = process.Id;
                    hasExited = process.HasExited;
                }
                catch (InvalidOperationException)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Process was never started or already disposed");
                    return;
                }
                catch (ArgumentException ex)
                {
                    // Process ID is not valid - it may have already exited
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Browser process already gone: {ex.Message}");
                    return;
                }

                // Check if process has already exited
                if (hasExited)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Browser process already exited (PID: {pid})");
                    return;
                }

                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Closing browser process (PID: {pid})");

                try
                {
                    process.CloseMainWindow();
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}CloseMainWindow failed: {ex.Message}");
                }

                // Wait for graceful exit
                if (!await WaitForExitAsync(timeoutMs))
                {
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Browser did not exit gracefully, force killing");
                    try
                    {
                        process.Kill();
                        // Kill does not wait for the process to end. The 1 s pause gives it time
                        // to terminate before disposal.
                        await Task.Delay(1000);
                    }
                    catch (Exception ex)
                    {
                        // Process may have already exited between HasExited check and Kill
                        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Kill failed (process may have already exited): {ex.Message}");
                    }
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}Browser exited gracefully");
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Error closing browser process: {ex.Message}");
            }
            finally
            {
                if (process != null)
                {
                    try
                    {
                        process.Exited -= OnProcessExited;
                        process.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Error disposing process: {ex.Message}");
                    }
                    process = null;
                }
            }
        }

        /// <summary>
        /// Polls every 100 ms instead of blocking. A null, disposed or invalid process counts as
        /// exited, so a 10000 ms timeout means about 100 checks at most.
        /// </summary>
        private async Task<bool> WaitForExitAsync(int timeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                try
                {
                    if (process == null || process.HasExited)
                    {
                        return true;
                    }
                }
                catch (InvalidOperationException)
                {
                    // Process was already disposed - treat as exited
                    return true;
                }
                catch (ArgumentException)
                {
                    // Process ID is not valid - treat as exited
                    return true;
                }
                await Task.Delay(100);
            }
            return false;
        }

        /// <summary>
        /// Raises ProcessExited at most once per instance. This guard flag is never reset, so a
        /// second StartAsync on the same instance would not report its exit.
        /// </summary>
        private void OnProcessExited(object sender, EventArgs e)
        {
            // Use Interlocked.CompareExchange to detect if this is the first exit event
            // If exitEventRaised was 0, it becomes 1 and we proceed
            // If exitEventRaised was already 1, CompareExchange returns 1 and we skip
            if (Interlocked.CompareExchange(ref exitEventRaised, 1, 0) == 1)
            {
                // Already raised (another thread beat us to it)
                return;
            }

            // Safely get ProcessId before raising exit event
            int pid = 0;
            try
            {
                // The pid may already be 0 here if CloseAsync has cleared the process first.
                pid = ProcessId;
            }
            catch
            {
                // Process may already be disposed, ignore
            }

            // Log exit information
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Browser process exited (PID: {pid})");

            // Raise to subscribers with exception handling to prevent crashes
            try
            {
                // An exception thrown by a subscriber is logged, so it cannot escape on the thread
                // that raised the exit event.
                ProcessExited?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Exception in ProcessExited handler: {ex.Message}");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This does not touch isClosing, so Dispose by itself neither kills the browser nor waits
        /// for it to exit.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && process != null)
                {
                    process.Exited -= OnProcessExited;
                    process.Dispose();
                    process = null;
                }
                disposed = true;
            }
        }
    }
}

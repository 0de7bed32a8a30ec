/*
 * Shuts down a browser session in stages: stopping monitors, closing DevTools connections, closing
 * browser processes and deleting the user data directory. Each stage method catches its own
 * exceptions, logs them as warnings and still reports success, so a failing stage does not count
 * as a failure. ExecuteEmergencyShutdownAsync builds a PhaseExecutor on the same RunContext and
 * runs a ShutdownPhaseSequence bound to the current session. ExecutePhasesSequentiallyAsync is a
 * separate runner that awaits phase delegates in order and stops at the first one that throws,
 * returns null or fails.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors
{
    public class ShutdownPhaseExecutor
    {
        /// <summary>
        /// Shared run context; it supplies CurrentSession for emergency shutdown and UserDataDir
        /// for file cleanup.
        /// </summary>
        private readonly RunContext ctx;

        public ShutdownPhaseExecutor(RunContext context)
        {
            ctx = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Exceptions from the sequence are caught and logged as errors rather than rethrown, so
        /// callers can await this during teardown without their own error handling.
        /// </summary>
        public async Task ExecuteEmergencyShutdownAsync()
        {
            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info, BrowserRun.LogPrefix + "ExecuteEmergencyShutdownAsync: Starting emergency shutdown");

            try
            {
                BrowserSession session = ctx.CurrentSession;
                // With no current session there is nothing to give the sequence, so it returns
                // after a warning and creates no executor.
                if (session == null)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning, BrowserRun.LogPrefix + "ExecuteEmergencyShutdownAsync: No session to clean up");
                    return;
                }

                PhaseExecutor phaseExecutor = new PhaseExecutor(ctx);
                // The sequence is bound to the session captured above rather than rereading
                // ctx.CurrentSession, so a later change to the context does not switch sessions
                // partway through.
                ShutdownPhaseSequence sequence = new ShutdownPhaseSequence(session);
                await sequence.ExecuteAsync(phaseExecutor);

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info, BrowserRun.LogPrefix + "ExecuteEmergencyShutdownAsync: Emergency shutdown complete");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error, BrowserRun.LogPrefix + "ExecuteEmergencyShutdownAsync: Error during emergency shutdown: " + ex.Message);
            }
        }

        /// <summary>
        /// Expects a non-null session; a null one throws inside the try and is reported only as a
        /// warning. After the stop call it waits a fixed 300 ms before reporting success.
        /// </summary>
        public async Task<PhaseResult> StopAllMonitorsAsync(BrowserSession session)
        {
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] Stopping exit monitor, dual monitor, and state monitor");

                session.StopAllMonitors();

                await Task.Delay(300);

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] All monitors stopped");

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    BrowserRun.LogPrefix + "[Shutdown] Error stopping monitors: " + ex.Message);
                // Failure is still reported as success, so ExecutePhasesSequentiallyAsync would
                // not halt on this stage.
                return PhaseResult.Successful();
            }
        }

        /// <summary>
        /// Closes up to three connections (main, dual and authentication windows) at once. A window
        /// or connection that is null is skipped through the null-conditional checks.
        /// </summary>
        public async Task<PhaseResult> CloseDevToolsConnectionsAsync(BrowserSession session)
        {
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] Closing DevTools connections");

                List<Task> closeTasks = [];

                if (session.MainWindow?.DevToolsConnection != null)
                {
                    closeTasks.Add(session.MainWindow.DevToolsConnection.CloseAsync());
                }

                if (session.DualWindow?.DevToolsConnection != null)
                {
                    closeTasks.Add(session.DualWindow.DevToolsConnection.CloseAsync());
                }

                if (session.AuthenticationBrowserWindow?.DevToolsConnection != null)
                {
                    closeTasks.Add(session.AuthenticationBrowserWindow.DevToolsConnection.CloseAsync());
                }

                if (closeTasks.Count > 0)
                {
                    // WhenAll waits for every close and then rethrows a fault from any of them,
                    // which the catch below turns into a warning.
                    await Task.WhenAll(closeTasks);
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] DevTools connections closed");

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    BrowserRun.LogPrefix + "[Shutdown] Error closing DevTools connections: " + ex.Message);
                return PhaseResult.Successful();
            }
        }

        public async Task<PhaseResult> CloseBrowserProcessesAsync(BrowserSession session)
        {
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] Closing browser processes");

                // The cleanup manager closes browsers first. The process objects are then closed
                // separately below.
                await session.CleanupManager.CloseAllBrowsersAsync(session);

                List<Task> closeTasks = [];

                if (session.MainProcess != null)
                {
                    // Each close runs through Task.Run so the main and authentication closes
                    // proceed in parallel.
                    closeTasks.Add(Task.Run(async () =>
                    {
                        await session.MainProcess.CloseAsync(10000);
                    }));
                }

                // The ReferenceEquals check stops the same process object from being closed twice
                // when the authentication browser shares the main process.
                if (session.AuthenticationBrowserProcess != null
                    && !ReferenceEquals(session.AuthenticationBrowserProcess, session.MainProcess))
                {
                    closeTasks.Add(Task.Run(async () =>
                    {
                        await session.AuthenticationBrowserProcess.CloseAsync(10000);
                    }));
                }

                if (closeTasks.Count > 0)
                {
                    // Waits at most 2 s for all closes, whatever the 10000 passed to CloseAsync
                    // allows. For example, if the main process closes in 500 ms and the other
                    // hangs, the delay wins at 2000 ms. The unfinished close tasks keep running
                    // unobserved, and the method continues and still logs completion.
                    Task allClosedTask = Task.WhenAll(closeTasks);
                    Task timeoutTask = Task.Delay(2000);

                    Task completedTask = await Task.WhenAny(allClosedTask, timeoutTask);

                    if (completedTask == timeoutTask)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            BrowserRun.LogPrefix + "[Shutdown] Browser processes did not close within 2 seconds - continuing");
                    }
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] Browser processes closed");

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    BrowserRun.LogPrefix + "[Shutdown] Error closing browser processes: " + ex.Message);
                return PhaseResult.Successful();
            }
        }

        public async Task<PhaseResult> CleanTemporaryFilesAsync()
        {
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "[Shutdown] Cleaning temporary files: " + ctx.UserDataDir);

                // A null or empty directory skips deletion entirely but still counts as success.
                if (!string.IsNullOrEmpty(ctx.UserDataDir))
                {
                    // Passes 3 and 500 to the cleanup helper; a false result is only logged as a
                    // warning.
                    bool cleanupSuccess = await BrowserDirectoryCleanup.CleanupUserDataDirectoryAsync(
                        ctx.UserDataDir,
                        3,
                        500);

                    if (cleanupSuccess)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            BrowserRun.LogPrefix + "[Shutdown] Temporary files cleaned successfully");
                    }
                    else
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            BrowserRun.LogPrefix + "[Shutdown] Failed to fully clean temporary files");
                    }
                }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    BrowserRun.LogPrefix + "[Shutdown] Error cleaning temporary files: " + ex.Message);
                return PhaseResult.Successful();
            }
        }

        /// <summary>
        /// Each delegate is invoked only when its turn comes, so a halt means later phases never
        /// start. An empty sequence returns success. ConfigureAwait(false) means continuations need
        /// not resume on the caller's context.
        /// </summary>
        public async Task<PhaseResult> ExecutePhasesSequentiallyAsync(IEnumerable<Func<Task<PhaseResult>>> phases)
        {
            foreach (Func<Task<PhaseResult>> phaseFunc in phases)
            {
                PhaseResult result;
                try
                {
                    result = await phaseFunc().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                        BrowserRun.LogPrefix + "Phase threw exception: " + ex.Message);
                    // A thrown exception becomes a failed result carrying its message instead of
                    // propagating to the caller.
                    return PhaseResult.Failed("Phase exception: " + ex.Message);
                }

                if (result == null || !result.Success)
                {
                    string msg = result?.ErrorMessage ?? "Phase returned null or unsuccessful result";
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        BrowserRun.LogPrefix + "Pipeline halted: " + msg);
                    // An unsuccessful result is returned as is, so the caller sees that phase's
                    // own ErrorMessage. A null result is replaced with a failure that carries the
                    // default message.
                    return result ?? PhaseResult.Failed(msg);
                }
            }

            return PhaseResult.Successful();
        }
    }
}

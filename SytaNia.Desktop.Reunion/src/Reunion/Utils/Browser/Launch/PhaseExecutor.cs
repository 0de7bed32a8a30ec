/*
 * Runs a browser launch as an ordered list of phases. One RunContext is held for the run, and
 * every executor created here gets that same context, so state stored by one phase is what later
 * phases read. Each Create call returns a new instance and nothing is cached. Sequence classes
 * build arrays of phase delegates from these executors and pass them to
 * ExecutePhasesSequentiallyAsync. That method awaits the phases one at a time and folds exceptions
 * and failed results into a single PhaseResult.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch
{
    /// <summary>
    /// Central phase orchestration coordinator.
    /// Creates phase executor instances and executes phase sequences.
    /// </summary>
    public class PhaseExecutor
    {
        private readonly RunContext ctx;

        public PhaseExecutor(RunContext context)
        {
            // A null context is rejected here, so no other member checks ctx before using it.
            ctx = context ?? throw new ArgumentNullException(nameof(context));
        }

        public BrowserSession GetSession()
        {
            // Reads the context at call time, so this is null until a phase stores a session. The
            // sequence classes check for null before using it.
            return ctx.CurrentSession;
        }
        // -----------------------------
        // Executor Instances
        // -----------------------------

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.PreparePhaseExecutor CreatePrepareExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.PreparePhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.SessionPhaseExecutor CreateSessionExecutor()
        {
            // The session executor gets its own new shutdown executor rather than one shared with
            // CreateExitExecutor. Both still act on the same context.
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.SessionPhaseExecutor(ctx, CreateShutdownExecutor());
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.WindowPhaseExecutor CreateWindowExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.WindowPhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.DevToolsPhaseExecutor CreateDevToolsExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.DevToolsPhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.AuthenticationPhaseExecutor CreateAuthenticationExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.AuthenticationPhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.NavigationPhaseExecutor CreateNavigationExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.NavigationPhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.MonitoringPhaseExecutor CreateMonitoringExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.MonitoringPhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.ShutdownPhaseExecutor CreateShutdownExecutor()
        {
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.ShutdownPhaseExecutor(ctx);
        }

        public SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.ExitPhaseExecutor CreateExitExecutor()
        {
            var shutdown = CreateShutdownExecutor();
            return new SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors.ExitPhaseExecutor(ctx, shutdown);
        }

        // -----------------------------
        // Core Pipeline Executors
        // -----------------------------

        /// Executes phases sequentially, stopping on first failure.
        /// Returns the failed PhaseResult for debugging.
        public async Task<PhaseResult> ExecutePhasesSequentiallyAsync(IEnumerable<Func<Task<PhaseResult>>> phases)
        {
            // A phase is invoked only after the previous one's task has finished. An empty list
            // returns success without running anything.
            foreach (var phase in phases)
            {
                PhaseResult result;

                try
                {
                    // Because of ConfigureAwait(false), later phases may start on a thread-pool
                    // thread instead of the caller's thread.
                    result = await phase().ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // Convert any cancellation to a failed result so all phases share one exit path.
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        BrowserRun.LogPrefix + "Phase cancelled by OperationCanceledException");
                    return PhaseResult.Failed("Cancelled");
                }
                catch (Exception ex)
                {
                    // A phase that throws ends the pipeline with a failed result instead of propagating.
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                        BrowserRun.LogPrefix + "Phase threw exception: " + ex.Message);
                    return PhaseResult.Failed("Phase exception: " + ex.Message);
                }

                // This check must come before the hard-failure test below. A result with Success
                // false and CanContinue true is logged and skipped, and would halt the run if the
                // two checks were swapped. Example: if A soft-fails and B succeeds, the pipeline
                // goes on to C.
                if (result != null && !result.Success && result.CanContinue)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        BrowserRun.LogPrefix + "Phase soft-failed, continuing: " + result.ErrorMessage);
                    continue;
                }

                if (result == null || !result.Success)
                {
                    string err = result?.ErrorMessage ?? "Phase returned null or unsuccessful result";

                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        BrowserRun.LogPrefix + "Pipeline halted: " + err);

                    // A phase's own result object is returned unchanged, so its message and flags
                    // reach the caller. A null result is replaced with Failed("Phase returned null
                    // or unsuccessful result"), and no later phase runs.
                    return result ?? PhaseResult.Failed(err);
                }
            }

            // Reached when every phase either succeeded or soft-failed, so a soft failure still
            // ends in overall success.
            return PhaseResult.Successful();
        }
    }
}

/*
 * Shuts down a browser session. It gets a shutdown executor from the given PhaseExecutor and
 * passes four steps, in this order, to ExecutePhasesSequentiallyAsync: stop monitors, close
 * DevTools connections, close browser processes, and clean temporary files. The constructor's
 * session is shared by the first three steps.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using System;
using System.Threading.Tasks;
namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Orchestrates the shutdown phase.
    /// </summary>
    public class ShutdownPhaseSequence : IPhaseSequence
    {
        private readonly BrowserSession session;
        public ShutdownPhaseSequence(BrowserSession session ) 
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Executes the shutdown phase.
        /// </summary>
        public Task<PhaseResult> ExecuteAsync(PhaseExecutor phaseExecutor)
        {
            // A new shutdown executor is requested on each call.
            var executor = phaseExecutor.CreateShutdownExecutor();

            // Each step is wrapped in a lambda, so nothing runs until
            // ExecutePhasesSequentiallyAsync invokes it; the array order is the order handed over.
            var phases = new Func<Task<PhaseResult>>[]
            {
                async () => await executor.StopAllMonitorsAsync(session),
                async () => await executor.CloseDevToolsConnectionsAsync(session),
                async () => await executor.CloseBrowserProcessesAsync(session),
                async () => await executor.CleanTemporaryFilesAsync(),
            };

            // The task is returned unawaited, so this method is not async and adds no state
            // machine.
            return phaseExecutor.ExecutePhasesSequentiallyAsync(phases);
        }
    }
}

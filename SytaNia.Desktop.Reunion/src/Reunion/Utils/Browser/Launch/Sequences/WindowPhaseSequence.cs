/*
 * Places the browser window once its handle is known. It validates the monitor configuration,
 * positions the window on a monitor and brings it to the foreground, passing them in that order to
 * the window executor's own ExecutePhasesSequentiallyAsync.
 */
using System;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors;
using System.Collections.Generic;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Orchestrates the window management phase.
    /// </summary>
    public class WindowPhaseSequence
    {
        /// <summary>
        /// Required at construction and shared with the handle-capture step in
        /// StartupPhaseSequence.
        /// </summary>
        private readonly WindowPhaseExecutor executor;

        public WindowPhaseSequence(WindowPhaseExecutor executor)
        {
            this.executor = executor ?? throw new ArgumentNullException(nameof(executor));
        }

        /// <summary>
        /// Executes the window management phase.
        /// </summary>
        public async Task<PhaseResult> ExecuteAsync()
        {
            // A fresh list is built on each call; the lambdas delay every step until the executor
            // invokes them in list order.
            var phases = new List<Func<Task<PhaseResult>>>
            {
                async () => await executor.ValidateMonitorConfigurationAsync(),
                async () => await executor.PositionWindowOnMonitorAsync(),
                async () => await executor.BringWindowToForegroundAsync()
            };

            return await executor.ExecutePhasesSequentiallyAsync(phases);
        }
    }
}

using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Phase sequence used when restarting the browser:
    /// navigates to the target URL, positions the window and brings it to the foreground.
    /// </summary>
    public class RestartPhaseSequence : IPhaseSequence
    {
        /// <summary>
        /// Runs in a fixed order. It navigates first, then places the window on its monitor, and
        /// brings it to the front last. Any hard failure stops the steps after it.
        /// </summary>
        public Task<PhaseResult> ExecuteAsync(PhaseExecutor phaseExecutor)
        {
            var window = phaseExecutor.CreateWindowExecutor();
            var navigation = phaseExecutor.CreateNavigationExecutor();

            var phases = new System.Func<Task<PhaseResult>>[]
            {
                navigation.NavigateToTargetUrlAsync,
                window.PositionWindowOnMonitorAsync,
                window.BringWindowToForegroundAsync,
            };

            return phaseExecutor.ExecutePhasesSequentiallyAsync(phases);
        }
    }
}

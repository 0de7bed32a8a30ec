using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Contract implemented by every phase sequence.
    /// </summary>
    public interface IPhaseSequence
    {
        /// <summary>
        /// Executes the sequence against the supplied executor.
        /// </summary>
        /// <param name="executor">The executor.</param>
        /// <returns>The outcome reported by the sequence.</returns>
        Task<PhaseResult> ExecuteAsync(PhaseExecutor executor);
    }
}

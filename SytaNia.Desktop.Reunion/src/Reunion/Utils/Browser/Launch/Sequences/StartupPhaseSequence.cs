/*
 * Starts a browser in two batches. The first prepares, creates and starts the session, captures
 * the window handle, and runs the window placement sequence. The second, unless DevTools is
 * disabled, opens the DevTools connection, initializes the startup bridge and enables browser
 * messaging. All four executors come from the same PhaseExecutor before either batch runs, so
 * handle capture and the window sequence share one window executor. The DisableDevTools flag is
 * read from the session only after the first batch finishes.
 */
using System;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors;
using MelriVik.Omni.Domain.DataModel.Base.Log;
namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Orchestrates the startup phase.
    /// </summary>
    public class StartupPhaseSequence : IPhaseSequence
    {
        public StartupPhaseSequence( )
        {
        }
        /// <summary>
        /// Executes the startup phase.
        /// </summary>
        public async Task<PhaseResult> ExecuteAsync(PhaseExecutor phaseExecutor)
        {
            var prepareExecutor = phaseExecutor.CreatePrepareExecutor();
            var sessionExecutor = phaseExecutor.CreateSessionExecutor();
            var windowExecutor = phaseExecutor.CreateWindowExecutor();
            var devToolsExecutor = phaseExecutor.CreateDevToolsExecutor();

            // WindowPhaseSequence is constructed inside its lambda, so it exists only when that
            // step is reached, after the handle has been captured.
            var result = await phaseExecutor.ExecutePhasesSequentiallyAsync(new Func<Task<PhaseResult>>[] {
                async () => await prepareExecutor.PrepareAsync(),
                async () => await sessionExecutor.CreateSessionAsync(),
                async () => await sessionExecutor.StartAsync(),
                async () => await windowExecutor.CaptureWindowHandleAsync(),
                async () => await new WindowPhaseSequence(windowExecutor).ExecuteAsync()
            });

            // If a critical phase failed, stop — no point proceeding to CDP.
            if (!result.Success && !result.CanContinue)
                return result;

            // Skip CDP phases if DevTools is explicitly disabled.
            if (phaseExecutor.GetSession()?.StartupConfig?.DisableDevTools == true)
            {
                // Reached only when the flag is exactly true; a null session or StartupConfig lets
                // the DevTools batch run.
                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "DevTools disabled — skipping CDP phases");
                // A new success is returned here, so a first-batch result with Success false and
                // CanContinue true is reported as success when DevTools is disabled.
                return PhaseResult.Successful();
            }

            // The returned result is the second batch's alone; a continuable failure from the
            // first batch is not carried forward.
            return await phaseExecutor.ExecutePhasesSequentiallyAsync(new Func<Task<PhaseResult>>[] {
                async () => await devToolsExecutor.GetDevtoolsConnectionAsync(),
                async () => await devToolsExecutor.InitializeStartupBridgeAsync(),
                async () => await devToolsExecutor.EnableBrowserMessagingAsync()
            });
        }
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Phase sequence responsible for monitoring the running browser session.
    /// Runs until the monitoring ends or is cancelled.
    /// 
    /// This is a blocking phase that runs while the browser is active.
    /// </summary>
    public class MonitorPhaseSequence : IPhaseSequence
    {
        /// <summary>
        /// Cancelling this token is what ends the otherwise blocking monitoring loop.
        /// </summary>
        private readonly CancellationToken cancellationToken;

        public MonitorPhaseSequence(CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Blocks until monitoring ends. Cancellation gives a Cancelled result, any other error
        /// gives Failed, and nothing is thrown to the caller.
        /// </summary>
        public async Task<PhaseResult> ExecuteAsync(PhaseExecutor executor)
        {
            try
            {
                // Created before the session check, even though it is only used when offline
                // checking is enabled.
                var monitoring = executor.CreateMonitoringExecutor();
                var session = executor.GetSession();

                // Check if session exists before using it
                if (session == null)
                {
                    return PhaseResult.Failed("No active session to monitor");
                }

                if (session.AppConfig?.DisableWhenOffline ?? false)
                {
                    // Start service checking in parallel (not blocking)
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        BrowserRun.LogPrefix + "Starting service checking in parallel (monitor phase)...");
                    // The task is stored on the session and not awaited here, so its errors are
                    // not caught by this method.
                    session.ServiceCheckTask = monitoring.StartServiceCheckingAsync();
                }


                // Monitoring loop - runs until cancelled or browser closes
                await session.StartMonitoringAsync(cancellationToken);

                return PhaseResult.Successful();
            }
            catch (OperationCanceledException)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + "Monitor cancelled by cancellation token");
                // Returns Cancelled, unlike the sequential executor, so the startup-fail handler
                // can treat it as a quiet cancel.
                return PhaseResult.Cancelled("Monitor cancelled");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                    BrowserRun.LogPrefix + "Monitor failed: " + ex.Message);
                return PhaseResult.Failed("Monitor failed: " + ex.Message);
            }
        }
    }
}

/*
 * Runs the optional service check used when DisableWhenOffline is set, and waits for it while
 * still honouring user cancellation. StartServiceCheckingAsync returns the checker's task without
 * awaiting it, and CheckServicesStatusAsync later reads a task from ServiceCheckTask on the
 * session, so the two calls meet only through that property.
 */
using System;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Utilities;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors
{
    public class MonitoringPhaseExecutor
    {
        private readonly RunContext ctx;

        public MonitoringPhaseExecutor(RunContext context)
        {
            ctx = context ?? throw new ArgumentNullException(nameof(context));
        }

        public Task<bool> StartServiceCheckingAsync()
        {
            try
            {
                // When DisableWhenOffline is false, no checker is created and a completed true
                // result is returned.
                if (!ctx.CurrentSession.AppConfig.DisableWhenOffline)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Info, BrowserRun.LogPrefix + "Service checking is disabled (DisableWhenOffline=false)");
                    return Task.FromResult(true);
                }

                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Starting service checker in parallel...");
                var checker = new BrowserServiceChecker(ctx.CurrentSession);
                // Only exceptions thrown before the task is returned are caught here; failures
                // inside the running check surface through the returned task.
                return checker.CheckServicesAsync(ctx.CancellationToken);
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Error, BrowserRun.LogPrefix + "StartServiceCheckingAsync exception: " + ex.Message);
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Polls every 500 ms until the task completes, checking for cancel on each pass; a null
        /// task, or completion whatever its bool result, gives success. The delay uses the run's
        /// cancellation token, so cancelling it throws out of this method.
        /// </summary>
        public async Task<PhaseResult> CheckServicesStatusAsync()
        {
            if (ctx.CurrentSession.ServiceCheckTask != null)
            {
                while (!ctx.CurrentSession.ServiceCheckTask.IsCompleted)
                {
                    var cancelResult = await ctx.CurrentSession.CheckCancelAndReturnResultAsync();
                    if (cancelResult != null)
                    {
                        return cancelResult;
                    }

                    await Task.Delay(500, ctx.CancellationToken);
                }

                return PhaseResult.Successful();
            }

            return PhaseResult.Successful();
        }
    }
}

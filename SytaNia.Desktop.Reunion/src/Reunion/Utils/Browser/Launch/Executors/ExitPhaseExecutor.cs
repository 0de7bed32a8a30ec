/*
 * Handles a logout or exit request by detaching the session's browser message handler, replacing
 * the main window's page with a shutdown page, and then asking the session to shut down. The page
 * is written by script over the DevTools connection, so a main window with a connection is
 * required; without one the phase fails before anything else happens. Errors while detaching or
 * drawing the page are logged and do not stop the shutdown request.
 */
using System;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.DevTools;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors
{
    public class ExitPhaseExecutor
    {
        private readonly RunContext ctx;

        public ExitPhaseExecutor(RunContext context, ShutdownPhaseExecutor shutdownExecutor)
        {
            ctx = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Order matters: the handler is detached first so nothing the page sends during exit
        /// reaches the session, and RequestShutdown comes only after the shutdown page has been
        /// injected or its injection has failed.
        /// </summary>
        public async Task<PhaseResult> HandleExitAsync()
        {
            var window = ctx.CurrentSession.MainWindow;
            if (window?.DevToolsConnection == null)
            {
                return PhaseResult.Failed("No DevTools connection available");
            }

            LogService.GetInstance()
                .Log(LogLevel.Info, BrowserRun.LogPrefix + "HandleExitAsync: Logout/exit triggered");

            try
            {
                window.MessageReceived -= ctx.CurrentSession.OnBrowserMessageReceived;
                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Unsubscribed from browser messages during exit");
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Could not unsubscribe from browser messages: " + ex.Message);
            }

            LogService.GetInstance()
                .Log(LogLevel.Info, BrowserRun.LogPrefix + "Showing shutdown page immediately (HandleExitAsync)");
            await ShowShutdownPageAsync(window);

            ctx.CurrentSession.RequestShutdown();
            return PhaseResult.Successful();
        }

        /// <summary>
        /// Swallows every exception, so HandleExitAsync always goes on to RequestShutdown.
        /// </summary>
        private async Task ShowShutdownPageAsync(BrowserWindow window)
        {
            try
            {
                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "ShowShutdownPageAsync - START");

                // stop any pending navigation so our document.open doesn't get clobbered
                try 
                { 
                    await window.ExecuteScriptAsync("window.stop()"); 
                    LogService.GetInstance().Log(LogLevel.Info, BrowserRun.LogPrefix + "Stopped pending navigation"); 
                } 
                catch (Exception ex) 
                { 
                    LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Could not stop navigation: " + ex.Message); 
                }

                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Injecting shutdown HTML using document.open/write...");
                LogService.GetInstance()
                    .Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Shutdown requires auth: {ctx.CurrentSession.CancelRequiresAuth}");
                // The injected script is built from whether cancelling requires authentication and
                // from the startup localization and styles; its returned value is only logged.
                var result = await window.ExecuteScriptAsync(BrowserShutdownJavascript.Get(ctx.CurrentSession.CancelRequiresAuth, ctx.CurrentSession.StartupConfig.Localization, ctx.CurrentSession.StartupConfig.Styles));
                
                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Shutdown page injected, result: " + result);
                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "ShowShutdownPageAsync - END (Success)");
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Error, BrowserRun.LogPrefix + "ShowShutdownPageAsync - FAILED: " + ex.Message);
                LogService.GetInstance()
                    .Log(LogLevel.Error, BrowserRun.LogPrefix + "Stack trace: " + ex.StackTrace);
            }
        }
    }
}

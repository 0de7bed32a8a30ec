/*
 * Drives the DevTools phases of a browser launch. It polls the local remote-debugging endpoint
 * until the waiting page appears, connects to that page and records it as the session's main
 * window. Later phases build on that window: a startup status bridge, browser-to-app console
 * messaging and a flush of queued page messages. Each later step reads
 * ctx.CurrentSession.MainWindow, so GetDevtoolsConnectionAsync has to succeed first; without a
 * connection those steps log a warning and return success. Most phases turn their own exceptions
 * into a logged success, while CheckCancelAsync reports a failure, and reinitFlag is the only
 * state changed after construction.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.DevTools;
using SytaNia.Desktop.Reunion.Utils.Browser.Bridge;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors
{
    public class DevToolsPhaseExecutor
    {
        private readonly RunContext ctx;
        /// <summary>
        /// Holds 0 when idle and 1 while a reinjection is scheduled or running; it is changed only
        /// through Interlocked because it is set in the DevTools event callback and cleared on a
        /// thread-pool task.
        /// </summary>
        private int reinitFlag;

        public DevToolsPhaseExecutor(RunContext context)
        {
            ctx = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Wraps the polling loop below and reduces any failure, whether cancellation or timeout,
        /// to the single reason "No devtools".
        /// </summary>
        public async Task<PhaseResult> GetDevtoolsConnectionAsync()
        {
            var result = await GetDevToolsHandleAsync(ctx.CancellationToken);

            if (!result.Success){
                return PhaseResult.Failed("No devtools");
            }

            return PhaseResult.Successful();
        }

        private async Task<PhaseResult> GetDevToolsHandleAsync(CancellationToken cancellationToken)
        {
            int port = ctx.CurrentSession.GetConfiguration().RemoteDebuggingPort;
            string debugUrl = $"http://localhost:{port}/json";
            // With the one-second delay at the end of each pass, 30 passes give the browser
            // roughly thirty seconds plus request time to open its port and load the waiting page.
            int maxRetries = 30;

            for (int retry = 0; retry < maxRetries; retry++)
            {
                // Cancellation is checked once per pass, before the request is made.
                if (cancellationToken.IsCancellationRequested)
                {
                    return PhaseResult.Failed("Cancelled");
                }

                try
                {
                    string response = await ctx.HttpClient.GetStringAsync(debugUrl, cancellationToken);
                    var targets = JsonSerializer.Deserialize<ChromeTarget[]>(response);
                    // Only a local file target whose URL includes BrowserWaiting.html is accepted,
                    // so other entries in the list are skipped; a null array from the JSON leaves
                    // the target null and the loop tries again.
                    var browserWaitingTarget = targets?.FirstOrDefault(x => x.Url.StartsWith("file://") && x.Url.Contains("BrowserWaiting.html"));
                    if (browserWaitingTarget != null)
                    {
                        var connection = new DevToolsConnection(browserWaitingTarget.WebSocketDebuggerUrl, browserWaitingTarget.Id);
                        // When the socket does not connect, control falls through to the delay and
                        // the next pass makes a fresh request and a new connection.
                        if (await connection.ConnectAsync())
                        {
                            var existingBrowserWindow = ctx.CurrentSession.MainWindow;
                            // Updating the existing window in place keeps the state it already
                            // holds, such as its native handle, and only attaches the DevTools
                            // target identity and connection.
                            if (existingBrowserWindow != null)
                            {
                                LogService.GetInstance()
                                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Updating existing BrowserWindow with DevTools connection (preserving native handle)");
                                existingBrowserWindow.TargetId = browserWaitingTarget.Id;
                                existingBrowserWindow.Title = browserWaitingTarget.Title;
                                existingBrowserWindow.Url = browserWaitingTarget.Url;
                                existingBrowserWindow.DevToolsConnection = connection;
                                existingBrowserWindow.IsMain = true;
                            }
                            else
                            {
                                LogService.GetInstance()
                                    .Log(LogLevel.Warning, BrowserRun.LogPrefix + "No existing BrowserWindow found - creating new one");
                                var browserWindow = new BrowserWindow
                                {
                                    TargetId = browserWaitingTarget.Id,
                                    Title = browserWaitingTarget.Title,
                                    Url = browserWaitingTarget.Url,
                                    DevToolsConnection = connection,
                                    IsMain = true
                                };
                                ctx.CurrentSession.SetMainWindow(browserWindow);
                            }
                            return PhaseResult.Successful();
                        }
                    }
                }
                catch
                {
                }

                // Startup errors such as a refused connection before the port opens or unparsable
                // JSON are swallowed above, so the loop simply waits a second and tries again.
                await Task.Delay(1000, cancellationToken);
            }

            return PhaseResult.Failed("Timeout waiting for DevTools target after 30 seconds");
        }
        /// <summary>
        /// Does its work synchronously and returns a completed task; the bridge is optional, so a
        /// missing connection or a constructor exception still yields success and NotifyStartup
        /// then only logs.
        /// </summary>
        public Task<PhaseResult> InitializeStartupBridgeAsync()
        {
            try
            {
                var mainWindow = ctx.CurrentSession.MainWindow;
                if (mainWindow?.DevToolsConnection == null)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Cannot initialize StartupBrowserBridge - no DevTools connection (non-critical)");
                    return Task.FromResult(PhaseResult.Successful());
                }

                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Initializing StartupBrowserBridge");
                var startupBridge = new StartupBrowserBridge(mainWindow, true);
                // Stored on the session, which is where NotifyStartup looks for it.
                ctx.CurrentSession.StartupBrowserBridge = startupBridge;

                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "StartupBrowserBridge initialized successfully");
                return Task.FromResult(PhaseResult.Successful());
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Warning, BrowserRun.LogPrefix + "StartupBrowserBridge initialization failed (non-critical, continuing): " + ex.Message);
                return Task.FromResult(PhaseResult.Successful());
            }
        }

        /// <summary>
        /// A non-null result from the session means the user cancelled on the waiting page and is
        /// passed back unchanged; unlike the other phases, an exception here becomes a failure.
        /// </summary>
        public async Task<PhaseResult> CheckCancelAsync()
        {
            try
            {
                var cancelResult = await ctx.CurrentSession.CheckCancelAndReturnResultAsync();
                if (cancelResult != null)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Info, BrowserRun.LogPrefix + "User clicked Cancel in BrowserWaiting.html");
                    return cancelResult;
                }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Error, BrowserRun.LogPrefix + "CheckCancelAsync error: " + ex.Message);
                return PhaseResult.Failed("Cancel check failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Logs the message and, when a startup bridge exists, shows it on the waiting page; the
        /// optional delay in milliseconds holds the caller, e.g. 500 keeps a status visible for
        /// half a second, and takes no cancellation token. Any error is logged and reported as
        /// success.
        /// </summary>
        public async Task<PhaseResult> NotifyStartup(string msg, int delay = 0)
        {
            try
            {
                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "[Startup] " + msg);

                if (ctx.CurrentSession?.StartupBrowserBridge != null)
                {
                    await ctx.CurrentSession.StartupBrowserBridge.UpdateStatusAsync(msg);
                }
                if (delay > 0)
                {
                    await Task.Delay(delay);
                }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Warning, BrowserRun.LogPrefix + "[Startup] Failed to notify: " + ex.Message);
                return PhaseResult.Successful();
            }
        }

        public async Task<PhaseResult> EnableBrowserMessagingAsync()
        {
            try
            {
                var window = ctx.CurrentSession?.MainWindow;
                if (window?.DevToolsConnection == null)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Cannot enable browser messaging - no DevTools connection");
                    return PhaseResult.Successful();
                }

                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Enabling browser-to-app messaging...");

                // If listening cannot be enabled, the handler is not attached and no context-reset
                // subscription is made.
                if (!await window.EnableConsoleMessageListeningAsync())
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Failed to enable console listening");
                    return PhaseResult.Successful();
                }

                // Removing before adding keeps the session handler from being attached twice when
                // this phase or the reinjection below runs again.
                window.MessageReceived -= ctx.CurrentSession.OnBrowserMessageReceived;
                window.MessageReceived += ctx.CurrentSession.OnBrowserMessageReceived;

                LogService.GetInstance()
                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Browser messaging enabled");

                // handle execution context resets/navigations so we can reinject bootstrap and messaging
                void DevToolsConnectionOnOnEvent(JsonElement json)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Debug, BrowserRun.LogPrefix + "DevTools event: Runtime.executionContextsCleared");
                    // schedule reinit asynchronously, prevent recursive fire storms
                    if (Interlocked.CompareExchange(ref reinitFlag, 1, 0) != 0)
                    {
                        return;
                    }

                    // The callback returns at once and the work runs on the thread pool; events
                    // that arrive while the flag is 1 are dropped, so one reinjection covers a
                    // burst of resets.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            // Gives the page 150 ms after the reset before listening is re-enabled
                            // and scripts run in the new context.
                            await Task.Delay(150);

                            LogService.GetInstance()
                                .Log(LogLevel.Info, BrowserRun.LogPrefix + "DevTools detected navigation/context reset - reinitializing messaging");

                            try
                            {
                                // Repeats the outer setup, then runs the three injection scripts
                                // in fixed order.
                                await window.EnableConsoleMessageListeningAsync();
                                window.MessageReceived -= ctx.CurrentSession.OnBrowserMessageReceived;
                                window.MessageReceived += ctx.CurrentSession.OnBrowserMessageReceived;

                                await window.ExecuteScriptAsync(JavascriptInjections.InAppshell());
                                await window.ExecuteScriptAsync(JavascriptInjections.ChromeWebviewPostMessageApi());
                                await window.ExecuteScriptAsync(JavascriptInjections.ChromeWebviewPostMessageVerification());

                                LogService.GetInstance()
                                    .Log(LogLevel.Info, BrowserRun.LogPrefix + "Reinitialized browser messaging and bridge after navigation");
                            }
                            catch (Exception ex)
                            {
                                LogService.GetInstance()
                                    .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Failed reinitializing browser messaging: " + ex.Message);
                            }
                        }
                        finally
                        {
                            // Clearing the flag in finally lets the next context reset schedule a
                            // new reinjection even when this one threw.
                            Interlocked.Exchange(ref reinitFlag, 0);
                        }
                    });
                }

                try
                {
                    // Subscribing only after listening was enabled ties reinjection to a working
                    // console listener; a failed subscribe is logged and the phase still succeeds.
                    window.DevToolsConnection.Subscribe("Runtime.executionContextsCleared", DevToolsConnectionOnOnEvent);
                }
                catch (Exception ex)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Could not subscribe to navigation events: " + ex.Message);
                }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Error, BrowserRun.LogPrefix + "EnableBrowserMessagingAsync error: " + ex.Message);
                return PhaseResult.Successful();
            }
        }

        public async Task<PhaseResult> FlushBrowserMessagesAsync()
        {
            try
            {
                var window = ctx.CurrentSession?.MainWindow;
                if (window?.DevToolsConnection == null)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Cannot flush browser messages - no DevTools connection");
                    return PhaseResult.Successful();
                }

                try
                {
                    // The script result is compared as text: only "true", in any letter case,
                    // counts as queued, and a null result takes the else branch.
                    var hasQueuedResult = await window.ExecuteScriptAsync("window.hasQueuedMessages()");
                    if (hasQueuedResult?.Equals("true", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        LogService.GetInstance()
                            .Log(LogLevel.Info, BrowserRun.LogPrefix + "Flushing queued messages from browser");
                        await window.ExecuteScriptAsync("window.flushMessageQueue()");
                    }
                    else
                    {
                        // Both branches call flushMessageQueue; the branch only decides which log
                        // line is written.
                        await window.ExecuteScriptAsync("window.flushMessageQueue()");
                        LogService.GetInstance()
                            .Log(LogLevel.Info, BrowserRun.LogPrefix + "DevTools marked as ready (no queued messages)");
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance()
                        .Log(LogLevel.Warning, BrowserRun.LogPrefix + "Failed to flush message queue: " + ex.Message);
                }

                // This runs outside the inner try, so a failure of the verification script is
                // caught by the outer handler and still reported as success.
                await window.ExecuteScriptAsync(JavascriptInjections.ChromeWebviewPostMessageVerification());
                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                LogService.GetInstance()
                    .Log(LogLevel.Error, BrowserRun.LogPrefix + "FlushBrowserMessagesAsync error: " + ex.Message);
                return PhaseResult.Successful();
            }
        }
    }
}

using MelriVik.Omni.Domain.DataModel.Base.Log;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.DevTools;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Display
{
    /// <summary>
    /// A background loop over a browser session that finds the dual display window. StartAsync
    /// returns once the loop runs; SignalStop only cancels it, Stop also waits up to 2 s for it.
    /// </summary>
    public abstract class SessionWatcher
    {
        protected readonly BrowserSession session;
        private CancellationTokenSource cts;
        private Task loop;

        protected SessionWatcher(BrowserSession session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        protected abstract TimeSpan Interval { get; }

        /// <summary>One pass of the loop.</summary>
        protected abstract Task CheckAsync(CancellationToken token);

        public Task StartAsync(CancellationToken cancellationToken)
        {
            if (loop != null && !loop.IsCompleted)
                return Task.CompletedTask;

            cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var token = cts.Token;
            loop = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        await CheckAsync(token);
                        await Task.Delay(Interval, token);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}{GetType().Name}: {ex.Message}");
                    }
                }
            });
            return Task.CompletedTask;
        }

        public void SignalStop()
        {
            try { cts?.Cancel(); }
            catch (ObjectDisposedException) { }
        }

        public void Stop()
        {
            SignalStop();
            try { loop?.Wait(TimeSpan.FromSeconds(2)); }
            catch (AggregateException) { }
            cts?.Dispose();
            cts = null;
            loop = null;
        }

        /// <summary>
        /// Makes <paramref name="window"/> the session's dual window and moves it to the dual
        /// display, unless another watcher got there first.
        /// </summary>
        protected async Task AdoptDualWindowAsync(BrowserWindow window)
        {
            lock (session)
            {
                if (session.DualWindow != null)
                    return;
                session.SetDualWindow(window);
            }
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}{GetType().Name}: dual display window found");
            await session.GetWindowPositioner().PositionDualWindowAsync(window);
        }
    }

    /// <summary>
    /// Places the dual display popup as soon as its native window appears, before its page can be
    /// reached through DevTools, so that it does not show on the main display first.
    /// </summary>
    public class EarlyWindowPositioner : SessionWatcher
    {
        public EarlyWindowPositioner(BrowserSession session) : base(session) { }

        protected override TimeSpan Interval => TimeSpan.FromMilliseconds(100);

        protected override async Task CheckAsync(CancellationToken token)
        {
            var mainHandle = session.MainWindow?.NativeWindow?.Handle ?? IntPtr.Zero;
            var processId = session.MainProcess?.ProcessId ?? 0;
            if (session.DualWindow != null || mainHandle == IntPtr.Zero || processId == 0)
                return;

            bool found = false;
            NativeMethods.EnumWindows((hWnd, lParam) =>
            {
                NativeMethods.GetWindowThreadProcessId(hWnd, out uint windowProcessId);
                if (hWnd != mainHandle && windowProcessId == processId && NativeMethods.IsWindowVisible(hWnd))
                {
                    found = true;
                    return false;
                }
                return true;
            }, IntPtr.Zero);

            if (found)
            {
                await AdoptDualWindowAsync(new BrowserWindow { IsMain = false });
            }
        }
    }

    /// <summary>
    /// Watches the browser's DevTools targets for the dual display page: attaches its target and
    /// DevTools connection to the dual window (placing the window if the early positioner has not),
    /// and forgets the window once its page is gone, so that a reopened popup is placed again.
    /// </summary>
    public class DualDisplayMonitor : SessionWatcher
    {
        private static readonly HttpClient http = new() { Timeout = TimeSpan.FromSeconds(2) };

        public DualDisplayMonitor(BrowserSession session) : base(session) { }

        protected override TimeSpan Interval => TimeSpan.FromMilliseconds(500);

        protected override async Task CheckAsync(CancellationToken token)
        {
            var mainTargetId = session.MainWindow?.TargetId;
            if (string.IsNullOrEmpty(mainTargetId))
                return;

            var port = session.GetConfiguration().RemoteDebuggingPort;
            var json = await http.GetStringAsync($"http://localhost:{port}/json", token);
            var dualTarget = System.Text.Json.JsonSerializer.Deserialize<ChromeTarget[]>(json)?
                .FirstOrDefault(t => t.Type == "page" && t.Id != mainTargetId && !string.IsNullOrEmpty(t.WebSocketDebuggerUrl));

            var dualWindow = session.DualWindow;
            if (dualTarget == null)
            {
                if (dualWindow?.TargetId != null)
                {
                    dualWindow.DevToolsConnection = null;
                    session.SetDualWindow(null);
                }
                return;
            }
            if (dualWindow?.TargetId == dualTarget.Id)
                return;

            var connection = new DevToolsConnection(dualTarget.WebSocketDebuggerUrl, dualTarget.Id);
            if (!await connection.ConnectAsync())
            {
                connection.Dispose();
                return;
            }

            var window = dualWindow ?? new BrowserWindow { IsMain = false };
            window.TargetId = dualTarget.Id;
            window.Title = dualTarget.Title;
            window.Url = dualTarget.Url;
            window.DevToolsConnection = connection;
            if (dualWindow == null)
            {
                await AdoptDualWindowAsync(window);
            }
        }
    }
}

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
        /// Makes <paramref name="window"/> the session's dual window, unless another watcher got
        /// there first, and returns the session's dual window.
        /// </summary>
        protected BrowserWindow AdoptDualWindow(BrowserWindow window)
        {
            lock (session)
            {
                if (session.DualWindow == null)
                {
                    session.SetDualWindow(window);
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}{GetType().Name}: dual display window found");
                }
                return session.DualWindow;
            }
        }
    }

    /// <summary>
    /// Takes note of the dual display popup as soon as its native window appears, before its page
    /// can be reached through DevTools; the DualDisplayMonitor places it once its target is known.
    /// </summary>
    public class EarlyWindowPositioner : SessionWatcher
    {
        public EarlyWindowPositioner(BrowserSession session) : base(session) { }

        protected override TimeSpan Interval => TimeSpan.FromMilliseconds(100);

        protected override Task CheckAsync(CancellationToken token)
        {
            var mainHandle = session.MainWindow?.NativeWindow?.Handle ?? IntPtr.Zero;
            var processId = session.MainProcess?.ProcessId ?? 0;
            if (session.DualWindow != null || mainHandle == IntPtr.Zero || processId == 0)
                return Task.CompletedTask;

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
                AdoptDualWindow(new BrowserWindow { IsMain = false });
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Watches the browser's DevTools targets for the dual display page: attaches its target and
    /// DevTools connection to the dual window (the one the early positioner noted, if any) and
    /// places it on the dual display, and forgets the window once its page is gone, so that a
    /// reopened popup is placed again.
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

            // The connection goes to the session's dual window, whichever watcher adopted it;
            // setting it disposes the window's previous one.
            var window = AdoptDualWindow(new BrowserWindow { IsMain = false });
            window.TargetId = dualTarget.Id;
            window.Title = dualTarget.Title;
            window.Url = dualTarget.Url;
            window.DevToolsConnection = connection;
            await session.GetWindowPositioner().PositionDualWindowAsync(window);
        }
    }
}

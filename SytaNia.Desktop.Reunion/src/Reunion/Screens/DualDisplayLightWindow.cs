/*
 * Hosts a WebView2 page in a window placed on a monitor other than the main window's, and forwards
 * the page's web messages to the callback given at construction. The constructor starts a display
 * watcher; once enumeration completes, the window moves to the chosen display, waits a second,
 * applies the saved full-screen setting, and only then subscribes to runtime full-screen messages.
 * The isClosed flag is checked after each await so that async steps still pending stop once the
 * window has closed. ConfigureWebView2Settings reads CoreWebView2, which InitWindow creates, so
 * InitWindow must be awaited first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using SytaNia.Desktop.Reunion.Utils;
using SytaNia.Desktop.Reunion.Utils.Messages;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.Web.WebView2.Core;
using WinRT;

namespace SytaNia.Desktop.Reunion.Screens
{
    public sealed partial class DualDisplayLightWindow : Window
    {
        /// <summary>
        /// Callback that receives every web message from the page; it may be null, in which case
        /// messages are dropped.
        /// </summary>
        private Action<Microsoft.UI.Xaml.Controls.WebView2, Microsoft.Web.WebView2.Core.CoreWebView2WebMessageReceivedEventArgs> onWebMessageReceived;
        public CoreWebView2 CoreWebView2 => WebView2.CoreWebView2;
        /// <summary>
        /// Filled by the watcher's Added handler and read once when enumeration completes.
        /// </summary>
        private List<DisplayArea> displayAreas;
        /// <summary>
        /// Set when the window closes, so delayed full-screen steps that resume afterwards do
        /// nothing.
        /// </summary>
        private bool isClosed;
        /// <summary>
        /// True while ApplyFullScreen is running, so overlapping requests are refused rather than
        /// interleaved.
        /// </summary>
        private bool applyInProgress;

        public DualDisplayLightWindow(Action<Microsoft.UI.Xaml.Controls.WebView2, Microsoft.Web.WebView2.Core.CoreWebView2WebMessageReceivedEventArgs> onWebMessageReceived, string pageTitle, int displayNumber = 1)
        {
            this.InitializeComponent();
            this.onWebMessageReceived = onWebMessageReceived;
            DisplayAreaWatcher watcher = DisplayArea.CreateWatcher();
            watcher.Added += (sender, args) => displayAreas.Add(args);
            watcher.EnumerationCompleted += async (sender, args) =>
            {
                watcher.Stop();
                AppWindow appWindow = this.GetAppWindow();
                DisplayArea displayArea = SelectDualDisplay(displayAreas, displayNumber);

                if (displayArea != null)
                {
                    // Keeps the window's current position and size, taken relative to the chosen
                    // display area, which moves the window onto that monitor.
                    appWindow.MoveAndResize(new
                        Windows.Graphics.RectInt32(appWindow.Position.X, appWindow.Position.Y, appWindow.Size.Width, appWindow.Size.Height), displayArea);
                }

                // The window can close during this delay, hence the isClosed check right after it.
                await Task.Delay(1000);

                if (isClosed)
                    return;

                try
                {
                    // With no saved value the window starts full screen.
                    if (Plugin.Settings.CrossSettings.Current.GetValueOrDefault("DualDisplayWindowFullScreenKey", true))
                    {
                        await TryEnterFullScreen();
                    }
                    else
                    {
                        TryExitFullScreen();
                    }

                    // Runtime full-screen requests are accepted only after the startup state has
                    // been applied, and the registration is removed on close; a window closed
                    // during the full-screen call is not registered.
                    if (!isClosed)
                        StrongReferenceMessenger.Default.Register<DualDisplayFullScreenMessage>(this, (recipient, message) => ApplyFullScreen(message.FullScreen));
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Error, "DualDisplayLightWindow: failed to apply startup fullscreen state: " + ex.Message);
                }
            };
            // Must be assigned before Start, because the Added handler appends to this list as
            // soon as the watcher runs.
            displayAreas = new List<DisplayArea>();
            watcher.Start();

            AppWindow window = this.GetAppWindow();
            window.Title = pageTitle;
            window.SetIcon("Assets/logo.ico");
        }

        /// <summary>
        /// The display for a dual display window: the <paramref name="displayNumber"/>-th of the
        /// displays other than the main window's.
        /// </summary>
        internal static DisplayArea SelectDualDisplay(List<DisplayArea> displayAreas, int displayNumber)
        {
            DisplayArea displayArea = null;

            var mainWindowAppWindow = (Microsoft.UI.Xaml.Application.Current as App).MainWindow.GetAppWindow();
            DisplayArea mainWindowDisplayArea = DisplayArea.GetFromWindowId(mainWindowAppWindow.Id, DisplayAreaFallback.Primary);
            // Example: the main window is on display A, and B (1280 wide) and C (1920 wide) are
            // the others, so the list is [B, C]. Number 1 gives B, 2 gives C, and 3 or 0 fall back
            // to B.
            var dualMonitors = displayAreas.Where(x => x.DisplayId != mainWindowDisplayArea.DisplayId).OrderBy(x => x.WorkArea.Width).ToList();
            // A number out of range (past the end, or zero and below) falls back to the narrowest
            // monitor; with no second monitor the list is empty and the window stays where it is.
            if (displayNumber < 1 || displayNumber > dualMonitors.Count())
            {
                displayArea = dualMonitors.FirstOrDefault();
            }
            else
            {
                displayArea = dualMonitors[displayNumber - 1];
            }
            return displayArea;
        }

        /// <summary>
        /// The method is async void, so a caller cannot await it or catch its exceptions. The
        /// message handler is attached last, after the settings and the optional console logging
        /// are set up.
        /// </summary>
        public async void ConfigureWebView2Settings()
        {
            Utils.Utils.WebView2Utils.DefaultCoreWebView2Settings(WebView2.CoreWebView2.Settings);

            if (Plugin.Settings.CrossSettings.Current.GetValueOrDefault("ConsoleLogToLogKey", false))
            {
                // The Runtime domain must be enabled before the browser sends the consoleAPICalled
                // and exceptionThrown events subscribed below.
                await WebView2.CoreWebView2.CallDevToolsProtocolMethodAsync("Runtime.enable", "{}");
                WebView2.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled").DevToolsProtocolEventReceived += ConsoleEventHandler.OnConsoleAPICalledEventReceived;
                WebView2.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.exceptionThrown").DevToolsProtocolEventReceived += ConsoleEventHandler.OnConsoleExceptionThrownEventReceived;
            }

            if (Utils.Utils.WebView2Utils.OpenDevToolsOnStartup())
                WebView2.CoreWebView2.OpenDevToolsWindow();

            WebView2.WebMessageReceived += SecondaryWebViewOnWebMessageReceived;
        }

        private void SecondaryWebViewOnWebMessageReceived(Microsoft.UI.Xaml.Controls.WebView2 sender, Microsoft.Web.WebView2.Core.CoreWebView2WebMessageReceivedEventArgs args)
        {
            onWebMessageReceived?.Invoke(sender, args);
        }

        public async Task InitWindow()
        {
            await WebView2.EnsureCoreWebView2Async();
        }

        /// <summary>
        /// Called from the messenger registration. Because the method is async void, all failures
        /// are caught and logged here.
        /// </summary>
        private async void ApplyFullScreen(bool fullScreen)
        {
            if (isClosed)
                return;

            // A request that arrives while TryEnterFullScreen is in its 250 ms wait is dropped,
            // not queued, so the last request wins only if it comes after the first finishes.
            if (applyInProgress)
            {
                LogService.GetInstance().Log(LogLevel.Info, $"DualDisplayLightWindow: fullscreen={fullScreen} ignored, a presenter change is already in progress");
                return;
            }

            applyInProgress = true;

            try
            {
                if (fullScreen)
                {
                    await TryEnterFullScreen();
                }
                else
                {
                    TryExitFullScreen();
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, $"DualDisplayLightWindow: failed to apply fullscreen={fullScreen}: {ex.Message}");
            }
            finally
            {
                applyInProgress = false;
            }
        }

        public async Task TryEnterFullScreen()
        {
            if (isClosed)
                return;

            AppWindow appWindow = this.GetAppWindow();
            // Full screen is set, then after 250 ms the presenter goes to Default and back to
            // FullScreen. The isClosed check between the two steps keeps a closed window from
            // being touched.
            appWindow.SetPresenter(AppWindowPresenterKind.FullScreen);
            await Task.Delay(250);

            if (isClosed)
                return;

            appWindow.SetPresenter(AppWindowPresenterKind.Default);
            appWindow.SetPresenter(AppWindowPresenterKind.FullScreen);
        }

        public void TryExitFullScreen()
        {
            if (isClosed)
                return;

            AppWindow appWindow = this.GetAppWindow();
            // Leaving full screen returns the window to the normal overlapped presenter, with no
            // delay.
            appWindow.SetPresenter(AppWindowPresenterKind.Overlapped);
        }

        void MainWindow_OnClosed(object sender, WindowEventArgs args)
        {
            // Unregistering first stops messenger calls into this window. The isClosed flag then
            // stops any async startup or full-screen step that resumes after closing.
            StrongReferenceMessenger.Default.UnregisterAll(this);
            isClosed = true;

            if (WebView2 != null)
                WebView2.Close();
        }
    }
}

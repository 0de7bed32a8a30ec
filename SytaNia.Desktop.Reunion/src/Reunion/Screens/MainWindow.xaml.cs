using System.Diagnostics;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Plugin.Settings;
using SytaNia.Desktop.Reunion.Pages;
using SytaNia.Desktop.Reunion.Utils;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;

namespace SytaNia.Desktop.Reunion.Screens
{
    /// <summary>
    /// The app's window: a frame for the pages, a back button the web page can show, and the
    /// hardware overlay. A second instance opens one config in its own window.
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        private readonly DispatcherQueueTimer hardwareTimer;
        private readonly DispatcherQueueTimer hardwareOverlayLogTimer;
        private bool browserCleanupDone;

        public MainWindow()
        {
            InitializeComponent();
            this.GetAppWindow().SetIcon("Assets/logo.ico");

            hardwareTimer = DispatcherQueue.CreateTimer();
            hardwareTimer.Interval = TimeSpan.FromSeconds(1);
            hardwareTimer.Tick += (sender, args) => HardwareOverlay.Text = HardwareInfo();

            hardwareOverlayLogTimer = DispatcherQueue.CreateTimer();
            hardwareOverlayLogTimer.Tick += (sender, args) =>
                LogService.GetInstance().Log(LogLevel.Info, "Hardware: " + HardwareInfo(), LogType.App);
            ChangedHardwareOverlayLogTimerInterval();

            ApplyHardwareSettings();
        }

        /// <summary>
        /// Opens <paramref name="config"/> in this window's web page. The hardware log is written by
        /// the app's main window only (the settings page starts and stops it there).
        /// </summary>
        public MainWindow(SettingsConfig config) : this()
        {
            StopHardwareOverlayLogTimer();
            MainWindowContentFrame.Navigate(typeof(WebPage), config);
            if (MainWindowContentFrame.Content is WebPage page)
            {
                page.Window = this;
            }
        }

        /// <summary>Lets a dialog or picker (MessageDialog, FileOpenPicker, ...) show over this window.</summary>
        public void InitializeWithWindow(object target) =>
            WinRT.Interop.InitializeWithWindow.Initialize(target, WinRT.Interop.WindowNative.GetWindowHandle(this));

        public void SetTitle(string title) => Title = title;

        public void SetBackButton(bool visible) =>
            BackButton.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;

        private void BackButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (MainWindowContentFrame.CanGoBack)
            {
                MainWindowContentFrame.GoBack();
            }
        }

        /// <summary>Records in "IsFullScreen" whether the window is full screen now.</summary>
        public void CheckFullScreen() =>
            CrossSettings.Current.AddOrUpdateValue("IsFullScreen", this.GetAppWindow().Presenter.Kind == AppWindowPresenterKind.FullScreen);

        /// <summary>
        /// Makes the window full screen. When the window has only just been laid out, the presenter
        /// is set again after a short pause, as the dual display window does, so that it sticks.
        /// </summary>
        public async void TryEnterFullScreen(bool reapplyAfterLayout)
        {
            var appWindow = this.GetAppWindow();
            appWindow.SetPresenter(AppWindowPresenterKind.FullScreen);
            CrossSettings.Current.AddOrUpdateValue("IsFullScreen", true);
            if (reapplyAfterLayout)
            {
                await Task.Delay(250);
                appWindow.SetPresenter(AppWindowPresenterKind.Default);
                appWindow.SetPresenter(AppWindowPresenterKind.FullScreen);
            }
        }

        public void TryExitFullScreen()
        {
            this.GetAppWindow().SetPresenter(AppWindowPresenterKind.Overlapped);
            CrossSettings.Current.AddOrUpdateValue("IsFullScreen", false);
        }

        public void StartHardwareTimer()
        {
            HardwareOverlay.Text = HardwareInfo();
            HardwareOverlay.Visibility = Visibility.Visible;
            hardwareTimer.Start();
        }

        public void StopHardwareTimer()
        {
            hardwareTimer.Stop();
            HardwareOverlay.Visibility = Visibility.Collapsed;
        }

        public void StartHardwareOverlayLogTimer() => hardwareOverlayLogTimer.Start();

        public void StopHardwareOverlayLogTimer() => hardwareOverlayLogTimer.Stop();

        /// <summary>Logs the hardware line every "HardwareMinutesKey" minutes.</summary>
        public void ChangedHardwareOverlayLogTimerInterval() =>
            hardwareOverlayLogTimer.Interval = TimeSpan.FromMinutes(Math.Max(1, CrossSettings.Current.GetValueOrDefault("HardwareMinutesKey", 15)));

        /// <summary>Applies the stored settings after an import changed them.</summary>
        public void UpdateFromSettings()
        {
            if (CrossSettings.Current.GetValueOrDefault("MainWindowFullScreenKey", true))
            {
                TryEnterFullScreen(false);
            }
            else
            {
                TryExitFullScreen();
            }
            ChangedHardwareOverlayLogTimerInterval();
            ApplyHardwareSettings();
        }

        private void ApplyHardwareSettings()
        {
            if (CrossSettings.Current.GetValueOrDefault("ShowHardwareOverlayKey", false))
                StartHardwareTimer();
            else
                StopHardwareTimer();

            if (CrossSettings.Current.GetValueOrDefault("HardwareOverlayToLogKey", false))
                StartHardwareOverlayLogTimer();
            else
                StopHardwareOverlayLogTimer();
        }

        /// <summary>Memory, threads and processor time of this process.</summary>
        private static string HardwareInfo()
        {
            using var process = Process.GetCurrentProcess();
            return $"RAM {process.WorkingSet64 / (1024 * 1024)} MB | Threads {process.Threads.Count} | " +
                   $"CPU {process.TotalProcessorTime:hh\\:mm\\:ss} | Up {DateTime.Now - process.StartTime:hh\\:mm\\:ss}";
        }

        private async void MainWindow_OnClosed(object sender, WindowEventArgs args)
        {
            hardwareTimer.Stop();
            hardwareOverlayLogTimer.Stop();
            (MainWindowContentFrame.Content as WebPage)?.WebViewCleanup();
            if (Application.Current is App app && app.MainWindow == this && !browserCleanupDone)
            {
                // With an external browser session the window stays open until the browser is
                // shut down, then closes again; without one it closes at once.
                browserCleanupDone = true;
                bool waitForBrowser = BrowserRun.GetCurrentSession() != null;
                args.Handled = waitForBrowser;
                await app.CleanupBrowsersOnExitAsync();
                if (waitForBrowser)
                    Close();
            }
        }
    }

    public static class WindowExtensions
    {
        public static AppWindow GetAppWindow(this Window window) => window.AppWindow;
    }
}

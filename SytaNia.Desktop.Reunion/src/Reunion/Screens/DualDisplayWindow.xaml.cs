using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using Plugin.Settings;
using SytaNia.Desktop.Reunion.Pages;
using SytaNia.Desktop.Reunion.Utils.Messages;

namespace SytaNia.Desktop.Reunion.Screens
{
    /// <summary>
    /// The full dual display window a web page opens with its "StartDualDisplay" message: a
    /// SecondaryWebPage showing the page's HTML on another display, whose messages go back to the
    /// opening page. Full screen follows "DualDisplayWindowFullScreenKey" and later
    /// DualDisplayFullScreenMessage.
    /// </summary>
    public sealed partial class DualDisplayWindow : Window
    {
        private readonly Action activateMain;
        private bool isClosed;

        public DualDisplayWindow(Action<WebView2, CoreWebView2WebMessageReceivedEventArgs> onWebMessageReceived, Action activateMain, string title, int displayNumber)
        {
            InitializeComponent();
            this.activateMain = activateMain;
            Title = title;
            this.GetAppWindow().SetIcon("Assets/logo.ico");
            DualDisplayFrame.Navigate(typeof(SecondaryWebPage), onWebMessageReceived);

            var displayAreas = new List<DisplayArea>();
            var watcher = DisplayArea.CreateWatcher();
            watcher.Added += (sender, args) => displayAreas.Add(args);
            watcher.EnumerationCompleted += (sender, args) =>
            {
                watcher.Stop();
                DispatcherQueue.TryEnqueue(() => Place(displayAreas, displayNumber));
            };
            watcher.Start();

            StrongReferenceMessenger.Default.Register<DualDisplayFullScreenMessage>(this, (recipient, message) => SetFullScreen(message.FullScreen));
        }

        private SecondaryWebPage Page => DualDisplayFrame.Content as SecondaryWebPage;

        public void NavigateToHtml(string html) => Page.NavigateToHtml(html);

        public Task<bool> InjectJavascript(string javascript) => Page.InjectJavascript(javascript);

        /// <summary>Moves the window to its display, applies the full-screen setting and gives the focus back to the main window.</summary>
        private void Place(List<DisplayArea> displayAreas, int displayNumber)
        {
            if (isClosed)
                return;

            var displayArea = DualDisplayLightWindow.SelectDualDisplay(displayAreas, displayNumber);
            if (displayArea != null)
            {
                this.GetAppWindow().Move(new Windows.Graphics.PointInt32(displayArea.WorkArea.X, displayArea.WorkArea.Y));
            }
            SetFullScreen(CrossSettings.Current.GetValueOrDefault("DualDisplayWindowFullScreenKey", true));
            activateMain?.Invoke();
        }

        private void SetFullScreen(bool fullScreen)
        {
            if (!isClosed)
                this.GetAppWindow().SetPresenter(fullScreen ? AppWindowPresenterKind.FullScreen : AppWindowPresenterKind.Overlapped);
        }

        private void DualDisplayWindow_OnClosed(object sender, WindowEventArgs args)
        {
            isClosed = true;
            StrongReferenceMessenger.Default.UnregisterAll(this);
            Page?.CloseBrowser();
        }
    }
}

/*
 * Hosts one configured web app in the main WebView2 control and drives its start-up, sign-in,
 * failure handling and tear-down. Navigation into the page sets WebView2 environment variables and
 * initializes the main and popup views. Initialization then attaches the handlers and calls
 * StartPos, which navigates. Each DOMContentLoaded runs WebDetectionUtil, whose result leads to a
 * scripted login, to PosReady or to cancelling, while the splash overlay stays up for at least
 * MinimumSplashVisible. Page messages are dispatched to dual display windows, full screen and exit
 * commands. The two cancellation sources and the detector are replaced on each start and cancelled
 * or rebuilt on auth failure, PosReady and WebViewCleanup.
 */
using System.Net;
using System.Runtime.InteropServices;
using System.Text.Json;
using SytaNia.Desktop.Reunion.Dialog;
using SytaNia.Desktop.Reunion.Screens;
using SytaNia.Desktop.Reunion.Utils;
using static SytaNia.Desktop.Reunion.Utils.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Windows.ApplicationModel.Resources;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Plugin.Settings;
using Windows.ApplicationModel;
using Windows.UI.Popups;
using Domain.DataModel.AppShell;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace SytaNia.Desktop.Reunion.Pages;

public sealed partial class WebPage : Page
{
    /// <summary>
    /// COM view of the WebView2 core object that declares AddHostObjectToScript, which registers a
    /// .NET object under a name so page script can reach it; the Guid and IUnknown base must match
    /// the native interface for the cast to succeed.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("912b34a7-d10b-49c4-af18-7cb7e604e01a")]
    public interface ICoreWebView2Interop
    {
        void AddHostObjectToScript([In] string name, [In] ref object obj);
    }

    /// <summary>
    /// Created once in the constructor with a reference back to this page.
    /// </summary>
    AppshellHostObject hostObject;
    ResourceLoader resourceLoader;
    /// <summary>
    /// Open secondary windows keyed by the id from a StartDualDisplay message or by the window name
    /// from a SingleDualDisplay popup request; one window per key, and an old one is closed before
    /// its key is reused.
    /// </summary>
    private readonly Dictionary<string, Window> dualDisplayWindows = [];
    /// <summary>
    /// Navigation ids seen in NavigationStarting; used only to log a start event that repeats an id
    /// already recorded.
    /// </summary>
    private readonly List<ulong> navigationMap = [];

    public SettingsConfig Config { get; private set; }
    public MainWindow Window { get; set; }

    /// <summary>
    /// True from the second basic auth challenge onward, since the count must exceed 1: the first
    /// challenge gets the stored credentials and the next one is cancelled.
    /// </summary>
    private bool CredentialsWereRejected => basicAuthChallengeCount > MaxCredentialedChallenges;

    /// <summary>
    /// Non-null while the offline backup prompt is showing, so repeated connectivity failures do
    /// not stack more prompts on top of it.
    /// </summary>
    private MessageDialog backupDialog;


    /// <summary>
    /// Cancelled when the page is left or authentication fails; IsWebviewSafe checks it before any
    /// script runs or any navigation starts. A new instance is created on each navigation in, each
    /// start and each DOM load.
    /// </summary>
    public CancellationTokenSource PageCancellationCts = new();
    public CancellationTokenSource OngoingDetectionCts = new();

    /// <summary>
    /// Mirrors IsSuccess of the latest completed navigation; NavigateToUrl and StartPos set it to
    /// true before they start.
    /// </summary>
    public bool LastNavSuccess = true;

    /// <summary>
    /// Guard that keeps CheckLoginStatus from running twice at the same time.
    /// </summary>
    private bool isCheckingLogin;

    /// <summary>
    /// Set when detection reports Authenticating and cleared by PosReady; while set, login markers
    /// in the page do not show the refresh banner.
    /// </summary>
    private bool loginInProgress;

    /// <summary>
    /// Makes WebViewCleanup run only once, because both ExitApp and OnNavigatedFrom call it.
    /// </summary>
    private bool cleanedUp;

    /// <summary>
    /// Element ids whose presence in the page HTML means a login form is showing; CheckLoginStatus
    /// matches them as plain substrings of the HTML.
    /// </summary>
    private static readonly string[] LoginFormMarkers =
    [
        "ms-nav-auth-credentialtable-textboxholder",
        "i0116",
        "i0118"
    ];

    /// <summary>
    /// Page state detector; PosReady replaces it with a fresh instance so the next DOM load starts
    /// detection from a clean state.
    /// </summary>
    public WebDetectionUtil WebDetectionUtil;


    /// <summary>
    /// Minimum time in milliseconds that the splash stays visible, and the pause SplashAndCancel
    /// holds an error message on screen.
    /// </summary>
    public const int MinimumSplashVisible = 3000;
    /// <summary>
    /// UTC time at which the main core finished initializing; WaitForMinimumSplashTime measures the
    /// splash time from here, and while it is null no minimum applies.
    /// </summary>
    public DateTime? SplashStartTime = null;
    /// <summary>
    /// Local time at which detection last reported a change of state; MinValue means no change has
    /// been seen yet, so no elapsed time is shown.
    /// </summary>
    public DateTime NewStateTime = DateTime.MinValue;

    /// <summary>
    /// True while the manual authentication dialog is open; it stops reentry into
    /// OnAuthenticationFailed and keeps WaitForMinimumSplashTime from hiding the splash behind the
    /// dialog.
    /// </summary>
    private bool isHandlingAuthFailure;

    /// <summary>
    /// Navigation errors that count as lost connectivity; NavigationCompleted sends them to the
    /// backup configuration prompt rather than to the error splash.
    /// </summary>
    static readonly HashSet<CoreWebView2WebErrorStatus> ConnectivityLossErrorStatuses = new()
    {
        CoreWebView2WebErrorStatus.ConnectionAborted,
        CoreWebView2WebErrorStatus.ServerUnreachable,
        CoreWebView2WebErrorStatus.Disconnected,
        CoreWebView2WebErrorStatus.CannotConnect,
        CoreWebView2WebErrorStatus.HostNameNotResolved
    };

    /// <summary>
    /// Progressive startup uses the detector-driven overlay; it is on unless the
    /// DisableStartupLoadingOverlayKey setting is true, and only when the configured URL is
    /// recognised as a POS URL.
    /// </summary>
    private bool ProgressiveStartupEnabled =>
        !CrossSettings.Current.GetValueOrDefault("DisableStartupLoadingOverlayKey", false) && WebDetectionUtil.IsPosUrl(Config.Url);

    /// <summary>
    /// Challenges seen since the last navigation or accepted credential dialog; it is reset to 0 in
    /// NavigateToUrl and OnAuthenticationFailed.
    /// </summary>
    private int basicAuthChallengeCount;

    private const int MaxCredentialedChallenges = 1;

    /// <summary>
    /// Builds the XAML tree first, because InitializeWebDetectionUtil casts DataContext to
    /// WebViewModel and sets IsLoading on it.
    /// </summary>
    public WebPage()
    {
        InitializeComponent();
        hostObject = new AppshellHostObject(this);
        resourceLoader = new ResourceLoader();
        InitializeWebDetectionUtil();
    }

    /// <summary>
    /// Shows the loading state and wires the detector to this page: script runs go through
    /// ExecuteScriptAsyncSafe, progress goes to ProgressiveStartPageDetection and log lines go to
    /// LogStartup. RunBackupCommand calls it again before it switches configuration.
    /// </summary>
    private void InitializeWebDetectionUtil()
    {
        ((WebViewModel)DataContext).IsLoading = true;
        WebDetectionUtil = new WebDetectionUtil(
            executeScript: ExecuteScriptAsyncSafe,
            updateState: ProgressiveStartPageDetection,
            logAction: LogStartup
        );
    }

    /// <summary>
    /// The navigation parameter must be a SettingsConfig; every later step reads Config. The
    /// environment variables below are set before EnsureCoreWebView2Async, because WebView2 reads
    /// them when the environment is created, and they apply to the whole process.
    /// </summary>
    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        LogService.GetInstance().Log(LogLevel.Trace, "OnNavigatedTo");
        base.OnNavigatedTo(e);
        (Application.Current as App)?.MainWindow.CheckFullScreen();

        // The as cast gives null for any other parameter type, and the next line then throws while
        // reading Config.Id.
        Config = e.Parameter as SettingsConfig;
        (Application.Current as App).LastSelectedConfigId = Config.Id;


        LastNavSuccess = true;

        // Fresh sources for this visit, since WebViewCleanup may have cancelled the earlier ones.
        PageCancellationCts = new();
        OngoingDetectionCts = new();

        // A start-up configuration offers Show settings and any other offers Cancel; the view
        // model also receives the whole config.
        string cancelString = resourceLoader.GetString(Config.RunOnStartup ? "WebPage_ShowSettings" : "WebPage_Cancel");
        ((WebViewModel)DataContext).CancelButtonText = cancelString;
        ((WebViewModel)DataContext).UpdateConfig(Config);

        // Without cache, each configuration gets its own user data folder named after Config.Id
        // under LocalApplicationData, so data from different configurations is kept apart.
        if (!Config.EnableCache)
        {
            // By setting this environment variable to a path (or providing a path in the `userDataPath` parameter of `CreateCoreWebView2EnvironmentAsync`), all the other settings, such as the `EnableCache` property,
            // are ignored, since all directories are explicitly provided for the CoreWebView2Environment, through the UDF.
            Environment.SetEnvironmentVariable("WEBVIEW2_USER_DATA_FOLDER",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Config.Id)
            );
        }

        // Optional extra switches, trimmed and prefixed with one space so they append cleanly to
        // the fixed argument string below.
        var addExtraArgs = string.Empty;
        if (!string.IsNullOrEmpty(Config.WebView2Arguments))
            addExtraArgs = " " + Config.WebView2Arguments.Trim();

        // Configured credentials add the auth server list switches; both branches keep
        // --allow-insecure-localhost and append the extra arguments.
        if (!string.IsNullOrEmpty(Config.UserName) || !string.IsNullOrEmpty(Config.Password))
        {
            // To trust self certificate SSL you need to add --allow-insecure-localhost
            // Since we want to be able to access network resources we use server-whitelist

            Environment.SetEnvironmentVariable("WEBVIEW2_ADDITIONAL_BROWSER_ARGUMENTS",
                $"--allow-insecure-localhost --auth-server-whitelist=_ --auth-server-allowlist=_{addExtraArgs}");
        }
        else
        {
            Environment.SetEnvironmentVariable("WEBVIEW2_ADDITIONAL_BROWSER_ARGUMENTS",
                $"--allow-insecure-localhost{addExtraArgs}");
        }

        // Creates the core only once per control; later navigations back to the page reuse it.
        // Detaching before attaching keeps the handler from being subscribed twice.
        if (Webview.CoreWebView2 == null)
        {
            Webview.CoreWebView2Initialized -= OnWebviewOnCoreWebView2Initialized;
            Webview.CoreWebView2Initialized += OnWebviewOnCoreWebView2Initialized;
            await Webview.EnsureCoreWebView2Async();
        }

        // The popup view is initialized the same way, and OnNavigatedTo waits for the main view to
        // finish first.
        if (WebviewExtra.CoreWebView2 == null)
        {
            WebviewExtra.CoreWebView2Initialized -= OnWebviewExtraOnCoreWebView2Initialized;
            WebviewExtra.CoreWebView2Initialized += OnWebviewExtraOnCoreWebView2Initialized;
            await WebviewExtra.EnsureCoreWebView2Async();
        }

        // MainWindowFullScreenKey defaults to true, so full screen is entered unless the setting
        // turns it off.
        if (CrossSettings.Current.GetValueOrDefault("MainWindowFullScreenKey", true))
            (Application.Current as App)?.MainWindow.TryEnterFullScreen(true);
        else
            (Application.Current as App)?.MainWindow.TryExitFullScreen();
    }

    /// <summary>
    /// Hides the title bar back button only when this configuration turned it on.
    /// </summary>
    protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
    {
        if (Config.ShowBackButton)
        {
            (Application.Current as App).MainWindow.SetBackButton(false);
        }
        base.OnNavigatingFrom(e);
    }

    /// <summary>
    /// Leaving the page by any route tears down the views; WebViewCleanup's cleanedUp flag makes a
    /// second call from ExitApp do nothing.
    /// </summary>
    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        WebViewCleanup();
    }

    /// <summary>
    /// Reports a failed core initialization: it logs the exception and shows a message dialog, then
    /// the caller stops, so no handlers are attached and nothing is navigated.
    /// </summary>
    private async Task HandleWebView2InitException(Exception ex)
    {
        if (ex == null)
            return;

        string message = ex.Message;
        // Blank messages fall back to the exception's type name, and only when that is null to the
        // localized generic error text.
        if (string.IsNullOrWhiteSpace(message))
        {
            ResourceLoader resourceLoader = new ResourceLoader();
            message = ex.GetType().FullName ?? resourceLoader.GetString("App_UnexpectedErrorMessage");
        }

        // A failure inside logging is swallowed so the user still sees the dialog.
        try
        {
            LogService.GetInstance().Log(LogLevel.Error, ex);
        }
        catch { }

        // The dialog is parented to this page's own window when the configuration opens in a new
        // window and one is set; otherwise it is parented to the main window.
        MessageDialog md = new MessageDialog(message);

        // Prefer using the window that hosts this Page when available
        if(Window != null && Config.OpenInNewWindow)
            Window.InitializeWithWindow(md);
        else
            (Application.Current as App).MainWindow.InitializeWithWindow(md);
        await md.ShowAsync();
    }

    /// <summary>
    /// Runs once the main core exists; it applies cache and settings, attaches every handler that
    /// WebViewCleanup later detaches, and finally calls StartPos to navigate.
    /// </summary>
    private async void OnWebviewOnCoreWebView2Initialized(WebView2 sender, CoreWebView2InitializedEventArgs args)
    {
        // Stamped before anything else so the minimum splash time counts from the moment
        // initialization finished.
        SplashStartTime = DateTime.UtcNow;
        if (args.Exception != null)
        {
            await HandleWebView2InitException(args.Exception);
            return;
        }

        // With cache off, cookies are deleted through the cookie manager and the browser cache and
        // cookies are also cleared through DevTools protocol calls before the first navigation.
        if (!Config.EnableCache)
        {
            // Disable cache
            Webview.CoreWebView2.CookieManager?.DeleteAllCookies();
            await Webview.CoreWebView2.CallDevToolsProtocolMethodAsync("Network.clearBrowserCache", "{}");
            await Webview.CoreWebView2.CallDevToolsProtocolMethodAsync("Network.clearBrowserCookies", "{}");
        }

        if (WebView2Utils.OpenDevToolsOnStartup())
            Webview.CoreWebView2.OpenDevToolsWindow();

        WebView2Utils.DefaultCoreWebView2Settings(Webview.CoreWebView2.Settings);

        // Low memory target level lets the browser process trim its memory use.
        Webview.CoreWebView2.MemoryUsageTargetLevel = CoreWebView2MemoryUsageTargetLevel.Low;
        Webview.WebMessageReceived += WebviewOnWebMessageReceived;
        Webview.CoreWebView2.BasicAuthenticationRequested += CoreWebView2OnBasicAuthenticationRequested;
        Webview.CoreWebView2.ServerCertificateErrorDetected += CoreWebView2_ServerCertificateErrorDetected;
        Webview.CoreWebView2.NewWindowRequested += CoreWebView2OnNewWindowRequested;
        Webview.CoreWebView2.DownloadStarting += CoreWebView2OnDownloadStarting;
        Webview.CoreWebView2.IsDefaultDownloadDialogOpenChanged += CoreWebView2OnIsDefaultDownloadDialogOpenChanged;
        Webview.CoreWebView2.DOMContentLoaded += CoreWebView2_DOMContentLoaded;
        Webview.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;

        // Optional: Runtime.enable turns on DevTools runtime events, so page console calls and
        // uncaught exceptions reach ConsoleEventHandler and are logged.
        if (CrossSettings.Current.GetValueOrDefault("ConsoleLogToLogKey", defaultValue: false))
        {
            await Webview.CoreWebView2.CallDevToolsProtocolMethodAsync("Runtime.enable", "{}");
            Webview.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled").DevToolsProtocolEventReceived += ConsoleEventHandler.OnConsoleAPICalledEventReceived;
            Webview.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.exceptionThrown").DevToolsProtocolEventReceived += ConsoleEventHandler.OnConsoleExceptionThrownEventReceived;
        }

        // force the desired entry point
        await StartPos();
    }

    /// <summary>
    /// Each DOM load starts a new detection run with new tokens, so the run is bound to the current
    /// document. The awaited state decides login, ready or cancel in HandlePageDetectionResult, and
    /// any exception is only logged at trace level.
    /// </summary>
    private async void CoreWebView2_DOMContentLoaded(object sender, CoreWebView2DOMContentLoadedEventArgs e)
    {
        LogStartup("NEW-DOM");
        try
        {
            PageCancellationCts = new CancellationTokenSource();
            OngoingDetectionCts = new CancellationTokenSource();
            DetectionState detectionState = await WebDetectionUtil.WaitForDetection(OngoingDetectionCts.Token, PageCancellationCts.Token);
            await HandlePageDetectionResult(detectionState);
        }
        catch (Exception ex)
        {
            LogStartupException(ex, "Detection failed:");
        }
    }

    /// <summary>
    /// Certificate errors are allowed only when IgnoreCertificateErrorsKey is true; otherwise the
    /// default action is left in place and the navigation fails.
    /// </summary>
    private void CoreWebView2_ServerCertificateErrorDetected(CoreWebView2 sender, CoreWebView2ServerCertificateErrorDetectedEventArgs args)
    {
        if (CrossSettings.Current.GetValueOrDefault("IgnoreCertificateErrorsKey", false))
        {
            args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
        }
    }


    /// <summary>
    /// Event sequence observed on a WebView2 provider/network failure:
    ///
    ///   NavigationStarting:[http://localhost:8080/HLMO/DataService] id:302bdaee
    ///   NavigationCompleted[302bdaee]
    ///   NavigationError:CoreWebView2WebErrorStatus.CannotConnect      <- 1.
    ///                                                                   Non-fatal
    ///                                                                   advisory
    ///                                                                   from
    ///                                                                   Webview.
    ///                                                                   Logged
    ///                                                                   only.
    ///   ProcessFailed:Kind=BrowserProcessExited Reason=Unexpected ...  <- 2. The
    ///  							 browser process is gone.
    ///   ConsoleAPICalled[3]: ERR_CONNECTION_REFUSED [http://localhost:8080]
    ///   ConsoleAPICalled[3]: Uncaught (in promise)   <- terminal cascade
    ///   (this is a Chromium stack trace emitted resource not loaded by the local browser stack in webview2
    ///
    /// The Webview2 team's request for a "browser crash event":
    ///    https://github.com/MicrosoftEdge/WebView2Feedback/issues/2141
    /// </summary>
    private void CoreWebView2_ProcessFailed(
        Microsoft.Web.WebView2.Core.CoreWebView2 sender,
        Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedEventArgs e)
    {
        // Only logs the failure with its kind, reason, exit code, process description and the
        // sender's current URL; exceptions while formatting or logging are swallowed so the event
        // handler never throws.
        try
        {
            string url = sender?.Source ?? "(unknown)";
            LogService.GetInstance().Log(LogLevel.Error,
                $"ProcessFailed Kind={e.ProcessFailedKind} Reason={e.Reason} ExitCode={e.ExitCode} Desc='{e.ProcessDescription}' Url={url}");
        }
        catch (Exception) { }
    }


    /// <summary>
    /// Sets up the popup view that receives ordinary window.open requests: zoom is off, and a
    /// window.close from the popup blanks it and hides the popup panel.
    /// </summary>
    private void OnWebviewExtraOnCoreWebView2Initialized(WebView2 sender, CoreWebView2InitializedEventArgs args)
    {
        WebviewExtra.CoreWebView2.Settings.IsZoomControlEnabled = false;
        WebviewExtra.CoreWebView2.WindowCloseRequested += (view2, o) =>
        {
            WebviewExtra.Source = new Uri("about:blank");
            ((WebViewModel)DataContext).IsPopupVisible = false;
        };
    }


    /// <summary>
    /// Routes a window.open request. Names starting with SingleDualDisplay open a dual display
    /// window that the opening page can script directly; any other name is shown in the
    /// WebviewExtra popup panel.
    /// </summary>
    private async void CoreWebView2OnNewWindowRequested(Microsoft.Web.WebView2.Core.CoreWebView2 sender, CoreWebView2NewWindowRequestedEventArgs args)
    {

        // Start a window that will receive messages from the Web and call the corresponding action
        // If the name contains | after is a number that will be the desired displayNumber
        if (args.Name.StartsWith("SingleDualDisplay"))
        {
            // The optional display number follows one pipe: SingleDualDisplay|2 gives display 2,
            // while SingleDualDisplay|x or SingleDualDisplay|2|3 leave it at 1.
            var nameParts = args.Name.Split('|');
            var displayNumber = 1;

            if (nameParts.Length == 2)
            {
                // Parse the number after the |, but default to 1 if unable
                if (!int.TryParse(nameParts[1], out displayNumber))
                    displayNumber = 1;
            }

            // The deferral holds the request open while the window is created and initialized,
            // because args.NewWindow has to be set before Complete is called.
            var deferral = args.GetDeferral();
            var dualDisplayWindow = new DualDisplayLightWindow(WebviewOnWebMessageReceived, string.Format(resourceLoader.GetString("App_TitleConfig"), Package.Current.Id.Version.Major, Package.Current.Id.Version.Minor, Config.Description), displayNumber);
            dualDisplayWindow.Activate();
            await dualDisplayWindow.InitWindow();
            // The new window's core becomes the target of the request, so the opening page gets a
            // live handle to it.
            args.NewWindow = dualDisplayWindow.CoreWebView2;
            dualDisplayWindow.ConfigureWebView2Settings();


            // close if exists
            if (dualDisplayWindows.ContainsKey(args.Name))
            {
                // A window already open under the same name is closed and replaced.
                dualDisplayWindows[args.Name].Close();
                dualDisplayWindows.Remove(args.Name);
            }

            dualDisplayWindows.Add(args.Name, dualDisplayWindow);
            deferral.Complete();
        }
        else
        {


            // The deferral is completed in finally, so the request is released even when the popup
            // view is not ready or an exception is thrown.
            var deferral = args.GetDeferral();

            try
            {
                LogService.GetInstance().Log(LogLevel.Info, $"NewWindowRequested: {args.Uri}");

                if (WebviewExtra?.CoreWebView2 != null)
                {
                    args.NewWindow = WebviewExtra.CoreWebView2;
                    ((WebViewModel)DataContext).IsPopupVisible = true;
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Warning, "WebviewExtra not ready for popup window");
                }

            }
            catch (Exception e)
            {
                LogService.GetInstance().Log(LogLevel.Error, e, default, "Failed to open popup window:");
            }
            finally
            {
                deferral.Complete();
            }
        }
    }




    /// <summary>
    /// Answers server basic auth challenges with the configured credentials. Example: the first
    /// challenge raises the count to 1 and sends the credentials; if the server challenges again,
    /// the count reaches 2, CredentialsWereRejected is true and the request is cancelled instead of
    /// repeating the same credentials.
    /// </summary>
    private void CoreWebView2OnBasicAuthenticationRequested(CoreWebView2 sender, CoreWebView2BasicAuthenticationRequestedEventArgs args)
    {
        // Counted with or without manual authentication, so rejected credentials are not resent
        // on every new challenge.
        basicAuthChallengeCount++;

        if (CredentialsWereRejected)
        {
            args.Cancel = true;
            return;
        }

        // UsernameToUse is sent rather than UserName; OnAuthenticationFailed overwrites UserName
        // and Password with what the user types in.
        args.Response.UserName = Config.UsernameToUse;
        args.Response.Password = Config.Password;
    }

    /// <summary>
    /// Single entry for messages from the main page and from every dual display window. A JSON
    /// object with a function field is dispatched as a command; any other non-empty text is logged
    /// as web console output, which the console.log wrapper installed by AddAppShellInfo forwards
    /// here.
    /// </summary>
    private void WebviewOnWebMessageReceived(WebView2 sender, CoreWebView2WebMessageReceivedEventArgs args)
    {
        // The JSON form is read first so a non-string message still has text to fall back on.
        string details = null;
        try
        {
            details = args.WebMessageAsJson;
        }
        catch (Exception)
        {
        }

        string message;
        try
        {
            // TryGetWebMessageAsString throws ArgumentException when the posted value is not a
            // string.
            message = args.TryGetWebMessageAsString();
        }
        catch (ArgumentException)
        {
            // The page posted an object or a number (console.log(object)): it is read as its JSON text.
            message = details ?? string.Empty;
        }
        // Only text that parses as JSON is treated as a command; an unknown function name is
        // ignored without a log entry.
        if (IsJson(message))
        {
            // The message is parsed as dynamic, so each field is read by name; a missing field
            // reads as null.
            dynamic jsonData = JsonConvert.DeserializeObject(message);
            string function = jsonData?.function;

            if (function == "StartDualDisplay")
            {
                string id = jsonData?.id;
                int displayNumber = jsonData?.displayNumber;
                string html = jsonData?.html;

                StartDualDisplay(id, displayNumber, html);
            }

            else if (function == "FillScreen")
            {
                ToggleFullScreen();
            }

            else if (function == "StopDualDisplay")
            {
                string id = jsonData?.id;
                StopDualDisplay(id);
            }

            else if (function == "DualDisplayEvent")
            {
                string parameter = jsonData?.parameter;
                DualDisplayEvent(parameter);
            }

            else if (function == "DualDisplayInvokeScript")
            {
                string id = jsonData?.id;
                string javascript = jsonData?.javascript;
                DualDisplayInvokeScript(id, javascript);
            }

            else if (function == "LogFromPos")
            {
                string error = jsonData?.error;

                LogService.GetInstance().Log(LogLevel.Info, $"POS: {error}", LogType.Pos);
            }
            else if (function == "ExitApp")
            {
                ExitApp();
            }
            else if (function == "FocusWindow")
            {
                string id = jsonData?.id;
                WindowFocus(id);
            }
        }
        else if (!string.IsNullOrEmpty(message))
        {
            LogService.GetInstance().Log(LogLevel.Info, $"Web Console: {message}", LogType.Console);
        }
    }


    /// <summary>
    /// Cheap bracket check first: the input must start and end with matching braces or brackets
    /// before the full Newtonsoft parse runs. Example: "{a}" passes the check but fails the parse
    /// and gives false.
    /// </summary>
    private bool IsJson(string input)
    {
        // Surrounding whitespace is ignored, so " {} " counts as JSON.
        input = input.Trim();
        return ((input.StartsWith("{") && input.EndsWith("}")) ||
               (input.StartsWith("[") && input.EndsWith("]"))) && isValidJson(input);

        // Any parse exception, not only JsonReaderException, counts as invalid.
        bool isValidJson(string strInput)
        {
            try
            {
                Newtonsoft.Json.Linq.JToken.Parse(strInput);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

    /// <summary>
    /// Closes the browser's built-in download flyout whenever it opens.
    /// </summary>
    private void CoreWebView2OnIsDefaultDownloadDialogOpenChanged(CoreWebView2 sender, object args)
    {
        if (Webview.CoreWebView2.IsDefaultDownloadDialogOpen)
        {
            Webview.CoreWebView2.CloseDefaultDownloadDialog();
        }
    }

    /// <summary>
    /// Marking every download as handled keeps the browser's default download handling from taking
    /// over; nothing in this page saves the file.
    /// </summary>
    private void CoreWebView2OnDownloadStarting(CoreWebView2 sender, CoreWebView2DownloadStartingEventArgs args)
    {
        args.Handled = true;
    }


    /// <summary>
    /// Runs for the FillScreen message (sent on F11 by the key listener in AddAppShellInfo), only
    /// when AllowToggleFullScreen is true; the stored IsFullScreen setting decides whether to leave
    /// or enter full screen.
    /// </summary>
    private void ToggleFullScreen()
    {
        if (CrossSettings.Current.GetValueOrDefault("AllowToggleFullScreen", false))
        {
            if (CrossSettings.Current.GetValueOrDefault("IsFullScreen", false))
            {
                (Application.Current as App).MainWindow.TryExitFullScreen();
            }
            else
            {
                (Application.Current as App).MainWindow.TryEnterFullScreen(false);
            }
        }
    }

    /// <summary>
    /// Starts navigation and resets the basic auth counter so each navigation gets one credentialed
    /// attempt. When Navigate throws, for example on a malformed URL, the first call with
    /// retryWithoutAuth true retries once with Config.Url and false; a second failure shows the
    /// malformed URL dialog and then exits.
    /// </summary>
    private async void NavigateToUrl(string url, bool retryWithoutAuth)
    {
        LogService.GetInstance().Log(LogLevel.Trace, $"NavigateToUrl: {Config.Url}");
        LogService.GetInstance().Log(LogLevel.Info,$"Loading webpage with Config: {Config}");
        int noErrorCode = 0;
        int catchCode = 1;
        
        try
        {
            LastNavSuccess = true;
            basicAuthChallengeCount = 0;
            Webview.CoreWebView2.Navigate(url);
        }
        catch (Exception)
        {
            noErrorCode = catchCode;
        }

        // Success only means the navigation began; its outcome arrives later in
        // Webview_OnNavigationCompleted.
        if (noErrorCode == catchCode)
        {
            // If navigating failed, retry once with the configured URL
            if (retryWithoutAuth)
            {
                NavigateToUrl(Config.Url, false);
            }
            else
            {
                var messageDialog = new MessageDialog(string.Format(resourceLoader.GetString("WebViewPage_UrlIsMalformed"), Config.Url));
                if (Window != null && Config.OpenInNewWindow)
                    Window.InitializeWithWindow(messageDialog);
                else
                    (Application.Current as App).MainWindow.InitializeWithWindow(messageDialog);
                await messageDialog.ShowAsync();
                ExitApp();
            }
        }

    }

    /// <summary>
    /// Logs every navigation start with its URL and id for start-up tracing.
    /// </summary>
    private void Webview_OnNavigationStarting(WebView2 webView2, CoreWebView2NavigationStartingEventArgs args)
    {
        LogStartup($"[{args.Uri}] id:{args.NavigationId}");

        if(navigationMap.Contains(args.NavigationId))
        {
            LogStartup($"DUPLICATE NAVIGATION START: {args.NavigationId}");
        }
        else
            navigationMap.Add(args.NavigationId);
    }
    /// <summary>
    /// Maps a finished detection run to an action: Authenticating starts the Windows auth form fill
    /// when WinAuthDetected is true and the SaaS sign-in sequence when it is false, PosReady shows
    /// the app, and every failure or unknown state hides the splash without marking the app ready.
    /// </summary>
    private async Task HandlePageDetectionResult(DetectionState detectionState)
    {
        var state = detectionState.State;

        switch (state)
        {
            case DomState.Authenticating:
                // Set before the login starts so CheckLoginStatus does not show the refresh banner
                // for the login form this code is filling in.
                loginInProgress = true;
                if (detectionState.WinAuthDetected)
                {
                    await NavUserPassLogin();
                }
                else
                {
                    await SaasLogin();
                }
                break;
            case DomState.PosReady:
                PosReady(true);
                break;
            case DomState.Cancel:
            case DomState.BcLost:
            case DomState.MessageDialog:
            case DomState.TokenCancelled:
            case DomState.Timeout:
            case DomState.Exception:
                PosReady(false);
                break;
            default:
                LogStartup($"Unhandled status [{state}]");
                PosReady(false);
                break;
        }
    }

    /// <summary>
    /// Progress callback from the detector that updates the splash text. Example: with
    /// ShowBcSlowLoadingSec at 10, a PosLoading state reported again 14 seconds after it started
    /// gets the elapsed time in WaitingFormat appended in brackets.
    /// </summary>
    public void ProgressiveStartPageDetection(DetectionState detectionState)
    {
        string elapsedWarning = "";
        // A changed state restarts the timer; a repeated state measures from the last change, but
        // only once a change has been seen.
        if (!detectionState.SameState)
        {
            NewStateTime = DateTime.Now;
        }
        else if (NewStateTime != DateTime.MinValue) // Only calculate when it's valid
        {
            var elapsed = DateTime.Now - NewStateTime;

            // For BcLoading the time is appended only while the spinner is visible.
            if (detectionState.State == DomState.BcLoading && detectionState.BcSpinnerVisible && elapsed.TotalSeconds > DetectionTimeouts.ShowBcSlowLoadingSec)
            {
                elapsedWarning = " (" + elapsed.ToString(DetectionTimeouts.WaitingFormat) + ")";
            }

            if (detectionState.State == DomState.PosLoading && elapsed.TotalSeconds > DetectionTimeouts.ShowBcSlowLoadingSec)
            {
                elapsedWarning = " (" + elapsed.ToString(DetectionTimeouts.WaitingFormat) + ")";
            }
        }

        // Waiting and AuthenticationFinished leave the text empty, so the splash keeps its
        // previous message.
        string statusText = "";
        switch (detectionState.State)
        {
            case DomState.BcLoading:
                statusText = resourceLoader.GetString("WebPage_LoadingBc");
                break;
            case DomState.PosLoading:
                statusText = resourceLoader.GetString("WebPage_LoadingPos");
                break;
            case DomState.Waiting:
                break;
            case DomState.AuthenticationFinished:
                break;
            default:
                LogStartup($"Unhandled status [{detectionState.State}]");
                statusText = resourceLoader.GetString("WebPage_WorkingOnIt");
                break;
        }

        // ProgressiveStartUpdate sets the text directly, without the log line and equality check
        // of UpdateSplashInfo.
        if (!string.IsNullOrEmpty(statusText))
            ProgressiveStartUpdate(statusText + elapsedWarning);
    }


    /// <summary>
    /// Reached on loss of connectivity. With a backup configuration it asks once whether to switch:
    /// Yes clears the prompt and starts the backup, No exits. Without a backup it shows the
    /// malformed URL message and exits.
    /// </summary>
    private async Task CheckBackupSetup()
    {
        if (!string.IsNullOrEmpty(Config.BackupId))
        {
            // Skipped while an earlier prompt exists; after No, backupDialog stays set, which
            // ExitApp makes irrelevant.
            if (backupDialog == null)
            {
                backupDialog = new MessageDialog(string.Format(resourceLoader.GetString("DorroRen_ConfigOffline"), Config.Description));
                (Application.Current as App).MainWindow.InitializeWithWindow(backupDialog);

                Guid yesCommandId = Guid.NewGuid();
                backupDialog.Commands.Add(new UICommand(
                    resourceLoader.GetString("App_Yes"), null, yesCommandId));
                backupDialog.Commands.Add(new UICommand(
                    resourceLoader.GetString("App_No")));
                var commandResult = await backupDialog.ShowAsync();

                // Only the Yes command carries an id, so any other way of closing the dialog
                // counts as No.
                if (Equals(commandResult.Id, yesCommandId))
                {
                    backupDialog = null;
                    RunBackupCommand(Config);
                }
                else
                {
                    ExitApp();
                }
            }
        }
        else
        {
            var messageDialog = new MessageDialog(string.Format(resourceLoader.GetString("WebViewPage_UrlIsMalformed"), Config.Url));
            if (Window != null && Config.OpenInNewWindow)
                Window.InitializeWithWindow(messageDialog);
            else
                (Application.Current as App).MainWindow.InitializeWithWindow(messageDialog);
            await messageDialog.ShowAsync();
            ExitApp();
        }
    }

    /// <summary>
    /// Runs after every main view navigation. With progressive startup off it hides the overlay at
    /// once. It then handles rejected manual credentials, connectivity loss and other errors, and
    /// in every case except the rejected credentials return it injects the app shell script and
    /// checks for a login form.
    /// </summary>
    private async void Webview_OnNavigationCompleted(WebView2 webView2, CoreWebView2NavigationCompletedEventArgs args)
    {
        LogStartup($"NavigationCompleted[{args.NavigationId}]");

        if (!ProgressiveStartupEnabled)
        {
            // If the babysitter is deactivated, the Webview will be visible.
            // Unless posReady(false) is called to hide it all (via animations), the webview will not be visible via CSS
            PosReady(false);
        }

        // Recorded before the checks below so the result of this navigation is visible even on the
        // early return.
        LastNavSuccess = args.IsSuccess;

        // Ensure the detector terminates promptly with an Authentication Failed state
        if (Config.ManualAuthentication && CredentialsWereRejected && !args.IsSuccess
           && (args.WebErrorStatus == CoreWebView2WebErrorStatus.ValidAuthenticationCredentialsRequired ||
               args.HttpStatusCode == (int)HttpStatusCode.Unauthorized ||
               args.HttpStatusCode == (int)HttpStatusCode.Forbidden))
        {
            OnAuthenticationFailed();
            return;
        }

        // Only connectivity errors go to the backup prompt; the status is logged in every branch.
        if (ConnectivityLossErrorStatuses.Contains(args.WebErrorStatus))
        {
            LogStartup($"NavigationError:CoreWebView2WebErrorStatus.{args.WebErrorStatus}");
            await CheckBackupSetup();
        }
        else if (args.WebErrorStatus == CoreWebView2WebErrorStatus.Unknown)
        {
            LogStartup($"NavigationError:CoreWebView2WebErrorStatus.{args.WebErrorStatus}");
        }
        else
        {
            // A successful navigation reports Unknown and ends in the branch above; any other
            // status shows the error, split from PascalCase into words, for MinimumSplashVisible
            // and then hides the splash.
            LogStartup($"NavigationError:CoreWebView2WebErrorStatus.{args.WebErrorStatus}");
            string message = $"{resourceLoader.GetString("WebPage_NavigationError")}: {WebDetectionUtil.SplitPascalCase(args.WebErrorStatus.ToString())}";
            await SplashAndCancel(message);
        }

        // Runs after the error handling, so the shell info and the login banner check also run
        // after an error splash.
        await AddAppShellInfo();
        CheckLoginStatus();
    }

    /// <summary>
    /// Keeps the message on the splash for MinimumSplashVisible, 3000 ms, before PosReady(false)
    /// removes the overlay.
    /// </summary>
    public async Task SplashAndCancel(string txt)
    {
        ProgressiveStartUpdate(txt);
        await Task.Delay(MinimumSplashVisible);
        PosReady(false);
    }

    /// <summary>
    /// Fills in the Windows auth form by element id and submits it. Missing credentials end with
    /// the failure splash instead. With manual authentication, a credential table reappearing after
    /// submit is treated as rejected credentials and opens the credential dialog.
    /// </summary>
    public async Task NavUserPassLogin()
    {
        UpdateSplashInfo(resourceLoader.GetString("WebPage_Authenticating"));

        var user = Config.UsernameToUse;
        var password = Config.Password;

        // Both the user name and the password must be non-empty to attempt the login.
        if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
        {
            await SplashAndCancel(resourceLoader.GetString("AuthDialog_AuthFailed"));
            return;
        }

        // Use the same focus mechanism as NTML (which works) for WinAuth
        Webview.Focus(FocusState.Programmatic);

        // Set input values
        await WebDetectionUtil.SetHtmlValue("UserName", user, false);
        await WebDetectionUtil.SetHtmlValue("Password", password, false);

        // Click submit button
        await WebDetectionUtil.ClickElement("submitButton");

        // WinAuth login causes an error if wrong credentials were sent.
        // Check if the followup dialog with "retry" exists
        bool authenticationFailed = false;

        // The wait is for the element to be present, so true means the retry form came back.
        if (Config.ManualAuthentication)
        {
            authenticationFailed = await WebDetectionUtil.WaitForDomElement(
                "ms-nav-auth-credentialtable-textboxholder", true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML");
        }

        if (authenticationFailed)
        {
            OnAuthenticationFailed();
        }
    }

    /// <summary>
    /// Drives the multi-step SaaS sign-in by element id: user name, next, password, next, then the
    /// final prompt after sign-in. Each step waits for the needed element to appear or disappear in
    /// the page HTML; if the user name field never appears, the splash is hidden without marking
    /// the app ready.
    /// </summary>
    public async Task SaasLogin()
    {
        UpdateSplashInfo(resourceLoader.GetString("WebPage_Authenticating"));

        var userName = Config.UsernameToUse;
        var password = Config.Password;

        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
        {
            await SplashAndCancel(resourceLoader.GetString("AuthDialog_AuthFailed"));
            return;
        }

        // The same button id is clicked at every step, because the sign-in page reuses it for each
        // screen.
        var nextButtonId = "idSIButton9";
        var usernameInputId = "i0116";
        var passwordInputId = "i0118";

        // Result ignored: this only gives the first screen time to render.
        await WebDetectionUtil.WaitForDomElement(nextButtonId, true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML");

        if (await WebDetectionUtil.WaitForDomElement(usernameInputId, true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML"))
        {
            Webview.Focus(FocusState.Programmatic);

            // Input username
            await WebDetectionUtil.SetHtmlValue(usernameInputId, userName, true);

            // Click continue
            await WebDetectionUtil.ClickElement(nextButtonId);

            // Wait until username prompt disappear
            if (!await WebDetectionUtil.WaitForDomElement(usernameInputId, false, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML"))
            {
                LogStartup("UserName Input did not disappear, but continuing");
                PosReady(false);
            }

            // Wait Continue button
            await WebDetectionUtil.WaitForDomElement(nextButtonId, true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML");

            // Wait password prompt to appear
            await WebDetectionUtil.WaitForDomElement(passwordInputId, true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML");
            await WebDetectionUtil.SetHtmlValue(passwordInputId, password, true);

            // Wait Continue button
            await WebDetectionUtil.WaitForDomElement(nextButtonId, true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML");

            // Click continue
            await WebDetectionUtil.ClickElement(nextButtonId);

            // Wait until password prompt disappear
            if (!await WebDetectionUtil.WaitForDomElement(passwordInputId, false, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML"))
            {
                LogStartup("Password Input did not disappear, but continuing");
                // A password field that stays in view means the password was not accepted; with
                // manual authentication the dialog takes over, otherwise the overlay is removed
                // and the remaining steps still run.
                if (Config.ManualAuthentication)
                {
                    OnAuthenticationFailed();
                    return;
                }
                else
                {
                    PosReady(posDetected: false);
                }
            }

            // Click No - Don't stay signed in
            await WebDetectionUtil.WaitForDomElement(nextButtonId, true, htmlToGet: "window.document.getElementsByTagName('html')[0].innerHTML");
            // Clicks the next button on the screen that follows sign-in.
            await WebDetectionUtil.ClickElement(nextButtonId);

        }
        else
        {
            LogStartup("SaasLogin: i0116 not found");
            PosReady(posDetected: false);
        }
    }



    /// <summary>
    /// Signals that CheckLogin should stop and that we are handling a login failure
    /// </summary>
    private async void OnAuthenticationFailed()
    {
        // The reentry guard applies only with manual authentication; without it, every call opens
        // another dialog.
        if (Config.ManualAuthentication)
        {
            if (!isHandlingAuthFailure)
            {
                isHandlingAuthFailure = true;
            }
            else
            {
                return;
            }
        }

        try
        {

            // Cancelling both sources stops the current detection and any script runs, so
            // ExecuteScriptAsyncSafe returns empty until StartPos creates new sources.
            PageCancellationCts?.Cancel();
            OngoingDetectionCts?.Cancel();

            ((WebViewModel)DataContext).IsLoading = true;

            var authDialog = new AuthDialog(this);
            // Primary stores the typed credentials in Config and restarts from StartPos; any other
            // result leaves the page through ExitApp.
            if (await authDialog.ShowAsync() == ContentDialogResult.Primary)
            {
                Config.UserName = authDialog.Username;
                Config.Password = authDialog.Password;
                // Reset so the new credentials get their one basic auth attempt.
                this.basicAuthChallengeCount = 0;
                await StartPos();
            }
            else
            {
                ExitApp();
            }
        }
        finally
        {
            if (Config.ManualAuthentication)
            {
                isHandlingAuthFailure = false;
            }
        }

    }

    /// <summary>
    /// Protects the settings button: only when app settings require authentication and this
    /// configuration runs on start-up does it hide the web view and ask for credentials. It returns
    /// true when no check applies or the check passes, and false after a failed or cancelled check.
    /// </summary>
    public async Task<bool> GetAuthorization()
    {
        if (ImportExportUtil.GetInstance().LoadAppSettings().RequireAuthentication)
        {
            if (Config.RunOnStartup)
            {
                Webview.Visibility = Visibility.Collapsed;
                ((WebViewModel)DataContext).ResetAuthentication();
                // The view model decides whether the entered credentials are valid after the
                // dialog closes with Primary.
                if (await AuthenticationContentDialog.ShowAsync() == ContentDialogResult.Primary)
                {
                    if (((WebViewModel)DataContext).IsAuthenticated())
                    {
                        return true;
                    }
                    else
                    {
                        MessageDialog md = new MessageDialog(resourceLoader.GetString("AuthDialog_AuthFailed"));
                        (Application.Current as App).MainWindow.InitializeWithWindow(md);
                        await md.ShowAsync();
                        return false;
                    }
                }
                else
                {
                    // Cancelling shows the hidden web view again; after a failed check it stays
                    // hidden.
                    Webview.Visibility = Visibility.Visible;
                    return false;
                }
            }
        }

        return true;
    }

    public async void GoToSettings_OnClick(object sender, RoutedEventArgs e)
    {
        if (await GetAuthorization())
        {
            GoBackOrNavigateTo(typeof(SettingsPage));
        }
    }

    /// <summary>
    /// Prefers returning to the previous page in the frame and only navigates to the given page
    /// when the back stack is empty.
    /// </summary>
    private void GoBackOrNavigateTo(Type fallbackPage)
    {
        if (Frame.CanGoBack)
            Frame.GoBack();
        else
            Frame.Navigate(fallbackPage);
    }

    /// <summary>
    /// Common start path used after initialization, after accepted credentials and after switching
    /// to a backup. It resets the splash and the tokens, optionally waits for the backend services,
    /// then navigates only if the page is still live.
    /// </summary>
    private async Task StartPos()
    {
        LogStartup($"Start:{Config.Url}");
        UpdateSplashInfo(resourceLoader.GetString("WebPage_Starting"));
        LastNavSuccess = true;

        // New sources here replace any that OnAuthenticationFailed cancelled.
        PageCancellationCts = new CancellationTokenSource();
        OngoingDetectionCts = new CancellationTokenSource();

        // Service waiting can loop until the services respond or the page is cancelled, so it runs
        // before navigation.
        if (Config.DisableWhenOffline)
        {
            LogStartup("WaitForServices");
            await WaitForServices();
        }

        // Ensure the WebView2 is still alive before touching it (page may have been navigated away)
        if (IsWebviewSafe())
        {
            NavigateToUrl(Config.Url, true);
        }
    }

    /// <summary>
    /// False once the page tokens are cancelled or the core is gone; every script run and service
    /// wait checks it first.
    /// </summary>
    private bool IsWebviewSafe()
    {
        // If we have been cancelled, or Webview/CoreWebView2 is gone, stop here
        if (PageCancellationCts?.Token.IsCancellationRequested == true)
            return false;
        if (Webview?.CoreWebView2 == null)
            return false;
        return true;
    }

    /// <summary>
    /// Polls every ServiceUptime.CheckInterval until CheckServiceStatus succeeds, nothing valid is
    /// still disconnected, or the page is cancelled. The hardware station is checked first and the
    /// service tier only when the hardware station is fine, so the splash shows one waiting message
    /// with its elapsed time.
    /// </summary>
    private async Task WaitForServices()
    {
        while (IsWebviewSafe())
        {
            // A cancelled token or an unsafe page ends the loop through the while condition.
            if (await ((WebViewModel)DataContext).CheckServiceStatus(Config, PageCancellationCts.Token))
                break;

            // waiting for connection
            bool connected = true;

            // A connection that is not IsValid never causes a wait, so a service that does not
            // apply is skipped.
            ServiceConnection hwstConnection = ServiceUptime.GetService(ServiceToCheck.HardwareStation);
            if (hwstConnection.IsValid && !hwstConnection.IsConnected)
            {
                UpdateSplashInfo(string.Format(resourceLoader.GetString("WebPage_WaitingForHwst"), hwstConnection.WaitingTime.ToString(DetectionTimeouts.WaitingFormat)));
                connected = false;
            }

            if (connected)
            {
                ServiceConnection ntConnection = ServiceUptime.GetService(ServiceToCheck.ServiceTier);
                if (ntConnection.IsValid && !ntConnection.IsConnected)
                {
                    UpdateSplashInfo(string.Format(resourceLoader.GetString("WebPage_WaitingForServices"), ntConnection.WaitingTime.ToString(DetectionTimeouts.WaitingFormat)));
                    connected = false;
                }
            }

            // If its all connected break
            if (connected)
                break;

            // Wait the amount of milliseconds and retry
            await Task.Delay(ServiceUptime.CheckInterval);
        }
    }

    /// <summary>
    /// Script runner handed to the detector: it returns the script result as JSON text, or an empty
    /// string when the page is cancelled, the core is gone or the call throws, so callers never
    /// have to deal with exceptions.
    /// </summary>
    private async Task<string> ExecuteScriptAsyncSafe(string script)
    {
        // Quick guard: page cancelled or webview gone
        if (!IsWebviewSafe())
            return string.Empty;

        try
        {
            var result = await Webview.ExecuteScriptAsync(script);

            return result ?? string.Empty;
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Error, ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Prepares each loaded document for the shell: it marks window.inAppShell, adds an F11 key
    /// listener that posts FillScreen, publishes runtime details as window.AppshellInformation, and
    /// wraps console.log so each message is also posted to the host. It returns false only if
    /// building or serializing the details throws.
    /// </summary>
    private async Task<bool> AddAppShellInfo()
    {
        try
        {
            LogService.GetInstance().Log(LogLevel.Trace, "Adding in appshell information");

            await ExecuteScriptAsyncSafe("window.inAppShell = true;");
            // keyCode 229 and isComposing are skipped so IME composition does not trigger the
            // toggle; 122 is F11.
            await ExecuteScriptAsyncSafe(@"
                            document.body.addEventListener('keydown', event => {
                               if (event.isComposing || event.keyCode === 229) return;
                               if(event.keyCode === 122) chrome.webview.postMessage(JSON.stringify({'function':'FillScreen'}))
                            });
                        ");

            // BrowserVersion falls back to a fixed text when the core is not available.
            var runtimeInfo = new AppShellRuntimeInformation
            {
                OperatingSystem = AppShellOS.Windows,
                AppVersion = $"{Package.Current.Id.Version.Major}.{Package.Current.Id.Version.Minor}",
                Browser = "WebView2",
                BrowserVersion = IsWebviewSafe() && Webview.CoreWebView2 != null ? Webview.CoreWebView2.Environment.BrowserVersionString : "Webview.CoreWebView2 NULL",
                OperatingSystemVersion = Environment.OSVersion.VersionString,
                PosDescription = Config.Description,
                Url = Config.Url
            };

            string json = System.Text.Json.JsonSerializer.Serialize(runtimeInfo);
            LogService.GetInstance().Log(LogLevel.Trace, "AppShell Runtime Information: " + json);

            // The serialized object is embedded as a JavaScript object literal.
            await ExecuteScriptAsyncSafe($@"window.AppshellInformation = {json}");

            // Objects passed to console.log are posted as objects, so WebviewOnWebMessageReceived
            // reads them as JSON and may dispatch them as commands when they carry a function
            // field.
            string script = @"(function(){var oldLog = console.log;console.log = function(message) {window.chrome.webview.postMessage(message);oldLog.apply(console, arguments);};})()";
            await ExecuteScriptAsyncSafe(script);

        }
        catch (Exception exception)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Switches to the backup configuration by id with a fresh detector; if the view model finds no
    /// config, nothing happens and the current page stays as it is.
    /// </summary>
    private async void RunBackupCommand(SettingsConfig settingsConfig)
    {
        InitializeWebDetectionUtil();
        // Config is replaced only after the lookup succeeds, so a failed lookup keeps the old
        // values.
        SettingsConfig result = await ((WebViewModel)DataContext).GetConfig(settingsConfig.BackupId);
        if (result != null)
        {
            Config = result;
            ((WebViewModel)DataContext).UpdateConfig(Config);
            await StartPos();
        }
    }

    /// <summary>
    /// Shows the refresh banner when the loaded page still shows a login form that no scripted
    /// login is handling. It runs after each navigation completes, and the flag drops calls made
    /// while a check is running.
    /// </summary>
    public async void CheckLoginStatus()
    {
        try
        {
            if (isCheckingLogin)
                return;

            isCheckingLogin = true;
            {
                // The returned JSON string keeps the plain marker ids unescaped, so the substring
                // match below still works; an unsafe page gives an empty string and no match.
                string html = await ExecuteScriptAsyncSafe("window.document.getElementsByTagName(\"html\")[0].innerHTML");

                // Markers are checked in order and the first match is used only for the log
                // message.
                var matchedMarker = LoginFormMarkers.FirstOrDefault(marker => html.Contains(marker));
                if (matchedMarker != null)
                {
                    if (loginInProgress)
                    {
                        LogStartup($"CheckLoginStatus: [{matchedMarker}] present but login in progress, banner suppressed");
                    }
                    else
                    {
                        LogStartup($"CheckLoginStatus: showing refresh banner, matched [{matchedMarker}]");
                        RefreshGrid.Visibility = Visibility.Visible;
                    }
                }
            }
            isCheckingLogin = false;
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Opens a dual display window showing the given HTML, first closing any window with the same
    /// id. Messages from it go to WebviewOnWebMessageReceived, and it gets the main window's
    /// Activate as a callback.
    /// </summary>
    public void StartDualDisplay(string id, int displayNumber, string html)
    {
        // close if exists
        if (dualDisplayWindows.ContainsKey(id))
        {
            dualDisplayWindows[id]?.Close();
            dualDisplayWindows.Remove(id);
        }

        // The title uses the same App_TitleConfig format as the SingleDualDisplay windows: major
        // and minor package version plus the config description.
        DualDisplayWindow dualDisplayWindow = new DualDisplayWindow(WebviewOnWebMessageReceived, (Application.Current as App).MainWindow.Activate, string.Format(resourceLoader.GetString("App_TitleConfig"), Package.Current.Id.Version.Major, Package.Current.Id.Version.Minor, Config.Description), displayNumber);
        dualDisplayWindow.Activate();
        dualDisplayWindow.NavigateToHtml(html);
        dualDisplayWindows.Add(id, dualDisplayWindow);
        (Application.Current as App).MainWindow.Activate();
    }

    /// <summary>
    /// Closes every dual display window and empties the dictionary.
    /// </summary>
    private void CloseAllDualDisplay()
    {
        if (dualDisplayWindows.Count == 0)
            return;

        // Iterates a copy of the keys because removing entries while enumerating the live key
        // collection would throw.
        foreach (var key in dualDisplayWindows.Keys.ToList())
        {
            var window = dualDisplayWindows[key];
            dualDisplayWindows.Remove(key);
            window?.Close();
        }
    }


    /// <summary>
    /// Unknown ids are ignored; the entry is removed before Close is called.
    /// </summary>
    public void StopDualDisplay(string id)
    {
        if (!dualDisplayWindows.ContainsKey(id))
            return;

        var window = dualDisplayWindows[id];
        dualDisplayWindows.Remove(id);
        window?.Close();
    }

    /// <summary>
    /// Runs script in the dual display window with the given id; unknown ids and entries of another
    /// window type are skipped.
    /// </summary>
    public async void DualDisplayInvokeScript(string id, string javascript)
    {
        if (!dualDisplayWindows.ContainsKey(id))
            return;

        DualDisplayWindow window = dualDisplayWindows[id] as DualDisplayWindow;
        if (window != null)
            await window.InjectJavascript(javascript);
    }

    /// <summary>
    /// Runs script sent by a dual display window in the main page, through the same guard as every
    /// other script run.
    /// </summary>
    public async void DualDisplayEvent(string parameter)
    {
        await ExecuteScriptAsyncSafe(parameter);
    }

    /// <summary>
    /// Start-up configurations end the process; any other configuration tears down the views and
    /// then closes its own window, or goes back in the frame when it is hosted in the main window.
    /// </summary>
    public void ExitApp()
    {
        if (Config.RunOnStartup)
        {
            Application.Current.Exit();
        }
        else
        {
            WebViewCleanup();
            if (Window != null && Config.OpenInNewWindow)
            {
                Window.Close();
            }
            else
            {
                Frame.GoBack();
            }
        }
    }

    /// <summary>
    /// An empty id activates this page's own window, or the main window when none is set; any other
    /// id activates that dual display window, and an unknown id only logs the keys that exist.
    /// </summary>
    public void WindowFocus(string id)
    {
        LogService.GetInstance().Log(LogLevel.Trace, $"WindowFocus called with id: '{id}'");
        
        // If ID is null or empty, focus the main window
        if (string.IsNullOrEmpty(id))
        {
            if (Window == null)
            {
                (Application.Current as App).MainWindow.Activate();
                return;
            }
            Window.Activate();
            return;
        }
        
        // Focus dual display window by ID
        if (!dualDisplayWindows.ContainsKey(id))
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"WindowFocus: Window with id '{id}' not found in dualDisplayWindows dictionary. Available keys: {string.Join(", ", dualDisplayWindows.Keys)}");
            return;
        }
        dualDisplayWindows[id].Activate();
    }

    /// <summary>Runs once, however the page is left (ExitApp, back, settings, its window closed).</summary>
    public void WebViewCleanup()
    {
        // Order matters: tokens are cancelled before handlers are removed so running detection and
        // script calls stop first, and the controls are closed last.
        if (cleanedUp)
            return;
        cleanedUp = true;

        // Clears the service uptime data that WaitForServices reads.
        ServiceUptime.Clear();
        PageCancellationCts?.Cancel();
        OngoingDetectionCts?.Cancel();

        // Unsubscribes the core events attached during initialization so a closed page no longer
        // receives them.
        if (Webview?.CoreWebView2 != null)
        {
            Webview.CoreWebView2.DOMContentLoaded -= CoreWebView2_DOMContentLoaded;
            Webview.CoreWebView2.BasicAuthenticationRequested -= CoreWebView2OnBasicAuthenticationRequested;
            Webview.CoreWebView2.ServerCertificateErrorDetected -= CoreWebView2_ServerCertificateErrorDetected;
            Webview.CoreWebView2.NewWindowRequested -= CoreWebView2OnNewWindowRequested;
            Webview.CoreWebView2.DownloadStarting -= CoreWebView2OnDownloadStarting;
            Webview.CoreWebView2.IsDefaultDownloadDialogOpenChanged -= CoreWebView2OnIsDefaultDownloadDialogOpenChanged;
            Webview.CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
        }

        if (Webview != null)
        {
            Webview.WebMessageReceived -= WebviewOnWebMessageReceived;
            Webview.CoreWebView2Initialized -= OnWebviewOnCoreWebView2Initialized;
        }

        if (WebviewExtra != null)
        {
            WebviewExtra.CoreWebView2Initialized -= OnWebviewExtraOnCoreWebView2Initialized;
        }

        // Secondary windows are closed before the controls they report to.
        CloseAllDualDisplay();
        Webview?.Close();
        WebviewExtra?.Close();
    }

    /// <summary>
    /// Hides the banner and retries: with manual authentication the credential dialog opens,
    /// otherwise the configured URL is loaded again.
    /// </summary>
    private void RefreshButton_OnClick(object sender, RoutedEventArgs e)
    {
        RefreshGrid.Visibility = Visibility.Collapsed;

        if (Config.ManualAuthentication)
        {
            OnAuthenticationFailed();
        }
        else
        {
            NavigateToUrl(Config.Url, true);
        }
    }

    private void CloseRefreshButton_OnClick(object sender, RoutedEventArgs e)
    {
        RefreshGrid.Visibility = Visibility.Collapsed;
    }



    /// <summary>
    /// Sets the splash text without logging or an equality check; the detector's progress updates
    /// come through here.
    /// </summary>
    public void ProgressiveStartUpdate(string str)
    {
        ((WebViewModel)DataContext).SplashText = str;
    }

    /// <summary>
    /// Optionally appends seconds: 12.34 gives " (12.3 sec)" and 4.5 gives " ( 4.5 sec)", where the
    /// extra space keeps short values about as wide as two-digit ones.
    /// </summary>
    private void UpdateSplashInfo(string txt, double? secsToShow = null)
    {
        if (secsToShow != null)
        {
            if (secsToShow >= 10)
            {
                txt += $" ({secsToShow.Value:00.0} sec)";
            }
            else
            {
                txt += $" ( {secsToShow.Value:0.0} sec)";
            }
        }

        // Only changed text is logged and assigned, so repeated updates do not flood the start-up
        // log.
        if (((WebViewModel)DataContext).SplashText != txt)
        {
            LogStartup($"UI MSG: {txt}");
            ((WebViewModel)DataContext).SplashText = txt;
        }
    }

    /// <summary>
    /// Ends the start-up phase: login is no longer in progress, a ready app hides the refresh
    /// banner, and the splash hides once its minimum time has passed. The delay parameter is not
    /// read.
    /// </summary>
    private void PosReady(bool posDetected, int delay = 0)
    {
        LogStartup($"PosReady:({posDetected})");

        loginInProgress = false;

        if (posDetected)
        {
            RefreshGrid.Visibility = Visibility.Collapsed;
        }

        // Not awaited, so PosReady returns at once and the overlay is hidden later by
        // WaitForMinimumSplashTime.
        WaitForMinimumSplashTime();

        // A fresh detector replaces the one that finished, so the next DOM load starts from a
        // clean state.
        WebDetectionUtil = new WebDetectionUtil(
            executeScript: ExecuteScriptAsyncSafe,
            updateState: ProgressiveStartPageDetection,
            logAction: LogStartup
        );
    }

    /// <summary>
    /// Hides the splash once it has been visible for MinimumSplashVisible. Example: 1200 ms after
    /// SplashStartTime, remainingMs is 1200 - 3000 = -1800, so it waits 1800 ms; after 3500 ms it
    /// is 500 and there is no wait.
    /// </summary>
    private async Task WaitForMinimumSplashTime()
    {
        // If we have a start time then keep the splash for at least 3sec
        if (((WebViewModel)DataContext).IsLoading && SplashStartTime != null)
        {
            // Measured in UTC, matching how SplashStartTime is stamped.
            var elapsedMs = (DateTime.UtcNow - SplashStartTime.Value).TotalMilliseconds;
            var remainingMs = (int)(elapsedMs - MinimumSplashVisible);
            if (remainingMs < 0)
            {
                await Task.Delay(-remainingMs);
            }
        }

        // Checked after the delay, so an auth dialog that opened during the wait keeps the loading
        // state up.
        if (isHandlingAuthFailure)
            return;

        ((WebViewModel)DataContext).IsLoading = false;
    }

    /// <summary>
    /// Start-up trace lines share the STARTUP: prefix so one start sequence can be followed in the
    /// log.
    /// </summary>
    public void LogStartup(string message)
    {
        LogService.GetInstance().Log(LogLevel.Trace, "STARTUP:" + message);
    }
    public void LogStartupException(Exception ex, string prefix)
    {
        LogService.GetInstance().Log(LogLevel.Trace, ex, default, "STARTUP:" + prefix);
    }

    private void ClosePopup_OnTapped(object sender, TappedRoutedEventArgs e)
    {
        ((WebViewModel)DataContext).IsPopupVisible = false;
    }
}

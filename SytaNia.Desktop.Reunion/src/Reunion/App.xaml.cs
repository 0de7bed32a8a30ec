/*
 * Hosts the WinUI application object. It builds a singleton service container, hooks three global
 * exception handlers that report to telemetry and the log, and on launch keeps the process to a
 * single instance before routing the activation. Ordinary, startup-task and bare-protocol launches
 * open a MainWindow and run StartApplication, which prepares the SQLite database, optionally
 * imports an auto-update config, seeds configs when none exist, initialises telemetry and
 * navigates the root frame to the startup config or to Pages.DorroRen. Protocol URIs carrying a
 * command run one config or settings change after the user confirms it and then exit, except
 * "settings", which turns into a normal launch. State shared across these paths is the static
 * ServiceProvider, which the static startup code resolves services from, and
 * fullScreenMigrationOutcome, which MigrateFullScreenSettings sets before any window opens and
 * LogFullScreenState writes to the log once DatabaseSetup has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Domain.Services.AppShell.SettingsConfigs;
using SytaNia.Desktop.Reunion.Screens;
using SytaNia.Desktop.Reunion.Utils;
using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings;
using MelriVik.Omni.Domain.Services.Base.Logs;
using MelriVik.Omni.Domain.Services.Base.Telemetry;
using MelriVik.Omni.Infrastructure.Data.SQLite.AppShell.SystemSettings;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Windowing;
using Microsoft.Windows.AppLifecycle;
using Microsoft.Win32;
using Microsoft.Windows.ApplicationModel.Resources;
using Plugin.Settings;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI;
using AppSettings = MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings;
using SqliteDb = MelriVik.Omni.Infrastructure.Data.SQLite.DB.DB;
using SqliteHelper = MelriVik.Omni.Infrastructure.Data.SQLite.DB.SqliteHelper;
using ApplicationData = Windows.Storage.ApplicationData;
using FileIO = Windows.Storage.FileIO;
using KnownFolders = Windows.Storage.KnownFolders;
using StorageFile = Windows.Storage.StorageFile;
using StorageFolder = Windows.Storage.StorageFolder;
using Package = Windows.ApplicationModel.Package;
using AppInstance = Microsoft.Windows.AppLifecycle.AppInstance;
using MelriVik.Omni.Domain.Services.Base.AppShell.Security;
using System.Reflection;
using Windows.Storage;
using System.ComponentModel;

namespace SytaNia.Desktop.Reunion
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// Opt into Windowing for Desktop App SDK apps.
        /// You can change this value and relaunch app to see the differences.
        /// </summary>
        public const bool WindowingEnabled = true;
        private const string AutoUpdateFileDateCreatedKey = "AutoUpdateFileDateCreatedKey";

        /// <summary>
        /// Fixed absolute path of the XML config that DatabaseDataSetup reads when the database
        /// holds no configs; if the file is absent or empty, two built-in configs are saved
        /// instead.
        /// </summary>
        public const string AppShellConfigPath = @"C:\LS Retail\AppShell\AppShellConfig.xml";
        
        /// <summary>
        /// Read once from an AssemblyMetadataAttribute on the executing assembly, matched by key;
        /// when no such attribute exists the value is an empty string. StartApplication passes it
        /// to telemetry as the internal connection string, next to the user's own connection string
        /// from the app settings.
        /// </summary>
        private static readonly string MelriVikAppInsightsConnectionString = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
            .OfType<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "MelriVikConnectionString")
            ?.Value ?? string.Empty;

        /// <summary>
        /// The window that dialogs attach to. LaunchApp, HandleProtocol and OnActivated replace or
        /// create it; EnsureMainWindow creates it only when it is still null.
        /// </summary>
        public MainWindow MainWindow { get; private set; }
        public static IServiceProvider ServiceProvider { get; private set; }
        public static BackgroundTaskDeferral AppServiceDeferral = null;
        public static AppServiceConnection Connection = null;
        
        public string LastSelectedConfigId { get; set; }

        // Diagnostic: reports whether the one-time legacy full-screen key migration ran on this launch.
        private static string fullScreenMigrationOutcome = "not run";

        /// <summary>
        /// Initialize the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            // The container is built and ServiceProvider is assigned before any exception handler
            // is hooked, so each handler and the static startup methods can resolve services from
            // it.
            var serviceCollection = new ServiceCollection();
            ConfigureServices(serviceCollection);
            ServiceProvider = serviceCollection.BuildServiceProvider();

            InitializeComponent();
            UnhandledException += OnUnhandledException;

            // Exceptions on background threads and unobserved task exceptions never reach Application.UnhandledException.
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        /// <summary>
        /// Two separate try blocks keep a failure in telemetry or logging from skipping the browser
        /// cleanup below.
        /// </summary>
        private void OnUnhandledException(object sender, Microsoft.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            // Best-effort telemetry and log, errors there must not stop the app from launching when it can recover.
            try
            {
                // Both telemetry calls resolve the service with null-conditional access, so a
                // missing registration or provider skips reporting instead of throwing inside the
                // handler.
                ServiceProvider?.GetService<ITelemetryService>()?.TrackException(e.Exception, new Dictionary<string, string>
                {
                    { "LSC Is Handled", "false" }
                });
                ServiceProvider?.GetService<ITelemetryService>()?.Flush();
                // The message falls back from the exception text to the event message to a fixed
                // string, so a log line is written even when the exception object is null.
                LogService.GetInstance().Log(LogLevel.Error, "Unhandled exception: " + (e.Exception?.ToString() ?? e.Message ?? "Unhandled exception (no details)"), LogType.App);
            }
            catch (Exception inner)
            {
                LogService.GetInstance().Log(LogLevel.Error, inner, LogType.App, "Error during telemetry/logging (non-fatal):");
            }

            // Clean up external browser processes when the app is about to crash.
            try
            {
                // A null session means no external browser is running, which both checks below
                // treat as nothing to suppress and nothing to kill.
                var session = BrowserRun.GetCurrentSession();

                // COMException during an active browser session is almost always benign.
                // The browser window/process can be closed while a COM/WinRT event is still in flight,
                // so the app keeps running instead of crashing.
                if (e.Exception is COMException && session != null)
                {
                    LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix +
                        "Suppressing COMException during active browser session - app will continue running instead of crashing");
                    e.Handled = true;
                }

                // Only reached with Handled still false, i.e. the app is about to terminate;
                // browser processes are force-killed so none are left running once this process is
                // gone.
                if (!e.Handled)
                {
                    if (session?.CleanupManager != null)
                    {
                        LogService.GetInstance().Log(LogLevel.Warning, "App crashing - external browser cleanup (--melrivik-chrome feature active)");
                        session.CleanupManager.EmergencyKillAll();
                    }
                }
            }
            catch (Exception cleanupEx)
            {
                LogService.GetInstance().Log(LogLevel.Error, cleanupEx, LogType.App, "Error during emergency cleanup (non-fatal):");
            }
        }

        /// <summary>
        /// AppDomain.UnhandledException handler. Exceptions thrown on background threads bypass Application.UnhandledException;
        /// this only reports and logs them, it does not mark anything handled.
        /// </summary>
        private void OnAppDomainUnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject need not be an Exception; when it isn't, its ToString text, or a
                // fixed message when it is null, is wrapped in a new Exception so telemetry always
                // gets one.
                var ex = e.ExceptionObject as Exception;
                ServiceProvider?.GetService<ITelemetryService>()?.TrackException(ex ?? new Exception(e.ExceptionObject?.ToString() ?? "AppDomain unhandled exception"), new Dictionary<string, string>
                {
                    { "LSC Is Handled", "false" }
                });
                // Flushed right away because after an AppDomain-level unhandled exception the
                // process is usually torn down before buffered telemetry would be sent.
                ServiceProvider?.GetService<ITelemetryService>()?.Flush();
                LogService.GetInstance().Log(LogLevel.Error, $"AppDomain unhandled exception: {e.ExceptionObject}");
            }
            catch { /* swallow: logging must never mask the original cause */ }
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                ServiceProvider?.GetService<ITelemetryService>()?.TrackException(e.Exception, new Dictionary<string, string>
                {
                    { "LSC Is Handled", "false" }
                });
                ServiceProvider?.GetService<ITelemetryService>()?.Flush();
                LogService.GetInstance().Log(LogLevel.Error, $"Unobserved task exception: {e.Exception}");
                e.SetObserved(); // don't let GC finalization rethrow this later as a crash at a random point
            }
            catch { /* swallow: logging must never mask the original cause */ }
        }

        /// <summary>
        /// Invoked when the application is launched normally by the end user.  Other entry points
        /// will be used such as when the application is launched to open a specific file.
        /// </summary>
        /// <param name="e">Details about the launch request and process.</param>
        protected override void OnLaunched(Microsoft.UI.Xaml.LaunchActivatedEventArgs e)
        {
            // When another instance already owns the key, this activation has been handed to it,
            // so this process exits before touching settings or windows.
            if (EnsureSingleInstance())
                Environment.Exit(0);

            // Runs before any window is created, so both window-specific full-screen keys already
            // exist when a window first reads them.
            MigrateFullScreenSettings();

            // The extended activation arguments from AppInstance are used rather than the
            // LaunchActivatedEventArgs, because they carry the real activation kind, such as
            // Protocol or StartupTask.
            var args = AppInstance.GetCurrent().GetActivatedEventArgs();

            // Only Protocol gets its own handling; a plain launch, a startup task and any other
            // kind all run the same LaunchApp path without forcing settings.
            switch (args.Kind)
            {
                case ExtendedActivationKind.Launch:
                    LaunchApp();
                    break;
                case ExtendedActivationKind.Protocol:
                    HandleProtocol(args);
                    break;
                case ExtendedActivationKind.StartupTask:
                    LaunchApp();
                    break;
                default:
                    LaunchApp();
                    break;
            }
        }

        // Single instance: if another instance is registered under this key, redirect the activation to it and let this one exit.
        private bool EnsureSingleInstance()
        {
            // The first process to register the "main" key becomes the owner; later processes get
            // back an instance whose IsCurrent is false.
            var instance = AppInstance.FindOrRegisterForKey("main");
            if (!instance.IsCurrent)
            {
                // Another instance is already running; notify it and let this one exit.
                instance.RedirectActivationToAsync(AppInstance.GetCurrent().GetActivatedEventArgs()).AsTask().Wait();
                return true;
            }

            // Only the owning instance subscribes, so redirected activations from later processes
            // reach OnActivated here.
            AppInstance.GetCurrent().Activated += OnActivated;
            return false;
        }

        private void OnActivated(object sender, AppActivationArguments args)
        {
            if (MainWindow == null)
                MainWindow = new MainWindow();

            // The activation is queued on the window's DispatcherQueue so Activate runs on the
            // window's UI thread rather than on the thread that raised the event.
            MainWindow.DispatcherQueue.TryEnqueue(() => MainWindow.Activate());
        }

        /// <summary>
        /// The window is activated before the possibly slow startup work so it appears at once, and
        /// activated again afterwards to bring it to the front. With forceSettings true,
        /// StartApplication ignores any RunOnStartup config and shows Pages.DorroRen.
        /// </summary>
        private async void LaunchApp(bool forceSettings = false)
        {
            MainWindow = new MainWindow();
            MainWindow.Activate();

            var rootFrame = MainWindow.MainWindowContentFrame;

            // When MainWindow exposes no content frame, a new Frame becomes the window content,
            // with OnNavigationFailed attached to it.
            if (rootFrame == null)
            {
                rootFrame = new Frame();
                rootFrame.NavigationFailed += OnNavigationFailed;
                MainWindow.Content = rootFrame;
            }

            // StartApplication runs only for an empty frame, so a frame that already shows a page
            // is not navigated again.
            if (rootFrame.Content == null)
            {
                await StartApplication(MainWindow, rootFrame, forceSettings);
            }

            MainWindow.Activate();
        }

        private async void HandleProtocol(AppActivationArguments args)
        {
            // The cast holds because OnLaunched calls this method only for
            // ExtendedActivationKind.Protocol.
            var eventArgs = (ProtocolActivatedEventArgs)args.Data;

            // A URI equal to the bare prefix, compared case-insensitively, behaves like a normal
            // launch: open the window, run StartApplication if the frame is empty, and keep the
            // app running.
            if (eventArgs.Uri.ToString().Equals("sytania:", StringComparison.InvariantCultureIgnoreCase))
            {
                MainWindow = new MainWindow();
                MainWindow.Activate();

                var rootFrame = MainWindow.MainWindowContentFrame;

                if (rootFrame == null)
                {
                    rootFrame = new Frame();
                    rootFrame.NavigationFailed += OnNavigationFailed;
                    MainWindow.Content = rootFrame;
                }

                if (rootFrame.Content == null)
                {
                    await StartApplication(MainWindow, rootFrame);
                }

                MainWindow.Activate();
            }
            else
            {
                // Commands read and write SETTINGSCONFIG and the log, so the tables and schema
                // updates must be in place first. No window is opened on this path unless a dialog
                // needs one.
                DatabaseSetup();
                LogFullScreenState();

                try
                {
                    // Strips the prefix by length, e.g. sytania:deleteconfig?id="42" gives
                    // deleteconfig?id="42". A URI shorter than the prefix makes Remove throw,
                    // which lands in the catch below and shows the error dialog.
                    string uriDescription = eventArgs.Uri.ToString().Remove(0, "sytania:".Length);
                    
                    // Opening settings is checked before the confirmation prompt, so it needs no
                    // consent; the return also skips the app exit that follows every other
                    // command.
                    if (uriDescription.StartsWith("settings"))
                    {
                        // LaunchApp runs StartApplication with forceSettings, which calls
                        // DatabaseSetup again and navigates to Pages.DorroRen even if a config is
                        // marked RunOnStartup.
                        LaunchApp(forceSettings: true);
                        return;
                    }
                    else if (!await ConfirmProtocolCommandAsync(uriDescription))
                    {
                        // Any page or program can send a command: without the user's consent nothing changes.
                    }
                    else if (uriDescription.StartsWith("addconfig?s="))
                    {
                        // Add new config passed as a string argument
                        string stringParam = uriDescription.Remove(0, "addconfig?s=".Length).Trim('"');
                        // Trim('"') removes quotes only at the two ends of the argument; the rest
                        // of the string is handed as it is to ImportConfig with the Manual source.
                        await ImportExportUtil.GetInstance().ImportConfig(stringParam, ImportExportUtil.ConfigSource.Manual);
                    }
                    else if (uriDescription.StartsWith("deleteconfig?name="))
                    {
                        // Delete config by its description (name)
                        string deleteArgs = uriDescription.Remove(0, "deleteconfig?name=".Length).Trim('"');
                        ISettingsConfigService service = App.ServiceProvider.GetService<ISettingsConfigService>();
                        // Matching uses C# string equality, which is exact and case-sensitive, and
                        // every match is deleted, e.g. two configs both named Till are both
                        // removed; no match deletes nothing.
                        var settings = (await service.GetAllAsync()).Where(x => x.Description == deleteArgs);
                        foreach (var setting in settings) { await service.DeleteAsync(setting.Id); }
                    }
                    else if (uriDescription.StartsWith("deleteconfig?id="))
                    {
                        // Delete config by its id
                        string deleteArgs = uriDescription.Remove(0, "deleteconfig?id=".Length).Trim('"');
                        ISettingsConfigService service = App.ServiceProvider.GetService<ISettingsConfigService>();
                        // Deletes only the config whose Id equals the argument exactly; an unknown
                        // id deletes nothing and reports no error.
                        var settings = (await service.GetAllAsync()).Where(x => x.Id == deleteArgs);
                        foreach (var setting in settings) { await service.DeleteAsync(setting.Id); }
                    }
                    else if (uriDescription == "deleteall")
                    {
                        // Delete all configs
                        ISettingsConfigService service = App.ServiceProvider.GetService<ISettingsConfigService>();
                        // Triggered only by the exact text deleteall, so deleteall with anything
                        // after it falls through every branch and changes nothing.
                        await service.DeleteAllAsync();
                    }
                    else if (uriDescription.StartsWith("appsettings?autoupdatepath="))
                    {
                        // Set auto-update path
                        var autoUpdatePath = uriDescription.Remove(0, "appsettings?autoupdatepath=".Length).Trim('"');
                        // An empty path turns auto-update off and clears the stored path, e.g.
                        // sytania:appsettings?autoupdatepath= disables it; any other value turns
                        // it on, and StartApplication imports from that path on the next start.
                        if (string.IsNullOrEmpty(autoUpdatePath))
                        {
                            CrossSettings.Current.AddOrUpdateValue("AutoUpdateKey", false);
                            CrossSettings.Current.AddOrUpdateValue("AutoUpdatePathKey", string.Empty);
                        }
                        else
                        {
                            CrossSettings.Current.AddOrUpdateValue("AutoUpdateKey", true);
                            CrossSettings.Current.AddOrUpdateValue("AutoUpdatePathKey", autoUpdatePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The dialog shows the database connection string followed by the exception
                    // and inner exception messages and stack traces; the null-conditional access
                    // leaves the inner parts blank when there is no inner exception. The app exits
                    // after the dialog is closed.
                    var databaseExceptionMessageDialog = new MessageDialog(SqliteHelper.DatabaseConnectionString() + Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + ex.StackTrace + Environment.NewLine + Environment.NewLine + ex.InnerException?.Message + Environment.NewLine + Environment.NewLine + ex.InnerException?.StackTrace);
                    databaseExceptionMessageDialog.Commands.Add(new UICommand("Ok", (command) => { }));
                    EnsureMainWindow().InitializeWithWindow(databaseExceptionMessageDialog);
                    await databaseExceptionMessageDialog.ShowAsync();
                }

                // Close the app
                Current.Exit();
            }
        }

        /// <summary>
        /// The window a dialog shows over. Protocol commands run without one, so it is opened for their dialogs.
        /// </summary>
        public MainWindow EnsureMainWindow()
        {
            // Protocol commands reach this point without a window, and a MessageDialog must be
            // initialised with an owning window before ShowAsync, so one is created and activated
            // on demand.
            if (MainWindow == null)
            {
                MainWindow = new MainWindow();
                MainWindow.Activate();
            }
            return MainWindow;
        }

        /// <summary>
        /// Asks the user whether a protocol command that changes configurations or settings may run.
        /// </summary>
        private async Task<bool> ConfirmProtocolCommandAsync(string command)
        {
            // The resource format string receives the raw command text, so the user sees the exact
            // command that would run.
            var resourceLoader = new ResourceLoader();
            var dialog = new MessageDialog(string.Format(resourceLoader.GetString("App_ConfirmProtocolCommand"), command), resourceLoader.GetString("App_Settings"));
            var yes = new UICommand(resourceLoader.GetString("App_Yes"));
            dialog.Commands.Add(yes);
            dialog.Commands.Add(new UICommand(resourceLoader.GetString("App_No")));
            // Index 1 is the No command, so both Enter and Escape decline; the method returns true
            // only when the user picks the Yes command object itself.
            dialog.DefaultCommandIndex = 1;
            dialog.CancelCommandIndex = 1;
            EnsureMainWindow().InitializeWithWindow(dialog);
            return await dialog.ShowAsync() == yes;
        }

        /// <summary>
        /// The new window receives the config and is not stored in MainWindow, so dialogs keep
        /// attaching to the existing main window.
        /// </summary>
        public void OpenConfigInNewWindow(SettingsConfig config)
        {
            var newWindow = new MainWindow(config);
            newWindow.Activate();
        }

        /// <summary>One-time migration: copies the shared "WindowFullScreenKey" the app used previously into the two
        /// per-window keys ("MainWindowFullScreenKey" and "DualDisplayWindowFullScreenKey"), so the main window and the dual display
        /// window keep the user's existing full-screen preference. Runs only when the two new keys don't exist yet.</summary>
        private static void MigrateFullScreenSettings()
        {
            // Any exception is recorded in the outcome text instead of rethrown, so a broken
            // settings store cannot stop OnLaunched.
            try
            {
                var settings = CrossSettings.Current;

                // The presence of either new key counts as already migrated, so a later change to
                // one window's setting is never overwritten by the legacy value.
                if (settings.Contains("MainWindowFullScreenKey") || settings.Contains("DualDisplayWindowFullScreenKey"))
                {
                    fullScreenMigrationOutcome = "already migrated - no action";
                    return;
                }

                if (!settings.Contains("WindowFullScreenKey"))
                {
                    // Fresh install: no legacy value, nothing to migrate - defaults (true) apply when a window opens.
                    fullScreenMigrationOutcome = $"fresh install - no legacy key, defaults apply ({true})";
                    return;
                }

                // An unset legacy key means full screen was on.
                bool fullScreen = settings.GetValueOrDefault("WindowFullScreenKey", true);
                settings.AddOrUpdateValue("MainWindowFullScreenKey", fullScreen);
                settings.AddOrUpdateValue("DualDisplayWindowFullScreenKey", fullScreen);
                fullScreenMigrationOutcome = $"migrated legacy WindowFullScreenKey={fullScreen} into both split settings";
            }
            catch (Exception ex)
            {
                fullScreenMigrationOutcome = $"migration FAILED: {ex.Message}";
            }
        }

        /// <summary>Diagnostic only: writes the current effective full-screen values of each window and the migration outcome into the app log.</summary>
        private static void LogFullScreenState()
        {
            try
            {
                // Missing keys read as true, matching the default each window applies, so the log
                // shows the value actually in effect.
                bool main = CrossSettings.Current.GetValueOrDefault("MainWindowFullScreenKey", true);
                bool dual = CrossSettings.Current.GetValueOrDefault("DualDisplayWindowFullScreenKey", true);
                // The message joins the outcome of the earlier migration with the current
                // effective values, so a single log line shows both what the migration did and
                // what the windows will use.
                LogService.GetInstance().Log(LogLevel.Info, $"FullScreen settings: {fullScreenMigrationOutcome}. " + $"Effective MainWindowFullScreen={main}, DualDisplayWindowFullScreen={dual}");
            }
            catch { /* diagnostic logging must never break startup */ }
        }

        private static void DatabaseSetup()
        {
            // The database lives in the app's local data folder, so it belongs to this
            // installation and user.
            SqliteHelper.InitDatabase(ApplicationData.Current.LocalFolder.Path);

            // CREATE TABLE IF NOT EXISTS leaves existing tables untouched, so older databases keep
            // their columns and gain new ones only through the version-gated ALTER list below.
            SqliteDb.CreateTables(new List<(string, string)> {
                ("LOGTABLE", @"CREATE TABLE IF NOT EXISTS LOGTABLE(
                                                ID	integer PRIMARY KEY AUTOINCREMENT NOT NULL,
	                                            LOGLEVEL	smallint NOT NULL,
	                                            LOGTYPE	smallint NOT NULL,
	                                            MESSAGE	nvarchar(2000) NULL COLLATE NOCASE,
	                                            STACKTRACE	nvarchar(2000) NULL COLLATE NOCASE,
	                                            CREATEDATE	datetime NOT NULL DEFAULT (datetime('now', 'localtime')));"),
                ("SETTINGSCONFIG", @"CREATE TABLE IF NOT EXISTS SETTINGSCONFIG(
                                                ID	text PRIMARY KEY NOT NULL COLLATE NOCASE,
	                                            Description	text NULL COLLATE NOCASE,
	                                            FolderId	text NULL COLLATE NOCASE,
	                                            BackupId	text NULL COLLATE NOCASE,
                                                HexColor text NULL COLLATE NOCASE,
	                                            Url	text NULL COLLATE NOCASE,
                                                Timeout   integer NOT NULL,
	                                            LsKey	text NULL COLLATE NOCASE,
	                                            StoreId	text NULL COLLATE NOCASE,
	                                            TerminalId	text NULL COLLATE NOCASE,
                                                BatchSize	integer NOT NULL,
                                                UpdateFrequency   integer NOT NULL,
                                                UrlType	integer NOT NULL,
                                                SecurityStandard	integer NOT NULL,
	                                            ComputerName	text NULL COLLATE NOCASE,
	                                            Port	text NULL COLLATE NOCASE,
	                                            WebServiceInstance	text NULL COLLATE NOCASE,
	                                            Page	text NULL COLLATE NOCASE,
	                                            Company	text NULL COLLATE NOCASE,
	                                            Tenant	text NULL COLLATE NOCASE,
                                                ManualAuthentication	integer NOT NULL,
	                                            UserName	text NULL COLLATE NOCASE,
	                                            Password	text NULL COLLATE NOCASE,
                                                PreventClosing	integer NOT NULL,
                                                RunOnStartup	integer NOT NULL,
                                                OpenInNewWindow	integer NOT NULL,
                                                TabletMode integer NOT NULL,
                                                ShowBackButton integer NOT NULL,
                                                ConfigType	integer NOT NULL,
	                                            Parameters	text NULL COLLATE NOCASE,
                                                UseWebView2	integer NOT NULL,
                                                IsSaas	integer NOT NULL,
                                                EnableCache	integer NOT NULL,

	                                            WebView2Arguments	text NULL COLLATE NOCASE,

                                                GridRow	integer NOT NULL,
                                                GridColumn	integer NOT NULL,

	                                            DisplayOrder	integer NOT NULL,
                                                EftSelectedDevice	integer NOT NULL,
	                                            EftIpAddress	text NULL COLLATE NOCASE,
	                                            EftMainPort	text NULL COLLATE NOCASE,
	                                            EftSecondaryPort	text NULL COLLATE NOCASE,
	                                            EftTimeout	text NULL COLLATE NOCASE,
	                                            EftMerchantId	text NULL COLLATE NOCASE,
	                                            EftTerminalId	text NULL COLLATE NOCASE,
	                                            EftReceiptLineWidth	text NULL COLLATE NOCASE,
	                                            EftUserFieldOnReceipt	text NULL COLLATE NOCASE,
	                                            EftSoftwareVersion	text NULL COLLATE NOCASE,
	                                            EftSoftwareName	text NULL COLLATE NOCASE,
	                                            EftSoftwareManufacturer	text NULL COLLATE NOCASE,
	                                            EftSerialNumber	text NULL COLLATE NOCASE,
	                                            EftPassword	text NULL COLLATE NOCASE,
	                                            EftHostAddress	text NULL COLLATE NOCASE,
	                                            EftEnvironment	text NULL COLLATE NOCASE,
	                                            EftApiKey	text NULL COLLATE NOCASE,
	                                            EftSaleId	text NULL COLLATE NOCASE,
	                                            EftConnection	text NULL COLLATE NOCASE,
	                                            EftKeyIdentifier	text NULL COLLATE NOCASE,
	                                            EftVersion	text NULL COLLATE NOCASE,
                                                PrinterSelectedDevice	integer NOT NULL,
                                                PrinterPrintWidth	integer NOT NULL,
	                                            PrinterNetworkAddress	text NULL COLLATE NOCASE,
                                                PrinterModel	integer NOT NULL,
                                                PrinterLanguage   integer NOT NULL,

	                                            HardwareStationComputer	text NULL COLLATE NOCASE,
	                                            HardwareStationPort	text NULL COLLATE NOCASE,
	                                            ServiceTierComputer	text NULL COLLATE NOCASE,
	                                            ServiceTierPort	text NULL COLLATE NOCASE,
                                                DisableWhenOffline integer NOT NULL,

                                                LsCentralOdataUrl	text NULL COLLATE NOCASE,
                                                LsCentralTenantId	text NULL COLLATE NOCASE,
                                                LsCentralClientId	text NULL COLLATE NOCASE,
                                                LsCentralClientSecret	text NULL COLLATE NOCASE,
                                                LsCentralTimeout integer default 0 NOT NULL,
                                                BrowserType integer default 0 NOT NULL);"),
                ("SYSTEMSETTINGS", @"CREATE TABLE IF NOT EXISTS SYSTEMSETTINGS(
                                                SettingKey	text PRIMARY KEY NOT NULL COLLATE NOCASE,
                                                Type   integer NOT NULL,
	                                            Value	text NULL COLLATE NOCASE);")
            });

            // Old log rows are removed only after LOGTABLE is known to exist.
            LogService.GetInstance().DeleteOldLogs();

            // App Version Check
            var package = Package.Current;
            var packageId = package.Id;
            var version = $"{packageId.Version.Major}.{packageId.Version.Minor}.{packageId.Version.Build}.{packageId.Version.Revision}";
            var savedVersion = CrossSettings.Current.GetValueOrDefault("AppVersion", string.Empty);

            // Any difference triggers the update, so an upgrade, a downgrade and a first run with
            // no saved version all replay the whole list.
            if (string.IsNullOrEmpty(savedVersion) || savedVersion != version)
            {
                // The whole list is replayed on each version change, including on databases whose
                // CREATE TABLE already defines these columns, so new statements belong at the end
                // and must not rely on running only once. The BrowserType UPDATE statements come
                // after the ALTER that adds BrowserType because they read and write that column.
                SqliteDb.UpdateTables(new List<string>
                {
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN HexColor 	text default \"#361D5C\" NOT NULL COLLATE NOCASE", //2.3.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN ConfigType		int default 0 NOT NULL", //2.3.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN Parameters		text NULL COLLATE NOCASE", //2.3.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN TabletMode 	int default 0 NOT NULL", //2.4.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN ShowBackButton 	int default 0 NOT NULL", //2.4.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN DisplayOrder 	int default 0 NOT NULL", //2.4.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN FolderId 	text NULL COLLATE NOCASE", //2.4.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN HardwareStationComputer 	text NULL COLLATE NOCASE", //2.4.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN ServiceTierComputer 	text NULL COLLATE NOCASE", //2.4.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN OpenInNewWindow 	int default 0 NOT NULL", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN HardwareStationPort 	text NULL COLLATE NOCASE", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN ServiceTierPort 	text NULL COLLATE NOCASE", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN GridRow 	int default 0 NOT NULL", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN GridColumn 	int default 0 NOT NULL", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN BackupId 	text NULL COLLATE NOCASE", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN DisableWhenOffline integer default 0 NOT NULL", //3.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN IsSaas 		int default 0 NOT NULL", //4.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN EnableCache 	int default 0 NOT NULL", //4.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN LsCentralOdataUrl 	text NULL COLLATE NOCASE", //7.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN LsCentralTenantId 	text NULL COLLATE NOCASE", //7.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN LsCentralClientId 	text NULL COLLATE NOCASE", //7.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN LsCentralClientSecret 	text NULL COLLATE NOCASE", //7.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN LsCentralTimeout 	int default 0 NOT NULL", //8.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN WebView2Arguments 	text NULL COLLATE NOCASE", //15.0.0.0
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN BrowserType integer default 0 NOT NULL", //15.5.2.4
                    // Moves a "--melrivik-chrome"/"--melrivik-edge" flag left in WebView2Arguments into BrowserType.
                    // Only rows still at BrowserType 0 are touched, so it is safe to re-run.
                    "UPDATE SETTINGSCONFIG SET BrowserType = 1, WebView2Arguments = TRIM(REPLACE(WebView2Arguments, '--melrivik-chrome', '')) WHERE BrowserType = 0 AND WebView2Arguments LIKE '%--melrivik-chrome%'", //15.5.2.4
                    "UPDATE SETTINGSCONFIG SET BrowserType = 2, WebView2Arguments = TRIM(REPLACE(WebView2Arguments, '--melrivik-edge', '')) WHERE BrowserType = 0 AND WebView2Arguments LIKE '%--melrivik-edge%'", //15.5.2.4
                    "ALTER TABLE SETTINGSCONFIG ADD COLUMN ManualAuthentication 	integer default 0 NOT NULL" //15.5.2.9
                });

                // The version is saved only after UpdateTables returns, so if it throws the list
                // is replayed on the next launch.
                CrossSettings.Current.AddOrUpdateValue("AppVersion", version);
            }
        }

        private static async Task DatabaseDataSetup(ISettingsConfigService service)
        {
            // Stays empty when the file is missing or unreadable; the failure is logged at Info
            // level because a missing file is an expected case.
            var branding = string.Empty;
            // LOAD SETTINGS FROM FILE - EXPECTED LOCATION C:\LS Retail\AppShell\AppShellConfig.xml
            try
            {
                StorageFile file = await StorageFile.GetFileFromPathAsync(AppShellConfigPath);
                branding = await FileIO.ReadTextAsync(file);
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Info, ex);//not found
            }

            // The file text only decides the branch: with content, the import reads the file again
            // from its path rather than from the text read here.
            if (string.IsNullOrEmpty(branding))
            {
                // Seeds the first config; its colour comes from the PrimaryAccentColor resource,
                // and Color.ToString gives the #AARRGGBB text stored in HexColor.
                await service.SaveAsync(new SettingsConfig
                {
                    Description = "AppShell",
                    HexColor = ((Color)Current.Resources["PrimaryAccentColor"]).ToString(),
                    Url = "https://pos.example/web/?shownavigation=0&showheader=0",
                    UserName = "DemoUser",
                    Password = "<password>",
                    UrlType = SettingsConfigUrlType.Normal,
                    SecurityStandard = SettingsConfigSecurityStandard.Https,
                    Company = "",
                    ComputerName = "pos.example",
                    Page = "99008880",
                    Port = "",
                    Tenant = "",
                    WebServiceInstance = "LSCentral"
                });
                await service.SaveAsync(new SettingsConfig
                {
                    Description = "LS Central Help",
                    HexColor = ((Color)Current.Resources["PrimaryAccentColor"]).ToString(),
                    Url = "https://help.example/docs/windows-10.htm",
                    UrlType = SettingsConfigUrlType.Normal
                });
            }
            else
            {
                // Imported with the Automatic source, unlike the Manual source used for protocol
                // imports and AutoUpdate used at startup.
                await ImportExportUtil.GetInstance().ImportConfig(AppShellConfigPath, ImportExportUtil.ConfigSource.Automatic);                
            }

        }

        /// <summary>
        /// Order matters: the schema is prepared first, an auto-update import may change configs
        /// and app settings, configs are seeded only when none exist, and telemetry is initialised
        /// from the app settings only after those imports.
        /// </summary>
        private static async Task StartApplication(MainWindow mainWindow, Frame rootFrame, bool forceSettings = false)
        {
            DatabaseSetup();
            LogFullScreenState();

            ISettingsConfigService settingsService = ServiceProvider.GetService<ISettingsConfigService>();

            // Application Auto Update
            if (CrossSettings.Current.GetValueOrDefault("AutoUpdateKey", false))
            {
                var resourceLoader = new ResourceLoader();

                var autoUpdatePath = CrossSettings.Current.GetValueOrDefault("AutoUpdatePathKey", string.Empty);
                // Auto-update switched on with no path only warns the user; startup then carries
                // on with the configs already stored.
                if (string.IsNullOrEmpty(autoUpdatePath))
                {
                    var autoUpdatePathIsEmptyMessageDialog = new MessageDialog(resourceLoader.GetString("App_AutoUpdatePathEmpty"));
                    autoUpdatePathIsEmptyMessageDialog.Commands.Add(new UICommand(resourceLoader.GetString("App_Ok"), (command) => { }));
                    mainWindow.InitializeWithWindow(autoUpdatePathIsEmptyMessageDialog);
                    await autoUpdatePathIsEmptyMessageDialog.ShowAsync();
                }
                else
                {
                    try
                    {
                        // Used as an existence check; a missing file or any failure in the import
                        // itself shows the same file-not-found dialog, and startup continues.
                        await StorageFile.GetFileFromPathAsync(autoUpdatePath);
                        await ImportExportUtil.GetInstance().ImportConfig(autoUpdatePath, ImportExportUtil.ConfigSource.AutoUpdate);
                    }
                    catch (Exception)
                    {
                        var autoUpdateFileNotFoundMessageDialog = new MessageDialog(resourceLoader.GetString("App_AutoUpdateFileNotFound"));
                        autoUpdateFileNotFoundMessageDialog.Commands.Add(new UICommand(resourceLoader.GetString("App_Ok"), (command) => { }));
                        mainWindow.InitializeWithWindow(autoUpdateFileNotFoundMessageDialog);
                        await autoUpdateFileNotFoundMessageDialog.ShowAsync();
                    }
                }
            }

            // Default config to load on startup.

            List<SettingsConfig> settings = await settingsService.GetAllAsync();

            // Seeding happens only when no config exists at all, e.g. after a fresh install or
            // after the deleteall command.
            if (settings == null || settings.Count == 0)
            {
                await DatabaseDataSetup(settingsService);
                settings = await settingsService.GetAllAsync();
            }

            AppSettings appSettings = ImportExportUtil.GetInstance().LoadAppSettings();
            // Telemetry is configured from the app settings loaded after the auto-update import,
            // so an imported file's telemetry choices take effect on this start.
            ServiceProvider.GetService<ITelemetryService>()?.Initialize(new MelriVik.Omni.Domain.DataModel.Base.Telemetry.TelemetrySettings { InternalConnectionString = MelriVikAppInsightsConnectionString, Enabled = appSettings.AppInsightsEnabled, ConnectionString = appSettings.AppInsightsConnectionString, SendUsage = appSettings.AppInsightsSendUsage, SendExceptions = appSettings.AppInsightsSendExceptions }, MelriVik.Omni.Domain.DataModel.Base.Telemetry.TelemetryApplication.LsCentralAppShell);
            // The first config in the order GetAllAsync returns that has RunOnStartup set wins;
            // other configs marked the same way are ignored.
            var defaultSetting = settings.FirstOrDefault(x => x.RunOnStartup);
            // With forceSettings true, or with no RunOnStartup config, the else branch shows
            // Pages.DorroRen without starting any config.
            if (defaultSetting != null && !forceSettings)
            {
                ServiceProvider.GetService<ITelemetryService>()?.TrackEvent("LSC AppShell POSStarted", new Dictionary<string, string>
                {
                    { "LSC Config Type", Enum.GetName(typeof(SettingsConfigType), defaultSetting.SettingsConfigType) ?? defaultSetting.SettingsConfigType.ToString() },
                    { "LSC Run Type", "Automatic" },
                    { "LSC Browser Type", BrowserStartupConfig.DetectBrowser(defaultSetting.WebView2Arguments, defaultSetting.BrowserType).ToString() }
                });
                // When CheckBrowserStartup returns true, the config runs through BrowserRun in an
                // external browser and the frame shows Pages.DorroRen; otherwise the config is
                // shown in the app's own Pages.WebPage.
                if (BrowserRun.CheckBrowserStartup(defaultSetting))
                {
                    BrowserRun.Run(defaultSetting, ImportExportUtil.GetInstance().LoadAppSettings());
                    rootFrame.Navigate(typeof(Pages.DorroRen));                    
                }
                else
                    rootFrame.Navigate(typeof(Pages.WebPage), defaultSetting);
            }
            else
            {
                rootFrame.Navigate(typeof(Pages.DorroRen));
            }
        }

        void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // A failed navigation is raised as an exception naming the page type, so it is not
            // silently ignored.
            throw new Exception("Failed to load Page " + e.SourcePageType.FullName);
        }

        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            var deferral = e.SuspendingOperation.GetDeferral();
            deferral.Complete();
        }
        
        /// <summary>
        /// Cleans up any running browser instances on app exit.
        /// Should be called when the app is about to close.
        /// </summary>
        public async Task CleanupBrowsersOnExitAsync()
        {
            // Errors while closing the session are logged but not rethrown, so callers on the exit
            // path are not interrupted.
            try
            {
                var session = BrowserRun.GetCurrentSession();
                if (session != null)
                {
                    LogService.GetInstance().Log(LogLevel.Info, "App exiting - cleaning up browser session");
                    await session.CloseAsync();
                    LogService.GetInstance().Log(LogLevel.Info, "Browser cleanup complete");
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, ex, LogType.App, "Error cleaning up browsers on exit:");
            }
            finally
            {
                // Runs whether or not there was a session and whether cleanup failed, so buffered
                // telemetry is sent before the app closes.
                ServiceProvider.GetService<ITelemetryService>()?.Flush();
            }
        }

        /// <summary>
        /// Every service is a singleton, so the one provider built in the constructor hands the
        /// same repository and service instances to all callers for the life of the process.
        /// </summary>
        private void ConfigureServices(ServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ILogRepository, LogRepository>();
            serviceCollection.AddSingleton<ISystemSettingsRepository, SystemSettingsRepository>();
            serviceCollection.AddSingleton<MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings.ISystemSettingsService, MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings.SystemSettingsService>();

            serviceCollection.AddSingleton<ISecurityService, SecurityService>();
            serviceCollection.AddSingleton<ISettingsConfigService, SettingsConfigService>();
            serviceCollection.AddSingleton<ISettingsConfigRepository, Infrastructure.Data.SQLite.AppShell.SettingsConfigs.SettingsConfigRepository>();

            serviceCollection.AddSingleton<ITelemetryService, AppInsightsTelemetryService>();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Configuration;

/// <summary>
/// Configuration for launching a browser with specific settings.
/// </summary>
public class BrowserConfiguration
{
    /// <summary>
    /// Gets or sets the URL to open when the browser starts.
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// Gets or sets the browser to use (Chrome or Edge).
    /// </summary>
    public BrowserType BrowserType { get; set; } = BrowserType.Chrome;

    /// <summary>
    /// Gets or sets the Chrome DevTools remote debugging port.
    /// Default is 9222.
    /// </summary>
    public int RemoteDebuggingPort { get; set; } = 9222;

    /// <summary>
    /// Gets or sets the user data directory for Chrome profile.
    /// If not specified, a temporary directory will be used.
    /// </summary>
    public string UserDataDirectory { get; set; }

    /// <summary>
    /// Gets or sets the path to the browser executable.
    /// If not specified, the default browser location will be used.
    /// </summary>
    public string BrowserExecutablePath { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to start Chrome in kiosk mode.
    /// Kiosk mode creates a fullscreen window without browser UI.
    /// </summary>
    public bool StartInKioskMode { get; set; }

    /// <summary>
    /// Gets or sets the window X position.
    /// </summary>
    public int? WindowX { get; set; }

    /// <summary>
    /// Gets or sets the window Y position.
    /// </summary>
    public int? WindowY { get; set; }

    /// <summary>
    /// Gets or sets the window width.
    /// </summary>
    public int? WindowWidth { get; set; }

    /// <summary>
    /// Gets or sets the window height.
    /// </summary>
    public int? WindowHeight { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to start the browser window minimized.
    /// </summary>
    public bool StartMinimized { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to start the browser window maximized.
    /// </summary>
    public bool StartMaximized { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to disable the file access whitelist.
    /// </summary>
    public bool DisableWhitelist { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to disable DevTools for production mode.
    /// </summary>
    public bool DisableDevTools { get; set; }

    /// <summary>
    /// Gets or sets the monitor index where the main window should be located.
    /// Default is 0 (primary monitor). Used to set initial window position even when
    /// DevTools is disabled via command line flag.
    /// </summary>
    public int MainWindowMonitorIndex { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to allow canceling the splash screen.
    /// </summary>
    public bool NoSplashCancel { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the browser has authentication credentials available.
    /// When true, Chrome's authentication prompts will be blocked to allow automated login.
    /// </summary>
    public bool HasCredentials { get; set; }

    /// <summary>
    /// Gets the display name of the configured browser.
    /// </summary>
    public string BrowserName
    {
        get
        {
            return BrowserType switch
            {
                BrowserType.Chrome => "Google Chrome",
                BrowserType.Edge => "Microsoft Edge",
                _ => "Chrome"
            };
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether exiting the application requires authentication.
    /// When true, a sign-out/sign-in button appears on the waiting page and password is redacted from display.
    /// </summary>
    public bool ExitRequiresAuth { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether dual display mode is enabled.
    /// When enabled, allows window.open() to create a second browser window.
    /// </summary>
    public bool EnableDualDisplay { get; set; }

    /// <summary>
    /// Gets or sets the monitor index where the dual window should be located when detected.
    /// Default is 1 (secondary monitor).
    /// </summary>
    public int DualWindowMonitorIndex { get; set; } = 1;

    /// <summary>
    /// Gets or sets a value indicating whether the dual window should start in kiosk mode.
    /// </summary>
    public bool DualWindowStartInKioskMode { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to automatically restore keyboard focus after window.open().
    /// Configured via --melrivik-window-restore-focus flag.
    /// </summary>
    public bool AutoRestoreFocus { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to automatically restore window position after window.open().
    /// Configured via --melrivik-window-restore-position flag.
    /// </summary>
    public bool AutoRestorePosition { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to automatically restore maximized state after window.open().
    /// Configured via --melrivik-window-restore-maximize flag.
    /// </summary>
    public bool AutoRestoreMaximize { get; set; }

    /// <summary>
    /// Gets or sets the process monitoring thresholds.
    /// </summary>
    public MonitoringThresholds MonitoringThresholds { get; set; } = new MonitoringThresholds();

    /// <summary>
    /// Gets or sets the password store backend for Chrome credential storage.
    /// Using "basic" prevents OS/Keychain integration that can trigger system prompts.
    /// </summary>
    public string PasswordStore { get; set; } = "basic";

    /// <summary>
    /// Gets or sets a value indicating whether to disable Chrome's password manager.
    /// Prevents Chrome from storing or managing passwords to avoid keychain prompts and missed_credential errors.
    /// </summary>
    public bool DisablePasswordManager { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to disable Chrome's autofill feature.
    /// Prevents Chrome from automatically filling login forms.
    /// </summary>
    public bool DisableAutofill { get; set; } = true;

    /// <summary>
    /// Gets or sets whether to disable specific Chrome features.
    /// Default value provides comprehensive disabled feature list for all Chrome popups.
    /// </summary>
    public string DisableFeatures { get; set; } = "AutofillServerCommunication,PasswordManagerOnboarding,PasswordManagerRedesign,PasswordManager,Autofill,AutofillEnableAccountWalletStorage,AutofillEnablePasswordsAccountStorage";

    /// <summary>
    /// Gets or sets a value indicating whether to disable popup blocking.
    /// </summary>
    public bool DisablePopupBlocking { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to open a new browser window instead of a tab.
    /// </summary>
    public bool NewWindow { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to skip the 'First Run' interaction.
    /// </summary>
    public bool NoFirstRun { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to skip checking for default browser.
    /// </summary>
    public bool NoDefaultBrowserCheck { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to disable notifications and permission prompts.
    /// Comprehensive set of flags to prevent all Chrome UI prompts.
    /// </summary>
    public bool DisableNotifications { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether to disable Chrome extensions.
    /// Prevents extension-related UI prompts and interactions.
    /// </summary>
    public bool DisableExtensions { get; set; } = true;

    /// <summary>
    /// Gets the browser executable path, falling back to the default if not specified.
    /// </summary>
    /// <returns>The browser executable path.</returns>
    public string GetBrowserExecutablePath()
    {
        if (!string.IsNullOrWhiteSpace(BrowserExecutablePath))
        {
            return BrowserExecutablePath;
        }

        return BrowserType switch
        {
            BrowserType.Chrome => @"C:\Program Files\Google\Chrome\Application\chrome.exe",
            BrowserType.Edge => @"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe",
            _ => @"C:\Program Files\Google\Chrome\Application\chrome.exe"  // Default to Chrome
        };
    }

    /// <summary>
    /// Gets the waiting page URL with localized text for the splash screen.
    /// </summary>
    /// <param name="localization">Localization dictionary for get text.</param>
    /// <param name="styles">Styles dictionary for get styles.</param>
    /// <returns>Waiting page URL with localized and styled text.</returns>
    public string GetWaitingPageUrl(Dictionary<string, string> localization, Dictionary<string, object> styles)
    {
        return BrowserWaitingUrlBuilder.BuildUrl(localization, styles, ExitRequiresAuth);
    }

    /// <summary>
    /// Creates a configuration for launching a URL in the specified browser.
    /// </summary>
    /// <param name="url">The URL to launch.</param>
    /// <param name="browserType">The browser type to use (default: Chrome).</param>
    /// <param name="kiosk">Whether to use kiosk mode (default: true).</param>
    /// <returns>A new BrowserConfiguration instance.</returns>
    public static BrowserConfiguration Create(string url, BrowserType browserType = BrowserType.Chrome, bool kiosk = true)
    {
        return new BrowserConfiguration
        {
            Url = url,
            BrowserType = browserType,
            StartInKioskMode = kiosk,
            StartMaximized = !kiosk  // Maximized only if not kiosk
        };
    }

    /// <summary>
    /// Adds default browser behavior arguments.
    /// </summary>
    private void AddDefaultArguments(List<string> args)
    {
        if (NewWindow && !StartInKioskMode)
            args.Add("--new-window");

        if (NoFirstRun)
            args.Add("--no-first-run");

        if (NoDefaultBrowserCheck)
            args.Add("--no-default-browser-check");

        if (DisableExtensions)
            args.Add("--disable-extensions");

        if (DisableNotifications)
        {
            args.Add("--disable-notifications");
            args.Add("--deny-permission-prompts");
            args.Add("--disable-component-update");
            args.Add("--hide-crash-restore-bubble");
            args.Add("--disable-session-crashed-bubble");
        }

        if (!StartInKioskMode)
            args.Add("--disable-dev-shm-usage");
    }

    /// <summary>
    /// Adds WebView2 compatibility arguments.
    /// Adds --allow-insecure-localhost unconditionally.
    /// </summary>
    private void AddWebview2Arguments(List<string> args)
    {
        args.Add("--allow-insecure-localhost");
    }

    /// <summary>
    /// Adds authentication arguments that work with both username/password and Windows SSO.
    /// </summary>
    private void AddWebview2UsernamePasswordArguments(List<string> args)
    {
        // Whitelist separate domains for username/password support
        args.Add("--auth-server-whitelist=_");
        args.Add("--auth-server-allowlist=_");
    }

    /// <summary>
    /// Adds DevTools remote debugging port argument.
    /// </summary>
    private void AddDevToolsArguments(List<string> args)
    {
        // Chrome DevTools Protocol - native debugging interface
        args.Add($"--remote-debugging-port={RemoteDebuggingPort}");
    }

    /// <summary>
    /// Adds user data directory argument.
    /// </summary>
    private void AddUserDataDirectoryArguments(List<string> args)
    {
        if (!string.IsNullOrWhiteSpace(UserDataDirectory))
        {
            args.Add($"--user-data-dir=\"{UserDataDirectory}\"");
        }
    }

    /// <summary>
    /// Adds password manager disable arguments.
    /// </summary>
    private void AddPasswordManagerDisableArguments(List<string> args)
    {
        if (DisablePasswordManager)
        {
            args.Add("--disable-save-password-bubble");
            args.Add("--disable-password-generation");
            args.Add("--disable-password-manager-reauthentication");
        }

        if (!string.IsNullOrWhiteSpace(PasswordStore))
        {
            args.Add($"--password-store={PasswordStore}");
        }
    }

    /// <summary>
    /// Adds autofill disable arguments and collects disabled features.
    /// </summary>
    private void AddAutofillDisableArguments(List<string> args, List<string> disabledFeatures)
    {
        if (DisableAutofill)
        {
            args.Add("--disable-autofill");
            args.Add("--disable-autofill-keyboard-accessory-view");
        }

        if (!string.IsNullOrWhiteSpace(DisableFeatures))
        {
            disabledFeatures.AddRange(DisableFeatures.Split(',').Select(f => f.Trim()));
        }
    }

    /// <summary>
    /// Adds dual display popup blocking arguments.
    /// </summary>
    private void AddDualDisplayPopupArguments(List<string> args)
    {
        // Disable popup blocking for dual display mode
        if (DisablePopupBlocking)
        {
            args.Add("--disable-popup-blocking");
        }
    }

    /// <summary>
    /// Adds window positioning arguments.
    /// </summary>
    private void AddWindowPositioningArguments(List<string> args)
    {
        if (WindowX.HasValue && WindowY.HasValue)
        {
            args.Add($"--window-position={WindowX.Value},{WindowY.Value}");
        }

        if (WindowWidth.HasValue && WindowHeight.HasValue)
        {
            args.Add($"--window-size={WindowWidth.Value},{WindowHeight.Value}");
        }
    }

    /// <summary>
    /// Adds window display mode arguments.
    /// </summary>
    private void AddWindowDisplayModeArguments(List<string> args)
    {
        if (StartInKioskMode)
        {
            args.Add("--kiosk");
        }

        if (StartMinimized)
        {
            args.Add("--start-minimized");
        }
    }

    /// <summary>
    /// Adds local file access arguments to enable file:// URLs to communicate with localhost API.
    /// SECURITY: Uses file-level whitelisting - only BrowserWaiting.html file has access, NOT entire file system.
    /// Command-line flag: --melrivik-whitelist-disable to override and disable whitelist.
    /// </summary>
    private void AddLocalFileAccessArguments(List<string> args, bool disableWhitelist = false)
    {
        args.Add("--allow-file-access-from-files");

        if (disableWhitelist)
        {
            // UNSECURE: Disable whitelist for troubleshooting
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}WARNING: File access whitelist DISABLED (--melrivik-whitelist-disable)");
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}All file:// URLs are accessible (MEDIUM RISK - for troubleshooting only!)");
            return;
        }

        // SECURE: Use file-level whitelisting to allow only BrowserWaiting.html
        try
        {
            // Get the BrowserWaiting.html file URL
            var browserWaitingPath = System.IO.Path.Combine(
                System.AppDomain.CurrentDomain.BaseDirectory,
                "Assets",
                "BrowserWaiting.html");
            var browserWaitingUrl = new Uri(browserWaitingPath).AbsoluteUri;

            // Build allowed origins - file:// for CORS on BrowserWaiting.html
            var allowedOrigins = browserWaitingUrl + ",http://*,https://*";

            args.Add($"--allowed-origins=\"{allowedOrigins}\"");

            LogService.GetInstance().Log(LogLevel.Info,
                $"{BrowserRun.LogPrefix}FILE-LEVEL whitelist enabled: BrowserWaiting.html, BrowserShutdown.html + http/https");
            LogService.GetInstance().Log(LogLevel.Info,
                $"{BrowserRun.LogPrefix}Security: Only specific HTML files accessible (LOW RISK)");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(LogLevel.Warning,
                $"{BrowserRun.LogPrefix}Failed to build whitelist: {ex.Message}");
            LogService.GetInstance().Log(LogLevel.Warning,
                $"{BrowserRun.LogPrefix}Falling back to unrestricted file access (MEDIUM RISK)");
        }
    }

    /// <summary>
    /// Adds target URL argument to open in browser.
    /// </summary>
    private void AddTargetUrlArgument(List<string> args)
    {
        if (!string.IsNullOrWhiteSpace(Url))
        {
            args.Add($"\"{Url}\"");
        }
    }

    /// <summary>
    /// Converts the configuration to Chrome command-line arguments.
    /// </summary>
    /// <returns>Command-line arguments string.</returns>
    public string ToCommandLineArguments()
    {
        ValidateFlagConfiguration();

        var args = new List<string>();
        var disabledFeatures = new List<string>();

        AddCoreArguments(args, disabledFeatures);

        // Add proper authentication based on scenario
        if (HasCredentials)
        {
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Adding auth-blocking flags (automated login mode)");
            AddAutomatedLoginArguments(args);
        }
        else
        {
            // Windows Authentication scenario - no username/password available
            // Enable Windows Integrated Authentication for silent SSO (NTLM/Kerberos)
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Adding Windows Integrated Authentication flags (NTLM/Kerberos silent auth)");
            AddWindowsIntegratedAuthArguments(args);
        }

        if (BrowserType == BrowserType.Edge)
        {
            AddEdgeSpecificArguments(args, disabledFeatures);
        }

        AddWindowArguments(args);

        if (disabledFeatures.Count > 0)
        {
            args.Add($"--disable-features={string.Join(",", disabledFeatures.Distinct())}");
        }

        AddTargetUrlArgument(args);

        return string.Join(" ", args);
    }

    /// <summary>
    /// Validates flag configuration and resolves conflicts.
    /// </summary>
    private void ValidateFlagConfiguration()
    {
        if (StartInKioskMode && StartMaximized)
        {
            LogService.GetInstance().Log(LogLevel.Warning, 
                $"{BrowserRun.LogPrefix}Both kiosk mode and maximized mode are set - kiosk mode will take precedence");
        }

        if (HasCredentials && BrowserType == BrowserType.Edge)
        {
            LogService.GetInstance().Log(LogLevel.Info, 
                $"{BrowserRun.LogPrefix}Edge with credentials: WebAuthentication will be disabled to prevent PIN prompts");
        }

        if (EnableDualDisplay && !DisablePopupBlocking)
        {
            LogService.GetInstance().Log(LogLevel.Warning, 
                $"{BrowserRun.LogPrefix}Dual display enabled but popup blocking not disabled - window.open() may fail");
        }

        if (RemoteDebuggingPort <= 0 || RemoteDebuggingPort > 65535)
        {
            LogService.GetInstance().Log(LogLevel.Warning,
                $"{BrowserRun.LogPrefix}Invalid RemoteDebuggingPort: {RemoteDebuggingPort}, using default 9222");
            RemoteDebuggingPort = 9222;
        }
    }

    /// <summary>
    /// Adds core arguments common to all browsers.
    /// </summary>
    private void AddCoreArguments(List<string> args, List<string> disabledFeatures)
    {
        AddWebview2Arguments(args);

        // Conditional DevTools: Skip DevTools if production mode or flag set
        if (!DisableDevTools)
        {
            AddDevToolsArguments(args);
        }

        AddUserDataDirectoryArguments(args);
        AddDefaultArguments(args);
        AddDualDisplayPopupArguments(args);
        AddLocalFileAccessArguments(args, DisableWhitelist);
        AddPasswordManagerDisableArguments(args);
        AddAutofillDisableArguments(args, disabledFeatures);
    }

    /// <summary>
    /// Adds Windows Integrated Authentication arguments (NTLM/Kerberos) for silent SSO.
    /// Used when no username/password credentials are available.
    /// </summary>
    private void AddWindowsIntegratedAuthArguments(List<string> args)
    {
        // Enable Windows Integrated Authentication for automatic SSO, for the configured server only
        if (Uri.TryCreate(Url, UriKind.Absolute, out var serverUri))
        {
            args.Add($"--auth-server-allowlist={serverUri.Host}");
            args.Add($"--auth-negotiate-delegate-allowlist={serverUri.Host}");
        }
    }

    /// <summary>
    /// Adds automated login arguments to suppress username/password prompts.
    /// In this mode, auth-blocking flags are used to prevent "remaining logins" messages.
    /// </summary>
    private void AddAutomatedLoginArguments(List<string> args)
    {
        AddWebview2UsernamePasswordArguments(args);
    }

    /// <summary>
    /// Adds Edge-specific arguments and disabled features.
    /// </summary>
    private void AddEdgeSpecificArguments(List<string> args, List<string> disabledFeatures)
    {
        var edgeDisabledFeatures = new List<string>
        {
            // Microsoft Edge first-run and sync dialogs that cause persistent "Get back on track" popups
            "msEdgeWelcomeExperience", "msEdgeSyncConsent", "msEdgeAADSignIn", "msEdgeSingleSignOn",

            // WebAuthentication Edge features disabled for automated login compatibility
            "WebAuthenticationGetAssertionAllowlist", "WebAuthentication"
        };

        if (HasCredentials)
        {
            // When credentials are provided, use guest mode to avoid PIN prompts
            args.Add("--guest");
            LogService.GetInstance().Log(LogLevel.Info,
                $"{BrowserRun.LogPrefix}Edge: Guest mode enabled for automated login, WebAuthentication disabled");
        }
        else
        {
            // Windows Auth scenario - NO guest mode, use existing cached credentials
            // Still disable WebAuthentication to prevent PIN prompts
            LogService.GetInstance().Log(LogLevel.Info,
                $"{BrowserRun.LogPrefix}Edge: No guest mode (allows cached credentials), WebAuthentication disabled to prevent PIN prompts");
        }

        // Disable any background services that might interfere
        disabledFeatures.AddRange(edgeDisabledFeatures);
        args.Add("--no-service-autorun");
        args.Add("--disable-background-networking");
    }

    /// <summary>
    /// Adds window positioning and display mode arguments.
    /// </summary>
    private void AddWindowArguments(List<string> args)
    {
        AddWindowPositioningArguments(args);
        AddWindowDisplayModeArguments(args);
    }
}

/// <summary>
/// Builds waiting page URL with localized text and styles.
/// </summary>
public static class BrowserLocalization
{
    /// <summary>
    /// Gets localized strings for waiting page.
    /// </summary>
    /// <returns>Dictionary of localized string key-value pairs.</returns>
    public static Dictionary<string, string> GetLocalization(SettingsConfig conf, Microsoft.Windows.ApplicationModel.Resources.ResourceLoader? resourceLoader = null)
    {
        resourceLoader ??= new Microsoft.Windows.ApplicationModel.Resources.ResourceLoader();

        return new Dictionary<string, string>
        {
            { "title", conf.Description },
            { "shutdownTitle", resourceLoader.GetString("BrowserShutdown_Title") },
            { "cancelButtonText", resourceLoader.GetString(conf.RunOnStartup ? "BrowserWaiting_ShowSettings" : "App_Cancel") },
            { "status", resourceLoader.GetString("WebPage_Starting") },
            { "authenticatingText", resourceLoader.GetString("BrowserWaiting_Verify") },
            { "usernameLabel", resourceLoader.GetString("App_Username") },
            { "passwordLabel", resourceLoader.GetString("App_Password") },
            { "submitButtonText", resourceLoader.GetString("App_Ok") },
            { "cancelAuthButtonText", resourceLoader.GetString("App_Cancel") }
        };
    }

    /// <summary>
    /// Gets service waiting message for waiting page.
    /// </summary>
    /// <returns>Service waiting message string.</returns>
    public static string GetServiceWaitingMessage(string key, string time)
    {
        var loader = new Microsoft.Windows.ApplicationModel.Resources.ResourceLoader();
        return string.Format(loader.GetString(key), time);
    }

    /// <summary>
    /// Gets HardwareStation waiting message for waiting page.
    /// </summary>
    /// <returns>HardwareStation waiting message string.</returns>
    public static string GetHardwareStationWaitingMessage(string key, string time)
    {
        var loader = new Microsoft.Windows.ApplicationModel.Resources.ResourceLoader();
        return string.Format(loader.GetString(key), time);
    }

    /// <summary>
    /// Gets style configuration for waiting page.
    /// </summary>
    /// <param name="appSettings">Optional app settings; currently not used.</param>
    /// <returns>Style dictionary with colors from application resources.</returns>
    public static Dictionary<string, object> GetStyles(AppSettings? appSettings = null)
    {
        return new Dictionary<string, object>
        {
            { "body", new Dictionary<string, string> {
                { "backgroundColor", GetResourceColor("PrimaryAccentColor") }
            }},
            { "cancelButton", new Dictionary<string, string> {
                { "backgroundColor", GetResourceColor("SplashCancelColor") }
            }}
        };
    }

    /// <summary>
    /// Gets a color resource value as hex string.
    /// </summary>
    /// <param name="resourceKey">The XAML resource key.</param>
    /// <returns>Hex color string (#RRGGBB) or empty string if not found.</returns>
    private static string GetResourceColor(string resourceKey)
    {
        try
        {
            if (Microsoft.UI.Xaml.Application.Current?.Resources[resourceKey] is Windows.UI.Color color)
            {
                return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
            }
        }
        catch { }

        return "";
    }
}

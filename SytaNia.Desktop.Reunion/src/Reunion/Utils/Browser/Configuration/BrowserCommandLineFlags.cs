using System.Linq;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Configuration;

/// <summary>
/// Centralized definitions of all command-line flags.
/// These flags can be combined to create different browser behaviors.
/// </summary>
public static class BrowserCommandLineFlags
{
    /// <summary>
    /// Force use of Microsoft Edge browser.
    /// Example: --melrivik-edge
    /// </summary>
    public const string Edge = "--melrivik-edge";

    /// <summary>
    /// Force use of Google Chrome browser.
    /// Example: --melrivik-chrome
    /// </summary>
    public const string Chrome = "--melrivik-chrome";

    /// <summary>
    /// Set the main display URL.
    /// Format: --melrivik-main=url or --melrivik-main="url with spaces"
    /// Example: --melrivik-main="http://localhost:6001/Default.aspx#/dashboard"
    /// </summary>
    public const string MainDisplay = "--melrivik-main=";

    /// <summary>
    /// Set the dual display URL (enables dual display mode).
    /// Format: --melrivik-dual=url or --melrivik-dual="url with spaces"
    /// Example: --melrivik-dual=index.html
    /// </summary>
    public const string DualDisplay = "--melrivik-dual=";

    /// <summary>
    /// Automatically minimize and restore the app to make Chrome bring it to foreground.
    /// Chrome respects Windows activation better than SetForegroundWindow.
    /// This forces Chrome to track the window and maintain focus.
    /// </summary>
    public const string WindowRestore = "--melrivik-window-restore";

    /// <summary>
    /// Restore previous keyboard focus after minimize/restore operation.
    /// Useful if something stole focus during webpage launch.
    /// </summary>
    public const string WindowRestoreFocus = "--melrivik-window-restore-focus";

    /// <summary>
    /// Restore previous window position after minimize/restore operation.
    /// Useful if position was reset during webpage launch.
    /// </summary>
    public const string WindowRestorePosition = "--melrivik-window-restore-position";

    /// <summary>
    /// Restore previous maximized state after minimize/restore operation.
    /// Useful if maximize state was reset during webpage launch.
    /// </summary>
    public const string WindowRestoreMaximize = "--melrivik-window-restore-maximize";

    /// <summary>
    /// Enable browser memory monitoring with numeric threshold (MB).
    /// Format: --melrivik-mon-browser-mem=mb
    /// Example: --melrivik-mon-browser-mem=512
    /// </summary>
    public const string MonitorBrowserMemory = "--melrivik-mon-browser-mem=";

    /// <summary>
    /// Enable browser CPU monitoring with numeric threshold (%).
    /// Format: --melrivik-mon-browser-cpu=percent
    /// Example: --melrivik-mon-browser-cpu=80
    /// </summary>
    public const string MonitorBrowserCpu = "--melrivik-mon-browser-cpu=";

    /// <summary>
    /// Enable HardwareStation memory monitoring with numeric threshold (MB).
    /// Format: --melrivik-mon-hwstation-mem=mb
    /// Example: --melrivik-mon-hwstation-mem=256
    /// </summary>
    public const string MonitorHwStationMemory = "--melrivik-mon-hwstation-mem=";

    /// <summary>
    /// Enable HardwareStation CPU monitoring with numeric threshold (%).
    /// Format: --melrivik-mon-hwstation-cpu=percent
    /// Example: --melrivik-mon-hwstation-cpu=75
    /// </summary>
    public const string MonitorHwStationCpu = "--melrivik-mon-hwstation-cpu=";

    /// <summary>
    /// Enable DOM node monitoring.
    /// </summary>
    public const string MonitorBrowserDom = "--melrivik-mon-browser-dom";

    /// <summary>
    /// Enable JS heap monitoring.
    /// </summary>
    public const string MonitorBrowserJsHeap = "--melrivik-mon-browser-jsheap";

    /// <summary>
    /// Enable thread count monitoring.
    /// </summary>
    public const string MonitorBrowserThreads = "--melrivik-mon-browser-threads";

    /// <summary>
    /// Enable periodic health check logging in main log.
    /// Logs snapshot every interval based on active checks.
    /// </summary>
    public const string MonitorHealthCheck = "--melrivik-mon-health-check";

    /// <summary>
    /// Enable detailed separate health log file.
    /// Creates dedicated log with raw values and all metrics.
    /// </summary>
    public const string MonitorDetailed = "--melrivik-mon-detailed";

    /// <summary>
    /// Enable user notifications when threshold exceeded.
    /// Shows notification dialog when monitoring detects threshold breach.
    /// </summary>
    public const string MonitorNotify = "--melrivik-mon-notify";

    /// <summary>
    /// Generic prefix for all monitoring flags.
    /// </summary>
    public const string MonitorPrefix = "--melrivik-mon-";

    /// <summary>
    /// Disable Chrome DevTools for production mode.
    /// Example: --melrivik-disable-devtools
    /// </summary>
    public const string DisableDevTools = "--melrivik-disable-devtools";

    /// <summary>
    /// Disable point-of-service startup detection.
    /// Example: --melrivik-disable-pos-detection
    /// </summary>
    public const string DisablePosDetection = "--melrivik-disable-pos-detection";

    /// <summary>
    /// Checks if a command-line flag exists in the arguments string, as a whole argument or with
    /// a value (--flag=value): "--melrivik-window-restore" does not match "--melrivik-window-restore-focus".
    /// </summary>
    /// <param name="args">Full command-line arguments string.</param>
    /// <param name="flag">Flag to search for.</param>
    /// <returns>True if the flag exists.</returns>
    public static bool Contains(string args, string flag)
    {
        var withValue = flag.EndsWith('=') ? flag : flag + "=";
        return args?.Split(' ', StringSplitOptions.RemoveEmptyEntries).Any(a => a == flag || a.StartsWith(withValue)) ?? false;
    }

    /// <summary>
    /// Extracts a value from a flag with the format --flag=value or --flag="value with spaces".
    /// </summary>
    /// <param name="args">Full command-line arguments string.</param>
    /// <param name="flagPrefix">Flag prefix to search for (e.g., "--melrivik-main=").</param>
    /// <returns>The extracted value, or null if flag not found.</returns>
    public static string? ExtractValue(string args, string flagPrefix)
    {
        if (string.IsNullOrEmpty(args) || !args.Contains(flagPrefix))
        {
            return null;
        }

        var startIndex = args.IndexOf(flagPrefix) + flagPrefix.Length;
        var remaining = args.Substring(startIndex);

        // Check if value is quoted
        if (remaining.StartsWith("\""))
        {
            var endQuote = remaining.IndexOf("\"", 1);
            if (endQuote != -1)
            {
                return remaining.Substring(1, endQuote - 1);
            }
            // Unclosed quote - return to end
            return remaining.Substring(1).Trim();
        }

        // Unquoted value - ends at space or end of string
        var spaceIndex = remaining.IndexOf(" ");
        if (spaceIndex != -1)
        {
            return remaining.Substring(0, spaceIndex).Trim();
        }
        return remaining.Trim();
    }

    /// <summary>
    /// Extracts a numeric value from a flag.
    /// </summary>
    /// <param name="args">Full command-line arguments string.</param>
    /// <param name="flagPrefix">Flag prefix to search for.</param>
    /// <returns>The extracted integer value, or null if not found or not a valid integer.</returns>
    public static int? ExtractIntegerValue(string args, string flagPrefix)
    {
        if (string.IsNullOrEmpty(args) || !args.Contains(flagPrefix))
        {
            return null;
        }

        var startIndex = args.IndexOf(flagPrefix) + flagPrefix.Length;
        var endIndex = args.IndexOf(" ", startIndex);
        if (endIndex == -1)
        {
            endIndex = args.Length;
        }

        var value = args.Substring(startIndex, endIndex - startIndex);
        if (int.TryParse(value, out var result))
        {
            return result;
        }

        return null;
    }
}

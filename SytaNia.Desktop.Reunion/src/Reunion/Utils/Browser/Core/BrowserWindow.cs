using SytaNia.Desktop.Reunion.Utils.Browser.DevTools;
using SytaNia.Desktop.Reunion.Utils.Browser.Display;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Core;


/// <summary>
/// Represents a browser window or tab in the application.
/// </summary>
public class BrowserWindow
{
    private DevToolsConnection? devToolsConnection;
    private EventHandler<BrowserMessageReceivedEventArgs>? messageReceived;

    /// <summary>
    /// Gets or sets the target ID from Chrome DevTools.
    /// </summary>
    public string TargetId { get; set; }

    /// <summary>
    /// Gets or sets the window title.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Gets or sets the URL of the window.
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// Gets or sets the native Windows window information.
    /// </summary>
    public WindowInfo? NativeWindow { get; set; }

    /// <summary>
    /// Gets or sets the DevTools connection (automatically disposes previous connection).
    /// The MessageReceived subscribers move to the new connection.
    /// </summary>
    public DevToolsConnection? DevToolsConnection
    {
        get => devToolsConnection;
        set
        {
            // Dispose previous connection to prevent memory leaks
            if (devToolsConnection != null && !ReferenceEquals(devToolsConnection, value))
            {
                devToolsConnection.MessageReceived -= messageReceived;
                try
                {
                    devToolsConnection.Dispose();
                }
                catch
                {
                    // Ignore disposal errors
                }
            }
            if (value != null && !ReferenceEquals(devToolsConnection, value))
            {
                value.MessageReceived += messageReceived;
            }
            devToolsConnection = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this is the main window.
    /// </summary>
    public bool IsMain { get; set; }

    /// <summary>
    /// Occurs when a message is received from this browser window.
    /// </summary>
    public event EventHandler<BrowserMessageReceivedEventArgs>? MessageReceived
    {
        add
        {
            messageReceived += value;
            if (DevToolsConnection != null)
            {
                DevToolsConnection.MessageReceived += value;
            }
        }
        remove
        {
            messageReceived -= value;
            if (DevToolsConnection != null)
            {
                DevToolsConnection.MessageReceived -= value;
            }
        }
    }

    /// <summary>
    /// Enables console message listening for this window.
    /// This will allow JavaScript messages to be captured and forwarded to the console.
    /// </summary>
    /// <returns>True if successful, false otherwise.</returns>
    public async Task<bool> EnableConsoleMessageListeningAsync()
    {
        if (DevToolsConnection == null)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Cannot enable console listening - no DevTools connection");
            return false;
        }

        return await DevToolsConnection.EnableConsoleMessageListeningAsync();
    }

    /// <summary>
    /// Moves this window to a specific monitor.
    /// </summary>
    /// <param name="monitorIndex">The zero-based index of the target monitor.</param>
    /// <param name="width">Optional window width. If null, uses current width.</param>
    /// <param name="height">Optional window height. If null, uses current height.</param>
    /// <returns>True if successful, false otherwise.</returns>
    public bool MoveToMonitor(int monitorIndex, int? width = null, int? height = null)
    {
        if (NativeWindow?.Handle == null || NativeWindow.Value.Handle == IntPtr.Zero)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Cannot move window - no native handle");
            return false;
        }

        LogService.GetInstance().Log(LogLevel.Info,
            $"{BrowserRun.LogPrefix}" +
            $"MoveWindowToMonitor: Handle={NativeWindow.Value.Handle}, " +
            $"Title='{NativeWindow.Value.Title}', " +
            $"Monitor={monitorIndex}, " +
            $"IsMain={IsMain}, " +
            $"TargetId={TargetId}");

        var result = Display.NativeMethods.MoveWindowToMonitor(NativeWindow.Value.Handle, monitorIndex, width, height);

        LogService.GetInstance().Log(LogLevel.Info,
            $"{BrowserRun.LogPrefix}MoveWindowToMonitor result: {result}");

        return result;
    }

    /// <summary>
    /// Sets this window to fullscreen mode.
    /// </summary>
    /// <returns>True if successful, false otherwise.</returns>
    public async Task<bool> SetFullscreenAsync()
    {
        if (DevToolsConnection == null)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Cannot set fullscreen via DevTools - no connection available, using native maximize instead");

            // Fallback: Use native Windows API to maximize the window
            if (NativeWindow.HasValue && NativeWindow.Value.Handle != IntPtr.Zero)
            {
                bool result = Display.NativeMethods.ShowWindow(NativeWindow.Value.Handle, Display.NativeMethods.SW_MAXIMIZE);

                if (result)
                {
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Window maximized using native Windows API");
                }
                else
                {
                    LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Failed to maximize window using native Windows API");
                }
                return result;
            }

            return false;
        }

        return await DevToolsConnection.SetWindowFullscreenAsync();
    }

    /// <summary>
    /// Executes JavaScript code in this browser window.
    /// </summary>
    /// <param name="script">The JavaScript code to execute.</param>
    /// <returns>The result of the script execution, or empty string if no DevTools connection.</returns>
    public async Task<string> ExecuteScriptAsync(string script)
    {
        if (DevToolsConnection == null)
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Cannot execute script - no DevTools connection");
            return string.Empty;
        }

        return await DevToolsConnection.ExecuteScriptAsync(script);
    }
}

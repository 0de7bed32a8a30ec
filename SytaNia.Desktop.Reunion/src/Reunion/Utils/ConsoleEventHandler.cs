using System.Text.Json;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Microsoft.Web.WebView2.Core;

namespace SytaNia.Desktop.Reunion.Utils
{
    /// <summary>
    /// Writes a web view's console output and uncaught script errors (DevTools Runtime events)
    /// into the log as LogType.Console, which the log page shows on its console tab.
    /// </summary>
    public static class ConsoleEventHandler
    {
        /// <summary>Runtime.consoleAPICalled: console.log/info/warn/error/debug calls.</summary>
        public static void OnConsoleAPICalledEventReceived(CoreWebView2 sender, CoreWebView2DevToolsProtocolEventReceivedEventArgs args)
        {
            using var json = JsonDocument.Parse(args.ParameterObjectAsJson);
            var root = json.RootElement;
            // Only "error" and "assert" map to Error, and "log", "info" and any other type fall to
            // Info.
            var level = root.TryGetProperty("type", out var type) ? type.GetString() switch
            {
                "error" or "assert" => LogLevel.Error,
                "warning" => LogLevel.Warning,
                "debug" => LogLevel.Debug,
                "trace" => LogLevel.Trace,
                _ => LogLevel.Info
            } : LogLevel.Info;

            var parts = new List<string>();
            if (root.TryGetProperty("args", out var values))
            {
                foreach (var value in values.EnumerateArray())
                {
                    // Primitives carry a value and objects only a description, so console.log("n",
                    // 3) logs "n 3". Anything else is logged as its raw JSON.
                    parts.Add(value.TryGetProperty("value", out var v) ? v.ToString()
                        : value.TryGetProperty("description", out var d) ? d.ToString() : value.ToString());
                }
            }
            LogService.GetInstance().Log(level, string.Join(" ", parts), LogType.Console);
        }

        /// <summary>Runtime.exceptionThrown: a script error nothing caught.</summary>
        public static void OnConsoleExceptionThrownEventReceived(CoreWebView2 sender, CoreWebView2DevToolsProtocolEventReceivedEventArgs args)
        {
            using var json = JsonDocument.Parse(args.ParameterObjectAsJson);
            // exceptionDetails is required here: GetProperty throws when it is missing, unlike the
            // optional lookups below.
            var details = json.RootElement.GetProperty("exceptionDetails");
            var message = details.TryGetProperty("text", out var text) ? text.GetString() : "Uncaught exception";
            var stack = details.TryGetProperty("exception", out var exception) && exception.TryGetProperty("description", out var description)
                ? description.GetString() : string.Empty;
            // The stack goes in as the extra argument and is empty when the exception has no
            // description.
            LogService.GetInstance().Log(LogLevel.Error, message, LogType.Console, stack);
        }
    }
}

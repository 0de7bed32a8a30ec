using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser.DevTools;

/// <summary>
/// Represents a DevTools target (page) in Chrome
/// </summary>
public class ChromeTarget
{
    [System.Text.Json.Serialization.JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [System.Text.Json.Serialization.JsonPropertyName("title")]
    public string Title { get; set; } = string.Empty;

    [System.Text.Json.Serialization.JsonPropertyName("type")]
    public string Type { get; set; } = string.Empty;

    [System.Text.Json.Serialization.JsonPropertyName("url")]
    public string Url { get; set; } = string.Empty;

    [System.Text.Json.Serialization.JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [System.Text.Json.Serialization.JsonPropertyName("webSocketDebuggerUrl")]
    public string WebSocketDebuggerUrl { get; set; } = string.Empty;

    [System.Text.Json.Serialization.JsonPropertyName("devtoolsFrontendUrl")]
    public string DevToolsFrontendUrl { get; set; } = string.Empty;
}

/// <summary>
/// Manages WebSocket communication with Chrome DevTools Protocol.
/// Allows sending CDP commands and receiving events from the browser.
/// </summary>
public sealed class DevToolsConnection : IDisposable
{
    private readonly string webSocketUrl;
    private System.Net.WebSockets.ClientWebSocket? webSocket;
    private int messageId;
    private readonly Dictionary<int, TaskCompletionSource<JsonElement>> pendingMessages = new();
    private readonly Dictionary<string, List<Action<JsonElement>>> eventSubscriptions = new();
    private CancellationTokenSource? receiveCts;
    private Task? receiveTask;
    private bool disposed;
    private bool consoleSubscribed;
    private readonly object disposeLock = new();

    /// <summary>
    /// Gets whether the connection is currently active
    /// </summary>
    public bool IsConnected => webSocket?.State == System.Net.WebSockets.WebSocketState.Open;

    /// <summary>
    /// Gets the target ID this connection is connected to
    /// </summary>
    public string TargetId { get; }

    /// <summary>
    /// Gets the window ID this connection is connected to (obtained from Browser.getWindowForTarget)
    /// </summary>
    public int WindowId { get; private set; }

    /// <summary>
    /// Event fired when a message from the Vue app is received
    /// </summary>
    public event EventHandler<BrowserMessageReceivedEventArgs>? MessageReceived;

    /// <summary>
    /// Creates a new DevTools connection to the specified target.
    /// </summary>
    /// <param name="webSocketDebuggerUrl">The WebSocket URL from Chrome's /json endpoint</param>
    /// <param name="targetId">The target ID from Chrome's /json endpoint</param>
    public DevToolsConnection(string webSocketDebuggerUrl, string targetId)
    {
        webSocketUrl = webSocketDebuggerUrl ?? throw new ArgumentNullException(nameof(webSocketDebuggerUrl));
        TargetId = targetId ?? throw new ArgumentNullException(nameof(targetId));
    }

    /// <summary>
    /// Connects to the Chrome DevTools WebSocket endpoint.
    /// </summary>
    public async Task<bool> ConnectAsync()
    {
        try
        {
            webSocket = new System.Net.WebSockets.ClientWebSocket();
            await webSocket.ConnectAsync(new Uri(webSocketUrl), CancellationToken.None)
                .ConfigureAwait(false);

            LogService.GetInstance().Log(
                LogLevel.Debug,
                $"{BrowserRun.LogPrefix}Connected to DevTools WebSocket: {webSocketUrl}");

            // Start background message receiver
            receiveCts = new CancellationTokenSource();
            // The receive loop has to be running before GetWindowIdAsync, because that call waits
            // for a reply that only this loop can deliver.
            receiveTask = ReceiveMessagesAsync(receiveCts.Token);

            // Get window ID via CDP (more reliable than FindWindow with JavaScript title)
            WindowId = await GetWindowIdAsync();
            LogService.GetInstance().Log(
                LogLevel.Debug,
                $"{BrowserRun.LogPrefix}Window ID: {WindowId}");

            return true;
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}Failed to connect to DevTools: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Closes the DevTools connection and cleans up resources.
    /// FAST timeout for normal shutdown - but respects disposed state.
    /// </summary>
    public async Task CloseAsync()
    {
        // This check only skips a second close. Dispose takes the same lock again and sets the
        // flag itself, so the two calls agree on whether disposal already happened.
        lock (disposeLock)
        {
            if (disposed)
            {
                LogService.GetInstance().Log(LogLevel.Trace, $"{BrowserRun.LogPrefix}DevTools connection already disposed - skipping CloseAsync");
                return;
            }
        }

        try
        {
            // Cancelling first lets the receive loop leave its ReceiveAsync call. The wait is
            // capped at 250 ms so shutdown never stalls on a loop that is stuck.
            receiveCts?.Cancel();
            try
            {
                if (receiveTask != null)
                    await Task.WhenAny(receiveTask, Task.Delay(250)).ConfigureAwait(false);
            }
            catch { }

            // Try to close nicely with a short timeout
            if (webSocket?.State == System.Net.WebSockets.WebSocketState.Open)
            {
                try
                {
                    using var closeCts = new CancellationTokenSource(TimeSpan.FromSeconds(2));
                    await webSocket.CloseOutputAsync(
                        System.Net.WebSockets.WebSocketCloseStatus.NormalClosure,
                        "Closing",
                        closeCts.Token).ConfigureAwait(false);
                }
                catch { }
            }

            Dispose();
            LogService.GetInstance().Log(
                LogLevel.Debug,
                $"{BrowserRun.LogPrefix}DevTools connection closed");
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}Error closing DevTools connection: {ex.Message}");
        }
    }

    /// <summary>
    /// Fast dispose without waiting.
    /// </summary>
    public void Dispose()
    {
        // Setting the flag under the lock makes Dispose run its cleanup once, even when CloseAsync
        // and a direct Dispose call race each other.
        lock (disposeLock)
        {
            if (disposed) return;
            disposed = true;
        }

        // Fast cleanup without any waits
        try { receiveCts?.Cancel(); } catch { }
        try { webSocket?.Abort(); } catch { }
        try { webSocket?.Dispose(); } catch { }
        webSocket = null;

        lock (pendingMessages)
        {
            // Cancelling the pending tasks wakes any SendCommandAsync caller at once, so it does
            // not have to sit out the rest of its timeout.
            foreach (var tcs in pendingMessages.Values)
            {
                try { tcs.TrySetCanceled(); } catch { }
            }
            pendingMessages.Clear();
        }

        lock (eventSubscriptions)
        {
            eventSubscriptions.Clear();
        }

        MessageReceived = null;

        try { receiveCts?.Dispose(); } catch { }
        receiveCts = null;
        receiveTask = null;

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Enables console message listening via Runtime.consoleAPICalled events.
    /// When Vue sends a message via console.log, this will detect and forward it.
    /// </summary>
    public async Task<bool> EnableConsoleMessageListeningAsync()
    {
        if (!IsConnected)
            return false;

        try
        {
            // Enable Runtime domain
            var command = new { method = "Runtime.enable", @params = new { } };
            await SendCommandAsync(command);

            // Subscribe to console messages, once: a later call (context reset, main phase)
            // only enables the domain again, so each page message is raised once.
            if (consoleSubscribed)
                return true;
            consoleSubscribed = true;
            Subscribe("Runtime.consoleAPICalled", (json) =>
            {
                try
                {
                    // Only calls with at least two arguments are considered. The marker string
                    // must start the first argument, and the second argument must be the message
                    // as a JSON string; calls that do not match are ignored without any log entry.
                    if (json.TryGetProperty("params", out var paramsProp) &&
                        paramsProp.TryGetProperty("args", out var args) &&
                        args.GetArrayLength() >= 2)
                    {
                        // Check if first argument is "[MESSAGE_TO_APP]"
                        var firstArg = args[0];
                        if (firstArg.TryGetProperty("value", out var firstValue))
                        {
                            if (firstValue.GetString()?.StartsWith(JavascriptInjections.MESSAGE_TO_APPSHELL_IDENTIFIER) == true)
                            {
                                // Second argument contains the message
                                var dataArg = args[1];
                                if (dataArg.TryGetProperty("value", out var dataValue))
                                {
                                    var messageJson = dataValue.GetString();
                                    if (!string.IsNullOrWhiteSpace(messageJson))
                                    {
                                        // JSON that cannot be parsed into a BrowserMessage throws,
                                        // and the catch below logs it. The field names must match
                                        // the lowercase property names of BrowserMessage, since no
                                        // naming options are passed.
                                        var message = JsonSerializer.Deserialize<BrowserMessage>(messageJson);
                                        if (message != null)
                                        {
                                            MessageReceived?.Invoke(this, new BrowserMessageReceivedEventArgs(message));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(
                        LogLevel.Error,
                        $"{BrowserRun.LogPrefix}Error processing console message: {ex.Message}");
                }
            });

            LogService.GetInstance().Log(
                LogLevel.Debug,
                $"{BrowserRun.LogPrefix}Console message listening enabled");

            return true;
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}Failed to enable console listening: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Subscribes to a Chrome DevTools Protocol event.
    /// </summary>
    public void Subscribe(string eventName, Action<JsonElement> handler)
    {
        lock (eventSubscriptions)
        {
            if (!eventSubscriptions.ContainsKey(eventName))
            {
                eventSubscriptions[eventName] = new List<Action<JsonElement>>();
            }
            eventSubscriptions[eventName].Add(handler);
        }

        LogService.GetInstance().Log(
            LogLevel.Trace,
            $"{BrowserRun.LogPrefix}Subscribed to event: {eventName}");
    }

    /// <summary>
    /// Unsubscribes from a Chrome DevTools Protocol event.
    /// </summary>
    public void Unsubscribe(string eventName, Action<JsonElement> handler)
    {
        lock (eventSubscriptions)
        {
            if (eventSubscriptions.TryGetValue(eventName, out var handlers))
            {
                // Removing a handler matches by delegate equality, so the caller must pass the
                // same delegate instance it subscribed with.
                handlers.Remove(handler);
                if (handlers.Count == 0)
                {
                    eventSubscriptions.Remove(eventName);
                }
            }
        }

        LogService.GetInstance().Log(
            LogLevel.Trace,
            $"{BrowserRun.LogPrefix}Unsubscribed from event: {eventName}");
    }

    /// <summary>
    /// Executes JavaScript in the page context and returns the result.
    /// </summary>
    public async Task<string> ExecuteScriptAsync(string script)
    {
        if (!IsConnected)
            return string.Empty;

        try
        {
            // Use Runtime.evaluate to execute JavaScript and get the result
            var command = new
            {
                method = "Runtime.evaluate",
                @params = new
                {
                    expression = script,
                    returnByValue = true,  // Return actual value, not object reference
                    awaitPromise = true    // Wait for promises to resolve
                }
            };

            var result = await SendCommandAsync(command);

            // Extract the result value
            if (result.TryGetProperty("result", out var resultProp) &&
                resultProp.TryGetProperty("value", out var valueProp))
            {
                // ToString gives the raw text of numbers, booleans and objects. Results with no
                // value, such as undefined, fall through to an empty string, so an empty string
                // cannot be told apart from a failure.
                return valueProp.ToString();
            }

            return string.Empty;
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}ExecuteScriptAsync failed: {ex.Message}");
            return string.Empty;
        }
    }

    /// <summary>
    /// Sets the browser window to fullscreen mode
    /// </summary>
    public async Task<bool> SetWindowFullscreenAsync()
    {
        // WindowId is -1 when the lookup failed and 0 before ConnectAsync has run, so both cases
        // are rejected here.
        if (!IsConnected || WindowId <= 0)
            return false;

        try
        {
            var command = new
            {
                method = "Browser.setWindowBounds",
                @params = new
                {
                    windowId = WindowId,
                    bounds = new
                    {
                        state = "fullscreen"
                    }
                }
            };

            await SendCommandAsync(command);
            LogService.GetInstance().Log(
                LogLevel.Debug,
                $"{BrowserRun.LogPrefix}Set window {WindowId} to fullscreen");
            return true;
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}Failed to set fullscreen: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Gets the window ID for this target using Browser.getWindowForTarget
    /// </summary>
    private async Task<int> GetWindowIdAsync()
    {
        try
        {
            var command = new
            {
                method = "Browser.getWindowForTarget",
                @params = new
                {
                    targetId = TargetId
                }
            };

            var response = await SendCommandAsync(command);

            if (response.TryGetProperty("windowId", out var windowIdProp))
            {
                return windowIdProp.GetInt32();
            }

            return -1;
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}Failed to get window ID: {ex.Message}");
            return -1;
        }
    }

    /// <summary>
    /// Sends a Chrome DevTools Protocol command and waits for the response.
    /// </summary>
    public async Task<JsonElement> SendCommandAsync(object command)
    {
        if (!IsConnected)
            throw new InvalidOperationException("Not connected to DevTools");

        // Ids start at 1 and only increase. The receive loop matches a response to its waiting
        // caller by this id, so the id has to be in pendingMessages before the send; a fast reply
        // would otherwise find no entry and be dropped.
        var id = Interlocked.Increment(ref messageId);
        var tcs = new TaskCompletionSource<JsonElement>();

        lock (pendingMessages)
        {
            pendingMessages[id] = tcs;
        }

        try
        {
            // Add ID to command
            var json = JsonSerializer.Serialize(
                new
                {
                    id,
                    method = command.GetType().GetProperty("method")?.GetValue(command),
                    @params = command.GetType().GetProperty("params")?.GetValue(command)
                }
            );

            var bytes = Encoding.UTF8.GetBytes(json);
            await webSocket!.SendAsync(
                new ArraySegment<byte>(bytes),
                System.Net.WebSockets.WebSocketMessageType.Text,
                true,
                CancellationToken.None)
                .ConfigureAwait(false);

            // Wait for response with timeout
            var timeoutTask = Task.Delay(5000);
            // The timer keeps running after a reply arrives. The 5000 ms limit covers only the
            // wait for the reply, not the send.
            var completedTask = await Task.WhenAny(tcs.Task, timeoutTask).ConfigureAwait(false);

            if (completedTask == tcs.Task)
                return await tcs.Task.ConfigureAwait(false);

            throw new TimeoutException("DevTools command timed out");
        }
        finally
        {
            // Removing the entry on every exit path, whether reply, timeout or send failure, means
            // a late reply finds no entry and is ignored instead of completing a finished task.
            lock (pendingMessages)
            {
                pendingMessages.Remove(id);
            }
        }
    }

    /// <summary>
    /// Background task that continuously receives messages from DevTools.
    /// </summary>
    private async Task ReceiveMessagesAsync(CancellationToken cancellationToken)
    {
        var buffer = new byte[8192];

        while (!cancellationToken.IsCancellationRequested && webSocket?.State == System.Net.WebSockets.WebSocketState.Open)
        {
            try
            {
                var messageBuilder = new StringBuilder();
                var decoder = Encoding.UTF8.GetDecoder();
                System.Net.WebSockets.WebSocketReceiveResult result;

                // Receive full message
                do
                {
                    result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken)
                        .ConfigureAwait(false);

                    // Binary frames are skipped. A message made only of binary frames leaves the
                    // builder empty, and the check below then drops it.
                    if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Text)
                    {
                        // One decoder per message keeps a multi-byte UTF-8 character that is
                        // split across the 8192-byte buffer boundary whole.
                        var chunk = new char[Encoding.UTF8.GetMaxCharCount(result.Count)];
                        var charCount = decoder.GetChars(buffer, 0, result.Count, chunk, 0, result.EndOfMessage);
                        messageBuilder.Append(chunk, 0, charCount);
                    }
                    else if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Close)
                    {
                        LogService.GetInstance().Log(
                            LogLevel.Debug,
                            $"{BrowserRun.LogPrefix}DevTools WebSocket closed by remote");
                        return;
                    }
                }
                while (!result.EndOfMessage);

                if (messageBuilder.Length > 0)
                {
                    var message = messageBuilder.ToString();
                    ProcessMessage(message);
                }
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(
                    LogLevel.Error,
                    $"{BrowserRun.LogPrefix}Error receiving DevTools message: {ex.Message}");
                // Any receive error ends the loop for good. Later commands keep sending but get no
                // replies, so each one times out.
                break;
            }
        }
    }

    /// <summary>
    /// Processes incoming DevTools protocol messages.
    /// Handles both responses (with id) and events (without id).
    /// </summary>
    private void ProcessMessage(string message)
    {
        try
        {
            var json = JsonDocument.Parse(message).RootElement;

            // Check if this is a response to a command (has id)
            if (json.TryGetProperty("id", out var idProp))
            {
                var id = idProp.GetInt32();
                TaskCompletionSource<JsonElement>? tcs;
                lock (pendingMessages)
                {
                    pendingMessages.TryGetValue(id, out tcs);
                }

                if (tcs != null)
                {
                    if (json.TryGetProperty("result", out var resultProp))
                    {
                        // The response JsonElement points into a JsonDocument that is never
                        // disposed, so the parsed document stays alive as long as the caller holds
                        // the element. A response that has neither "result" nor "error" leaves the
                        // caller waiting until its 5-second timeout.
                        tcs.SetResult(resultProp);
                    }
                    else if (json.TryGetProperty("error", out var errorProp))
                    {
                        tcs.SetException(new Exception($"DevTools error: {errorProp}"));
                    }
                }
            }
            // This is an event (no id, has method)
            else if (json.TryGetProperty("method", out var methodProp))
            {
                var methodName = methodProp.GetString();
                List<Action<JsonElement>>? handlers = null;

                lock (eventSubscriptions)
                {
                    if (methodName != null && eventSubscriptions.TryGetValue(methodName, out var handlerList))
                    {
                        // Create a copy to avoid lock contention when invoking handlers
                        handlers = handlerList.ToList();
                    }
                }

                if (handlers != null)
                {
                    foreach (var handler in handlers)
                    {
                        // A handler that throws stops the remaining handlers for this event; the
                        // outer catch only logs the error.
                        handler(json);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogService.GetInstance().Log(
                LogLevel.Error,
                $"{BrowserRun.LogPrefix}Error processing DevTools message: {ex.Message}");
        }
    }
}

/// <summary>
/// Represents a message received from the Vue app
/// </summary>
public class BrowserMessage
{
    public string? type { get; set; }
    public string? state { get; set; }
    public Dictionary<string, JsonElement>? data { get; set; }
}

/// <summary>
/// Event arguments for browser message received
/// </summary>
public class BrowserMessageReceivedEventArgs : EventArgs
{
    public BrowserMessage Message { get; }

    public BrowserMessageReceivedEventArgs(BrowserMessage message)
    {
        Message = message;
    }
}

/*
 * Polls a browser window's DOM through injected JavaScript and sorts the page into a PageState,
 * such as an auth prompt, a loading or ready client, a message dialog or a lost connection.
 * WaitForDetectionAsync runs a loop. On each pass, GetDocumentTreeAsync runs the script from
 * DocumentNode.GetDomScript and deserializes its JSON into a DocumentNode tree of the page and its
 * readable iframes. DetectionState.UpdateStateAsync then turns that tree into flags, which
 * UpdateStateFromFlags maps to one state by a fixed priority. Polling stops once the state is in
 * DetectionState.EndStates, a static set shared by every instance; the BrowserWebDetectionUtil
 * constructor resets that set to its defaults, so custom end states must be added after
 * construction. The remaining methods inject scripts that wait for, fill, click or quiet form
 * elements by CSS selector.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using LogLevel = MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel;
using LogType = MelriVik.Omni.Domain.DataModel.Base.Log.LogType;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Utilities
{
    /// <summary>
    /// Binds to one BrowserWindow and keeps a single DetectionState across every
    /// WaitForDetectionAsync call, so flags, timers and the last snapshot carry over from one wait
    /// to the next.
    /// </summary>
    public class BrowserWebDetectionUtil
    {
        private readonly BrowserWindow window;

        /// <summary>
        /// Only the end-state path returns this object. The timeout, cancellation, null-document
        /// and exception paths return fresh DetectionState instances and leave this one as it was.
        /// </summary>
        public DetectionState CurrentState { get; private set; } = new DetectionState(PageState.Waiting);

        public BrowserWebDetectionUtil(BrowserWindow window)
        {
            this.window = window ?? throw new ArgumentNullException(nameof(window));
            // EndStates is static, so constructing any instance discards end states added earlier
            // through AddEndState, including those another instance relies on.
            DetectionState.ResetEndStates();
        }

        public BrowserWindow GetWindow()
        {
            return window;
        }

        /// <summary>
        /// Resolves with CurrentState when it reaches an end state; otherwise it resolves with a
        /// new state for timeout, cancellation, an unreachable window or an exception. With the
        /// defaults of 60000 ms and 200 ms there are at most about 300 polls, and fewer in practice
        /// because each script run also counts toward the stopwatch. Because CurrentState keeps its
        /// flags, a second call on an unchanged page can return the previous end state on its first
        /// poll.
        /// </summary>
        public async Task<DetectionState> WaitForDetectionAsync(
            CancellationToken cancellationToken = default,
            int timeoutMs = 60_000,
            int pollIntervalMs = 200)
        {
            var sw = Stopwatch.StartNew();
            // This timer is separate from DetectionState's own 3-second null-HTML timer. With the
            // default end states and no BC frame seen, an empty body ends the wait as
            // ConnectionLost after about 3 seconds, before this 5-second Cancelled limit is
            // reached.
            DateTime? nullDocumentStartTime = null;
            const double maxNullDocumentSeconds = 5.0;
            
            try
            {
                // Starts the clock used by the slow-wait log only if the state is still Waiting;
                // otherwise the clock keeps whatever value it already had.
                CurrentState.ResetWaiting();

                while (!cancellationToken.IsCancellationRequested)
                {
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: Polling DOM state");

                    // Check timeout
                    if (sw.ElapsedMilliseconds >= timeoutMs)
                    {
                        LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}BrowserWebDetection: Timeout after {sw.ElapsedMilliseconds}ms");
                        // The timeout is checked before each fetch, so a poll may start just under
                        // timeoutMs, and the call can overrun the limit by one script run plus one
                        // delay.
                        return new DetectionState(PageState.Timeout);
                    }

                    // GetDocumentTreeAsync returns an empty DocumentNode rather than null when it
                    // fails, so an empty Html is the usual sign here of a closed or unreadable
                    // window.
                    var document = await GetDocumentTreeAsync();
                    
                    // Check if document is null or empty - indicates browser might be closed or unreachable
                    bool isDocumentNull = document == null || string.IsNullOrEmpty(document.Html);
                    
                    // Example with polls 200 ms apart: the first empty snapshot at t=0 starts the
                    // timer, and the first empty one at or after t=5.0 s returns Cancelled. Any
                    // non-empty snapshot in between restarts the count.
                    if (isDocumentNull)
                    {
                        if (nullDocumentStartTime == null)
                        {
                            nullDocumentStartTime = DateTime.UtcNow;
                            LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "BrowserWebDetection: Document is null/empty (starting timer)");
                        }
                        else
                        {
                            var elapsed = DateTime.UtcNow - nullDocumentStartTime.Value;
                            if (elapsed.TotalSeconds >= maxNullDocumentSeconds)
                            {
                                LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}BrowserWebDetection: Document has been null/empty for {elapsed.TotalSeconds:F1}s - browser likely closed or unreachable");
                                return new DetectionState(PageState.Cancelled) { LastException = "Browser window unreachable (document null for too long)" };
                            }
                        }
                    }
                    else
                    {
                        // Document is available - reset null timer
                        if (nullDocumentStartTime != null)
                        {
                            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}BrowserWebDetection: Document recovered (was null for {(DateTime.UtcNow - nullDocumentStartTime.Value).TotalSeconds:F1}s)");
                        }
                        nullDocumentStartTime = null;
                    }
                    
                    // Runs for empty documents too, so the state's own null-HTML and same-HTML
                    // timers advance on every poll. It mutates CurrentState in place and returns
                    // nothing.
                    CurrentState.UpdateStateAsync(window, document);

                    // Log state if changed
                    if (!CurrentState.SameState)
                    {
                        // SameState compares the comma-joined flag string with the previous
                        // poll's, so only flag changes are logged. Spinner visibility, NullHtml
                        // and SameHtml are not in that string, so a change in one of them alone
                        // logs nothing.
                        LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: " + CurrentState.GetStateDescription());
                    }

                    // Check for end states
                    if (DetectionState.EndStates.Contains(CurrentState.State))
                    {
                        // EndStates is read anew on every poll, so a change made to the static set
                        // while waiting applies from the next iteration.
                        LogService.GetInstance().Log(LogLevel.Trace, $"{BrowserRun.LogPrefix}BrowserWebDetection: Reached end state: {CurrentState.State}");
                        return CurrentState;
                    }

                    // Once the token is cancelled, Task.Delay throws TaskCanceledException, which
                    // the handler below reports as Cancelled.
                    await Task.Delay(pollIntervalMs, cancellationToken);
                }

                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: Cancelled by token");
                return new DetectionState(PageState.Cancelled);
            }
            catch (TaskCanceledException)
            {
                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: Task cancelled");
                return new DetectionState(PageState.Cancelled);
            }
            catch (Exception e)
            {
                // Any other failure, including one thrown inside UpdateStateAsync, is reported as
                // an Exception state carrying the message.
                LogService.GetInstance().Log(LogLevel.Error, BrowserRun.LogPrefix + "BrowserWebDetection exception: " + e.Message);
                return new DetectionState(PageState.Exception) { LastException = e.Message };
            }
        }

        /// <summary>
        /// Returns true as soon as the element's presence matches shouldExist, so passing false
        /// waits for an element to disappear; it returns false at timeout. Script failures are
        /// logged and retried. Cancellation during the delay escapes as TaskCanceledException
        /// rather than returning false. The defaults of 5000 ms and 200 ms give roughly 25 checks.
        /// </summary>
        public async Task<bool> WaitForElementAsync(
            string selector,
            bool shouldExist = true,
            int timeoutMs = 5000,
            int pollIntervalMs = 200,
            CancellationToken cancellationToken = default)
        {
            var sw = Stopwatch.StartNew();

            while (sw.ElapsedMilliseconds < timeoutMs && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Backslashes and single quotes are escaped. The selector is placed inside a
                    // single-quoted JS string literal.
                    var script = $"document.querySelector('{selector.Replace("\\", "\\\\").Replace("'", "\\'")}') !== null";
                    var result = await window.ExecuteScriptAsync(script);
                    // The script's boolean arrives as text and is compared in lower case; a null
                    // result counts as not found.
                    bool exists = result?.ToLower() == "true";

                    if (shouldExist && exists)
                        return true;
                    if (!shouldExist && !exists)
                        return true;
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "WaitForElementAsync error: " + ex.Message);
                }

                await Task.Delay(pollIntervalMs, cancellationToken);
            }

            return false;
        }

        /// <summary>
        /// Finds the first element matching the selector and assigns the value, then fires bubbling
        /// input and change events so listeners on the element or its ancestors see the new value.
        /// If nothing matches, the script does nothing and the method still completes normally.
        /// </summary>
        public async Task SetElementValueAsync(string selector, string value, bool showNotification = true)
        {
            // Use JSON serialization for safer escaping
            value = JsonSerializer.Serialize(value);
            // JsonSerializer.Serialize wraps the value in double quotes and escapes it, so it is
            // spliced in unquoted as a JavaScript string literal; a null value becomes the literal
            // null.
            var script = @"
            var elem = document.querySelector('" + selector.Replace("\\", "\\\\").Replace("'", "\\'") + @"');
            if (elem) {
            elem.setAttribute('autocomplete', 'off');
            elem.focus();
            elem.value = " + value + @";
            elem.dispatchEvent(new Event('input', { bubbles: true }));
            elem.dispatchEvent(new Event('change', { bubbles: true }));
        }
            ";
            await window.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Turns off autocomplete on every form and on the text, password and email inputs present
        /// now, and installs a MutationObserver on document.body to do the same for inputs added
        /// later. The second setAttribute overwrites the first, so those inputs end with
        /// autocomplete set to new-password. Each call adds another observer to the current page.
        /// </summary>
        public async Task DisablePasswordSavePromptsAsync()
        {
            var script = @"
(function() {
    // Disable autocomplete on all password and username fields
    var forms = document.querySelectorAll('form');
    forms.forEach(function(form) {
        form.setAttribute('autocomplete', 'off');
    });
    
    var inputs = document.querySelectorAll('input[type=""password""], input[type=""text""], input[type=""email""]');
    inputs.forEach(function(input) {
        input.setAttribute('autocomplete', 'off');
        input.setAttribute('autocomplete', 'new-password'); // Prevents browser hints
    });

    // Also use MutationObserver to catch dynamically added inputs
    var observer = new MutationObserver(function(mutations) {
        mutations.forEach(function(mutation) {
mutation.addedNodes.forEach(function(node) {
                if (node.nodeType === 1) { // Element node
        var inputs = node.querySelectorAll ? node.querySelectorAll('input') : [];
    if (node.tagName === 'INPUT') {
    inputs = [node];
    }
    inputs.forEach(function(input) {
       if (input.type === 'password' || input.type === 'text' || input.type === 'email') {
         input.setAttribute('autocomplete', 'off');
             input.setAttribute('autocomplete', 'new-password');
             }
     });
      }
  });
        });
    });
    
 observer.observe(document.body, { childList: true, subtree: true });
    
    console.log('[PrireRen] Disabled password save prompts on ' + inputs.length + ' input fields and installed MutationObserver');
})();
";
            await window.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Returns an empty string after a successful click and otherwise a message naming the
        /// failure; for example, a selector #ok that matches nothing gives "Element not found:
        /// #ok". The visibility test reads only the element's own computed display and visibility,
        /// so an element inside an ancestor with display none passes it.
        /// </summary>
        public async Task<string> ClickElementAsync(string selector, bool showNotification = true)
        {
            // The escaped selector is used both inside querySelector and in the returned messages,
            // so a selector containing quotes or backslashes appears escaped in those messages.
            var escapedSelector = selector.Replace("\\", "\\\\").Replace("'", "\\'");
            var script = $@"
   (function() {{
            try {{
   var elem = document.querySelector('{escapedSelector}');
        if (!elem) {{
       return 'Element not found: {escapedSelector}';
      }}
  
          var style = window.getComputedStyle(elem);
   if (style.display === 'none' || style.visibility === 'hidden') {{
      return 'Element not visible: {escapedSelector}';
 }}
  
      if (elem.disabled) {{
  return 'Element disabled: {escapedSelector}';
   }}
    
    elem.click();
  return '';
      }} catch (e) {{
  return 'Error: ' + e.message;
       }}
        }})()
 ";
            var result = await window.ExecuteScriptAsync(script);
            // Trim('"') strips the quote characters around the returned text. A null result also
            // comes back as the empty string that otherwise means success.
            return result?.Trim('"') ?? string.Empty;
        }

        /// <summary>
        /// Runs the DOM script and turns its JSON into a DocumentNode tree. It never returns null:
        /// any failure yields an empty node whose Html is null, which WaitForDetectionAsync counts
        /// as an empty document.
        /// </summary>
        public async Task<DocumentNode> GetDocumentTreeAsync()
        {
            try
            {
                var json = await window.ExecuteScriptAsync(DocumentNode.GetDomScript());

                if (string.IsNullOrEmpty(json) || json == "null")
                {
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "GetDocumentTreeAsync: Empty or null JSON");
                    return new DocumentNode();
                }

                // WebView2's ExecuteScriptAsync returns a JSON-encoded string, so we need to unwrap it
                if (json.StartsWith("\"") && json.EndsWith("\""))
                {
                    // Removes the outer quotes and unescapes the rest, so "{\"html\":\"a\"}"
                    // becomes {"html":"a"}, which the deserializer can read.
                    json = Regex.Unescape(json.Substring(1, json.Length - 2));
                }

                // Case-insensitive matching maps the script's camelCase keys html, iframeElement,
                // isIframe and iframes onto the PascalCase properties.
                var doc = JsonSerializer.Deserialize<DocumentNode>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return doc ?? new DocumentNode();
            }
            catch (Exception e)
            {
                LogService.GetInstance().Log(LogLevel.Error, BrowserRun.LogPrefix + "GetDocumentTreeAsync exception: " + e.Message);
                return new DocumentNode();
            }
        }
    }

    /// <summary>
    /// Accumulates flags from successive DOM snapshots and maps them to one State. BcDetected,
    /// PosDetected, PosPanelDetected and both authentication fields are never set back to false, so
    /// an instance follows one page session. MessageDialogDetected is recomputed on each changed
    /// snapshot.
    /// </summary>
    public class DetectionState
    {
        public PageState State { get; private set; }
        public bool WindowsAuthDetected { get; private set; } = false;
        public bool SaasAuthDetected { get; private set; } = false;
        public bool BcDetected { get; private set; } = false;
        public bool BcSpinnerVisible { get; private set; } = false;
        public bool BcLost { get; private set; } = false;
        public bool PosDetected { get; private set; } = false;
        public bool PosPanelDetected { get; private set; } = false;
        public bool MessageDialogDetected { get; private set; } = false;
        public bool SameState { get; private set; } = false;
        public bool SameHtml { get; private set; } = false;
        public bool NullHtml { get; private set; } = false;
        /// <summary>
        /// Public and settable; any non-empty value makes UpdateStateFromFlags report Exception
        /// ahead of every other flag.
        /// </summary>
        public string LastException { get; set; }
        /// <summary>
        /// Set on the first unchanged snapshot of a run and cleared only when a different snapshot
        /// arrives. nullHtmlStartTime works the same way for empty snapshots but clears on any
        /// non-empty one. The 3-second checks measure from these times.
        /// </summary>
        private DateTime? sameHtmlStartTime = null;
        private DateTime? nullHtmlStartTime = null;
        private DateTime? waitingStateEnteredAt = null;
        /// <summary>
        /// Holds the flattened HTML of the last changed snapshot; comparing against it decides
        /// whether the detection steps run at all.
        /// </summary>
        private string lastFullHtml = null;
        /// <summary>
        /// authenticationStarted is set by the first sign-in form found. authenticationFinished
        /// makes Authenticating appear at most once per instance.
        /// </summary>
        private bool authenticationStarted = false;
        private bool authenticationFinished = false;

        /// <summary>
        /// Waiting, BcLoading and PosLoading are left out, so polling continues through those
        /// states.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<PageState> DefaultEndStates =
            new System.Collections.Generic.HashSet<PageState>
            {
                PageState.WindowsAuthDetected,
                PageState.SaasAuthDetected,
                PageState.Authenticating,
                PageState.PosReady,
                PageState.BcReady,
                PageState.MessageDialog,
                PageState.ConnectionLost,
                PageState.Cancelled,
                PageState.Timeout,
                PageState.Exception
            };

        /// <summary>
        /// This starts out as a copy of DefaultEndStates, so ClearEndStates never empties the defaults.
        /// </summary>
        public static System.Collections.Generic.HashSet<PageState> EndStates = new System.Collections.Generic.HashSet<PageState>(DefaultEndStates);

        /// <summary>
        /// With the set empty, WaitForDetectionAsync can end only by timeout, cancellation, an
        /// unreachable window or a caught exception.
        /// </summary>
        public static void ClearEndStates()
        {
            EndStates.Clear();
        }

        /// <summary>
        /// Assigns a new set instead of clearing the old one, so code still holding the previous
        /// set object keeps its old contents.
        /// </summary>
        public static void ResetEndStates()
        {
            EndStates = new System.Collections.Generic.HashSet<PageState>(DefaultEndStates);
        }

        /// <summary>
        /// With reset true, the default, earlier additions are dropped first. To wait for both
        /// BcLoading and PosLoading, call AddEndState(BcLoading) and then AddEndState(PosLoading,
        /// false).
        /// </summary>
        public static void AddEndState(PageState state, bool reset = true)
        {
            if (reset)
            {
                ResetEndStates();
            }
            EndStates.Add(state);
        }

        /// <summary>
        /// Starts empty, so the first UpdateStateFromFlags always reports SameState false and the
        /// first state gets logged.
        /// </summary>
        private string currentStateFlags = "";

        public DetectionState(PageState state)
        {
            State = state;
        }

        /// <summary>
        /// Records when waiting began, but only while the state is Waiting; UpdateStateFromFlags
        /// uses it to log waits of 5 seconds or more.
        /// </summary>
        public void ResetWaiting()
        {
            if (State == PageState.Waiting)
            {
                waitingStateEnteredAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The steps run in a fixed order, and the empty and unchanged cases return early; in those
        /// cases every detection flag keeps its previous value, and only the timers and the state
        /// mapping run. The flattened HTML includes iframe contents, so a change inside any frame
        /// counts as a change.
        /// </summary>
        public void UpdateStateAsync(BrowserWindow window, DocumentNode root)
        {
            var fullStringDom = root.BuildFlattenedHtml();

            // Check for null HTML
            if (string.IsNullOrEmpty(root.Html))
            {
                // Only the top-level body is checked here, so an empty page body counts as missing
                // HTML.
                HandleNullHtml();
                UpdateStateFromFlags();
                return;
            }

            // Any non-empty snapshot restarts the null-HTML count, so NullHtml needs 3 seconds of
            // consecutive empty snapshots.
            nullHtmlStartTime = null;
            NullHtml = false;

            // Check for duplicate HTML
            if (fullStringDom == lastFullHtml)
            {
                // Example: if snapshots stay identical from t=0, the first poll at or after t=3.0
                // s sets SameHtml. That becomes ConnectionLost when neither BC nor POS has been
                // seen.
                HandleSameHtml();
                UpdateStateFromFlags();
                return;
            }

            // HTML changed - reset timers
            sameHtmlStartTime = null;
            SameHtml = false;
            // Stored only after the early returns, so the comparison always runs against the last
            // snapshot that differed from its predecessor.
            lastFullHtml = fullStringDom;

            // Check authentication state
            if (!authenticationStarted)
            {
                // Marker checks are case-sensitive substring searches over the whole tree. The
                // Windows marker is tested first, and the SAAS case needs both markers in the same
                // snapshot. Detection stops after the first hit, since authenticationStarted never
                // resets.
                if (root.ContainsInAny("ms-nav-auth-credentialtable-textboxholder"))
                {
                    WindowsAuthDetected = true;
                    authenticationStarted = true;
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: Windows Auth detected");
                }
                else if (root.ContainsInAny("i0116") && root.ContainsInAny("i0118"))
                {
                    SaasAuthDetected = true;
                    authenticationStarted = true;
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: SAAS Auth detected");
                }
            }
            else if (!root.ContainsInAny("ms-nav-auth-credentialtable-textboxholder") && !root.ContainsInAny("i0118"))
            {
                // The sign-in form has gone, so the auth flags clear and Authenticating can be reported.
                WindowsAuthDetected = false;
                SaasAuthDetected = false;
            }

            // Check BC state
            var clientFrameIframes = root.ContainsClassInAny("designer-client-frame");
            // BC counts as present when an iframe's class attribute equals designer-client-frame
            // exactly or the spinner marker appears anywhere. A spinner alone sets BcDetected
            // while the state stays BcLoading.
            BcSpinnerVisible = root.ContainsInAny("spinner_container");

            if (clientFrameIframes.Any() || BcSpinnerVisible)
            {
                if (!BcDetected)
                {
                    BcDetected = true;
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: BC detected");
                }
                BcLost = false;
            }
            else if (BcDetected)
            {
                // Set only after BC was seen, and cleared as soon as the frame or spinner returns.
                // This message repeats on each changed snapshot while BC is missing.
                BcLost = true;
                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "BrowserWebDetection: BC connection lost");
            }

            // Check POS state
            var posIframes = root.ContainsClassInAny("ls-mainIframe");
            // ContainsClassInAny is lazy, so Any and the loop below each walk the tree again.
            if (posIframes.Any())
            {
                if (!PosDetected)
                {
                    PosDetected = true;
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: POS detected");
                }

                foreach (var iframe in posIframes)
                {
                    // The panel marker is searched only in each POS iframe's own HTML, not in
                    // frames nested inside it; the first hit is enough.
                    if (iframe.Html?.Contains(@"id=""ls-panel-_35__35_HIDDENINPCONTAINER""") == true)
                    {
                        if (!PosPanelDetected)
                        {
                            PosPanelDetected = true;
                            LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: POS panel detected (ready)");
                        }
                        break;
                    }
                }
            }

            // Check message dialog
            MessageDialogDetected = false;
            // Recomputed on every changed snapshot, so a closed dialog clears the flag, unlike the
            // BC and POS flags.
            if (root.ContainsInAny("message-dialog") || root.ContainsInAny("__ErrorMessage__"))
            {
                if (!MessageDialogDetected)
                {
                    MessageDialogDetected = true;
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "BrowserWebDetection: Message dialog detected");
                }
            }

            UpdateStateFromFlags();
        }

        /// <summary>
        /// Sets NullHtml on the first empty poll at least 3 seconds after the first empty one; the
        /// !NullHtml test limits the message to one per run.
        /// </summary>
        private void HandleNullHtml()
        {
            if (!nullHtmlStartTime.HasValue)
            {
                nullHtmlStartTime = DateTime.UtcNow;
                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: Null HTML detected (timer started)");
            }
            else
            {
                var elapsed = DateTime.UtcNow - nullHtmlStartTime.Value;
                if (elapsed.TotalSeconds >= 3.0 && !NullHtml)
                {
                    NullHtml = true;
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}BrowserWebDetection: Null HTML for {elapsed.TotalSeconds:F1}s");
                }
            }
        }

        /// <summary>
        /// Applies the same rule as HandleNullHtml, but to unchanged flattened HTML.
        /// </summary>
        private void HandleSameHtml()
        {
            if (!sameHtmlStartTime.HasValue)
            {
                sameHtmlStartTime = DateTime.UtcNow;
                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "BrowserWebDetection: Same HTML detected (timer started)");
            }
            else
            {
                var elapsed = DateTime.UtcNow - sameHtmlStartTime.Value;
                if (elapsed.TotalSeconds >= 3.0 && !SameHtml)
                {
                    SameHtml = true;
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}BrowserWebDetection: Same HTML for {elapsed.TotalSeconds:F1}s");
                }
            }
        }

        /// <summary>
        /// Picks the first matching state in the priority order below, so a single state is
        /// reported even when several flags are set. Once BC has been seen, empty or unchanged HTML
        /// no longer gives ConnectionLost; once POS has been seen, unchanged HTML no longer does.
        /// </summary>
        private void UpdateStateFromFlags()
        {
            var newStateFlags = GetStateFlags();
            SameState = currentStateFlags == newStateFlags;
            currentStateFlags = newStateFlags;

            // Priority order: Exception > NullHtml > SameHtml > MessageDialog > BcLost > POS > BC > Auth > Waiting

            if (!string.IsNullOrEmpty(LastException))
            {
                State = PageState.Exception;
                return;
            }

            if (NullHtml && !BcDetected)
            {
                State = PageState.ConnectionLost;
                return;
            }

            if (SameHtml && !BcDetected && !PosDetected)
            {
                State = PageState.ConnectionLost;
                return;
            }

            if (MessageDialogDetected)
            {
                State = PageState.MessageDialog;
                return;
            }

            if (BcDetected && BcLost)
            {
                State = PageState.ConnectionLost;
                return;
            }

            // POS outranks BC: when both a POS frame and a BC frame exist, the result is
            // PosLoading or PosReady.
            if (PosPanelDetected)
            {
                State = PageState.PosReady;
                return;
            }

            if (PosDetected)
            {
                State = PageState.PosLoading;
                return;
            }

            // Example: a BC frame with the spinner shown gives BcLoading. The first changed
            // snapshot without the spinner gives BcReady, which is a default end state.
            if (BcDetected && !BcSpinnerVisible)
            {
                State = PageState.BcReady;
                return;
            }

            if (BcDetected)
            {
                State = PageState.BcLoading;
                return;
            }

            if (WindowsAuthDetected)
            {
                State = PageState.WindowsAuthDetected;
                return;
            }

            if (SaasAuthDetected)
            {
                State = PageState.SaasAuthDetected;
                return;
            }

            // Reached once the sign-in form has gone and no BC, POS or dialog flag is set. Setting
            // authenticationFinished here means later calls fall through to Waiting.
            if (authenticationStarted && !authenticationFinished)
            {
                authenticationFinished = true;
                State = PageState.Authenticating;
                return;
            }

            State = PageState.Waiting;
            // Logs on every poll that lands in Waiting once 5 seconds have passed since
            // ResetWaiting, so at 200 ms polling the message repeats about five times a second.
            if (waitingStateEnteredAt.HasValue)
            {
                var elapsed = DateTime.UtcNow - waitingStateEnteredAt.Value;
                if (elapsed.TotalSeconds >= 5.0)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, $"{BrowserRun.LogPrefix}BrowserWebDetection: Waiting for {elapsed.TotalSeconds:F1}s");
                }
            }
        }

        /// <summary>
        /// Excludes BcSpinnerVisible, NullHtml and SameHtml, so SameState ignores changes in those.
        /// </summary>
        private string GetStateFlags()
        {
            return $"{WindowsAuthDetected},{SaasAuthDetected},{BcDetected},{BcLost},{PosDetected},{PosPanelDetected},{MessageDialogDetected}";
        }

        public string GetStateDescription()
        {
            // The -30 alignment pads the state name to 30 characters so the flag list lines up
            // across log lines.
            return $"{State,-30} (WinAuth={WindowsAuthDetected}, SAAS={SaasAuthDetected}, BC={BcDetected}, POS={PosDetected}, Panel={PosPanelDetected}, BcLost={BcLost}, Spinner={BcSpinnerVisible})";
        }
    }

    /// <summary>
    /// Mirrors one node of the script's JSON: the body HTML of a window or iframe, the iframe tag's
    /// outer HTML, and the frames nested inside it. The root node has an empty IframeElement.
    /// </summary>
    public class DocumentNode
    {
        public string Html { get; set; }
        public string IframeElement { get; set; }
        public bool IsIframe { get; set; } = false;
        public string IframeId => ParseAttribute(IframeElement, "id");
        public string IframeClass => ParseAttribute(IframeElement, "class");
        
        public List<DocumentNode> Iframes { get; set; } = new List<DocumentNode>();

        /// <summary>
        /// Returns the first quoted value of the attribute found in the tag text, ignoring case.
        /// For example, &lt;iframe id="f1" class="ls-mainIframe"&gt; gives f1 for id and
        /// ls-mainIframe for class. An empty value does not match.
        /// </summary>
        private static string ParseAttribute(string html, string attribute)
        {
            if (string.IsNullOrEmpty(html) || string.IsNullOrEmpty(attribute))
                return null;
            
            // Match attribute value in double or single quotes
            var pattern = $@"\b{attribute}\s*=\s*[""']([^""']+)[""']";
            var match = Regex.Match(html, pattern, RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;
            return match.Groups[1].Value;
        }

        /// <summary>
        /// Case-sensitive substring search over this node's body HTML and then, depth first, over
        /// every nested frame's HTML; it returns on the first hit.
        /// </summary>
        public bool ContainsInAny(string search)
        {
            if (Html?.Contains(search) == true)
                return true;

            foreach (var iframe in Iframes)
            {
                if (iframe.ContainsInAny(search))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Yields matching frames below this node in depth-first order, never the node itself. The
        /// whole class attribute must equal className, so class="a b" does not match "a".
        /// </summary>
        public IEnumerable<DocumentNode> ContainsClassInAny(string className)
        {
            foreach (var iframe in Iframes)
            {
                if (iframe.IframeClass == className)
                    yield return iframe;

                foreach (var child in iframe.ContainsClassInAny(className))
                    yield return child;
            }
        }

        /// <summary>
        /// Concatenates this node's HTML with each frame's flattened HTML, wrapped in comment
        /// markers carrying the frame's id and class; the result serves only as a change-detection
        /// key. Frames with an empty IframeElement are skipped, though the script always fills that
        /// field for child frames.
        /// </summary>
        public string BuildFlattenedHtml()
        {
            var result = Html ?? string.Empty;

            foreach (var iframe in Iframes)
            {
                if (!string.IsNullOrEmpty(iframe.IframeElement))
                {
                    var iframeContent = iframe.BuildFlattenedHtml();
                    var iframeComment = $"<!-- IFRAME id='{iframe.IframeId}' class='{iframe.IframeClass}' -->{iframeContent}<!-- /IFRAME -->";
                    result += iframeComment;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the window and, recursively, each iframe whose document has a body, removing
        /// script and style blocks from the captured body HTML. A frame whose document cannot be
        /// read, as happens across origins, still appears with empty html and its tag; a frame
        /// without a body is left out. An error while reading a window leaves its node with
        /// whatever was collected so far, and the tree is returned as one JSON string.
        /// </summary>
        public static string GetDomScript()
        {
            return @"
            (function getDocumentTree(win) {
      function stripScriptsAndStyles(html) {
              if (!html) return html;
         return html
          .replace(/<script[\s\S]*?<\/script>/gi, '')
             .replace(/<style[\s\S]*?<\/style>/gi, '');
     }
          
           function collect(win, iframeElement, isIframe) {
       var node = {
              html: '',
      iframeElement: iframeElement ? iframeElement.outerHTML : '',
      isIframe: !!isIframe,
            iframes: []
  };
    
               try {
           var rawHtml = win.document.body ? win.document.body.innerHTML : '';
            node.html = stripScriptsAndStyles(rawHtml);
    
   var iframes = win.document.getElementsByTagName('iframe');
         for (var i = 0; i < iframes.length; i++) {
            try {
             var childWin = iframes[i].contentWindow;
           if (childWin && childWin.document && childWin.document.body) {
       node.iframes.push(collect(childWin, iframes[i], true));
         }
        } catch (e) {
          node.iframes.push({
    html: '',
   iframeElement: iframes[i].outerHTML,
            isIframe: true,
           iframes: []
      });
  }
           }
     } catch (e) {}
    
       return node;
    }
   
    return JSON.stringify(collect(win, null, false));
    })(window);
            ";
        }
    }
}

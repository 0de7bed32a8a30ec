/*
 * Classifies what a hosted web page is showing by running scripts through a caller-supplied
 * executor. Each SetState call first checks whether the page's ActiveInput object is ready, then
 * takes a snapshot of the page and its iframes as an HtmlDocumentNode tree. It updates a set of
 * detection flags from that snapshot, and UpdateState reduces them to one DomState by a fixed
 * priority. Most flags are sticky: once set, later calls do not clear them. The message-dialog
 * flag, ActiveInputReady and the spinner flag are recomputed on each call.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;


namespace SytaNia.Desktop.Reunion.Utils
{
    public class DetectionState
    {
        /// <summary>
        /// Groups eight DomState values. Nothing in this class reads the set.
        /// </summary>
        public static readonly HashSet<DomState> EndStates = new HashSet<DomState>()
        {
            DomState.PosReady,
            DomState.Authenticating,
            DomState.TokenCancelled,
            DomState.Exception,
            DomState.Timeout,
            DomState.MessageDialog,
            DomState.Cancel,
            DomState.BcLost
        };

        public DomState State { get; private set; }
        public bool WinAuthDetected { get; private set; } = false;
        public bool SaasAuthDetected { get; private set; } = false;
        public bool BcDetected { get; private set; } = false;
        /// <summary>
        /// Set only in SetState, when a designer-client-frame iframe was seen on an earlier call
        /// and is now absent. Nothing here clears it.
        /// </summary>
        public bool BcLost { get; private set; } = false;
        public bool PosDetected { get; private set; } = false;
        public bool PosPanelDetected { get; private set; } = false;
        public bool ActiveInputReady { get; private set; } = false;
        public bool BcSpinnerVisible { get; private set; } = false;
        /// <summary>
        /// True when the six-flag string from GetDetectionFlagsString equals the one from the
        /// previous UpdateState call.
        /// </summary>
        public bool SameState { get; private set; } = false;
        public HtmlDocumentNode Document { get { return root; } }
        
        private HtmlDocumentNode root;
        /// <summary>
        /// Set when the snapshot has no root HTML. It never resets, so every later call reports
        /// Cancel unless an exception was detected.
        /// </summary>
        private bool cancelDetection = false;
        private string currentStateString = "";
        private bool messageDialogDetected = false;
        /// <summary>
        /// Set by GetDocumentTreeAsync when the DOM script returns nothing. It is sticky and
        /// outranks every other state.
        /// </summary>
        private bool exceptionDetected = false;
        private bool authenticationFinished = false;
        private bool authenticationStarted = false;
        /// <summary>
        /// While any of these flags is true, the Waiting timeout in UpdateState does not run.
        /// </summary>
        private bool mostLikelyPos => BcDetected || PosDetected || PosPanelDetected;
        /// <summary>
        /// Marks when the current run of unknown Waiting states began. It is null while the state
        /// is anything else.
        /// </summary>
        private DateTime? waitingStateEnteredAt = null;

        public DetectionState(DomState state)
        {
            State = state;
        }

        /// <summary>
        /// Restarts the unknown-state timer, but only if the last computed state is Waiting.
        /// </summary>
        public void ResetWaiting()
        {
            if (State == DomState.Waiting)
                waitingStateEnteredAt = DateTime.UtcNow;
        }

        /// <summary>
        /// Produces six booleans joined by commas, for example "True,False,True,False,False,False".
        /// UpdateState compares this string with the previous one to set SameState.
        /// </summary>
        public string GetDetectionFlagsString()
        {
            return $"{BcDetected},{BcLost},{PosDetected},{PosPanelDetected},{cancelDetection},{ActiveInputReady}";
        }

        /// <summary>
        /// Sets ActiveInputReady from a page probe that always returns a JSON-encoded status word.
        /// </summary>
        private async Task ActiveInputDetection(Func<string, Task<string>> executeScript)
        {
            // Script to check if ActiveInput object is constructed and ready.
            string script = @"(function(){
                    try {
                        if (typeof LSControlLib === 'undefined') return JSON.stringify('LSControlLibUndefined');
                        if (typeof LSControlLib.ActiveInput !== 'object') return JSON.stringify('ActiveInputUndefined');
                        var r = LSControlLib.ActiveInput.isConstructed;
                        if (r === true || r === 'true' || r == 1) return JSON.stringify('ActiveInputReady');
                        return JSON.stringify('NotReady');
                    } catch(e) { return JSON.stringify('NotReady'); }
                })()";
            string json = await executeScript(script);
            // Parse JSON string result
            string normalized = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    // executeScript may return a JSON string (including quotes) or the raw string.
                    string s = json.Trim();
                    // Unwraps a quoted result such as "\"ActiveInputReady\"" to ActiveInputReady.
                    // Regex.Unescape then resolves backslash escapes inside the quotes.
                    if (s.Length >= 2 && ((s[0] == '"' && s[s.Length - 1] == '"') || (s[0] == '\'' && s[s.Length - 1] == '\'')))
                    {
                        // It's JSON-encoded string; unescape if needed
                        s = System.Text.RegularExpressions.Regex.Unescape(s.Substring(1, s.Length - 2));
                    }
                    normalized = s;
                }
            }
            catch
            {
                // Regex.Unescape throws on an invalid escape sequence. In that case the raw result
                // is searched instead.
                normalized = json;
            }

            // This flag is not sticky: a later NotReady result clears it again.
            ActiveInputReady = normalized.Contains("ActiveInputReady");
        }

        public async Task SetState(Func<string, Task<string>> executeScript)
        {
            await ActiveInputDetection(executeScript);

            this.root = await GetDocumentTreeAsync(executeScript);
            // An empty or "null" DOM result reaches this point as a node with null Html, so both
            // exceptionDetected and cancelDetection are set. Exception then wins in UpdateState.
            if (this.root?.Html == null)
            {
                cancelDetection = true;
                UpdateState();
                    return;
                }

            // Authentication markers are checked only until the first match. The match clears the
            // BC and POS flags gathered before the login page appeared.
            if (!authenticationStarted)
            {
                if (root.Html.Contains("ms-nav-auth-credentialtable-textboxholder"))
                {
                    WinAuthDetected = true;
                    authenticationStarted = true;
                    BcDetected = false;
                    PosPanelDetected = false;
                    PosDetected = false;
                }
                else if (root.Html.Contains("i0116") && root.Html.Contains("i0118"))
                {
                    SaasAuthDetected = true;
                    authenticationStarted = true;
                    BcDetected = false;
                    PosPanelDetected = false;
                    PosDetected = false;
                }
            }

            // Returns nested iframes whose whole class attribute equals the name. The result is a
            // lazy iterator, re-walked by each Count call.
            var bcFrames = root.ContainsClassInAny("designer-client-frame");
            if (bcFrames.Count() == 0 && BcDetected)
            {
                BcLost = true;
            }
            else if (bcFrames.Count() > 0)
            {
                BcDetected = true;
                BcSpinnerVisible = root.ContainsInAny("spinner_container");
            }

            // Cleared on each call, so a dialog counts only while it is present in the current
            // snapshot.
            messageDialogDetected = false;
            if (root.ContainsInAny("message-dialog") || root.ContainsInAny("__ErrorMessage__"))
            {
                messageDialogDetected = true;
            }
            
            var mainFrames = root.ContainsClassInAny("ls-mainIframe");
            if (!PosDetected && mainFrames.Count() > 0)
            {
                PosDetected = true;
            }

            // Scans main frames for a panel element id until the first hit. After that the flag
            // stays set.
            if (!PosPanelDetected)
            {
                foreach (HtmlDocumentNode frame in mainFrames)
            {
                    if ((frame.Html != null) && frame.Html.Contains("id=\"ls-panel-"))
                    {
                        PosPanelDetected = true;
                    }
                }
            }

            UpdateState();
        }

        /// <summary>
        /// Chooses the state by priority: Exception, Cancel, MessageDialog, BcLost, PosReady,
        /// PosLoading, BcLoading, Authenticating, then Waiting.
        /// </summary>
        private void UpdateState()
        {
            string detectionStr = GetDetectionFlagsString();
            SameState = currentStateString == detectionStr;

            State = DomState.Waiting;
            if (exceptionDetected)
            {
                State = DomState.Exception;
            }
            else if (cancelDetection)
            {
                State = DomState.Cancel;
            }
            else if (messageDialogDetected)
            {
                State = DomState.MessageDialog;
            }
            else if (BcDetected && BcLost)
            {
                State = DomState.BcLost;
            }
            else if (PosPanelDetected || ActiveInputReady)
            {
                State = DomState.PosReady;
            }
            else if (PosDetected)
            {
                State = DomState.PosLoading;
            }
            else if (BcDetected)
            {
                State = DomState.BcLoading;
            }
            else if (!authenticationFinished && authenticationStarted)
            {
                // Setting this flag means Authenticating is reported once. Later calls with only
                // the auth flags fall through to Waiting.
                authenticationFinished = true;
                State = DomState.Authenticating;
            }
            else if (SameState)
            {
                SameState = true;
            }

            // If nothing points toward the POS page, staying in Waiting turns into Cancel after
            // MaxUnknownStateWaiting seconds (5 by default). For example, a timer started at
            // 10:00:00 gives Cancel on the first call at or after 10:00:05.
            if (State == DomState.Waiting)
            {
                if (!mostLikelyPos)
                {
                    if (!waitingStateEnteredAt.HasValue)
                        waitingStateEnteredAt = DateTime.UtcNow;

                    if ((DateTime.UtcNow - waitingStateEnteredAt.Value).TotalSeconds >= DetectionTimeouts.MaxUnknownStateWaiting)
                    {
                        State = DomState.Cancel;
                    }
                }
            }
            else
            {
                waitingStateEnteredAt = null;
            }

            currentStateString = detectionStr;
        }
        /// <summary>
        /// Runs the DOM snapshot script and deserializes its JSON into a node tree. An empty or
        /// "null" result sets exceptionDetected and returns an empty node.
        /// </summary>
        public async Task<HtmlDocumentNode> GetDocumentTreeAsync(Func<string, Task<string>> executeScript)
        {
            string jsonRaw = await executeScript(HtmlDocumentNode.GetDomScript());
            if (string.IsNullOrEmpty(jsonRaw) || jsonRaw == "null")
            {
                exceptionDetected = true;
                return new HtmlDocumentNode();
            }

            string clean = jsonRaw;
            // The executor may return the JSON wrapped as a quoted, escaped string. Stripping the
            // outer quotes and unescaping restores plain JSON.
            if (clean.StartsWith("\"") && clean.EndsWith("\""))
                clean = System.Text.RegularExpressions.Regex.Unescape(clean.Substring(1, clean.Length - 2));

            // Newtonsoft matches JSON names case-insensitively by default, so html, iframeElement,
            // isIframe and iframes fill the matching properties.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<HtmlDocumentNode>(clean);
        }
        /// <summary>
        /// Pads the state name to 30 characters so the flag lists line up across successive log
        /// lines.
        /// </summary>
        public string GetDetectionString()
        {
            return $"{State.ToString().PadRight(30)}(" +
                $"WinAuth={WinAuthDetected}," +
                $"Saas={SaasAuthDetected}," +
                $"Bc={BcDetected}," +
                $"Pos={PosDetected}," +
                $"Panel={PosPanelDetected}," +
                $"{nameof(BcLost)}={BcLost}," +
                $"{nameof(BcSpinnerVisible)}={BcSpinnerVisible}," +
                $"{nameof(ActiveInputReady)}={ActiveInputReady}" +
                $")";
        }
    }

}

/*
 * Runs the login step of a browser launch. When the startup config asks for authentication, it
 * waits for detection on the session's main window. It then either fills and submits the user name
 * and password form by element id, or builds and runs an Azure AD step sequence, and turns the
 * outcome into a PhaseResult. All state comes from the RunContext given at construction: the
 * startup config, the current session's window and settings, and the cancellation token.
 * Password-save prompts are suppressed before and after each login path, and errors from that
 * suppression are ignored. Other exceptions inside a path become a failed result instead of
 * escaping.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Utilities;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Executors
{
    /// <summary>
    /// Responsible for the authentication phase of the browser launch sequence.
    /// - Detects the type of authentication used (Windows Auth, Azure AD, etc.)
    /// - Automates login and password entry as needed
    /// </summary>
    public class AuthenticationPhaseExecutor
    {
        /// <summary>
        /// Supplies the startup config, the current session and the cancellation token on each
        /// call; the constructor guarantees it is never null.
        /// </summary>
        private readonly RunContext ctx;

        public AuthenticationPhaseExecutor(RunContext context)
        {
            ctx = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Returns success without touching the browser when NeedsAuthentication is false;
        /// otherwise the outcome of detection and login is the result.
        /// </summary>
        public async Task<PhaseResult> AutomateLoginAsync()
        {
            if (!ctx.StartupConfig.NeedsAuthentication)
                return PhaseResult.Successful();

            return await AutomateLoginInternalAsync(ctx.CancellationToken);
        }

        /// <summary>
        /// Reads the main window and settings from the current session at call time, so the session
        /// must already hold a window; a null window fails the phase before any detection runs.
        /// </summary>
        private async Task<PhaseResult> AutomateLoginInternalAsync(CancellationToken cancellationToken)
        {
            var browserWindow = ctx.CurrentSession.MainWindow;
            if (browserWindow == null)
                return PhaseResult.Failed("Main window not initialized");

            var config = ctx.CurrentSession.AppConfig;
            var detector = new BrowserWebDetectionUtil(browserWindow);
            var detectionState = await detector.WaitForDetectionAsync(cancellationToken, 10000, 200);

            // The Windows auth check runs first, so if detection reports both kinds the form path
            // is used and the SaaS path is skipped.
            if (detectionState.WindowsAuthDetected)
                return await AutomateNavUserPassAuthAsync(detector, config, cancellationToken);

            if (detectionState.SaasAuthDetected)
                return await AutomateSaasAuthAsync(detector, config, cancellationToken);

            // Only an Exception state with neither login kind detected fails; the message holds
            // the enum name, e.g. "Authentication detection failed: Exception".
            if (detectionState.State == PageState.Exception)
                return PhaseResult.Failed($"Authentication detection failed: {detectionState.State}");

            // Any other state, including a page where no login form was detected, is treated as
            // needing no login and succeeds.
            return PhaseResult.Successful();
        }

        /// <summary>
        /// Legacy (On-Prem) automation using ID selectors.
        /// </summary>
        private async Task<PhaseResult> AutomateNavUserPassAuthAsync(BrowserWebDetectionUtil detector, MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig config, CancellationToken cancellationToken)
        {
            // Everything below, including a cancelled Task.Delay that throws
            // OperationCanceledException, ends in this try, so the caller gets a failed result
            // prefixed "Windows Auth failed: " instead of an exception.
            try
            {
                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Authenticating with NavUserPass Credentials...");
                // Prompt suppression is best effort: its errors are swallowed and the login
                // continues. The 200 ms pause is not tied to the cancellation token.
                try
                {
                    await detector.DisablePasswordSavePromptsAsync();
                    await Task.Delay(200);
                }
                catch { }

                // The user name and password are filled before the submit button is clicked.
                // Element ids are passed without "#"; the helpers add it. A field or button that is
                // missing or never clickable fails the phase.
                if (!await WaitAndInsert(detector, cancellationToken, "UserName", config.UserName, true) ||
                    !await WaitAndInsert(detector, cancellationToken, "Password", config.Password, true) ||
                    !await WaitAndClick(detector, cancellationToken, "submitButton", true))
                {
                    // The || chain short-circuits: if the UserName field is not found, the
                    // password is never typed and the button never clicked. Each missing field
                    // adds a 2 s pause inside the helper before this failure.
                    return PhaseResult.Failed("Windows Auth failed: login form not completed");
                }

                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Authentication Complete");

                // A fixed 2 s wait after submitting, before the second prompt suppression.
                // Cancellation here throws and reaches the outer catch as a failed result.
                await Task.Delay(2000, cancellationToken);

                try
                {
                    // Runs again once the post-login page has had time to load; errors are ignored
                    // as before.
                    await detector.DisablePasswordSavePromptsAsync();
                }
                catch { }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                return PhaseResult.Failed("Windows Auth failed: " + ex.Message);
            }
        }

        /// <summary>
        /// SAAS automation using the DOM automation framework.
        /// </summary>
        private async Task<PhaseResult> AutomateSaasAuthAsync(BrowserWebDetectionUtil detector, MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig config, CancellationToken cancellationToken)
        {
            // Any exception from building or running the steps, or from a cancelled wait, is
            // turned into a failed result prefixed "SAAS Auth failed: ".
            try
            {
                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Authenticating with Azure AD using DOM automation framework...");

                try
                {
                    await detector.DisablePasswordSavePromptsAsync();
                    await Task.Delay(200);
                }
                catch { }

                // Use the DOM automation framework to build and execute the authentication sequence
                var steps = Automation.AzureAdAuthSequenceBuilder.BuildAuthSequence(config.UserName, config.Password);
                // The step list is built from the configured credentials and runs against the same
                // window the detector watches, with log lines carrying the run's prefix.
                var executor = new Automation.DomAutomationExecutor(detector.GetWindow(), BrowserRun.LogPrefix);

                var result = await executor.ExecuteStepsAsync(steps, cancellationToken);

                // The failing step's name goes only to the error log; the returned result carries
                // just the executor's message.
                if (!result.Success)
                {
                    LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Azure AD authentication failed at step '{result.StepName}': {result.Message}");
                    return PhaseResult.Failed("Azure AD Auth failed: " + result.Message);
                }

                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Azure AD Authentication Complete");

                try
                {
                    await detector.DisablePasswordSavePromptsAsync();
                }
                catch { }

                return PhaseResult.Successful();
            }
            catch (Exception ex)
            {
                return PhaseResult.Failed("SAAS Auth failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false after a 2 s pause when the element does not appear within timeoutMs (5000
        /// by default). With no try block, exceptions from the wait or from setting the value reach
        /// the caller's catch.
        /// </summary>
        private async Task<bool> WaitAndInsert(BrowserWebDetectionUtil detector, CancellationToken cancellationToken, string id, string value, bool shouldExist, int timeoutMs = 5000)
        {
            if (!await detector.WaitForElementAsync("#" + id, true, timeoutMs, 200, cancellationToken))
            {
                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "SAAS Auth: " + id + " field not found");
                await Task.Delay(2000, cancellationToken);
                return false;
            }
            // The value is written without checking the outcome; once the call completes, the
            // field counts as filled.
            await detector.SetElementValueAsync("#" + id, value, true);
            return true;
        }

        /// <summary>
        /// Passes three checks in order: existence within 5000 ms, clickability polled for up to
        /// 5000 ms, then a click followed by a 500 ms pause and an effect check. Returns false when
        /// the element is missing or never clickable. The catch also turns any exception, including
        /// cancellation, into false, so a cancelled submit surfaces as "login form not completed".
        /// </summary>
        private async Task<bool> WaitAndClick(BrowserWebDetectionUtil detector, CancellationToken cancellationToken, string id, bool shouldExist)
        {
            try
            {
                if (!await detector.WaitForElementAsync("#" + id, true, 5000, 200, cancellationToken))
                {
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "SAAS Auth: " + id + " button not found");
                    await Task.Delay(2000, cancellationToken);
                    return false;
                }

                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "Element " + id + " found, verifying it's clickable...");

                // First, wait for the element to be truly clickable
                bool isClickable = await WaitForElementToBeClickable(detector, id, cancellationToken);

                if (!isClickable)
                {
                    LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Element " + id + " exists but is not clickable (disabled, hidden, or covered)");
                    return false;
                }

                LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Clicking " + id + " button...");
                // Uses the same "#" + id selector as the existence check, while the clickability
                // script looks the element up by the bare id.
                await detector.ClickElementAsync("#" + id, true);

                // Wait a bit for the click to process
                await Task.Delay(500, cancellationToken);

                // Verify the click had an effect (element disappeared or became disabled)
                if (await VerifyClickEffect(detector, id, cancellationToken))
                {
                    LogService.GetInstance().Log(LogLevel.Debug, BrowserRun.LogPrefix + "Successfully clicked " + id + " button");
                    return true;
                }

                // Even if click verification failed, the click was sent, so return success
                LogService.GetInstance().Log(LogLevel.Warning, BrowserRun.LogPrefix + "Click on " + id + " may not have had expected effect, but continuing...");
                return true;
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Error clicking {id}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Verifies that an element is truly clickable.
        /// </summary>
        private async Task<bool> WaitForElementToBeClickable(BrowserWebDetectionUtil detector, string id, CancellationToken cancellationToken, int timeoutMs = 5000)
        {
            // Polls against a UTC wall-clock deadline. Each pass runs the script and then waits
            // 500 ms, so the default 5000 ms allows about ten checks. Cancellation seen at the top
            // of a pass returns false. Cancellation during the delay throws, because the delay
            // sits outside the try.
            DateTime startTime = DateTime.UtcNow;

            while ((DateTime.UtcNow - startTime).TotalMilliseconds < timeoutMs)
            {
                if (cancellationToken.IsCancellationRequested)
                    return false;

                try
                {
                    // The script reports the first failed check in a fixed order: not_found,
                    // not_visible (display none, visibility hidden or opacity "0"), disabled,
                    // no_dimensions, covered, outside_viewport. Otherwise it returns clickable.
                    // The element counts as covered when the topmost element at its centre point
                    // is neither the element nor one of its descendants.
                    var clickabilityCheckScript = @"
                        (function() {
                            var element = document.getElementById('" + id + @"');
                            if (!element) return 'not_found';
                            
                            // Check if visible
                            var style = window.getComputedStyle(element);
                            if (style.display === 'none' || style.visibility === 'hidden' || style.opacity === '0') {
                                return 'not_visible';
                            }
                            
                            // Check if disabled
                            if (element.disabled) {
                                return 'disabled';
                            }
                            
                            // Check if element has dimensions (actually rendered)
                            var rect = element.getBoundingClientRect();
                            if (rect.width === 0 || rect.height === 0) {
                                return 'no_dimensions';
                            }
                            
                            // Check if element is covered by another element
                            var centerX = rect.left + rect.width / 2;
                            var centerY = rect.top + rect.height / 2;
                            var topElement = document.elementFromPoint(centerX, centerY);
                            
                            if (topElement && !element.contains(topElement) && topElement !== element) {
                                return 'covered';
                            }
                            
                            // Check if in viewport
                            if (rect.bottom < 0 || rect.right < 0 || 
                                rect.top > window.innerHeight || rect.left > window.innerWidth) {
                                return 'outside_viewport';
                            }
                            
                            return 'clickable';
                        })();
                    ";

                    var clickabilityResult = await detector.GetWindow().ExecuteScriptAsync(clickabilityCheckScript);

                    // Only the exact string "clickable" ends the wait; any other status is logged
                    // at Trace and retried after the delay.
                    if (clickabilityResult == "clickable")
                    {
                        LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "Element " + id + " is clickable");
                        return true;
                    }

                    LogService.GetInstance().Log(LogLevel.Trace, $"{BrowserRun.LogPrefix}Element {id} not yet clickable: {clickabilityResult}");
                }
                catch (Exception ex)
                {
                    // A script error does not stop the loop; it is logged and the next pass runs
                    // until the deadline.
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "Error checking clickability: " + ex.Message);
                }

                await Task.Delay(500, cancellationToken);
            }

            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Timeout waiting for {id} to be clickable after {timeoutMs}ms");
            return false;
        }

        /// <summary>
        /// Verifies that a click had an effect on the element.
        /// </summary>
        private async Task<bool> VerifyClickEffect(BrowserWebDetectionUtil detector, string id, CancellationToken cancellationToken)
        {
            // The script tells apart a button that was removed, disabled or hidden from one left
            // unchanged. Every path, including a script error, returns true, so the outcome
            // changes only the log lines written here and in WaitAndClick.
            try
            {
                // Check if element still exists and has changed
                var checkScript = @"
                    (function() {
                        var element = document.getElementById('" + id + @"');
                        if (!element) return 'removed'; // Element was removed - good sign
                        
                        // Check if element became disabled (common after click)
                        if (element.disabled) return 'disabled';
                        
                        // Check if element is now hidden
                        var style = window.getComputedStyle(element);
                        if (style.display === 'none' || style.visibility === 'hidden') return 'hidden';
                        
                        // Element still exists and looks the same
                        return 'unchanged';
                    })();
                ";

                string result = await detector.GetWindow().ExecuteScriptAsync(checkScript);

                if (result == "removed" || result == "disabled" || result == "hidden")
                {
                    LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "Click effect verified: " + result);
                    return true;
                }

                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "Element " + id + " unchanged after click");
                return true; // Return true anyway since we did click it
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Trace, BrowserRun.LogPrefix + "Error verifying click effect: " + ex.Message);
                return true; // Return true anyway since we did attempt the click
            }
        }
    }
}

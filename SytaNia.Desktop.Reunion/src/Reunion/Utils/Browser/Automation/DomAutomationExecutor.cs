/*
 * Runs scripted steps against the page in a BrowserWindow: each step checks its pre-conditions,
 * optionally clicks or fills an element, then checks its post-conditions. ExecuteStepsAsync passes
 * a list of steps through ExecuteStepAsync and stops at the first failure. ExecuteStepAsync polls
 * each condition through VerifyConditionAsync, which retries CheckVerificationAsync until the
 * check passes or its timeout runs out. Each check and action is a small JavaScript snippet run by
 * window.ExecuteScriptAsync, with the element id embedded as a JSON string literal; its text
 * result is compared in C#. Outcomes come back as DomStepResult values tagged with the failing
 * phase, and progress goes to the shared LogService.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Automation
{
    /// <summary>
    /// Executes DOM automation with verification at each step.
    /// Each step goes through: Pre-verification ? Action ? Post-verification ? Log
    /// </summary>
    public class DomAutomationExecutor
    {
        /// <summary>
        /// Every script runs through this window; the constructor rejects null, so the field is
        /// never null.
        /// </summary>
        private readonly BrowserWindow window;
        /// <summary>
        /// Put at the front of every log line so this executor's messages can be told apart; a null
        /// prefix prints as nothing.
        /// </summary>
        private readonly string logPrefix;

        public DomAutomationExecutor(BrowserWindow window, string logPrefix = "[DomAutomation]")
        {
            this.window = window ?? throw new ArgumentNullException(nameof(window));
            this.logPrefix = logPrefix;
        }

        /// <summary>
        /// Execute a complete automation sequence with verification at each step.
        /// </summary>
        public async Task<DomStepResult> ExecuteStepsAsync(List<DomActionStep> steps, System.Threading.CancellationToken cancellationToken)
        {
            // Steps run strictly in list order, because later steps may depend on the page state
            // that earlier ones leave. An empty list skips the loop and reports success. With
            // three steps where the second fails, the third never runs and the second step's
            // result is returned as is.
            for (int i = 0; i < steps.Count; i++)
            {
                var step = steps[i];
                LogService.GetInstance().Log(LogLevel.Info, $"{logPrefix} Executing step {i + 1}/{steps.Count}: {step.StepName}");

                var result = await ExecuteStepAsync(step, cancellationToken);
                if (!result.Success)
                {
                    LogService.GetInstance().Log(LogLevel.Warning,  $"{logPrefix} Step '{step.StepName}' failed: {result.Message}");
                    return result; // Fail-fast: return immediately on failure
                }

                LogService.GetInstance().Log(LogLevel.Info, logPrefix + " Step '" + step.StepName + "' completed successfully");
            }

            // Reached only after every step has succeeded, so the summary result carries the name
            // "All steps" rather than a real step name.
            return DomStepResult.Successful("All steps");
        }

        /// <summary>
        /// Execute a single automation step with pre/post verification.
        /// </summary>
        public async Task<DomStepResult> ExecuteStepAsync(DomActionStep step, System.Threading.CancellationToken cancellationToken)
        {
            // The catch below turns any exception into a Failed result in the Execution phase.
            // That includes the OperationCanceledException that Task.Delay throws when the token
            // is cancelled during the pre- or post-condition phase, so the reported phase can then
            // differ from where the exception arose.
            try 
            {
                // PHASE 1: Pre-Verification
                LogService.GetInstance().Log(LogLevel.Debug, $"{logPrefix} [{step.StepName}] Verifying pre-conditions ({step.PreConditions.Count} checks)");
                // Pre-conditions are checked in order and the first one that times out ends the
                // step, so the action never runs on a page that is not ready. The lists are read
                // without a null check, so a step needs PreConditions and PostConditions set, even
                // if empty.
                foreach (var preCondition in step.PreConditions)
                {
                    if (!await VerifyConditionAsync(preCondition, cancellationToken))
                    {
                        string errorMsg = $"Pre-condition failed: {GetVerificationDescription(preCondition)}";
                        // The description goes in twice: once inside the message and once as its
                        // own field, so callers can read which condition failed without parsing
                        // text.
                        return DomStepResult.Failed(step.StepName, DomStepPhase.PreCondition, 
                            errorMsg, GetVerificationDescription(preCondition));
                    }
                }
                LogService.GetInstance().Log(LogLevel.Debug, logPrefix + " [" + step.StepName + "] Pre-conditions verified ?");

                // PHASE 2: Execute Action
                if (step.Action != null)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, $"{logPrefix} [{step.StepName}] Executing action: {step.Action.Type}");
                    // ExecuteActionAsync catches its own exceptions and returns false, so a script
                    // error here becomes an Execution-phase failure that names the action type and
                    // element. A null Action skips this phase, so the step only verifies.
                    bool actionSuccess = await ExecuteActionAsync(step.Action, cancellationToken);
                    if (!actionSuccess)
                    {
                        return DomStepResult.Failed(step.StepName, DomStepPhase.Execution, 
                            $"Action failed: {step.Action.Type} on element '{step.Action.ElementId}'");
                    }
                    LogService.GetInstance().Log(LogLevel.Debug, logPrefix + " [" + step.StepName + "] Action executed ?");
                }

                // PHASE 3: Post-Verification (Optional)
                if (step.PostConditions.Count > 0)
                {
                    // After the log line, a fixed 300 ms pause lets the page react to the action
                    // before the first check. Without it a check such as ElementWasClicked could
                    // read the old state on its first try. The pause is skipped when there are no
                    // post-conditions.
                    LogService.GetInstance().Log(LogLevel.Debug, $"{logPrefix} [{step.StepName}] Verifying post-conditions ({step.PostConditions.Count} checks)");

                    // Small delay to allow DOM to update
                    await Task.Delay(300, cancellationToken);

                    foreach (var postCondition in step.PostConditions)
                    {
                        if (!await VerifyConditionAsync(postCondition, cancellationToken))
                        {
                            string errorMsg = $"Post-condition failed: {GetVerificationDescription(postCondition)}";
                            return DomStepResult.Failed(step.StepName, DomStepPhase.PostCondition, 
                                errorMsg, GetVerificationDescription(postCondition));
                        }
                    }
                    LogService.GetInstance().Log(LogLevel.Debug, logPrefix + " [" + step.StepName + "] Post-conditions verified ?");
                }

                return DomStepResult.Successful(step.StepName);
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{logPrefix} [{step.StepName}] Exception: {ex.Message}");
                return DomStepResult.Failed(step.StepName, DomStepPhase.Execution, $"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Verify a single condition with retry/timeout.
        /// </summary>
        private async Task<bool> VerifyConditionAsync(DomVerification verification, System.Threading.CancellationToken cancellationToken)
        {
            // The deadline is measured on wall-clock time from the first attempt, so time spent
            // inside each script call counts against the timeout. If TimeoutMs is zero or negative
            // the loop never runs and the condition fails at once without being checked.
            var startTime = DateTime.UtcNow;
            var timeoutMs = verification.TimeoutMs;

            while ((DateTime.UtcNow - startTime).TotalMilliseconds < timeoutMs)
            {
                // Cancellation is checked only at the start of each attempt and returns false
                // without logging. The delay further down throws instead, which ends the whole
                // step through the caller's catch.
                if (cancellationToken.IsCancellationRequested)
                    return false;

                try
                {
                    // A failing check or a thrown script error is not final: both fall through to
                    // the 300 ms wait and another try. For example, TimeoutMs 1000 gives roughly
                    // four attempts, at about 0, 300, 600 and 900 ms, fewer if the scripts are
                    // slow.
                    bool result = await CheckVerificationAsync(verification);
                    if (result)
                    {
                        LogService.GetInstance().Log(LogLevel.Debug, logPrefix + " Verification passed: " + GetVerificationDescription(verification));
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Debug, logPrefix + " Verification check error: " + ex.Message);
                }

                // Wait before retry
                await Task.Delay(300, cancellationToken);
            }

            LogService.GetInstance().Log(LogLevel.Error, $"{logPrefix} Verification timeout ({timeoutMs}ms): {GetVerificationDescription(verification)}");
            return false;
        }

        /// <summary>
        /// Check if a verification condition is met.
        /// </summary>
        private async Task<bool> CheckVerificationAsync(DomVerification verification)
        {
            switch (verification.Type)
            {
                case DomVerificationType.ElementExists:
                    // ElementExists honours ShouldExist, so it can also require absence.
                    // ElementDoesNotExist always passes false and ignores that flag. The
                    // null-forgiving ElementId relies on the step author supplying an id for every
                    // element check.
                    return await CheckElementExistsAsync(verification.ElementId!, verification.ShouldExist);

                case DomVerificationType.ElementDoesNotExist:
                    return await CheckElementExistsAsync(verification.ElementId!, false);

                case DomVerificationType.ElementIsClickable:
                    return await CheckElementIsClickableAsync(verification.ElementId!);

                case DomVerificationType.ElementHasValue:
                    return await CheckElementValueAsync(verification.ElementId!, verification.ExpectedValue);

                case DomVerificationType.ElementValueLength:
                    // ExpectedValue is reused here as a sample whose length is compared, not as
                    // the text itself.
                    return await CheckElementValueLengthAsync(verification.ElementId!, verification.ExpectedValue);

                case DomVerificationType.ElementWasClicked:
                    return await CheckElementWasClickedAsync(verification.ElementId!);

                default:
                    LogService.GetInstance().Log(LogLevel.Error,  $"{logPrefix} Unknown verification type: {verification.Type}");
                    return false;
            }
        }

        /// <summary>
        /// Execute a DOM action (Click, InsertValue, etc.).
        /// </summary>
        private async Task<bool> ExecuteActionAsync(DomAction action, System.Threading.CancellationToken cancellationToken)
        {
            // Exceptions are caught here as well as in ExecuteStepAsync, so an action failure
            // returns false with a logged reason, and the step reports a clean Execution-phase
            // failure.
            try
            {
                switch (action.Type)
                {
                    case DomActionType.InsertValue:
                        return await InsertValueAsync(action.ElementId!, action.Value!);

                    case DomActionType.Click:
                        return await ClickElementAsync(action.ElementId!);

                    default:
                        LogService.GetInstance().Log(LogLevel.Error,  $"{logPrefix} Unknown action type: {action.Type}");
                        return false;
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, logPrefix + " Action execution error: " + ex.Message);
                return false;
            }
        }

        // ===== VERIFICATION IMPLEMENTATIONS =====

        /// <summary>
        /// Check if element exists via JavaScript.
        /// </summary>
        private async Task<bool> CheckElementExistsAsync(string elementId, bool shouldExist)
        {
            // JsonSerializer.Serialize turns the id into a quoted JSON string with quotes and
            // backslashes escaped, so the id is embedded as a literal and cannot end the script
            // early. The same pattern is used in every script below.
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    return element !== null;
                }})();
            ";

            var result = await window.ExecuteScriptAsync(script);
            // A missing element, a non-"true" reply and a null result all count as "does not
            // exist", so with shouldExist false a null result passes.
            bool exists = result?.Equals("true", StringComparison.OrdinalIgnoreCase) ?? false;

            return shouldExist ? exists : !exists;
        }

        /// <summary>
        /// Check if element is clickable (visible, not disabled, not covered).
        /// </summary>
        private async Task<bool> CheckElementIsClickableAsync(string elementId)
        {
            // The script returns the first reason that applies, in this order: not found, hidden,
            // disabled, zero size, covered, off-screen. Only "clickable" passes. The covered test
            // probes the element's centre; for a 100x40 element at left 10 and top 20 that point
            // is (60, 40). A descendant at that point, such as a label inside a button, still
            // counts as the element itself.
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    if (!element) return 'not_found';
                    
                    var style = window.getComputedStyle(element);
                    if (style.display === 'none' || style.visibility === 'hidden' || style.opacity === '0') {{
                        return 'not_visible';
                    }}
                    
                    if (element.disabled) {{
                        return 'disabled';
                    }}
                    
                    var rect = element.getBoundingClientRect();
                    if (rect.width === 0 || rect.height === 0) {{
                        return 'no_dimensions';
                    }}
                    
                    var centerX = rect.left + rect.width / 2;
                    var centerY = rect.top + rect.height / 2;
                    var topElement = document.elementFromPoint(centerX, centerY);
                    
                    if (topElement && !element.contains(topElement) && topElement !== element) {{
                        return 'covered';
                    }}
                    
                    if (rect.bottom < 0 || rect.right < 0 || 
                        rect.top > window.innerHeight || rect.left > window.innerWidth) {{
                        return 'outside_viewport';
                    }}
                    
                    return 'clickable';
                }})();
            ";

            // The reason strings other than "clickable" are never read in C#. Each counts as a
            // failure, so VerifyConditionAsync keeps polling until the element becomes clickable
            // or time runs out.
            var result = await window.ExecuteScriptAsync(script);
            // The connection hands a string result back unquoted, so the bare word is compared.
            return result == "clickable";
        }

        /// <summary>
        /// Check if element has expected value.
        /// </summary>
        private async Task<bool> CheckElementValueAsync(string elementId, string? expectedValue)
        {
            // A missing element and an empty field both return an empty string, so an expected
            // value of "" also passes when the element is absent.
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    if (!element) return '';
                    return element.value || '';
                }})();
            ";

            var result = await window.ExecuteScriptAsync(script);
            // ExecuteScriptAsync hands a string result back unquoted and unescaped, so it is the
            // field's value as it stands, edge quotes included.
            var currentValue = result ?? "";

            // Plain ordinal equality, case-sensitive. currentValue is never null, so a null
            // expectedValue never matches.
            return currentValue == expectedValue;
        }

        /// <summary>
        /// Check if element value has expected length.
        /// </summary>
        private async Task<bool> CheckElementValueLengthAsync(string elementId, string? expectedValue)
        {
            // -1 marks a missing element; it can never equal a string length, so an absent field
            // always fails this check.
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    if (!element) return -1;
                    return (element.value || '').length;
                }})();
            ";

            var result = await window.ExecuteScriptAsync(script);
            
            // Only the length is compared, not the content. If ExpectedValue is "abc", a field
            // holding "xyz" passes because both lengths are 3. A null ExpectedValue makes the
            // right side null, and the comparison is false for any length.
            if (int.TryParse(result, out int actualLength))
            {
                return actualLength == expectedValue?.Length;
            }

            // A result that does not parse as an integer, including null, fails the check rather
            // than throwing.
            return false;
        }

        /// <summary>
        /// Check if element state changed indicating it was clicked.
        /// </summary>
        private async Task<bool> CheckElementWasClickedAsync(string elementId)
        {
            // A click counts as done only when the element has gone, become disabled or become
            // hidden. "unchanged" fails, so under polling this waits for the page to react. Unlike
            // the clickable check, opacity is not looked at here.
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    if (!element) return 'removed';
                    
                    if (element.disabled) return 'disabled';
                    
                    var style = window.getComputedStyle(element);
                    if (style.display === 'none' || style.visibility === 'hidden') return 'hidden';
                    
                    return 'unchanged';
                }})();
            ";

            var result = await window.ExecuteScriptAsync(script);
            // Same rule as the clickable check: the string result arrives unquoted.
            return result == "removed" || result == "disabled" || result == "hidden";
        }

        // ===== ACTION IMPLEMENTATIONS =====

        /// <summary>
        /// Insert value into a form field.
        /// </summary>
        private async Task<bool> InsertValueAsync(string elementId, string value)
        {
            // Escape value for JavaScript
            value = JsonSerializer.Serialize(value);

            // The serialized value is already a quoted, escaped JSON string literal, so it is
            // embedded directly as the right-hand side of the assignment.
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    if (!element) return false;

                    element.value = {value};

                    // Trigger input events
                    element.dispatchEvent(new Event('input', {{ bubbles: true }}));
                    element.dispatchEvent(new Event('change', {{ bubbles: true }}));

                    return true;
                }})();
            ";

            // The input and change events, which bubble, are dispatched after the value is set.
            // Without them, listeners that only react to events would not see text set through
            // element.value. A true reply only means the element was found and written to.
            var result = await window.ExecuteScriptAsync(script);
            return result?.Equals("true", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        /// <summary>
        /// Click an element.
        /// </summary>
        private async Task<bool> ClickElementAsync(string elementId)
        {
            var script = $@"
                (function() {{
                    var element = document.getElementById({JsonSerializer.Serialize(elementId)});
                    if (!element) return false;
                    
                    element.click();
                    return true;
                }})();
            ";

            // A true reply only means click() was called on a found element; whether the page
            // reacted is left to post-conditions such as ElementWasClicked.
            var result = await window.ExecuteScriptAsync(script);
            return result?.Equals("true", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        /// <summary>
        /// Get human-readable description of a verification.
        /// </summary>
        private string GetVerificationDescription(DomVerification verification)
        {
            // The text feeds both log lines and the failure details in DomStepResult. For
            // ElementValueLength it prints the length of ExpectedValue, for example 3 for "abc",
            // matching what CheckElementValueLengthAsync compares.
            return verification.Type switch
            {
                DomVerificationType.ElementExists => $"Element '{verification.ElementId}' exists",
                DomVerificationType.ElementDoesNotExist => $"Element '{verification.ElementId}' does not exist",
                DomVerificationType.ElementIsClickable => $"Element '{verification.ElementId}' is clickable",
                DomVerificationType.ElementHasValue => $"Element '{verification.ElementId}' has value '{verification.ExpectedValue}'",
                DomVerificationType.ElementValueLength => $"Element '{verification.ElementId}' value length equals {verification.ExpectedValue?.Length}",
                DomVerificationType.ElementWasClicked => $"Element '{verification.ElementId}' was clicked",
                _ => $"Unknown verification type: {verification.Type}"
            };
        }
    }
}

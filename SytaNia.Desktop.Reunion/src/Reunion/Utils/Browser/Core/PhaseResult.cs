namespace SytaNia.Desktop.Reunion.Utils.Browser.Core;


/// <summary>
/// Represents the result of a launcher phase execution.
/// </summary>
public class PhaseResult
{
    /// <summary>
    /// Gets or sets a value indicating whether the phase was successful.
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// Gets or sets the error message if the phase failed.
    /// </summary>
    public string ErrorMessage { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the operation was cancelled.
    /// </summary>
    public bool IsCancelled { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether execution can continue despite failure.
    /// Used for non-critical phases that should show a message but allow continuation.
    /// </summary>
    public bool CanContinue { get; set; }

    /// <summary>
    /// Creates a successful phase result.
    /// </summary>
    public static PhaseResult Successful() => new PhaseResult { Success = true, CanContinue = false };

    /// <summary>
    /// Creates a failed phase result.
    /// </summary>
    public static PhaseResult Failed(string errorMessage) =>
        new PhaseResult { Success = false, ErrorMessage = errorMessage, CanContinue = false };

    /// <summary>
    /// Creates a soft fail result (shows message but allows continuation).
    /// </summary>
    public static PhaseResult SoftFailed(string message) =>
        new PhaseResult { Success = false, ErrorMessage = message, CanContinue = true };

    /// <summary>
    /// Creates a cancelled phase result.
    /// </summary>
    public static PhaseResult Cancelled(string message) =>
        new PhaseResult { Success = false, ErrorMessage = message, IsCancelled = true, CanContinue = false };
}

namespace SytaNia.Desktop.Reunion.Utils.Browser.Automation
{
    /// <summary>
    /// Identifies the phase in which a step runs.
    /// </summary>
    public enum DomStepPhase
    {
        /// <summary>Evaluated before the execution.</summary>
        PreCondition,

        /// <summary>Performs the primary actions of the step.</summary>
        Execution,

        /// <summary>Evaluated after the execution.</summary>
        PostCondition
    }
}

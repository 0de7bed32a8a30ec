namespace SytaNia.Desktop.Reunion.Utils.Browser.Automation
{
    /// <summary>
    /// Classifies the type of automated action performed on a DOM element.
    /// </summary>
    public enum DomActionType
    {
        /// <summary>Sets a value on the target element.</summary>
        InsertValue,

        /// <summary>Clicks the target element.</summary>
        Click
    }
}

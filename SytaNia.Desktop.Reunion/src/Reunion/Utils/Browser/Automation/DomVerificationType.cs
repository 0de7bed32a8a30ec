namespace SytaNia.Desktop.Reunion.Utils.Browser.Automation
{
    /// <summary>
    /// Classifies the type of verification performed against the DOM.
    /// </summary>
    public enum DomVerificationType
    {
        /// <summary>Asserts that the element exists.</summary>
        ElementExists,

        /// <summary>Asserts that the element does not exist.</summary>
        ElementDoesNotExist,

        /// <summary>Asserts that the element is clickable.</summary>
        ElementIsClickable,

        /// <summary>Asserts that the element has the expected value.</summary>
        ElementHasValue,

        /// <summary>Asserts the length of the element's value.</summary>
        ElementValueLength,

        /// <summary>Asserts that the element was clicked.</summary>
        ElementWasClicked
    }
}

namespace SytaNia.Desktop.Reunion.Pages
{
    /// <summary>
    /// Specifies which service should be checked.
    /// </summary>
    public enum ServiceToCheck
    {
        /// <summary>
        /// The Hardware Station.
        /// </summary>
        HardwareStation,

        /// <summary>
        /// The service tier.
        /// </summary>
        ServiceTier
    }
}

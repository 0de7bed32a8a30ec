namespace MelriVik.Omni.Domain.Services.Base.AppShell.GoogleDrive
{
    /// <summary>
    /// OAuth client credentials and scope used by the Google Drive device flow.
    /// </summary>
    public interface IGoogleDriveCredentials
    {
        /// <summary>
        /// These values are sent as form fields to the OAuth device-code and token endpoints.
        /// </summary>
        string ClientId { get; }
        string ClientSecret { get; }
        string Scope { get; }
    }
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Base.AppShell.GoogleDrive
{
    /// <summary>
    /// Implementation of Google's TV-and-Limited-Input OAuth flow + Drive v3 upload.
    /// The flow has three concrete steps: requesting a device code, the user visits
    /// the verification URL and enters the user code, the app polls until grant completion.
    /// </summary>
    public interface IGoogleDriveService
    {
        /// <summary>
        /// Request a one-time device code from Google's OAuth endpoint.
        /// </summary>
        /// <param name="ct">Cancels the device-code request.</param>
        /// <returns>Device code, user code, verification url</returns>
        Task<DeviceCodeResponse> RequestDeviceCodeAsync(CancellationToken ct = default);

        /// <summary>
        /// Block until the user finishes consenting on the verification page,
        /// returning an access token for the Drive scope we asked for.
        /// </summary>
        /// <param name="deviceCode">Device code for authentication</param>
        /// <param name="intervalSeconds">For retrying communication after a given interval</param>
        /// <param name="ct">Cancels the polling.</param>
        /// <returns>Access token for the requested scope</returns>
        Task<string> PollForAccessTokenAsync(string deviceCode, int intervalSeconds, CancellationToken ct);

        /// <summary>
        /// Upload one or more local files into a Drive folder of the given name
        /// under the root folder. Creates the folders if they don't exist.
        /// </summary>
        Task<string> UploadFilesAsync(string accessToken, IReadOnlyList<string> filePaths,
            string dateFolderName, CancellationToken ct);
    }
}

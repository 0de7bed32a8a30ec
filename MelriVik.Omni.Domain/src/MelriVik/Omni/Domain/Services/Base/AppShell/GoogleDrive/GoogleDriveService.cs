/*
 * Runs Google's device-authorization OAuth flow and uploads local files to Drive v3 over an
 * injected HttpClient. A caller first requests a device code and shows the user code and
 * verification URL. It then polls the token endpoint with that device code until an access token
 * arrives or the grant is denied or expires. That token goes to UploadFilesAsync, which finds or
 * creates a fixed root folder and a named subfolder beneath it and sends each file as a multipart
 * upload. Between calls the service keeps only the injected client, credentials and delay helper,
 * and it never caches the token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelriVik.Omni.Domain.Services.Base.AppShell.GoogleDrive
{
    /// <summary>
    /// Implementation of <see cref="IGoogleDriveService"/>. The HttpClient is injected
    /// through the constructor.
    /// </summary>

    public sealed class GoogleDriveService : IGoogleDriveService
    {
        private const string DeviceCodeEndpoint = "https://oauth2.googleapis.com/device/code";
        private const string TokenEndpoint      = "https://oauth2.googleapis.com/token";
        private const string DriveFilesEndpoint = "https://www.googleapis.com/drive/v3/files";
        private const string DriveUploadEndpoint = "https://www.googleapis.com/upload/drive/v3/files?uploadType=multipart";
        private const string FolderMimeType     = "application/vnd.google-apps.folder";
        private const string RootFolderName     = "LS Retail Logs";
        private const string DeviceFlowGrantType =
            "urn:ietf:params:oauth:grant-type:device_code";

        /// <summary>
        /// Every wait between token polls goes through this, so a substitute implementation
        /// controls the polling timing.
        /// </summary>
        private readonly ITaskExtensions taskExtensions;
        private readonly IGoogleDriveCredentials credentials;
        private readonly HttpClient http;

        /// <summary>
        /// Any null argument throws ArgumentNullException at construction; the HttpClient serves
        /// every request and is never disposed here.
        /// </summary>
        public GoogleDriveService(HttpClient http, IGoogleDriveCredentials credentials,
            ITaskExtensions taskExtensions)
        {
            this.http        = http ?? throw new ArgumentNullException(nameof(http));
            this.credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            this.taskExtensions = taskExtensions ?? throw new ArgumentNullException(nameof(taskExtensions));
        }

        public async Task<DeviceCodeResponse> RequestDeviceCodeAsync(CancellationToken ct = default)
        {
            // Only the client id and scope go to this endpoint; the client secret is sent only
            // with the token polls.
            var form = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("client_id", credentials.ClientId),
                new KeyValuePair<string, string>("scope",     credentials.Scope),
            });

            var request = new HttpRequestMessage(HttpMethod.Post, DeviceCodeEndpoint)
            {
                Content = form
            };

            var resp = await http.SendAsync(request, ct).ConfigureAwait(false);
            var body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
            // An empty or literal null body gives a null result, which is reported below with the
            // raw body; malformed JSON instead throws from DeserializeObject itself.
            var result = JsonConvert.DeserializeObject<DeviceCodeResponse>(body);
            if (result == null)
                throw new HttpRequestException("Failed to parse device-code response. Body: "  + body);
            return result;
        }

        public async Task<string> PollForAccessTokenAsync(string deviceCode, int intervalSeconds, CancellationToken ct)
        {
            // Whitespace-only codes are rejected as well; intervalSeconds is not checked and is
            // used as given for the first wait.
            if (string.IsNullOrWhiteSpace(deviceCode))
                throw new ArgumentException("deviceCode must not be empty.", nameof(deviceCode));

            // Worked example: a start of 5 followed by two slow_down replies raises the wait to 10
            // and then 15 seconds, and it never goes back down.
            var currentInterval = intervalSeconds;

            while (true)
            {
                // The wait comes before each request, including the first, so the first poll goes
                // out one interval after the call; with the default delay, cancelling ct throws
                // TaskCanceledException out of the loop.
                await taskExtensions.Delay(TimeSpan.FromSeconds(currentInterval), ct).ConfigureAwait(false);

                var form = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("client_id",     credentials.ClientId),
                    new KeyValuePair<string, string>("client_secret", credentials.ClientSecret),
                    new KeyValuePair<string, string>("device_code",   deviceCode),
                    new KeyValuePair<string, string>("grant_type",    DeviceFlowGrantType),
                });

                // Transport-level exceptions (network, DNS, TLS) propagate as-is; only
                // a JSON parse failure is wrapped as HttpRequestException.
                var request  = new HttpRequestMessage(HttpMethod.Post, TokenEndpoint) { Content = form };
                var response = await http.SendAsync(request, ct).ConfigureAwait(false);
                var text     = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                JObject body;
                try
                {
                    body = JObject.Parse(text);
                }
                catch (JsonException)
                {
                    throw new HttpRequestException("Token endpoint returned unparseable JSON. Body: " + text);
                }

                // A missing key casts to null. A non-empty access_token is returned even if an
                // error field is also present, and all other fields of the reply are ignored.
                var accessToken = (string?)body["access_token"];
                if (!string.IsNullOrEmpty(accessToken))
                    return accessToken;

                // Per RFC 8628:
                //   - authorization_pending: keep polling at the current interval.
                //   - slow_down:             keep polling, but increase the interval
                //                            by 5 seconds.
                //   - access_denied:         the user denied the grant — abort with
                //                            a typed exception.
                //   - expired_token:         the device code's lifetime ran out —
                //                            abort with a typed exception.
                var code = (string?)body["error"];
                switch (code)
                {
                    case "authorization_pending":
                        break;
                    case "slow_down":
                        currentInterval += 5;
                        break;
                    case "access_denied":
                        throw new DriveAuthDeniedException();
                    case "expired_token":
                        throw new DriveAuthExpiredException();
                    default:
                        // Any other error value, or a body with neither access_token nor error,
                        // ends polling here with the raw body in the message.
                        throw new HttpRequestException("Token endpoint returned unexpected response. Body: "  + text);
                }
            }
        }

        /// <summary>
        /// Resolves the root folder and the date subfolder, creating either if missing,
        /// then uploads each file into the date subfolder. Returns the date folder's id.
        /// </summary>
        public async Task<string> UploadFilesAsync(string accessToken, IReadOnlyList<string> filePaths, string dateFolderName, CancellationToken ct)
        {
            // Arguments are checked before any network call. With an empty filePaths, both folders
            // are still resolved or created and the subfolder id is returned.
            if (string.IsNullOrWhiteSpace(accessToken))
                throw new ArgumentException("accessToken must not be empty.", nameof(accessToken));
            if (filePaths == null)
                throw new ArgumentNullException(nameof(filePaths));
            if (string.IsNullOrWhiteSpace(dateFolderName))
                throw new ArgumentException("dateFolderName must not be empty.", nameof(dateFolderName));

            // The root lookup has no parent clause, so a folder with the fixed name is matched
            // wherever it sits; the date folder is then searched only inside that root.
            var rootId = await FindOrCreateFolderAsync(accessToken, RootFolderName, null, ct).ConfigureAwait(false);
            var dateId = await FindOrCreateFolderAsync(accessToken, dateFolderName, rootId, ct).ConfigureAwait(false);

            // Uploads run one at a time in list order. A failure on one file propagates and skips
            // the rest, while files already sent stay in Drive. A repeated path is uploaded again
            // as a separate file.
            foreach (var f in filePaths)
                await UploadSingleFileAsync(accessToken, dateId, f, ct).ConfigureAwait(false);

            return dateId;
        }

        /// <summary>
        /// Lists non-trashed folders with the exact name, inside the parent if one is given. It
        /// reuses the first match's id and otherwise creates the folder and returns the new id.
        /// </summary>
        private async Task<string> FindOrCreateFolderAsync(string accessToken, string name, string? parentFolderId, CancellationToken ct)
        {
            // Single quotes in values are backslash-escaped for the q= string.
            var safeName = EscapeDriveQuery(name);
            var q = new StringBuilder();
            q.Append("name='").Append(safeName).Append("'");
            q.Append(" and mimeType='").Append(FolderMimeType).Append("'");
            q.Append(" and trashed=false");
            if (!string.IsNullOrEmpty(parentFolderId))
                q.Append(" and '").Append(EscapeDriveQuery(parentFolderId!)).Append("' in parents");

            // Worked example: the name it's becomes name='it\'s' in the expression, and
            // Uri.EscapeDataString then percent-encodes the whole expression into the q parameter.
            var listUri = DriveFilesEndpoint + "?q=" + Uri.EscapeDataString(q.ToString());
            var listReq = new HttpRequestMessage(HttpMethod.Get, listUri);
            listReq.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var listResp = await http.SendAsync(listReq, ct).ConfigureAwait(false);
            var listBody = await listResp.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Bodies that aren't JSON make JObject.Parse throw; a JSON reply without a files array
            // falls through to creating the folder.
            var listJson = JObject.Parse(listBody);

            if (listJson["files"] is JArray files && files.Count > 0)
            {
                // When several folders match, the first listed one is used; an entry with no id
                // falls through to creation.
                var existingId = (string?)files[0]["id"];
                if (!string.IsNullOrEmpty(existingId))
                    return existingId!;
            }

            // The raw, unescaped name goes into the JSON body, because the quote escaping applies
            // only to the query string.
            var createReq = new JObject { ["name"] = name, ["mimeType"] = FolderMimeType };
            if (!string.IsNullOrEmpty(parentFolderId))
                createReq["parents"] = new JArray(parentFolderId);

            var content = new StringContent(createReq.ToString(Formatting.None), Encoding.UTF8, "application/json");
            var createHttp = new HttpRequestMessage(HttpMethod.Post, DriveFilesEndpoint) { Content = content };
            createHttp.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var createResp = await http.SendAsync(createHttp, ct).ConfigureAwait(false);
            var createBody = await createResp.Content.ReadAsStringAsync().ConfigureAwait(false);
            var createJson = JObject.Parse(createBody);
            var id = (string?)createJson["id"];
            // A missing or empty id in the creation reply is the only outcome checked here, and
            // the body is included in the message.
            if (string.IsNullOrEmpty(id))
                throw new HttpRequestException("Drive folder creation returned no id. Body: "  + createBody);
            return id!;
        }

        private async Task UploadSingleFileAsync(string accessToken, string parentFolderId, string filePath, CancellationToken ct)
        {
            // Only the file-name part becomes the Drive name, so same-named files from different
            // directories end up side by side in one folder.
            var fileName = Path.GetFileName(filePath);
            // The whole file is read into memory before sending; a missing or unreadable path
            // throws from here and aborts the upload loop.
            var bytes    = await File.ReadAllBytesAsync(filePath, ct).ConfigureAwait(false);

            // Multipart/related: the metadata part is JSON, the file part is the raw bytes
            // sent as text/plain.
            var metadataJson = new JObject
            {
                ["name"]    = fileName,
                ["parents"] = new JArray(parentFolderId),
            }.ToString(Formatting.None);

            var metadataPart = new StringContent(metadataJson, Encoding.UTF8, "application/json");
            // This replaces the header that StringContent built, which carried a charset
            // parameter, with plain application/json.
            metadataPart.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var filePart = new ByteArrayContent(bytes);
            filePart.Headers.ContentType = new MediaTypeHeaderValue("text/plain");

            // Drive's multipart upload takes the metadata part first and the media part second.
            // The related subtype makes the request multipart/related with a generated boundary.
            var multipart = new MultipartContent("related") { metadataPart, filePart };

            var req = new HttpRequestMessage(HttpMethod.Post, DriveUploadEndpoint) { Content = multipart };
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var resp = await http.SendAsync(req, ct).ConfigureAwait(false);
            await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        static string EscapeDriveQuery(string s)
            => s.Replace("'", "\\'");
    }

    /// <summary>Shape of the response returned by Google's OAuth device-code endpoint.</summary>
    public record DeviceCodeResponse(
        [property: JsonProperty("user_code")] string UserCode,
        [property: JsonProperty("verification_url")] string VerificationUrl,
        [property: JsonProperty("device_code")] string DeviceCode,
        [property: JsonProperty("expires_in")] int ExpiresIn,
        [property: JsonProperty("interval")] int Interval);


    /// <summary>
    /// Thrown from PollForAccessTokenAsync when the device code expired before
    /// the user completed the OAuth flow.
    /// </summary>
    public class DriveAuthExpiredException : Exception
    {
        public DriveAuthExpiredException() { }
    }

    /// <summary>
    /// Thrown from PollForAccessTokenAsync when the user denied the OAuth grant
    /// (Google's "access_denied" error).
    /// </summary>
    public class DriveAuthDeniedException : Exception
    {
        public DriveAuthDeniedException() { }
    }

    /// <summary>
    /// Injectable wrapper around Task.Delay, used by PollForAccessTokenAsync
    /// between polls.
    /// </summary>
    public interface ITaskExtensions
    {
        /// <summary>
        /// Receives the caller's polling token, so cancellation reaches the wait between polls.
        /// </summary>
        Task Delay(TimeSpan delay, CancellationToken ct);
    }

    /// <summary>
    /// Default implementation backed by Task.Delay.
    /// </summary>
    public sealed class TaskExtensions : ITaskExtensions
    {
        public Task Delay(TimeSpan delay, CancellationToken ct) => Task.Delay(delay, ct);
    }
}

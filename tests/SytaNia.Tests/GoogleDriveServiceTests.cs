/*
 * Tests GoogleDriveService against a fake HTTP handler: the device-code sign-in, which requests a
 * user code and then polls the token endpoint until it gets a token, a denial or an expiry, and
 * the upload of files into a dated folder under a root folder. Requests go through a real
 * HttpClient whose handler answers from per-path queues. Waits go through ITaskExtensions, so
 * polling runs without real delays and the test can check each wait.
 */
using System.Net;
using System.Text;
using MelriVik.Omni.Domain.Services.Base.AppShell.GoogleDrive;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SytaNia.Tests;

public class GoogleDriveServiceTests
{
    /// <summary>
    /// Fixed values, so the test can look for client_id=client in the form body that is sent.
    /// </summary>
    private class Credentials : IGoogleDriveCredentials
    {
        public string ClientId => "client";
        public string ClientSecret => "secret";
        public string Scope => "https://www.googleapis.com/auth/drive.file";
    }

    /// <summary>
    /// Records each requested delay and completes at once.
    /// </summary>
    private class NoWait : ITaskExtensions
    {
        public readonly List<TimeSpan> Delays = new();
        public Task Delay(TimeSpan delay, CancellationToken ct) { Delays.Add(delay); return Task.CompletedTask; }
    }

    /// <summary>Answers each request with the next body the test queued for its path.</summary>
    private class Endpoints : HttpMessageHandler
    {
        /// <summary>
        /// Each request is kept with its body, which is read before the response is built, in call
        /// order, so tests can index into the list by position.
        /// </summary>
        public readonly List<(HttpRequestMessage Request, string Body)> Requests = new();
        public readonly Dictionary<string, Queue<string>> Answers = new();

        /// <summary>
        /// Replaces any earlier queue for the path. A request to a path with no queue throws
        /// KeyNotFoundException, and one beyond the queued bodies makes Dequeue throw
        /// InvalidOperationException.
        /// </summary>
        public void Answer(string path, params string[] bodies) => Answers[path] = new Queue<string>(bodies);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(ct);
            Requests.Add((request, body));
            // The status is always 200, so errors such as authorization_pending reach the service
            // only as JSON error fields.
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(Answers[request.RequestUri!.AbsolutePath].Dequeue(), Encoding.UTF8, "application/json")
            };
        }
    }

    private static (GoogleDriveService, Endpoints, NoWait) Create()
    {
        var endpoints = new Endpoints();
        var wait = new NoWait();
        return (new GoogleDriveService(new HttpClient(endpoints), new Credentials(), wait), endpoints, wait);
    }

    [Fact]
    public async Task RequestsDeviceCodeAndPollsToAToken()
    {
        var (service, endpoints, wait) = Create();
        endpoints.Answer("/device/code",
            "{\"user_code\":\"ABCD-EFGH\",\"verification_url\":\"https://www.google.com/device\",\"device_code\":\"dev-1\",\"expires_in\":1800,\"interval\":5}");
        // The three token answers drive the poll loop: keep waiting, slow down, then success.
        endpoints.Answer("/token",
            "{\"error\":\"authorization_pending\"}", "{\"error\":\"slow_down\"}", "{\"access_token\":\"tok-1\",\"expires_in\":3599}");

        var code = await service.RequestDeviceCodeAsync();
        Assert.Equal("ABCD-EFGH", code.UserCode);
        Assert.Equal("dev-1", code.DeviceCode);
        Assert.Contains("client_id=client", endpoints.Requests[0].Body);

        Assert.Equal("tok-1", await service.PollForAccessTokenAsync(code.DeviceCode, code.Interval, CancellationToken.None));
        // A wait comes before each token request. The interval is 5 seconds, and after slow_down
        // it grows by 5, so the waits are 5, 5 and 10.
        Assert.Equal(new[] { 5d, 5d, 10d }, wait.Delays.Select(d => d.TotalSeconds));
        Assert.Contains("device_code=dev-1", endpoints.Requests[1].Body);
    }

    [Fact]
    public async Task DeniedAndExpiredGrantsRaiseTheirExceptions()
    {
        var (service, endpoints, _) = Create();
        // Each call takes one queued answer, so the first call is denied and the second has
        // expired.
        endpoints.Answer("/token", "{\"error\":\"access_denied\"}", "{\"error\":\"expired_token\"}");

        await Assert.ThrowsAsync<DriveAuthDeniedException>(() => service.PollForAccessTokenAsync("dev", 1, CancellationToken.None));
        await Assert.ThrowsAsync<DriveAuthExpiredException>(() => service.PollForAccessTokenAsync("dev", 1, CancellationToken.None));
    }

    [Fact]
    public async Task UploadFindsTheRootCreatesTheDateFolderAndUploadsEachFile()
    {
        var (service, endpoints, _) = Create();
        // The /drive/v3/files answers are used in this order: the search finds root-1, the
        // date-folder search finds nothing, and creating the folder returns date-1.
        endpoints.Answer("/drive/v3/files",
            "{\"files\":[{\"id\":\"root-1\"}]}", "{\"files\":[]}", "{\"id\":\"date-1\"}");
        endpoints.Answer("/upload/drive/v3/files", "{\"id\":\"f1\"}", "{\"id\":\"f2\"}");
        // Only the first file gets content. The second stays empty, and the test finds it in its
        // upload body by its name.
        var files = new[] { Path.GetTempFileName(), Path.GetTempFileName() };
        File.WriteAllText(files[0], "log one");

        Assert.Equal("date-1", await service.UploadFilesAsync("tok-1", files, "2026-12-13", CancellationToken.None));

        var requests = endpoints.Requests;
        // Five requests: two searches, one folder creation and one upload per file. Each must
        // carry the token passed in.
        Assert.Equal(5, requests.Count);
        Assert.All(requests, r => Assert.Equal("tok-1", r.Request.Headers.Authorization!.Parameter));
        Assert.Contains("name='2026-12-13'", Uri.UnescapeDataString(requests[1].Request.RequestUri!.Query));
        Assert.Contains("'root-1' in parents", Uri.UnescapeDataString(requests[1].Request.RequestUri!.Query));
        var created = JObject.Parse(requests[2].Body);
        Assert.Equal("2026-12-13", (string)created["name"]!);
        Assert.Equal("root-1", (string)created["parents"]![0]!);
        // Uploads go into the new date folder, and the result is that folder's id.
        Assert.Contains("\"parents\":[\"date-1\"]", requests[3].Body);
        Assert.Contains("log one", requests[3].Body);
        Assert.Contains(Path.GetFileName(files[1]), requests[4].Body);
    }
}

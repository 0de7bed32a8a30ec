/*
 * Starts a local HTTP listener that stands in for a telemetry ingestion endpoint.
 * AppInsightsTelemetryService is pointed at it through a connection string, then events and
 * exceptions are tracked and flushed. The tests check which item kinds arrive depending on Enabled
 * and SendUsage, and that Reconfigure without a connection string keeps the one given as
 * InternalConnectionString.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using MelriVik.Omni.Domain.DataModel.Base.Telemetry;
using MelriVik.Omni.Domain.Services.Base.Telemetry;
using Xunit;

namespace SytaNia.Tests;

/// <summary>
/// An ingestion endpoint on 127.0.0.1 that keeps every telemetry line it is sent.
/// </summary>
public sealed class IngestionListener : IDisposable
{
    private readonly HttpListener listener = new();
    public readonly List<string> Lines = new();
    public string ConnectionString { get; }

    public IngestionListener()
    {
        // Binding to port 0 makes the system pick a free port. The probe is stopped so
        // HttpListener can claim that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var prefix = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(prefix);
        listener.Start();
        // The ingestion endpoint is the listener's own prefix, so everything the service sends
        // comes here.
        ConnectionString = $"InstrumentationKey=11111111-2222-3333-4444-555555555555;IngestionEndpoint={prefix}";
        // Serve runs in the background, and its task is never awaited.
        _ = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            var context = await listener.GetContextAsync();
            Stream body = context.Request.InputStream;
            // Gzip bodies are unpacked before reading, and other bodies are read as they are.
            if (context.Request.Headers["Content-Encoding"] == "gzip")
            {
                body = new GZipStream(body, CompressionMode.Decompress);
            }
            var text = await new StreamReader(body).ReadToEndAsync();
            // Serve adds lines from its own thread while the tests read them, so both sides lock
            // on Lines.
            lock (Lines)
            {
                Lines.AddRange(text.Split('\n', StringSplitOptions.RemoveEmptyEntries));
            }
            context.Response.StatusCode = 200;
            context.Response.Close();
        }
    }

    public List<string> Received(string kind)
    {
        lock (Lines)
        {
            // Items are told apart by their baseType field in each JSON line.
            return Lines.Where(l => l.Contains($"\"baseType\":\"{kind}\"")).ToList();
        }
    }

    public void Dispose() => listener.Close();
}

public class TelemetryTests
{
    /// <summary>
    /// Every call sends one event and one exception and then flushes. The caller asserts right
    /// after this returns, so the check relies on Flush having delivered the batch.
    /// </summary>
    private static AppInsightsTelemetryService Start(string connectionString, bool enabled, bool sendUsage)
    {
        var service = new AppInsightsTelemetryService();
        service.Initialize(new TelemetrySettings
        {
            Enabled = enabled,
            ConnectionString = connectionString,
            SendUsage = sendUsage,
            SendExceptions = true
        }, TelemetryApplication.LsCentralAppShell);
        service.TrackEvent("LSC POSStarted", new Dictionary<string, string> { { "LSC Run Type", "Manual" } });
        service.TrackException(new InvalidOperationException("boom"), new Dictionary<string, string> { { "LSC Is Handled", "true" } });
        service.Flush();
        return service;
    }

    [Fact]
    public void SendsEventsAndExceptionsOnFlush()
    {
        using var ingestion = new IngestionListener();
        Start(ingestion.ConnectionString, enabled: true, sendUsage: true);

        // Exactly one event must arrive, with its custom property and the application name.
        var eventLine = Assert.Single(ingestion.Received("EventData"));
        Assert.Contains("LSC POSStarted", eventLine);
        Assert.Contains("\"LSC Run Type\":\"Manual\"", eventLine);
        Assert.Contains("LsCentralAppShell", eventLine);
        Assert.Contains("boom", Assert.Single(ingestion.Received("ExceptionData")));
    }

    [Fact]
    public void SendsNoEventWithoutUsageAndNothingWhenDisabled()
    {
        using var ingestion = new IngestionListener();
        // With SendUsage off, exceptions still go out but events do not.
        var service = Start(ingestion.ConnectionString, enabled: true, sendUsage: false);
        Assert.Empty(ingestion.Received("EventData"));
        Assert.Single(ingestion.Received("ExceptionData"));

        // After disabling through Reconfigure, the tracked event and exception must not arrive.
        // The final count of one exception checks this.
        service.Reconfigure(new TelemetrySettings { Enabled = false, ConnectionString = ingestion.ConnectionString, SendUsage = true, SendExceptions = true });
        service.TrackEvent("LSC POSStarted", new Dictionary<string, string>());
        service.TrackException(new InvalidOperationException("boom"), new Dictionary<string, string>());
        service.Flush();

        using var disabled = new IngestionListener();
        // Disabled from the start, the service sends nothing at all.
        Start(disabled.ConnectionString, enabled: false, sendUsage: true);
        Assert.Empty(disabled.Lines);
        Assert.Single(ingestion.Received("ExceptionData"));
    }

    [Fact]
    public void ReconfigureFromTheSettingsPageKeepsTheBuildsConnectionString()
    {
        using var ingestion = new IngestionListener();
        var service = new AppInsightsTelemetryService();
        // Only InternalConnectionString is set here, and the public ConnectionString stays empty.
        service.Initialize(new TelemetrySettings { InternalConnectionString = ingestion.ConnectionString }, TelemetryApplication.LsCentralAppShell);

        // These settings carry no connection string, yet the event still reaches the listener
        // through the one given at Initialize.
        service.Reconfigure(new TelemetrySettings { Enabled = true, SendUsage = true, SendExceptions = true });
        service.TrackEvent("LSC POSStarted", new Dictionary<string, string>());
        service.Flush();

        Assert.Single(ingestion.Received("EventData"));
    }
}

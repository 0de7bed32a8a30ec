/*
 * Tracks whether one host and port pair answers, probing it through the settings service until a
 * probe succeeds; after that it stays connected for good. A caller can set a delay so that probes
 * are held back until that many seconds have passed since construction.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Domain.Services.AppShell.SettingsConfigs;

namespace SytaNia.Desktop.Reunion.Pages
{
    public class ServiceConnection
    {
        public ServiceToCheck Id { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public bool IsConnected { get; set; }
        public bool IsValid { get; set; }
        public DateTime? StartTime { get; set; }
        public TimeSpan WaitingTime = TimeSpan.Zero;
        public int DelaySec = 0;

        public ServiceConnection(ServiceToCheck id, string host, int port)
        {
            IsValid = port > 0 && !String.IsNullOrEmpty(host);
            Id = id;
            Host = host;
            Port = port;
            // An entry with no host, or with a port of zero or less, is never probed because it
            // starts out as connected.
            IsConnected = !IsValid;
            StartTime = System.DateTime.Now;
        }

        public async Task<bool> Check(ISettingsConfigService settingsService, CancellationToken token)
        {
            if (IsConnected) return IsConnected;

            this.WaitingTime = (DateTime.Now - this.StartTime).Value;
            // With Delay(5), a call three seconds after construction skips the probe and returns
            // false, while a call at six seconds probes. StartTime is never reset, so the delay
            // always counts from construction.
            if (this.DelaySec == 0 || this.WaitingTime.TotalSeconds > this.DelaySec)
            {
                IsConnected = await settingsService.CheckServiceConnectionAsync(Host, Port, token);
            }

            return IsConnected;
        }

        public void Delay(int sec)
        {
            this.DelaySec = sec;
        }
    }
}

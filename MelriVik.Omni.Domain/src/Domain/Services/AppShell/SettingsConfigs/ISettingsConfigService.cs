/*
 * Declares the asynchronous settings-config API, which offers the repository's save, fetch and
 * delete operations as tasks and adds a check that a TCP host and port accept a connection.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace Domain.Services.AppShell.SettingsConfigs;

public interface ISettingsConfigService
{
    Task SaveAsync(SettingsConfig config);
    Task SaveAsync(List<SettingsConfig> configs);

    Task<SettingsConfig> GetAsync(string id);
    Task<List<SettingsConfig>> GetAllAsync();

    Task DeleteAsync(string id);
    Task DeleteAllAsync();
    Task<bool> CheckServiceConnectionAsync(string host, int port, CancellationToken token=default);
}

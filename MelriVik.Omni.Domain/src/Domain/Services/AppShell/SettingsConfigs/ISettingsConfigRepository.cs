/*
 * Declares synchronous storage for settings configs: save one or many, fetch by id or all, delete
 * one or all.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace Domain.Services.AppShell.SettingsConfigs;

public interface ISettingsConfigRepository
{
    void Save(SettingsConfig config);
    void Save(List<SettingsConfig> configs);
    SettingsConfig Get(string id);
    List<SettingsConfig> GetAll();
    void Delete(string id);
    void DeleteAll();
}

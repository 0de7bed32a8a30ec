/*
 * Declares DateTime storage under string keys with a fallback for absent values, plus deletion and
 * one shared key name.
 */
using System;

namespace MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings
{
    public interface ISystemSettingsService
    {
        public const string SettingsFileLastUpdatedKey = "SettingsFileLastUpdatedKey";

        DateTime GetDateTime(string key, DateTime defaultValue);
        void SaveDateTime(string key, DateTime value);
        void DeleteSystemSetting(string key);
    }
}

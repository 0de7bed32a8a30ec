using System;
using Domain.DataModel.AppShell.SystemSettings;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;


namespace MelriVik.Omni.Infrastructure.Data.SQLite.AppShell.SystemSettings
{
	/// <summary>
	/// Repository over SYSTEMSETTINGS. Every call opens its own Connection and disposes it before
	/// returning, so no connection outlives a single operation.
	/// </summary>
	public class SystemSettingsRepository : ISystemSettingsRepository
	{
		/// <summary>
		/// SettingKey is both the primary key and case-insensitive, so two keys differing only in
		/// letter case cannot coexist. The provider's reader expects exactly these column names.
		/// </summary>
		public const string CreateTable = @"CREATE TABLE IF NOT EXISTS SYSTEMSETTINGS(
                                                SettingKey	text PRIMARY KEY NOT NULL COLLATE NOCASE,
                                                Type   integer NOT NULL,
	                                            Value	text NULL COLLATE NOCASE);";

        public const string DeleteTable = @"DROP TABLE IF EXISTS SYSTEMSETTINGS;";

        /// <summary>
        /// Returns null for an unknown key. Any failure, including opening the connection, is
        /// rethrown as a DordaViaException carrying the original as its inner exception.
        /// </summary>
        public SystemSetting GetSystemSetting(string key)
		{
		    try
		    {
		        using var conn = new Connection();
		        var provider = new SystemSettingsProvider();
		        return provider.Get(conn, key);
		    }
		    catch (Exception ex)
		    {
		        throw new DordaViaException(StatusCode.ErrorGettingSystemSetting, ex);
		    }
		}

		/// <summary>
		/// Returns true on success. A failed save surfaces as a DordaViaException rather than a
		/// false result, so callers cannot rely on the return value to detect errors.
		/// </summary>
		public bool SaveSystemSetting(SystemSetting setting)
		{
		    try
		    {
		        using var conn = new Connection();
		        var provider = new SystemSettingsProvider();
		        provider.Save(conn, setting);
		    }
		    catch (Exception ex)
		    {
		        throw new DordaViaException(StatusCode.ErrorSavingSystemSetting, ex);
		    }

		    return true;
		}

		/// <summary>
		/// Deleting a key that does not exist does not raise an error. Only a database or
		/// connection failure is wrapped and rethrown.
		/// </summary>
		public void DeleteSystemSetting(string key)
		{
		    try
		    {
		        using var conn = new Connection();
		        var provider = new SystemSettingsProvider();
		        provider.DeleteById(conn, key);
		    }
		    catch (Exception ex)
		    {
		        throw new DordaViaException(StatusCode.ErrorDeletingSystemSetting, ex);
		    }
		}
	}
}

using System.Net;
using System.Net.Sockets;
using Domain.Services.AppShell.SettingsConfigs;
using Infrastructure.Data.SQLite.AppShell.SettingsConfigs;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.Services.Base.AppShell.Security;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Xunit;

namespace SytaNia.Tests;

public class SettingsConfigServiceTests
{
    /// <summary>
    /// Fields get values other than their defaults where they can, so the SQLite round trip below
    /// shows each column is stored and read back.
    /// </summary>
    private static SettingsConfig Config(string description) => new SettingsConfig
    {
        Description = description,
        Url = "https://pos.example/web",
        Password = "secret",
        UseWebView2 = true,
        GridRow = 2,
        UrlType = SettingsConfigUrlType.Normal,
        SecurityStandard = SettingsConfigSecurityStandard.Https,
        SettingsConfigType = SettingsConfigType.PowerShell,
        BrowserType = BrowserType.Edge
    };

    [Fact]
    public async Task SavesGetsReplacesAndDeletesConfigsInSqlite()
    {
        // Each test starts on an empty database file, so the row counts below are exact.
        TestDatabase.Create();
        var service = new SettingsConfigService(new SettingsConfigRepository());

        var first = Config("POS 1");
        await service.SaveAsync(first);
        await service.SaveAsync(new List<SettingsConfig> { Config("POS 2"), Config("POS 3") });

        var read = await service.GetAsync(first.Id);
        Assert.Equal("POS 1", read.Description);
        Assert.Equal("https://pos.example/web", read.Url);
        Assert.True(read.UseWebView2);
        Assert.Equal(2, read.GridRow);
        Assert.Equal(SettingsConfigSecurityStandard.Https, read.SecurityStandard);
        Assert.Equal(SettingsConfigType.PowerShell, read.SettingsConfigType);
        Assert.Equal(BrowserType.Edge, read.BrowserType);
        // Three rows: one from the single save and two from the list save.
        Assert.Equal(3, (await service.GetAllAsync()).Count);

        // Saving an object whose Id already exists replaces that row, so the count stays at three.
        first.Description = "POS 1 renamed";
        await service.SaveAsync(first);
        var all = await service.GetAllAsync();
        Assert.Equal(3, all.Count);
        Assert.Equal("POS 1 renamed", all.Single(c => c.Id == first.Id).Description);

        await service.DeleteAsync(first.Id);
        Assert.Null(await service.GetAsync(first.Id));
        Assert.Equal(2, (await service.GetAllAsync()).Count);

        await service.DeleteAllAsync();
        Assert.Empty(await service.GetAllAsync());
    }

    /// <summary>Marks the password so that what was stored can be told from what was given.</summary>
    private class MarkingSecurityService : ISecurityService
    {
        /// <summary>
        /// Encrypting works on a shallow copy, so the caller's object keeps its plain password.
        /// Decrypting edits the object it is given.
        /// </summary>
        public SettingsConfig EncryptConfig(SettingsConfig c) { var s = c.ShallowCopy(); s.Password = "enc:" + c.Password; return s; }
        public SettingsConfig DecryptConfig(SettingsConfig c) { c.Password = c.Password.Replace("enc:", ""); return c; }
        public List<SettingsConfig> EncryptConfigs(List<SettingsConfig> l) => l.Select(EncryptConfig).ToList();
        public List<SettingsConfig> DecryptConfigs(List<SettingsConfig> l) => l.Select(DecryptConfig).ToList();
    }

    [Fact]
    public async Task StoresEncryptedAndReturnsDecryptedConfigs()
    {
        TestDatabase.Create();
        var repository = new SettingsConfigRepository();
        var service = new SettingsConfigService(repository, new MarkingSecurityService());

        var one = Config("POS 1");
        await service.SaveAsync(one);
        await service.SaveAsync(new List<SettingsConfig> { Config("POS 2") });

        // The caller's object is unchanged by the save.
        Assert.Equal("secret", one.Password);
        // Reading from the repository directly shows the stored, marked form. Reading through the
        // service returns it decrypted.
        Assert.All(repository.GetAll(), c => Assert.Equal("enc:secret", c.Password));
        Assert.Equal("secret", (await service.GetAsync(one.Id)).Password);
        Assert.All(await service.GetAllAsync(), c => Assert.Equal("secret", c.Password));
    }

    [Fact]
    public async Task ChecksServiceConnection()
    {
        var service = new SettingsConfigService(new SettingsConfigRepository());
        // Port 0 lets the OS pick a free port, which is then read back from the endpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;

        Assert.True(await service.CheckServiceConnectionAsync("127.0.0.1", port));

        listener.Stop();
        // Once stopped, nothing listens on that port. The .invalid top-level domain is reserved
        // and never resolves, so both calls must return false rather than throw.
        Assert.False(await service.CheckServiceConnectionAsync("127.0.0.1", port));
        Assert.False(await service.CheckServiceConnectionAsync("no-such-host.invalid", 80));
    }

    [Fact]
    public async Task DatabaseSetupAsTheAppRunsItTwiceLeavesAWorkingDatabase()
    {
        TestDatabase.Create();
        // The update scripts run as the app runs them. Running the same list twice checks that
        // every script can run again on an upgraded table.
        var updates = new List<string>
        {
            SettingsConfigRepository.UpdateTable1, SettingsConfigRepository.UpdateTable2, SettingsConfigRepository.UpdateTable3,
            SettingsConfigRepository.UpdateTable4, SettingsConfigRepository.UpdateTable5, SettingsConfigRepository.UpdateTable6,
            SettingsConfigRepository.UpdateTable7, SettingsConfigRepository.UpdateTable10, SettingsConfigRepository.UpdateTable15,
            SettingsConfigRepository.UpdateTable18, SettingsConfigRepository.UpdateTable19, SettingsConfigRepository.UpdateTable20,
            SettingsConfigRepository.UpdateTable22, SettingsConfigRepository.UpdateTable23, SettingsConfigRepository.UpdateTable24,
            SettingsConfigRepository.UpdateTable25, SettingsConfigRepository.UpdateTable26, SettingsConfigRepository.UpdateTable27,
            SettingsConfigRepository.UpdateTable28, SettingsConfigRepository.UpdateTable29, SettingsConfigRepository.UpdateTable30,
            SettingsConfigRepository.UpdateTable31, SettingsConfigRepository.UpdateTable32, SettingsConfigRepository.UpdateTable33,
            SettingsConfigRepository.UpdateTable34, SettingsConfigRepository.UpdateTable35, SettingsConfigRepository.UpdateTable36,
            SettingsConfigRepository.UpdateTable37
        };
        DB.UpdateTables(updates);

        var service = new SettingsConfigService(new SettingsConfigRepository());
        // A row saved with Internal and the "--melrivik-chrome" flag. After the second run it must
        // read back as Chrome, with the flag removed from the arguments ("--a --melrivik-chrome"
        // becomes "--a").
        var legacy = Config("Legacy");
        legacy.BrowserType = BrowserType.Internal;
        legacy.WebView2Arguments = "--a --melrivik-chrome";
        await service.SaveAsync(legacy);

        DB.UpdateTables(updates);

        var read = await service.GetAsync(legacy.Id);
        Assert.Equal(BrowserType.Chrome, read.BrowserType);
        Assert.Equal("--a", read.WebView2Arguments);
    }

    [Fact]
    public void UpgradingAnOlderTableAddsTheWebView2Column()
    {
        TestDatabase.Create();
        using var connection = new Connection();
        // Replace the table with one that has only an ID column and one row, as an older schema
        // would.
        connection.CreateCommand("DROP TABLE SETTINGSCONFIG; CREATE TABLE SETTINGSCONFIG(ID text PRIMARY KEY); INSERT INTO SETTINGSCONFIG VALUES('a');").ExecuteNonQuery();

        DB.UpdateTables(new List<string> { SettingsConfigRepository.UpdateTable21 });

        // The existing row gets 0 in the added column. SQLite hands integers back as long, hence
        // 0L.
        Assert.Equal(0L, connection.CreateCommand("SELECT UseWebView2 FROM SETTINGSCONFIG").ExecuteScalar());
    }
}

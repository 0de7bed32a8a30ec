/*
 * Checks that an AppConfig survives an XmlSerializer round trip with the expected element names,
 * and that BusinessCentralUrl splits a web client address into its parts, rebuilds the exact
 * string and reports a separate error code for each faulty part through RunAllValidations,
 * GetStatus and Errors.
 */
using System.Xml.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Xunit;

namespace SytaNia.Tests;

public class ConfigFileAndUrlTests
{
    [Fact]
    public void ExportedXmlRoundTripsConfigsAndWritesTheLegacyFullScreenElement()
    {
        var config = new SettingsConfig { Description = "POS 1", Url = "https://pos.example/web", BrowserType = BrowserType.Chrome, GridRow = 2 };
        var appConfig = new AppConfig
        {
            AppSettings = new AppSettings { WindowFullScreen = true, DevToolsBehavior = DevToolsBehaviorEnum.OpenOnStart },
            SettingsConfigs = new List<SettingsConfig> { config }
        };

        var serializer = new XmlSerializer(typeof(AppConfig));
        using var writer = new StringWriter();
        serializer.Serialize(writer, appConfig);
        var xml = writer.ToString();

        // WindowFullScreen must be written under the element name MineRaFullScreen, and no
        // UsernameToUse element may appear, so changing either XML mapping fails here.
        Assert.Contains("<MineRaFullScreen>true</MineRaFullScreen>", xml);
        Assert.DoesNotContain("UsernameToUse", xml);
        var read = (AppConfig)serializer.Deserialize(new StringReader(xml))!;
        Assert.True(read.AppSettings.WindowFullScreen);
        Assert.Equal(DevToolsBehaviorEnum.OpenOnStart, read.AppSettings.DevToolsBehavior);
        var readConfig = Assert.Single(read.SettingsConfigs);
        // The test never sets Id, so a match after the round trip shows the value is serialized
        // and restored rather than replaced on read.
        Assert.Equal(config.Id, readConfig.Id);
        Assert.Equal(BrowserType.Chrome, readConfig.BrowserType);
        Assert.Equal(2, readConfig.GridRow);

        // The copy constructor copies values such as Url but gives the copy its own Id, while
        // ShallowCopy keeps the same Id.
        var copy = new SettingsConfig(readConfig);
        Assert.NotEqual(readConfig.Id, copy.Id);
        Assert.Equal("https://pos.example/web", copy.Url);
        Assert.Equal(readConfig.Id, readConfig.ShallowCopy().Id);
    }

    [Fact]
    public void WebClientUrlIsSplitIntoPartsAndRebuilt()
    {
        // With false, tenant, company and page come from query parameters, and any other
        // parameter, here dc=1, lands in OtherSettings; ToString must give back the input
        // unchanged.
        var url = new BusinessCentralUrl("http://pos.example:8080/LSCentral/?company=CRONUS&page=99008880&tenant=t1&dc=1", false);
        Assert.Equal("pos.example", url.Host);
        Assert.Equal("8080", url.Port);
        Assert.Equal("LSCentral", url.Path);
        Assert.Equal("CRONUS", url.Company);
        Assert.Equal("99008880", url.Page);
        Assert.Equal("t1", url.Tenant);
        Assert.Equal("dc=1", url.OtherSettings);
        url.RunAllValidations();
        Assert.True(url.IsValid);
        Assert.Equal("http://pos.example:8080/LSCentral/?company=CRONUS&page=99008880&tenant=t1&dc=1", url.ToString());

        // With true, the first path segment is read as the tenant and the next one as Path.
        var saas = new BusinessCentralUrl("https://businesscentral.example/tenant-1/Production/?company=CRONUS", true);
        Assert.Equal("tenant-1", saas.Tenant);
        Assert.Equal("Production", saas.Path);
        Assert.Equal("https://businesscentral.example/tenant-1/Production/?company=CRONUS", saas.ToString());

        // A path ending in a page file keeps the file name, and no slash is added before the
        // query.
        var tablet = new BusinessCentralUrl("http://pos.example:8080/Instance/tablet.aspx?company=CRONUS&page=99008880", false);
        Assert.Equal("Instance/tablet.aspx", tablet.Path);
        Assert.Equal("http://pos.example:8080/Instance/tablet.aspx?company=CRONUS&page=99008880", tablet.ToString());
    }

    [Fact]
    public void UrlValidationReportsEachFaultyPart()
    {
        // The parts are set after construction, so validation checks the properties, not the empty
        // text. The host and path contain spaces, the port is above 65535, the setting has no '='
        // sign, and no tenant is set although the second argument is true.
        var url = new BusinessCentralUrl("", true) { Host = "bad host", Port = "99999", Path = "a b", OtherSettings = "novalue" };
        url.RunAllValidations();

        Assert.False(url.IsValid);
        Assert.Equal(UrlErrorCode.InvalidHost, url.GetStatus(nameof(url.Host)).UrlErrorCode);
        Assert.Equal(UrlErrorCode.InvalidPort, url.GetStatus(nameof(url.Port)).UrlErrorCode);
        Assert.Equal(UrlErrorCode.InvalidPath, url.GetStatus(nameof(url.Path)).UrlErrorCode);
        Assert.Equal(UrlErrorCode.MissingTenant, url.GetStatus(nameof(url.Tenant)).UrlErrorCode);
        Assert.Equal(UrlErrorCode.InvalidOtherSettings, url.GetStatus(nameof(url.OtherSettings)).UrlErrorCode);

        var empty = new BusinessCentralUrl("", false);
        empty.RunAllValidations();
        Assert.Contains(UrlErrorCode.MissingHost, empty.Errors);
        Assert.Contains(UrlErrorCode.MissingPath, empty.Errors);
        Assert.Contains(UrlErrorCode.Empty, empty.Errors);

        // Non-empty text that cannot be parsed is reported as InvalidFormat under the "Url" key,
        // without Empty.
        var malformed = new BusinessCentralUrl("not a url", false);
        malformed.RunAllValidations();
        Assert.Equal(UrlErrorCode.InvalidFormat, malformed.GetStatus("Url").UrlErrorCode);
        Assert.DoesNotContain(UrlErrorCode.Empty, malformed.Errors);
    }
}

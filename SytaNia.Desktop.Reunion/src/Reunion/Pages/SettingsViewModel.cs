/*
 * Backs the settings page. It loads the stored configs and flattens them into folder-tree order.
 * It tracks the selected config together with its folder and backup choices, and it validates that
 * config's URL. It also saves, creates, deletes, imports and exports configs along with the
 * app-wide settings. Setting SelectedConfig rebuilds the folder and backup choice lists, and their
 * setters write back into the selected config. A folder change rebuilds Configs itself. Replacing
 * Configs stores the current selection in lastSelected, so the next selection change restores that
 * config by Id from the new list, and ChangeCurrentConfig saves the config being left before the
 * selection moves.
 */
using SytaNia.Desktop.Reunion.Pages;
using SytaNia.Desktop.Reunion.Utils;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Telemetry;
using MelriVik.Omni.Domain.Services.Base;
using MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings;
using MelriVik.Omni.Domain.Services.Base.Telemetry;
using Domain.Services.AppShell.SettingsConfigs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.Storage.Pickers;
using Grid = Microsoft.UI.Xaml.Controls.Grid;
using TextBlock = Microsoft.UI.Xaml.Controls.TextBlock;
using Colors = Microsoft.UI.Colors;
using Visibility = Microsoft.UI.Xaml.Visibility;
using PickerLocationId = Windows.Storage.Pickers.PickerLocationId;
using Windows.UI.Popups;

namespace SytaNia.Desktop.Reunion.Pages
{
	public class SettingsViewModel : BaseViewModel
	{
		/// <summary>
		/// Resolved from App.ServiceProvider in the constructor. Every load, save, delete and
		/// service check of configs goes through it.
		/// </summary>
		private readonly ISettingsConfigService configService;

		/// <summary>
		/// Set whenever Configs is replaced. While it is non-null, the next SelectedConfig
		/// assignment of a different value ignores that value. It takes the config with the same Id
		/// from the new Configs instead, then clears this field.
		/// </summary>
		private SettingsConfig lastSelected;

		#region properties

		private string detailTitle;
		public string DetailTitle
		{
			get => detailTitle;
			set
			{
				detailTitle = value;
				NotifyPropertyChanged("DetailTitle");
			}
		}

		private ObservableCollection<SettingsConfig> configs;
		public ObservableCollection<SettingsConfig> Configs
		{
			get => configs;
			set
			{
				// Captured before the new list is stored. The current selection refers to an
				// object of the old list, so it is later mapped to the object with the same Id in
				// the new one.
				lastSelected = selectedConfig;
				configs = value;

				NotifyPropertyChanged("Configs");

				// ConfigToCopy is reset to the first config of each new list, or to null for an
				// empty one, so the copy choice never points into a replaced list.
				if (configs.Any())
				{
					ConfigToCopy = configs[0];
				}
				else
				{
					ConfigToCopy = null;
				}
			}
		}
		
		private ObservableCollection<SettingsConfig> folderConfigs;
		public ObservableCollection<SettingsConfig> FolderConfigs
		{
			get => folderConfigs;
			set
			{
				folderConfigs = value;
				NotifyPropertyChanged("FolderConfigs");
			}
		}

		private ObservableCollection<SettingsConfig> backupConfigs;
		public ObservableCollection<SettingsConfig> BackupConfigs
		{
			get => backupConfigs;
			set
			{
				backupConfigs = value;
				NotifyPropertyChanged("BackupConfigs");
			}
		}

		private SimplifiedUrlModel urlProperties;
		public SimplifiedUrlModel UrlProperties
		{
			get => urlProperties;
			set
			{
				urlProperties = value;
				NotifyPropertyChanged("UrlProperties");
			}
		}

		private bool urlInvalid;
		public bool UrlInvalid
		{
			get => urlInvalid;
			set
			{
				urlInvalid = value;
				NotifyPropertyChanged("UrlInvalid");
			}
		}

		private string urlError;
		public string UrlError
		{
			get => urlError;
			set
			{
				urlError = value;
				NotifyPropertyChanged("UrlError");
			}
		}

		/// <summary>
		/// Proxy over SelectedConfig.Url, so the page can bind to the URL and have each edit
		/// revalidated. With no selection the getter yields null and the setter does nothing.
		/// </summary>
		public string SelectedConfigUrl
		{
			get => SelectedConfig?.Url;
			set
			{
				if (SelectedConfig != null)
				{
					SelectedConfig.Url = value;
					NotifyPropertyChanged("SelectedConfigUrl");
					ValidateSettingsUrl();
				}
			}
		}
		
		private SettingsConfig selectedConfig;
		public SettingsConfig SelectedConfig
		{
			get => selectedConfig;
			set
			{
				if (selectedConfig == value)
				{
					return;
				}

				// Right after Configs was replaced, the assigned value is ignored. The config with
				// lastSelected's Id is taken from the new list, or null if it is gone, and URL
				// validation is not run on this path.
				if (lastSelected != null)
				{
					selectedConfig = configs.FirstOrDefault(x => x.Id == lastSelected.Id);
					lastSelected = null;
				}
				else
				{
					selectedConfig = value;

					if (selectedConfig != null)
					{
						// Assigning SelectedConfigUrl writes the same Url back, raises its change
						// for the bound URL box and validates a second time.
						ValidateSettingsUrl();
						SelectedConfigUrl = selectedConfig.Url;
					}
				}

				DetailTitle = selectedConfig != null ? selectedConfig.Description : string.Empty;

				NotifyPropertyChanged("SelectedConfig");

				// Runs on every change, including a change to null. In that case LoadExtraConfigs
				// returns at once and the previous folder and backup lists stay in place.
				LoadExtraConfigs();
			}
		}

		/// <summary>
		/// Only web client configs are checked. All other types, or no selection at all, clear the error.
		/// Several errors are joined with ", ".
		/// </summary>
		public void ValidateSettingsUrl()
		{
			if (selectedConfig == null || selectedConfig.SettingsConfigType != SettingsConfigType.WebClient)
			{
				UrlInvalid = false;
				UrlError = string.Empty;
				return;
			}

			// Any exception thrown while parsing or validating leaves UrlInvalid and UrlError at
			// their previous values.
			try
			{
				if (string.IsNullOrEmpty(SelectedConfig.Url))
				{
					UrlInvalid = true;
					UrlError = SimplifiedUrlModel.LocalizeError(UrlErrorCode.Empty);
				}
				else
				{
					// The config's IsSaas flag is passed along with the URL. RunAllValidations is
					// called before IsValid and Errors are read.
					var url = new BusinessCentralUrl(SelectedConfig.Url, SelectedConfig.IsSaas);
					url.RunAllValidations();

					if (url.IsValid)
					{
						UrlInvalid = false;
						UrlError = string.Empty;
					}
					else
					{
						var errorMessages = new List<string>();
						foreach (UrlErrorCode errorCode in url.Errors)
						{
							var message = SimplifiedUrlModel.LocalizeError(errorCode);
							errorMessages.Add(message);
						}

						UrlInvalid = true;
						UrlError = string.Join(", ", errorMessages);
					}
				}
			}
			catch (Exception e)
			{
				//do nothing
			}
		}

		private SettingsConfig selectedFolder;
		public SettingsConfig SelectedFolder
		{
			get => selectedFolder;
			set
			{
				selectedFolder = value;
				
				// The selected config is moved only when the chosen folder differs from its
				// current FolderId. Configs is then rebuilt in tree order, so the config appears
				// under its new folder with new Level values, and the selection is restored by Id
				// through lastSelected.
				if (selectedFolder != null &&
				    selectedConfig.FolderId != selectedFolder.Id)
				{
					selectedConfig.FolderId = SelectedFolder.Id;
					lastSelected = SelectedConfig;
					Configs = new ObservableCollection<SettingsConfig>(OrderConfigs(Configs.ToList(), string.Empty));
				}

				NotifyPropertyChanged("SelectedFolder");
				// SelectedConfig is raised as well, because its FolderId may have changed.
				NotifyPropertyChanged("SelectedConfig");
			}
		}

		private SettingsConfig selectedBackup;
		public SettingsConfig SelectedBackup
		{
			get => selectedBackup;
			set
			{
				selectedBackup = value;

				// Only BackupId is written. Backups play no part in the tree order, so Configs is
				// left as it is.
				if (selectedBackup != null &&
				    selectedConfig.BackupId != selectedBackup.Id)
				{
					selectedConfig.BackupId = selectedBackup.Id;
				}

				NotifyPropertyChanged("SelectedBackup");
			}
		}

		private AppSettings appSettings;
		public AppSettings AppSettings
		{
			get => appSettings;
			set
			{
				appSettings = value;
				NotifyPropertyChanged("AppSettings");
			}
		}

		private bool closingPosDisabled;
		public bool ClosingPosDisabled
		{
			get => closingPosDisabled;
			set
			{
				closingPosDisabled = value;
				NotifyPropertyChanged("ClosingPosDisabled");

				// Each assignment, including the restore in the constructor, is written straight
				// to the settings store through SettingsUtils.
				Utils.Utils.SettingsUtils.SetBool(Utils.Utils.SettingsUtils.ClosePosDisabled, value);
			}
		}

		private SettingsConfigType selectedSettingsConfigType;
		public SettingsConfigType SelectedSettingsConfigType
		{
			get => selectedSettingsConfigType;
			set
			{
				selectedSettingsConfigType = value;
				NotifyPropertyChanged("SelectedSettingsConfigType");
			}
		}

		private bool copyExistingConfig;
		public bool CopyExistingConfig
		{
			get => copyExistingConfig;
			set
			{
				copyExistingConfig = value;
				NotifyPropertyChanged("CopyExistingConfig");
			}
		}

		private SettingsConfig configToCopy;

		public SettingsConfig ConfigToCopy
		{
			get => configToCopy;
			set
			{
				configToCopy = value;
				NotifyPropertyChanged("ConfigToCopy");
			}
		}

		private string newConfigDescription;
		public string NewConfigDescription
		{
			get => newConfigDescription;
			set
			{
				newConfigDescription = value;
				NotifyPropertyChanged("NewConfigDescription");
			}
		}

		private bool isCheckingServices;

		public bool IsCheckingServices
		{
			get => isCheckingServices;
			set
			{
				isCheckingServices = value;
				NotifyPropertyChanged("IsCheckingServices");
			}
		}
		
		/// <summary>
		/// A new Paragraph is built on each read. It holds localized start text, then a hyperlink
		/// with localized text to the WebView2 browser-flags documentation, then localized end
		/// text.
		/// </summary>
		public Paragraph WebView2Description
		{
			get
			{
				var paragraph = new Paragraph();
				
				var start = new Run { Text = resourceLoader.GetString("SettingsPage_WebViewBrowserFlagsStart")};
				var link = new Hyperlink { NavigateUri = new Uri("https://learn.microsoft.com/en-us/microsoft-edge/webview2/concepts/webview-features-flags?tabs=dotnetcsharp#available-webview2-browser-flags")};
				link.Inlines.Add(new Run { Text = resourceLoader.GetString("SettingsPage_WebViewBrowserFlagsLink") });
				var end = new Run { Text = resourceLoader.GetString("SettingsPage_WebViewBrowserFlagsEnd") };
				
				paragraph.Inlines.Add(start);
				paragraph.Inlines.Add(link);
				paragraph.Inlines.Add(end);

				return paragraph;
			}
		}

		public string VersionString
		{
			get
			{
				try
				{
					// App_Title is a format string filled with the package's major and minor
					// version. The WebView2 runtime version follows on a second line; for example,
					// version 3.7 fills the title with 3 and 7, followed by "WebView2 Runtime" and
					// the runtime's version string.
					var package = Package.Current;
					return string.Format(resourceLoader.GetString("App_Title"), package.Id.Version.Major, package.Id.Version.Minor) + Environment.NewLine + "WebView2 Runtime " + CoreWebView2Environment.GetAvailableBrowserVersionString();
				}
				catch (Exception e)
				{
					// Reached when the package identity or the WebView2 runtime lookup throws. The
					// message names the configured runtime location, or nothing when AppSettings
					// is null.
					return string.Format(resourceLoader.GetString("SettingsPage_WebViewRuntimeNotFound"), AppSettings?.WebView2RuntimeLocation);
				}
			}
		}

		/// <summary>
		/// Fixed option lists for the page's pickers; the list order is the order offered.
		/// </summary>
		public List<SettingsConfigSecurityStandard> SecurityStandards { get; } = new List<SettingsConfigSecurityStandard>
		{
			SettingsConfigSecurityStandard.Http,
			SettingsConfigSecurityStandard.Https
		};
		
		public List<SettingsConfigType> ConfigTypes { get; } = new List<SettingsConfigType>
		{
			SettingsConfigType.WebClient,
			SettingsConfigType.ExternalApplication,
			SettingsConfigType.Folder,
			SettingsConfigType.PowerShell
		};

		public List<DevToolsBehaviorEnum> DevToolsBehaviors { get; } = new List<DevToolsBehaviorEnum>
		{
			DevToolsBehaviorEnum.Disabled,
			DevToolsBehaviorEnum.Enabled,
			DevToolsBehaviorEnum.OpenOnStart,
		};

		public List<BrowserType> BrowserTypes { get; } = new List<BrowserType>
		{
			BrowserType.Internal,
			BrowserType.Chrome,
			BrowserType.Edge
		};

		#endregion

		public SettingsViewModel()
		{
			//in design mode when toggling between pages tons of null reference exceptions are thrown
			if (DesignMode.DesignModeEnabled)
			{
				// The design-mode placeholder gives the designer a Folder config, so bindings on
				// SelectedConfig have an object to read.
				SelectedConfig = new SettingsConfig
				{
					SettingsConfigType = SettingsConfigType.Folder
				};
			}

			// App settings are loaded before ClosingPosDisabled is restored. The folder and backup
			// lists start empty so that bindings never see null.
			AppSettings = ImportExportUtil.GetInstance().LoadAppSettings();
			configService = App.ServiceProvider.GetService<ISettingsConfigService>();
			ClosingPosDisabled = Utils.Utils.SettingsUtils.GetBool(Utils.Utils.SettingsUtils.ClosePosDisabled, false);

			FolderConfigs = new ObservableCollection<SettingsConfig>();
			BackupConfigs = new ObservableCollection<SettingsConfig>();
		}

		public void UpdateWebviewRuntime()
		{
			// The variable applies to this process only, and WebView2 environments created after
			// it read it to locate the runtime. VersionString is raised so the page queries the
			// runtime version again.
			Environment.SetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER", AppSettings.WebView2RuntimeLocation);
			NotifyPropertyChanged(nameof(VersionString));
		}

		private async Task ChangeCurrentConfig(SettingsConfig config)
		{
			// The config being left is saved first so that edits made on the page are kept. With
			// no current selection nothing is saved.
			if (SelectedConfig != null)
			{
				await SaveConfig(selectedConfig);
			}
			
			SelectedConfig = config;
		}

		public async Task LoadConfig(SettingsConfig selectedConfig = null)
		{
			var configs = await configService.GetAllAsync();
			// Assigning Configs stores the current selection in lastSelected. Unless
			// selectedConfig was cleared first, the SelectedConfig assignment below therefore
			// restores the previous selection by Id whenever the requested config is a different
			// object.
			Configs = new ObservableCollection<SettingsConfig>(OrderConfigs(configs, string.Empty));

			// Without an explicit request, the Id remembered by the App is tried first, then the
			// first config. An explicit request is matched by Id against the reloaded list.
			if (selectedConfig == null && 
			    ((App)Application.Current).LastSelectedConfigId != null)
			{
				selectedConfig = Configs.FirstOrDefault(x => x.Id == ((App)Application.Current).LastSelectedConfigId);
			}

			if (selectedConfig == null)
			{
				await ChangeCurrentConfig(Configs.FirstOrDefault());
			}
			else
			{
				await ChangeCurrentConfig(Configs.FirstOrDefault(x => x.Id == selectedConfig.Id));
			}

			// App settings are reread last, after ChangeCurrentConfig may have saved them together
			// with the config being left.
			AppSettings = ImportExportUtil.GetInstance().LoadAppSettings();
		}

		/// <summary>
		/// Depth-first flattening: children follow right after their parent, siblings are sorted by
		/// DisplayOrder, and Level is set to the depth. Example: root A (order 0) holding C, plus
		/// root B (order 1), gives A at level 0, C at level 1, then B at level 0. Only configs
		/// whose parent chain reaches folderId are returned, and the top level uses the empty
		/// string.
		/// </summary>
		private List<SettingsConfig> OrderConfigs(List<SettingsConfig> configsToOrder, string folderId, int level = 0)
		{

			var orderConfigs = new List<SettingsConfig>();
			foreach (var config in configsToOrder
						 .Where(x => x.FolderId == folderId)
						 .OrderBy(x => x.DisplayOrder))
			{
				config.Level = level;
				orderConfigs.Add(config);
				orderConfigs.AddRange(OrderConfigs(configsToOrder, config.Id, level + 1));
			}

			return orderConfigs;
		}

		private void LoadExtraConfigs()
		{
			if (SelectedConfig == null)
			{
				return;
			}

			// EmptyConfig heads the list as the choice for no folder.
			var folders = new List<SettingsConfig>
			{
				SettingsConfig.EmptyConfig
			};

			// Only folder configs can act as folders, and a config can never be its own folder.
			folders.AddRange(Configs
				.Where(x =>
					x.SettingsConfigType == SettingsConfigType.Folder &&
					x.Id != selectedConfig.Id));
			
			FolderConfigs = new ObservableCollection<SettingsConfig>(folders);

			// Assigning SelectedFolder runs its setter, which moves the config and rebuilds
			// Configs if the chosen folder's Id differs from FolderId. A FolderId that matches no
			// listed folder yields null, which the setter accepts without changing anything.
			if (string.IsNullOrEmpty(selectedConfig.FolderId))
			{
				SelectedFolder = FolderConfigs.First();
			}
			else
			{
				SelectedFolder = FolderConfigs.FirstOrDefault(x => x.Id == selectedConfig.FolderId);
			}
			
			// The EmptyConfig placed first stands for "no backup". Only web client configs, other than
			// the selected one, are offered as backups.
			var backups = new List<SettingsConfig>
			{
				SettingsConfig.EmptyConfig
			};

			backups.AddRange(Configs
				.Where(x =>
					x.SettingsConfigType == SettingsConfigType.WebClient &&
					x.Id != selectedConfig.Id));

			BackupConfigs = new ObservableCollection<SettingsConfig>(backups);
			
			// As with folders, a BackupId that matches no listed backup yields null and leaves
			// BackupId unchanged.
			if (string.IsNullOrEmpty(selectedConfig.BackupId))
			{
				SelectedBackup = BackupConfigs.First();
			}
			else
			{
				SelectedBackup = BackupConfigs.FirstOrDefault(x => x.Id == selectedConfig.BackupId);
			}
		}

		public void CreateNewConfigClicked()
		{
			// Example: with 3 configs the suggested name is "POS 4". Copying is switched off each
			// time this runs.
			NewConfigDescription = $@"POS {Configs.Count + 1}";
			CopyExistingConfig = false;
		}

		//setAsSelected is used by foundation mode so that we only bring up one DEV when we open a POS
		public async Task CreateNewConfig(bool setAsSelected = true)
		{
			SettingsConfig newConfig;
			
			if (CopyExistingConfig)
			{
				// The copy constructor takes its values from ConfigToCopy. A fresh config instead
				// gets the type chosen on the page and the app's PrimaryAccentColor resource as a
				// string.
				newConfig = new SettingsConfig(configToCopy);
			}
			else
			{
				newConfig = new SettingsConfig();
				newConfig.SettingsConfigType = selectedSettingsConfigType;
				var accentColor = (Windows.UI.Color)Application.Current.Resources["PrimaryAccentColor"];
				newConfig.HexColor = accentColor.ToString();
			}
			
			if (string.IsNullOrEmpty(NewConfigDescription))
			{
				newConfig.Description = $"POS {Configs.Count + 1}";
			}
			else
			{
				newConfig.Description = NewConfigDescription;
			}

			// Example: display orders 0, 2 and 5 give the new config 6. With no configs, the
			// DisplayOrder set by the constructor stays.
			if (Configs.Any())
			{
				var maxDisplayOrder = Configs.Max(x => x.DisplayOrder);
				newConfig.DisplayOrder = maxDisplayOrder + 1;
			}

			// The config is stored before it is appended to Configs, and it goes to the end
			// without a tree reorder. With setAsSelected, the previous selection is saved and the
			// new config is selected.
			await configService.SaveAsync(newConfig);
			Configs.Add(newConfig);
			if (setAsSelected)
			{
				await ChangeCurrentConfig(newConfig);
			}
		}
		
		public async Task SaveCurrentConfig()
		{
			//app settings always get saved because there are settings you can change without passing through save button
			ImportExportUtil.GetInstance().SaveAppSettings(AppSettings, ImportExportUtil.ConfigSource.Manual);
			
			// Telemetry follows the saved app settings at once. Both steps run even when no config
			// is selected.
			ReconfigureTelemetry();

			if (selectedConfig == null)
			{
				return;
			}

			await configService.SaveAsync(selectedConfig);
		}

		private void ReconfigureTelemetry()
		{
			var telemetryService = App.ServiceProvider.GetService<ITelemetryService>();
			// If no telemetry service is registered, the null-conditional call skips
			// reconfiguration.
			telemetryService?.Reconfigure(new TelemetrySettings
			{
				Enabled = AppSettings.AppInsightsEnabled,
				ConnectionString = AppSettings.AppInsightsConnectionString,
				SendUsage = AppSettings.AppInsightsSendUsage,
				SendExceptions = AppSettings.AppInsightsSendExceptions
			});
		}

		public async Task SaveConfig(SettingsConfig config)
		{
			// Null is ignored. Otherwise the config is written first, then the app settings.
			if (config == null)
			{
				return;
			}

			await configService.SaveAsync(config);
			
			ImportExportUtil.GetInstance().SaveAppSettings(AppSettings, ImportExportUtil.ConfigSource.Manual);
		}

		public async Task DeleteSelectedConfig()
		{
			if (SelectedConfig == null)
			{
				return;
			}

			// The config is kept in a local because the selection changes before the delete.
			// ChangeCurrentConfig saves it and moves to the first other config, or to null if it
			// was the only one; then it is deleted and the list reloaded.
			var configAlreadySelected = selectedConfig;
			await ChangeCurrentConfig(Configs.FirstOrDefault(x => x.Id != configAlreadySelected.Id));

			await configService.DeleteAsync(configAlreadySelected.Id);

			await LoadConfig();
		}

		/// <summary>
		/// This method makes sure that only one config always "RunOnStartup"
		/// </summary>
		/// <returns></returns>
		public async Task RunOnStartUpChecked()
		{
			// Every other config with RunOnStartup set is cleared and saved one by one. The
			// selected config itself is not saved here, and a selection is required.
			foreach (var config in Configs)
			{
				if (config.Id != selectedConfig.Id && config.RunOnStartup)
				{
					config.RunOnStartup = false;
					await configService.SaveAsync(config);
				}
			}
		}

		/// <summary>
		/// Being async void, this cannot be awaited by callers; page state changes only after the
		/// picker and the import finish.
		/// </summary>
		public async void LoadConfigsFromXml()
		{
			var file = await FilePickerHelper.PickSingleFileAsync(PickerViewMode.Thumbnail, PickerLocationId.DocumentsLibrary, ".xml");

			if (file != null)
			{
				// The page's edits are saved first; the import then stores its own configs and app settings,
				// and the page's copies are not saved over them.
				await SaveConfig(selectedConfig);
				await ImportExportUtil.GetInstance().ImportConfig(file.Path, ImportExportUtil.ConfigSource.Manual);
				// The field is cleared without notification, so LoadConfig neither saves the old
				// selection over the import nor restores it through lastSelected. The App's
				// remembered Id or the first config is selected instead.
				selectedConfig = null;
				await LoadConfig();
			}
		}

		public async void SaveConfigsToXml()
		{
			// Exports the in-memory app settings and all configs, including edits not yet saved.
			await ImportExportUtil.GetInstance().ExportConfig(new AppConfig
			{
				AppSettings = appSettings,
				SettingsConfigs = Configs.ToList()
			});
		}

		public async void SaveConfigs()
		{
			// All configs are saved in one call, then the app settings.
			await configService.SaveAsync(Configs.ToList());
			ImportExportUtil.GetInstance().SaveAppSettings(AppSettings, ImportExportUtil.ConfigSource.Manual);
		}

		public async void LoadExternalApplicationPath()
		{
			var file = await FilePickerHelper.PickSingleFileAsync(PickerViewMode.Thumbnail, PickerLocationId.ComputerFolder, ".exe");

			if (file != null)
			{
				// Routed through SelectedConfigUrl, so the path is stored on the selected config
				// and the URL state is revalidated.
				SelectedConfigUrl = file.Path;
			}
		}

		public async void LoadAutoUpdatePath()
		{
			var file = await FilePickerHelper.PickSingleFileAsync(PickerViewMode.Thumbnail, PickerLocationId.ComputerFolder, ".xml");

			if (file != null)
			{
				// The user confirms before the import. OK is the default command at index 0, and
				// Cancel is the cancel command at index 1.
				var deleteWarning =
					new MessageDialog(resourceLoader.GetString("DorroRen_YourConfigurationsWillBeDeleted"),
						resourceLoader.GetString("App_Settings"));
				deleteWarning.Options = MessageDialogOptions.None;

				deleteWarning.Commands.Add(new UICommand(
					resourceLoader.GetString("App_Ok"), async (command) =>
					{
						// The system setting under SettingsFileLastUpdatedKey is deleted, the
						// current app settings are saved, and then the file is imported with the
						// AutoUpdate source.
						App.ServiceProvider.GetService<ISystemSettingsService>().DeleteSystemSetting(ISystemSettingsService.SettingsFileLastUpdatedKey);
						ImportExportUtil.GetInstance().SaveAppSettings(AppSettings, ImportExportUtil.ConfigSource.Manual);
						await ImportExportUtil.GetInstance().ImportConfig(file.Path, ImportExportUtil.ConfigSource.AutoUpdate);
						selectedConfig = null;
						await LoadConfig();

						// Set after LoadConfig, which replaced AppSettings with a reloaded object.
						// It is announced by raising AppSettings, since the property itself was
						// not reassigned.
						AppSettings.AutoUpdatePath = file.Path;
						NotifyPropertyChanged("AppSettings");
					}));
				deleteWarning.DefaultCommandIndex = 0;
				deleteWarning.Commands.Add(new UICommand(resourceLoader.GetString("App_Cancel")));
				deleteWarning.CancelCommandIndex = 1;

				((App)Application.Current).MainWindow.InitializeWithWindow(deleteWarning);
				await deleteWarning.ShowAsync();
			}
		}

		public async void LoadPowerShellPath()
		{
			var file = await FilePickerHelper.PickSingleFileAsync(PickerViewMode.Thumbnail, PickerLocationId.ComputerFolder, ".ps1");

			if (file != null)
			{
				SelectedConfigUrl = file.Path;
			}
		}

		/// <summary>
		/// One request for the hardware station and one for the service tier. A service with an
		/// empty name is left out, so the list may be empty.
		/// </summary>
		public List<AppShellToolServiceRequest> GetServiceRequests()
		{
			// A selected config is required. "$" is escaped with a backtick, PowerShell's escape
			// character, so it is not expanded as a variable; for example "A$B" becomes "A`$B".
			var serviceRequests = new List<AppShellToolServiceRequest>();
			if (!string.IsNullOrEmpty(SelectedConfig.HardwareStationServiceName))
			{
				serviceRequests.Add(new AppShellToolServiceRequest
				{
					Id = SelectedConfig.Id,
					ServiceName = SelectedConfig.HardwareStationServiceName.Replace("$", "`$"),
					ComputerName = SelectedConfig.HardwareStationComputer,
					Username = SelectedConfig.HardwareStationUsername,
					Password = SelectedConfig.HardwareStationPassword,
					Type = (int)AppShellToolServiceRequestType.HardwareStation,
				});
			}

			if (!string.IsNullOrEmpty(SelectedConfig.ServiceTierServiceName))
			{
				serviceRequests.Add(new AppShellToolServiceRequest
				{
					Id = SelectedConfig.Id,
					ServiceName = SelectedConfig.ServiceTierServiceName.Replace("$", "`$"),
					ComputerName = SelectedConfig.ServiceTierComputer,
					Username = SelectedConfig.ServiceTierUsername,
					Password = SelectedConfig.ServiceTierPassword,
					Type = (int)AppShellToolServiceRequestType.ServiceTier,
				});
			}

			return serviceRequests;
		}

		public async void RunExternalApplication(SettingsConfig config)
		{
			// 0 means the process started, 1 a Win32Exception from the plain start, and 2 any
			// other exception.
			var error =0;
			try
			{
				var executableProcess = new Process {StartInfo = {FileName = config.Url, Arguments = config.Parameters}};
				executableProcess.Start();
			}
			catch (System.ComponentModel.Win32Exception)
			{
				error = 1;
			}
			catch (Exception)
			{
				error = 2;
			}

			switch(error)
			{
				case 1:
					//try as self elevated
					var nonSelfElevatedError = 0;
					try
					{
						// A Win32Exception leads to one retry through the shell with the "runas"
						// verb, which requests elevation. If that also throws, the cannot-open
						// dialog names the config.
						var adminProcess = new Process {StartInfo = {FileName = config.Url, Arguments = config.Parameters, UseShellExecute = true, Verb = "runas"}};
						adminProcess.Start();
					}
					catch (Exception)
					{
						nonSelfElevatedError = 1;
					}

					if (nonSelfElevatedError == 1)
					{
						var elevatedErrorDialog = new MessageDialog(string.Format(resourceLoader.GetString("DorroRen_CantOpenApplication"), config.Description));
						((App)Application.Current).MainWindow.InitializeWithWindow(elevatedErrorDialog);
						await elevatedErrorDialog.ShowAsync();
					}
					break;
				case 2:
					// Any other failure shows the same dialog, without a retry.
					var errorDialog = new MessageDialog(string.Format(resourceLoader.GetString("DorroRen_CantOpenApplication"), config.Description));
					((App)Application.Current).MainWindow.InitializeWithWindow(errorDialog);
					await errorDialog.ShowAsync();
					break;
				default:
					break;
			}
		}

		public void RunPowerShell()
		{
			PowerShellRunner.Run(SelectedConfig);
		}

		public async void CheckServices()
		{
			// The flag stays true while the checks run and is cleared before the dialog is shown.
			IsCheckingServices = true;
			var serviceTierConnected = false;
			// An empty computer name counts as connected. A port that does not parse as an integer
			// counts as not connected, and no check is made.
			if (string.IsNullOrEmpty(SelectedConfig.ServiceTierComputer))
			{
				//no value means no required usage of service
				serviceTierConnected = true;
			}
			else
			{
				if (int.TryParse(SelectedConfig.ServiceTierPort, out int port))
				{
					serviceTierConnected = await configService.CheckServiceConnectionAsync(SelectedConfig.ServiceTierComputer, port);
				}
			}

			var hardwareServiceConnected = false;
			if (string.IsNullOrEmpty(SelectedConfig.HardwareStationComputer))
			{
				//no value means no required usage of service
				hardwareServiceConnected = true;
			}
			else
			{
				if (int.TryParse(SelectedConfig.HardwareStationPort, out int hardwareStationPort))
				{
					hardwareServiceConnected = await configService.CheckServiceConnectionAsync(SelectedConfig.HardwareStationComputer, hardwareStationPort);
				}
			}

			// Example: when both fail, the hardware line comes before the service tier line.
			// TrimEnd then removes the characters of the trailing line break.
			var message = string.Empty;
			if (serviceTierConnected && hardwareServiceConnected)
			{
				message = resourceLoader.GetString("SettingsPage_ServiceConnected");
			}
			else
			{
				if (!hardwareServiceConnected)
				{
					message += resourceLoader.GetString("SettingsPage_HardwareServiceNotConnected") + Environment.NewLine;
				}

				if (!serviceTierConnected)
				{
					message += resourceLoader.GetString("SettingsPage_ServiceTierNotConnected") + Environment.NewLine;
				}
			}

			message = message.TrimEnd(Environment.NewLine.ToCharArray());

			IsCheckingServices = false;

			var dialog = new MessageDialog(message);
			((App)Application.Current).MainWindow.InitializeWithWindow(dialog);
			// The single Ok command does nothing beyond closing the dialog.
			dialog.Commands.Add(new UICommand("Ok", (command) => { }));
			await dialog.ShowAsync();
		}

		/// <summary>
		/// enables or disables the hardware overlay in call the page
		/// </summary>
		public void UpdateHardwareOverlay()
		{
			// Starts or stops the main window's hardware timer to match the setting.
			if (AppSettings.ShowHardwareOverlay)
			{
				((App)Application.Current).MainWindow.StartHardwareTimer();
			}
			else
			{
				((App)Application.Current).MainWindow.StopHardwareTimer();
			}
		}

		public void UpdateHardwareOverlayToDebugLog()
		{
			// Starts or stops the hardware overlay log timer to match HardwareOverlayToLog.
			if (AppSettings.HardwareOverlayToLog)
			{
				((App)Application.Current).MainWindow.StartHardwareOverlayLogTimer();
			}
			else
			{
				((App)Application.Current).MainWindow.StopHardwareOverlayLogTimer();
			}
		}

		/// <summary>
		/// Asks the main window to apply a changed log timer interval.
		/// </summary>
		public void ChangeTimerInterval()
		{
			((App)Application.Current).MainWindow.ChangedHardwareOverlayLogTimerInterval();
		}

		public void AutoAssignRowColumn()
		{
			// Only in fixed-size grid mode. Configs are grouped by FolderId in their current tree
			// order and numbered row by row within each group. Example: with 3 columns, index 4
			// gives row 1, column 1. FixedSizeGridColumns must be above zero, since zero makes the
			// division throw.
			if (AppSettings.UseFixedSizeGrid)
			{
				//for each folder config but flatten first so that we can assign a row and column
				//to every pos
				foreach (var folder in Configs.GroupBy(x => x.FolderId))
				{
					var posInFolder = folder.ToList();

					for (var i = 0; i < posInFolder.Count; i++)
					{
						var row = i / AppSettings.FixedSizeGridColumns;
						var column = i % AppSettings.FixedSizeGridColumns;
						var pos = posInFolder[i];
						pos.GridRow = row;
						pos.GridColumn = column;
					}
				}
				
				// All configs and the app settings are saved afterwards.
				SaveConfigs();
			}
		}
	}
}

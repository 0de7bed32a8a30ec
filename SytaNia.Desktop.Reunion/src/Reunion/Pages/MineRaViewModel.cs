/*
 * Drives a page that browses settings configs as a folder tree, keeps a breadcrumb trail for it,
 * and launches or checks the services and applications those configs describe. LoadConfig fetches
 * every config into a list, and SelectFolder picks the children of one folder into the bound
 * SelectedConfigs collection. LoadFolderStructure then rebuilds the breadcrumbs by walking
 * FolderId links upward. When an item is added to the shown collection, each shown config is
 * renumbered and the whole list is saved. Service status is set either from request results
 * gathered elsewhere (GetServiceRequests, then UpdateServiceResults) or by StartServiceChecks
 * probing ports directly.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Domain.Services.AppShell.SettingsConfigs;
using SytaNia.Desktop.Reunion.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.UI.Popups;

namespace SytaNia.Desktop.Reunion.Pages
{
    /// <summary>
    /// Most members read the configs list, so LoadConfig has to run before SelectFolder, GoBack,
    /// UpdateServiceResults or StartServiceChecks is called.
    /// </summary>
    public class MineRaViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so it outlives any one view model instance. ConfigClicked sets it and LoadConfig
        /// consumes it, which lets a reload reopen the clicked item's parent folder.
        /// </summary>
        private static SettingsConfig lastClickedConfig = null;
        // Services
        private ISettingsConfigService configService;
        // Observables
        private ObservableCollection<Breadcrumb> folderList = new ObservableCollection<Breadcrumb>();
        /// <summary>
        /// Holds the children of the open folder. Its items are the same instances held in configs,
        /// so edits to them show up in configs and get saved with it.
        /// </summary>
        private ObservableCollection<SettingsConfig> selectedConfigs;
        // Models
        private List<SettingsConfig> configs;
        /// <summary>
        /// Null or a config with an empty Id means the root (Home) is open.
        /// </summary>
        private SettingsConfig selectedConfig;
        // Utils
        private bool useFixedGrid;
        /// <summary>
        /// Raised for the whole of LoadConfig, so the UI can show progress while configs are
        /// fetched.
        /// </summary>
        private bool isLoading;

        public ObservableCollection<Breadcrumb> FolderList
        {
            get => folderList;
            set
            {
                folderList = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<SettingsConfig> SelectedConfigs
        {
            get => selectedConfigs;
            set
            {
                selectedConfigs = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the other properties, setting this raises no change notification. It is only read
        /// in from local settings in the constructor.
        /// </summary>
        public bool UseFixedGrid { get => useFixedGrid; set => useFixedGrid = value; }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Outside design mode this only reads the grid setting and resolves the config service.
        /// The service comes from the app's DI container, where GetService returns null for an
        /// unregistered type.
        /// </summary>
        public MineRaViewModel()
        {
            // Design-time sample data for the XAML designer. At run time these collections are
            // filled by LoadConfig and SelectFolder.
            if (Windows.ApplicationModel.DesignMode.DesignModeEnabled)
            {
                SelectedConfigs = new ObservableCollection<SettingsConfig>()
                {
                    new SettingsConfig()
                    {
                        SettingsConfigType = SettingsConfigType.WebClient,
                        Description = "Pos 1",
                        HexColor = "#0000ff",
                        ServiceStatus = SettingsConfigServiceStatus.Online,
                    },
                    new SettingsConfig()
                    {
                        SettingsConfigType = SettingsConfigType.Folder,
                        Description = "Folder 1",
                        HexColor = "#00ff00",
                        ServiceStatus = SettingsConfigServiceStatus.Offline,
                    },
                    new SettingsConfig()
                    {
                        SettingsConfigType = SettingsConfigType.ExternalApplication,
                        Description = "App 1",
                        HexColor = "#ff0000",
                        ServiceStatus = SettingsConfigServiceStatus.Partial,
                    },
                    new SettingsConfig()
                    {
                        SettingsConfigType = SettingsConfigType.WebClient,
                        Description = "Pos 2",
                        HexColor = "#00ffff",
                        ServiceStatus = SettingsConfigServiceStatus.None,
                    },
                };

                FolderList = new ObservableCollection<Breadcrumb>()
                {
                    new Breadcrumb()
                    {
                        Id = "1",
                        Description = "Pos 1",
                        ShowArrow = true,
                    },
                    new Breadcrumb()
                    {
                        Id = "2",
                        Description = "Folder 1",
                        ShowArrow = true,
                    },
                    new Breadcrumb()
                    {
                        Id = "3",
                        Description = "App 1",
                        ShowArrow = true,
                    },
                    new Breadcrumb()
                    {
                        Id = "4",
                        Description = "Pos 2",
                        ShowArrow = false,
                    },
                };
            }
            // Fetch all settings from local storage
            UseFixedGrid = CrossSettings.Current.GetValueOrDefault("UseFixedSizeGridKey", false);
            configService = App.ServiceProvider.GetService<ISettingsConfigService>();
        }

        #region Folder Structure

        /// <summary>
        /// Builds the trail root-first by inserting each ancestor at index 0. Example: with C
        /// selected inside folder B at the root, the loop adds C, then B before it. B's FolderId
        /// matches no config, so the loop ends and Home is prepended, giving Home &gt; B &gt; C.
        /// The arrow is then turned off on C.
        /// </summary>
        public void LoadFolderStructure()
        {
            FolderList.Clear();
            var tempConfig = selectedConfig;
            // The empty-Id check stops at a config that represents Home, and a null stops once a
            // FolderId matches no config.
            while (tempConfig != null && tempConfig.Id != string.Empty)
            {
                FolderList.Insert(0, new Breadcrumb()
                {
                    Id = tempConfig.Id,
                    Description = tempConfig.Description,
                    ShowArrow = true,
                });
                tempConfig = configs.FirstOrDefault(x => x.Id == tempConfig.FolderId);
            }

            // This crumb uses an empty Id, so SelectFolder(string) with it finds no config, or an
            // empty-Id one, and shows the root.
            FolderList.Insert(0, new Breadcrumb()
            {
                Id = "",
                Description = resourceLoader.GetString("Home"),
                ShowArrow = true,
            });
            // Only the last crumb loses its arrow. At the root that is Home itself.
            FolderList.Last().ShowArrow = false;
        }

        #endregion Folder Structure

        #region Configs

        /// <summary>
        /// Returns a fresh list from the service without touching the view model's own configs or
        /// selection.
        /// </summary>
        public async Task<List<SettingsConfig>> GetAllConfigs()
        {
            return await configService.GetAllAsync();
        }

        /// <summary>
        /// The parent folder of the last clicked config is selected first, which sets
        /// selectedConfig. The second check then selects that same folder again, now from the fresh
        /// list. If the remembered folder no longer exists, the root is shown.
        /// </summary>
        public async Task LoadConfig()
        {
            IsLoading = true;

            configs = await configService.GetAllAsync();
            // Check if any config was clicked 
            if (lastClickedConfig != null)
            {
                // lastClickedConfig is cleared only when its Id is found, so it is kept for a
                // later reload otherwise.
                if (configs.Any(x => x.Id == lastClickedConfig.Id))
                {
                    SelectFolder(configs.FirstOrDefault(x => x.Id == lastClickedConfig.Id));
                    lastClickedConfig = null;
                }
            }
            // Check if I have selected a config
            if (selectedConfig != null && configs.Any(x => x.Id == selectedConfig.Id))
            {
                SelectFolder(configs.FirstOrDefault(x => x.Id == selectedConfig.Id));
            }
            else
            {
                // The cast picks the SettingsConfig overload, since a bare null would match both
                // overloads.
                SelectFolder((SettingsConfig?)null);
            }

            IsLoading = false;
        }

        /// <summary>
        /// Only the parent is remembered, and only for configs inside a folder. If no config has
        /// the parent's Id, FirstOrDefault yields null and the memory is cleared.
        /// </summary>
        public void ConfigClicked(SettingsConfig clickedConfig)
        {
            if (!string.IsNullOrEmpty(clickedConfig.FolderId))
            {
                // In case we need to navigate to the parent item after the config have been updated.
                lastClickedConfig = configs.FirstOrDefault(x => x.Id == clickedConfig.FolderId);
            }
        }

        /// <summary>
        /// An Id that matches nothing passes null and shows the root.
        /// </summary>
        public void SelectFolder(string id)
        {
            SelectFolder(configs.FirstOrDefault(x => x.Id == id));
        }

        /// <summary>
        /// Builds a new collection on every call, sorted by DisplayOrder and then Description, and
        /// hooks the renumbering handler to it. The handler is attached after the items are passed
        /// to the constructor, so filling the collection does not trigger a save.
        /// </summary>
        public void SelectFolder(SettingsConfig? config = null)
        {
            if (config == null || string.IsNullOrEmpty(config.Id))
            {
                // Root items are those whose FolderId equals string.Empty. A null FolderId does
                // not match here.
                SelectedConfigs = new ObservableCollection<SettingsConfig>(configs
                    .Where(x => x.FolderId == string.Empty)
                    .OrderBy(x => x.DisplayOrder)
                    .ThenBy(x => x.Description));
                SelectedConfigs.CollectionChanged += ConfigsOnCollectionChanged;

                selectedConfig = config;
            }
            else
            {
                selectedConfig = config;
                SelectedConfigs = new ObservableCollection<SettingsConfig>(configs.Where(x => x.FolderId == selectedConfig.Id)
                    .OrderBy(x => x.DisplayOrder)
                    .ThenBy(x => x.Description));
                SelectedConfigs.CollectionChanged += ConfigsOnCollectionChanged;
            }
            LoadFolderStructure();
        }

        /// <summary>
        /// Reacts only to Add actions. Remove, Replace, Move and Reset leave DisplayOrder as it is.
        /// </summary>
        private void ConfigsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ResetItemOrder();
            }
        }

        /// <summary>
        /// Sets DisplayOrder to each item's position in the shown list. Example: inserting X at
        /// index 1 of [A, B, C] gives A=0, X=1, B=2, C=3. The full configs list is then saved.
        /// </summary>
        private void ResetItemOrder()
        {
            for (int i = 0; i < SelectedConfigs.Count; i++)
            {
                SelectedConfigs[i].DisplayOrder = i;
            }

            SaveConfigs();
        }

        /// <summary>
        /// Saves every config, not only the shown folder. The shown items are the same instances as
        /// in configs, so their new DisplayOrder values are part of it.
        /// </summary>
        public async void SaveConfigs()
        {
            if (configs == null)
            {
                return;
            }
            await configService.SaveAsync(configs.ToList());
        }

        /// <summary>
        /// Reloading afterwards refreshes the list. If the deleted config was the open folder,
        /// LoadConfig falls back to the root.
        /// </summary>
        public async Task DeleteSelectedConfig(SettingsConfig config)
        {
            await configService.DeleteAsync(config.Id);
            await LoadConfig();
        }

        #endregion Configs

        #region Services

        /// <summary>
        /// Yields up to two requests per config, the hardware station before the service tier, and
        /// both carry the config's Id. UpdateServiceResults groups results by that Id.
        /// </summary>
        public List<AppShellToolServiceRequest> GetServiceRequests()
        {
            if (configs == null)
            {
                return [];
            }
            var tools = new List<AppShellToolServiceRequest>();
            foreach (var config in configs)
            {
                // Do hardware station first
                if (!string.IsNullOrEmpty(config.HardwareStationServiceName))
                {
                    tools.Add(new AppShellToolServiceRequest()
                    {
                        Id = config.Id,
                        ServiceName = config.HardwareStationServiceName.Replace("$", "`$"),
                        ComputerName = config.HardwareStationComputer,
                        Type = (int)AppShellToolServiceRequestType.HardwareStation,
                        Username = config.HardwareStationUsername,
                        Password = config.HardwareStationPassword
                    });
                }
                // Do service tier after
                if (!string.IsNullOrEmpty(config.ServiceTierServiceName))
                {
                    tools.Add(new AppShellToolServiceRequest()
                    {
                        Id = config.Id,
                        ServiceName = config.ServiceTierServiceName.Replace("$", "`$"),
                        ComputerName = config.ServiceTierComputer,
                        Type = (int)AppShellToolServiceRequestType.ServiceTier,
                        Username = config.ServiceTierUsername,
                        Password = config.ServiceTierPassword
                    });
                }
            }
            return tools;
        }

        #endregion Services

        #region Navigation

        /// <summary>
        /// Returns unchanged when the shown list holds as many items as there are configs. A
        /// top-level folder (empty FolderId) goes to Home. A parent that can't be found makes
        /// SelectFolder show the root.
        /// </summary>
        public void GoBack()
        {
            if (selectedConfigs.Count == configs.Count)
            {
                return;
            }
            // At the root selectedConfig is null, which stays at Home like a top-level folder.
            if (string.IsNullOrEmpty(selectedConfig?.FolderId))
            {
                // This means Home as well :D
                SelectFolder((SettingsConfig?)null);
                return;
            }
            var parentFolder = configs.FirstOrDefault(x => x.Id == selectedConfig.FolderId);
            SelectFolder(parentFolder);
        }

        #endregion Navigation

        #region Startup

        /// <summary>
        /// We don't actually know if a service/app is already running when we open the AppShell
        /// because the service data is only updated after it have checked the availability.
        /// Therefore the services will always show as gray. Updating the UI after an update have been made
        /// does not fix this, so we need to set what we think are the correct service status before the page is loaded.
        /// </summary>
        public void UpdateServiceResults(List<AppShellToolServiceResult> appShellToolServiceResults)
        {
            // For each config, looks at the results that share its Id. Example: two results,
            // hardware station online and service tier offline, give Partial with the service tier
            // message. A single offline result gives Offline. With no results the status becomes
            // None and the message is left as it was.
            var loader = new Microsoft.Windows.ApplicationModel.Resources.ResourceLoader();
            foreach (var config in configs)
            {
                var results = appShellToolServiceResults.Where(x => x.Id == config.Id);
                if (!results.Any())
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.None;
                    continue;
                }
                if (results.All(x => x.IsOnline))
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.Online;
                    config.ServiceStatusMessage = loader.GetString("SettingsPage_ServiceConnected");
                }
                else if (results.All(x => !x.IsOnline) && results.Count() == 2)
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.Offline;
                    config.ServiceStatusMessage = loader.GetString("SettingsPage_HardwareServiceNotConnected") + Environment.NewLine +
                        loader.GetString("SettingsPage_ServiceTierNotConnected");
                }
                else
                {
                    if (results.Count() == 1)
                    {
                        // Means either there is only a Hardware Station or Service Tier
                        config.ServiceStatus = SettingsConfigServiceStatus.Offline;
                    }
                    else
                    {
                        // Means one of both is missing
                        config.ServiceStatus = SettingsConfigServiceStatus.Partial;
                    }
                    // There is at least one offline result here, since the all-online case was
                    // handled above, so First does not throw.
                    var failed = results.First(x => !x.IsOnline);
                    if (failed.Type == (int)AppShellToolServiceRequestType.HardwareStation)
                    {
                        config.ServiceStatusMessage = loader.GetString("SettingsPage_HardwareServiceNotConnected");
                    }
                    else if (failed.Type == (int)AppShellToolServiceRequestType.ServiceTier)
                    {
                        config.ServiceStatusMessage = loader.GetString("SettingsPage_ServiceTierNotConnected");
                    }
                }
            }
        }

        #endregion Startup

        #region External

        /// <summary>
        /// async void, so callers can't await it. Errors are turned into a dialog here instead of
        /// being passed up.
        /// </summary>
        public async void RunExternalApplication(SettingsConfig config)
        {
            try
            {
                // Disposing the Process object once Start returns only releases its handle. The
                // started program keeps running.
                using var executableProcess = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = config.Url,
                        Arguments = config.Parameters,
                    }
                };
                // A Win32Exception goes to the first catch. Any other exception skips the retry
                // and shows the dialog.
                executableProcess.Start();
            }
            catch (Win32Exception)
            {
                // Permission denied, try again as admin
                try
                {
                    // Shell execute with the "runas" verb asks Windows to start the program
                    // elevated. If that also fails, for example because the prompt is declined,
                    // the dialog is shown.
                    using var adminProcess = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = config.Url,
                            Arguments = config.Parameters,
                            UseShellExecute = true,
                            Verb = "runas",
                        }
                    };
                    adminProcess.Start();
                }
                catch (Exception)
                {
                    // This message is formatted with the config's description, as is the fallback below.
                    MessageDialog dialog = new MessageDialog(string.Format(resourceLoader.GetString("DorroRen_CantOpenApplication"), config.Description));
                    (App.Current as App).MainWindow.InitializeWithWindow(dialog);
                    await dialog.ShowAsync();
                }
            }
            catch (Exception)
            {
                MessageDialog dialog = new MessageDialog(string.Format(resourceLoader.GetString("DorroRen_CantOpenApplication"), config.Description));
                (App.Current as App).MainWindow.InitializeWithWindow(dialog);
                await dialog.ShowAsync();
            }
        }

        /// <summary>
        /// Hands the whole config to PowerShellRunner. This view model keeps no state about the
        /// run.
        /// </summary>
        public void RunPowerShell(SettingsConfig config)
        {
            PowerShellRunner.Run(config);
        }

        /// <summary>
        /// Compares against the credentials stored in the app settings using string equality, which
        /// is ordinal and case-sensitive.
        /// </summary>
        public bool IsAuthenticated(string username, string password)
        {
            var storedSettings = ImportExportUtil.GetInstance().LoadAppSettings();
            return storedSettings.SettingsUsername == username && storedSettings.SettingsPassword == password;
        }

        #endregion External

        #region Service Checker

        /// <summary>
        /// Probes configs one at a time, awaiting each port check before the next. A service counts
        /// only when both its computer and its port are set. A port that does not parse is marked
        /// offline without a network call.
        /// </summary>
        public async Task StartServiceChecks()
        {
            foreach (var config in this.configs)
            {
                bool hasServiceCheck = false;
                int checkedServices = 0;
                // These start as true, so a service that isn't configured never pulls the combined
                // result down.
                bool serviceTierOnline = true;
                bool hardwareStationOnline = true;

                if (!string.IsNullOrEmpty(config.HardwareStationComputer) && !string.IsNullOrEmpty(config.HardwareStationPort))
                {
                    hasServiceCheck = true;
                    checkedServices++;
                    if (int.TryParse(config.HardwareStationPort, out int hardwarePort))
                    {
                        hardwareStationOnline = await configService.CheckServiceConnectionAsync(config.HardwareStationComputer, hardwarePort);
                    }
                    else
                    {
                        hardwareStationOnline = false; // Invalid port format
                    }
                }

                if (!string.IsNullOrEmpty(config.ServiceTierComputer) && !string.IsNullOrEmpty(config.ServiceTierPort))
                {
                    hasServiceCheck = true;
                    checkedServices++;
                    if (int.TryParse(config.ServiceTierPort, out int servicePort))
                    {
                        serviceTierOnline = await configService.CheckServiceConnectionAsync(config.ServiceTierComputer, servicePort);
                    }
                    else
                    {
                        serviceTierOnline = false; // Invalid port format
                    }
                }

                if (!hasServiceCheck)
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.None;
                }
                else if (hardwareStationOnline && serviceTierOnline)
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.Online;
                }
                // Partial needs two checked services; an unchecked one counts as online above.
                else if ((hardwareStationOnline || serviceTierOnline) && checkedServices == 2)
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.Partial;
                }
                else
                {
                    config.ServiceStatus = SettingsConfigServiceStatus.Offline;
                }
            }
        }

        #endregion Service Checker
        /// <summary>
        /// A bindable item of the breadcrumb trail. Each setter raises PropertyChanged with its own
        /// name, so the bar updates when ShowArrow is changed after the item is inserted.
        /// </summary>
        public class Breadcrumb : INotifyPropertyChanged
        {
            private string id;
            private string description;
            private bool showArrow;

            public event PropertyChangedEventHandler? PropertyChanged;

            public string Id
            {
                get => id; set
                {
                    id = value;
                    NotifyPropertyChanged();
                }
            }
            public string Description
            {
                get => description; set
                {
                    description = value;
                    NotifyPropertyChanged();
                }
            }
            public bool ShowArrow
            {
                get => showArrow; set
                {
                    showArrow = value;
                    NotifyPropertyChanged();
                }
            }


            /// <summary>
            /// CallerMemberName fills in the calling property's name. A null name, possible only
            /// when null is passed explicitly, raises nothing.
            /// </summary>
            protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
            {
                if (propertyName != null)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}

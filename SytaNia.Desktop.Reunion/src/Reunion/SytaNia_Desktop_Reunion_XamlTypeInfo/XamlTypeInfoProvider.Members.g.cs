#pragma warning disable 1591

namespace SytaNia.Desktop.Reunion.SytaNia_Desktop_Reunion_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::System.Collections.Generic.List< global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider > OtherProviders
        {
            get
            {
                if (_otherProviders == null)
                {
                    _otherProviders = new global::System.Collections.Generic.List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>();
                    global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider xmlp;
                    xmlp = new global::Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider();
                    _otherProviders.Add(xmlp);
                }
                return _otherProviders;
            }
        }
        private global::Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xt = null;
            global::Microsoft.UI.Xaml.Markup.IXamlType xtYouCanCreate = null;
            foreach (global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider xmp in OtherProviders)
            {
                xt = xmp.GetXamlType(typeName);
                if (xt != null)
                {
                    if (xt.IsConstructible)
                    {
                        return xt;
                    }
                    else
                    {
                        xtYouCanCreate = xt;
                    }
                }                
            }
            return xtYouCanCreate;
        }

        private global::Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(global::System.Type type)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xt = null;
            global::Microsoft.UI.Xaml.Markup.IXamlType xtYouCanCreate = null;
            foreach (global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider xmp in OtherProviders)
            {
                xt = xmp.GetXamlType(type);
                if (xt != null)
                {
                    if (xt.IsConstructible)
                    {
                        return xt;
                    }
                    else
                    {
                        xtYouCanCreate = xt;
                    }
                }
            }
            return xtYouCanCreate;
        }

        private object get_0_XamlControlsResources_UseCompactResources(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance;
            return that.UseCompactResources;
        }
        private void set_0_XamlControlsResources_UseCompactResources(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance;
            that.UseCompactResources = (global::System.Boolean)Value;
        }
        private object get_1_Color_A(object instance)
        {
            var that = (global::Windows.UI.Color)instance;
            return that.A;
        }
        private void set_1_Color_A(object instance, object Value)
        {
            var that = (global::Windows.UI.Color)instance;
            that.A = (global::System.Byte)Value;
        }
        private object get_2_Color_R(object instance)
        {
            var that = (global::Windows.UI.Color)instance;
            return that.R;
        }
        private void set_2_Color_R(object instance, object Value)
        {
            var that = (global::Windows.UI.Color)instance;
            that.R = (global::System.Byte)Value;
        }
        private object get_3_Color_G(object instance)
        {
            var that = (global::Windows.UI.Color)instance;
            return that.G;
        }
        private void set_3_Color_G(object instance, object Value)
        {
            var that = (global::Windows.UI.Color)instance;
            that.G = (global::System.Byte)Value;
        }
        private object get_4_Color_B(object instance)
        {
            var that = (global::Windows.UI.Color)instance;
            return that.B;
        }
        private void set_4_Color_B(object instance, object Value)
        {
            var that = (global::Windows.UI.Color)instance;
            that.B = (global::System.Byte)Value;
        }
        private object get_5_AuthModel_Username(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Dialog.AuthModel)instance;
            return that.Username;
        }
        private void set_5_AuthModel_Username(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Dialog.AuthModel)instance;
            that.Username = (global::System.String)Value;
        }
        private object get_6_AuthModel_Password(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Dialog.AuthModel)instance;
            return that.Password;
        }
        private void set_6_AuthModel_Password(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Dialog.AuthModel)instance;
            that.Password = (global::System.String)Value;
        }
        private object get_7_AuthDialog_Username(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Dialog.AuthDialog)instance;
            return that.Username;
        }
        private object get_8_AuthDialog_Password(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Dialog.AuthDialog)instance;
            return that.Password;
        }
        private object get_9_LogViewModel_DisplayLogs(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.LogViewModel)instance;
            return that.DisplayLogs;
        }
        private void set_9_LogViewModel_DisplayLogs(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.LogViewModel)instance;
            that.DisplayLogs = (global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Log.Log>)Value;
        }
        private object get_10_Log_ID(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            return that.ID;
        }
        private void set_10_Log_ID(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            that.ID = (global::System.Int32)Value;
        }
        private object get_11_Log_LogLevel(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            return that.LogLevel;
        }
        private void set_11_Log_LogLevel(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            that.LogLevel = (global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel)Value;
        }
        private object get_12_Log_LogType(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            return that.LogType;
        }
        private void set_12_Log_LogType(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            that.LogType = (global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType)Value;
        }
        private object get_13_Log_Message(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            return that.Message;
        }
        private void set_13_Log_Message(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            that.Message = (global::System.String)Value;
        }
        private object get_14_Log_Stacktrace(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            return that.Stacktrace;
        }
        private void set_14_Log_Stacktrace(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            that.Stacktrace = (global::System.String)Value;
        }
        private object get_15_Log_TimeStamp(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            return that.TimeStamp;
        }
        private void set_15_Log_TimeStamp(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)instance;
            that.TimeStamp = (global::System.DateTime)Value;
        }
        private object get_16_TabView_TabItems(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabItems;
        }
        private object get_17_TabView_IsAddTabButtonVisible(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.IsAddTabButtonVisible;
        }
        private void set_17_TabView_IsAddTabButtonVisible(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.IsAddTabButtonVisible = (global::System.Boolean)Value;
        }
        private object get_18_TabView_AddTabButtonCommand(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.AddTabButtonCommand;
        }
        private void set_18_TabView_AddTabButtonCommand(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.AddTabButtonCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_19_TabView_AddTabButtonCommandParameter(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.AddTabButtonCommandParameter;
        }
        private void set_19_TabView_AddTabButtonCommandParameter(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.AddTabButtonCommandParameter = Value;
        }
        private object get_20_TabView_AllowDropTabs(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.AllowDropTabs;
        }
        private void set_20_TabView_AllowDropTabs(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.AllowDropTabs = (global::System.Boolean)Value;
        }
        private object get_21_TabView_CanDragTabs(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.CanDragTabs;
        }
        private void set_21_TabView_CanDragTabs(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.CanDragTabs = (global::System.Boolean)Value;
        }
        private object get_22_TabView_CanReorderTabs(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.CanReorderTabs;
        }
        private void set_22_TabView_CanReorderTabs(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.CanReorderTabs = (global::System.Boolean)Value;
        }
        private object get_23_TabView_CanTearOutTabs(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.CanTearOutTabs;
        }
        private void set_23_TabView_CanTearOutTabs(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.CanTearOutTabs = (global::System.Boolean)Value;
        }
        private object get_24_TabView_CloseButtonOverlayMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.CloseButtonOverlayMode;
        }
        private void set_24_TabView_CloseButtonOverlayMode(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.CloseButtonOverlayMode = (global::Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode)Value;
        }
        private object get_25_TabView_SelectedIndex(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.SelectedIndex;
        }
        private void set_25_TabView_SelectedIndex(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.SelectedIndex = (global::System.Int32)Value;
        }
        private object get_26_TabView_SelectedItem(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.SelectedItem;
        }
        private void set_26_TabView_SelectedItem(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.SelectedItem = Value;
        }
        private object get_27_TabView_TabItemTemplate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabItemTemplate;
        }
        private void set_27_TabView_TabItemTemplate(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_28_TabView_TabItemTemplateSelector(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabItemTemplateSelector;
        }
        private void set_28_TabView_TabItemTemplateSelector(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabItemTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value;
        }
        private object get_29_TabView_TabItemsSource(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabItemsSource;
        }
        private void set_29_TabView_TabItemsSource(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabItemsSource = Value;
        }
        private object get_30_TabView_TabStripFooter(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabStripFooter;
        }
        private void set_30_TabView_TabStripFooter(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabStripFooter = Value;
        }
        private object get_31_TabView_TabStripFooterTemplate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabStripFooterTemplate;
        }
        private void set_31_TabView_TabStripFooterTemplate(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabStripFooterTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_32_TabView_TabStripHeader(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabStripHeader;
        }
        private void set_32_TabView_TabStripHeader(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabStripHeader = Value;
        }
        private object get_33_TabView_TabStripHeaderTemplate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabStripHeaderTemplate;
        }
        private void set_33_TabView_TabStripHeaderTemplate(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabStripHeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_34_TabView_TabWidthMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            return that.TabWidthMode;
        }
        private void set_34_TabView_TabWidthMode(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabView)instance;
            that.TabWidthMode = (global::Microsoft.UI.Xaml.Controls.TabViewWidthMode)Value;
        }
        private object get_35_TabViewItem_Header(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            return that.Header;
        }
        private void set_35_TabViewItem_Header(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            that.Header = Value;
        }
        private object get_36_TabViewItem_IsClosable(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            return that.IsClosable;
        }
        private void set_36_TabViewItem_IsClosable(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            that.IsClosable = (global::System.Boolean)Value;
        }
        private object get_37_TabViewItem_HeaderTemplate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            return that.HeaderTemplate;
        }
        private void set_37_TabViewItem_HeaderTemplate(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            that.HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_38_TabViewItem_IconSource(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            return that.IconSource;
        }
        private void set_38_TabViewItem_IconSource(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            that.IconSource = (global::Microsoft.UI.Xaml.Controls.IconSource)Value;
        }
        private object get_39_TabViewItem_TabViewTemplateSettings(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TabViewItem)instance;
            return that.TabViewTemplateSettings;
        }
        private object get_40_MineRaViewModel_FolderList(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel)instance;
            return that.FolderList;
        }
        private void set_40_MineRaViewModel_FolderList(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel)instance;
            that.FolderList = (global::System.Collections.ObjectModel.ObservableCollection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>)Value;
        }
        private object get_41_Breadcrumb_Id(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)instance;
            return that.Id;
        }
        private void set_41_Breadcrumb_Id(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)instance;
            that.Id = (global::System.String)Value;
        }
        private object get_42_Breadcrumb_Description(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)instance;
            return that.Description;
        }
        private void set_42_Breadcrumb_Description(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)instance;
            that.Description = (global::System.String)Value;
        }
        private object get_43_Breadcrumb_ShowArrow(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)instance;
            return that.ShowArrow;
        }
        private void set_43_Breadcrumb_ShowArrow(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)instance;
            that.ShowArrow = (global::System.Boolean)Value;
        }
        private object get_44_MineRaViewModel_SelectedConfigs(object instance)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel)instance;
            return that.SelectedConfigs;
        }
        private void set_44_MineRaViewModel_SelectedConfigs(object instance, object Value)
        {
            var that = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel)instance;
            that.SelectedConfigs = (global::System.Collections.ObjectModel.ObservableCollection<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>)Value;
        }
        private object get_45_SettingsConfig_Description(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Description;
        }
        private void set_45_SettingsConfig_Description(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Description = (global::System.String)Value;
        }
        private object get_46_SettingsConfig_FolderId(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.FolderId;
        }
        private void set_46_SettingsConfig_FolderId(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.FolderId = (global::System.String)Value;
        }
        private object get_47_SettingsConfig_BackupId(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.BackupId;
        }
        private void set_47_SettingsConfig_BackupId(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.BackupId = (global::System.String)Value;
        }
        private object get_48_SettingsConfig_Url(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Url;
        }
        private void set_48_SettingsConfig_Url(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Url = (global::System.String)Value;
        }
        private object get_49_SettingsConfig_HexColor(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HexColor;
        }
        private void set_49_SettingsConfig_HexColor(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.HexColor = (global::System.String)Value;
        }
        private object get_50_SettingsConfig_DisplayOrder(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.DisplayOrder;
        }
        private void set_50_SettingsConfig_DisplayOrder(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.DisplayOrder = (global::System.Int32)Value;
        }
        private object get_51_SettingsConfig_Timeout(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Timeout;
        }
        private void set_51_SettingsConfig_Timeout(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Timeout = (global::System.Int32)Value;
        }
        private object get_52_SettingsConfig_LsKey(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.LsKey;
        }
        private void set_52_SettingsConfig_LsKey(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.LsKey = (global::System.String)Value;
        }
        private object get_53_SettingsConfig_StoreId(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.StoreId;
        }
        private void set_53_SettingsConfig_StoreId(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.StoreId = (global::System.String)Value;
        }
        private object get_54_SettingsConfig_TerminalId(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.TerminalId;
        }
        private void set_54_SettingsConfig_TerminalId(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.TerminalId = (global::System.String)Value;
        }
        private object get_55_SettingsConfig_BatchSize(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.BatchSize;
        }
        private void set_55_SettingsConfig_BatchSize(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.BatchSize = (global::System.Int32)Value;
        }
        private object get_56_SettingsConfig_UpdateFrequency(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.UpdateFrequency;
        }
        private void set_56_SettingsConfig_UpdateFrequency(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.UpdateFrequency = (global::System.Int32)Value;
        }
        private object get_57_SettingsConfig_UrlType(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.UrlType;
        }
        private void set_57_SettingsConfig_UrlType(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.UrlType = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigUrlType)Value;
        }
        private object get_58_SettingsConfig_SecurityStandard(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.SecurityStandard;
        }
        private void set_58_SettingsConfig_SecurityStandard(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.SecurityStandard = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard)Value;
        }
        private object get_59_SettingsConfig_SettingsConfigType(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.SettingsConfigType;
        }
        private void set_59_SettingsConfig_SettingsConfigType(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.SettingsConfigType = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType)Value;
        }
        private object get_60_SettingsConfig_ComputerName(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.ComputerName;
        }
        private void set_60_SettingsConfig_ComputerName(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.ComputerName = (global::System.String)Value;
        }
        private object get_61_SettingsConfig_Port(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Port;
        }
        private void set_61_SettingsConfig_Port(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Port = (global::System.String)Value;
        }
        private object get_62_SettingsConfig_WebServiceInstance(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.WebServiceInstance;
        }
        private void set_62_SettingsConfig_WebServiceInstance(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.WebServiceInstance = (global::System.String)Value;
        }
        private object get_63_SettingsConfig_Page(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Page;
        }
        private void set_63_SettingsConfig_Page(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Page = (global::System.String)Value;
        }
        private object get_64_SettingsConfig_Company(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Company;
        }
        private void set_64_SettingsConfig_Company(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Company = (global::System.String)Value;
        }
        private object get_65_SettingsConfig_IsSaas(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.IsSaas;
        }
        private void set_65_SettingsConfig_IsSaas(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.IsSaas = (global::System.Boolean)Value;
        }
        private object get_66_SettingsConfig_OtherParameters(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.OtherParameters;
        }
        private void set_66_SettingsConfig_OtherParameters(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.OtherParameters = (global::System.String)Value;
        }
        private object get_67_SettingsConfig_Tenant(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Tenant;
        }
        private void set_67_SettingsConfig_Tenant(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Tenant = (global::System.String)Value;
        }
        private object get_68_SettingsConfig_ManualAuthentication(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.ManualAuthentication;
        }
        private void set_68_SettingsConfig_ManualAuthentication(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.ManualAuthentication = (global::System.Boolean)Value;
        }
        private object get_69_SettingsConfig_UserName(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.UserName;
        }
        private void set_69_SettingsConfig_UserName(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.UserName = (global::System.String)Value;
        }
        private object get_70_SettingsConfig_Password(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Password;
        }
        private void set_70_SettingsConfig_Password(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Password = (global::System.String)Value;
        }
        private object get_71_SettingsConfig_Parameters(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.Parameters;
        }
        private void set_71_SettingsConfig_Parameters(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.Parameters = (global::System.String)Value;
        }
        private object get_72_SettingsConfig_AllowLegacyEdge(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.AllowLegacyEdge;
        }
        private void set_72_SettingsConfig_AllowLegacyEdge(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.AllowLegacyEdge = (global::System.Boolean)Value;
        }
        private object get_73_SettingsConfig_HardwareStationServiceName(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HardwareStationServiceName;
        }
        private void set_73_SettingsConfig_HardwareStationServiceName(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.HardwareStationServiceName = (global::System.String)Value;
        }
        private object get_74_SettingsConfig_HardwareStationRemoteComputer(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HardwareStationRemoteComputer;
        }
        private void set_74_SettingsConfig_HardwareStationRemoteComputer(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.HardwareStationRemoteComputer = (global::System.Boolean)Value;
        }
        private object get_75_SettingsConfig_HardwareStationComputer(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HardwareStationComputer;
        }
        private void set_75_SettingsConfig_HardwareStationComputer(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.HardwareStationComputer = (global::System.String)Value;
        }
        private object get_76_SettingsConfig_HardwareStationPort(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HardwareStationPort;
        }
        private void set_76_SettingsConfig_HardwareStationPort(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.HardwareStationPort = (global::System.String)Value;
        }
        private object get_77_SettingsConfig_HardwareStationUsername(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HardwareStationUsername;
        }
        private void set_77_SettingsConfig_HardwareStationUsername(object instance, object Value)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            that.HardwareStationUsername = (global::System.String)Value;
        }
        private object get_78_SettingsConfig_HardwareStationPassword(object instance)
        {
            var that = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)instance;
            return that.HardwareStationPassword;
        }

    }
}

#pragma warning restore 1591

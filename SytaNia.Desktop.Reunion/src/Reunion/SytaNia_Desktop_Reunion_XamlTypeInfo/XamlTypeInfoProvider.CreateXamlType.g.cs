#pragma warning disable 1591

namespace SytaNia.Desktop.Reunion.SytaNia_Desktop_Reunion_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            XamlSystemBaseType xamlType = null;
            global::System.String typeName;
            global::System.Type userType;
            typeName = _typeNameTable[typeIndex];
            userType = _typeTable[typeIndex];
            switch  (typeIndex)
            {
                case 0:
                    {
                        XamlUserType xamlUserType0 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
                        xamlUserType0.Activator = Activate_0_XamlControlsResources;
                        xamlUserType0.StaticInitializer = StaticInitializer_0_XamlControlsResources;
                        xamlUserType0.DictionaryAdd = MapAdd_0_XamlControlsResources;
                        xamlUserType0.AddMemberName("UseCompactResources");
                        xamlType = xamlUserType0;
                        break;
                    }
                case 1:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 2:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 3:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 4:
                    {
                        XamlUserType xamlUserType4 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        xamlUserType4.StaticInitializer = StaticInitializer_4_Color;
                        xamlUserType4.AddMemberName("A");
                        xamlUserType4.AddMemberName("R");
                        xamlUserType4.AddMemberName("G");
                        xamlUserType4.AddMemberName("B");
                        xamlType = xamlUserType4;
                        break;
                    }
                case 5:
                    {
                        XamlUserType xamlUserType5 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType5.StaticInitializer = StaticInitializer_5_ValueType;
                        xamlType = xamlUserType5;
                        break;
                    }
                case 6:
                    {
                        XamlUserType xamlUserType6 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        xamlUserType6.StaticInitializer = StaticInitializer_6_Byte;
                        xamlUserType6.SetIsReturnTypeStub();
                        xamlType = xamlUserType6;
                        break;
                    }
                case 7:
                    {
                        XamlUserType xamlUserType7 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType7.Activator = Activate_7_AuthModel;
                        xamlUserType7.StaticInitializer = StaticInitializer_7_AuthModel;
                        xamlUserType7.AddMemberName("Username");
                        xamlUserType7.AddMemberName("Password");
                        xamlUserType7.SetIsLocalType();
                        xamlType = xamlUserType7;
                        break;
                    }
                case 8:
                    {
                        XamlUserType xamlUserType8 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType8.Activator = Activate_8_BaseViewModel;
                        xamlUserType8.StaticInitializer = StaticInitializer_8_BaseViewModel;
                        xamlUserType8.SetIsLocalType();
                        xamlType = xamlUserType8;
                        break;
                    }
                case 9:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 10:
                    {
                        XamlUserType xamlUserType10 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                        xamlUserType10.StaticInitializer = StaticInitializer_10_AuthDialog;
                        xamlUserType10.AddMemberName("Username");
                        xamlUserType10.AddMemberName("Password");
                        xamlUserType10.SetIsLocalType();
                        xamlType = xamlUserType10;
                        break;
                    }
                case 11:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 12:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 13:
                    {
                        XamlUserType xamlUserType13 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType13.Activator = Activate_13_InvertBoolConverter;
                        xamlUserType13.StaticInitializer = StaticInitializer_13_InvertBoolConverter;
                        xamlUserType13.SetIsLocalType();
                        xamlType = xamlUserType13;
                        break;
                    }
                case 14:
                    {
                        XamlUserType xamlUserType14 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType14.Activator = Activate_14_LogViewModel;
                        xamlUserType14.StaticInitializer = StaticInitializer_14_LogViewModel;
                        xamlUserType14.AddMemberName("DisplayLogs");
                        xamlUserType14.SetIsLocalType();
                        xamlType = xamlUserType14;
                        break;
                    }
                case 15:
                    {
                        XamlUserType xamlUserType15 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType15.StaticInitializer = StaticInitializer_15_List;
                        xamlUserType15.CollectionAdd = VectorAdd_15_List;
                        xamlUserType15.SetIsReturnTypeStub();
                        xamlType = xamlUserType15;
                        break;
                    }
                case 16:
                    {
                        XamlUserType xamlUserType16 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType16.Activator = Activate_16_Log;
                        xamlUserType16.StaticInitializer = StaticInitializer_16_Log;
                        xamlUserType16.AddMemberName("ID");
                        xamlUserType16.AddMemberName("LogLevel");
                        xamlUserType16.AddMemberName("LogType");
                        xamlUserType16.AddMemberName("Message");
                        xamlUserType16.AddMemberName("Stacktrace");
                        xamlUserType16.AddMemberName("TimeStamp");
                        xamlType = xamlUserType16;
                        break;
                    }
                case 17:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 18:
                    {
                        XamlUserType xamlUserType18 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType18.StaticInitializer = StaticInitializer_18_LogLevel;
                        xamlUserType18.AddEnumValue("Info", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info);
                        xamlUserType18.AddEnumValue("Warning", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning);
                        xamlUserType18.AddEnumValue("Error", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error);
                        xamlUserType18.AddEnumValue("Debug", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Debug);
                        xamlUserType18.AddEnumValue("Trace", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Trace);
                        xamlType = xamlUserType18;
                        break;
                    }
                case 19:
                    {
                        XamlUserType xamlUserType19 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        xamlUserType19.StaticInitializer = StaticInitializer_19_Enum;
                        xamlType = xamlUserType19;
                        break;
                    }
                case 20:
                    {
                        XamlUserType xamlUserType20 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType20.StaticInitializer = StaticInitializer_20_LogType;
                        xamlUserType20.AddEnumValue("All", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType.All);
                        xamlUserType20.AddEnumValue("App", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType.App);
                        xamlUserType20.AddEnumValue("ExternalAccessory", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType.ExternalAccessory);
                        xamlUserType20.AddEnumValue("Pos", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType.Pos);
                        xamlUserType20.AddEnumValue("Console", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType.Console);
                        xamlUserType20.AddEnumValue("WebService", global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType.WebService);
                        xamlType = xamlUserType20;
                        break;
                    }
                case 21:
                    {
                        XamlUserType xamlUserType21 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        xamlUserType21.StaticInitializer = StaticInitializer_21_DateTime;
                        xamlUserType21.SetIsReturnTypeStub();
                        xamlType = xamlUserType21;
                        break;
                    }
                case 22:
                    {
                        XamlUserType xamlUserType22 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                        xamlUserType22.Activator = Activate_22_TabView;
                        xamlUserType22.StaticInitializer = StaticInitializer_22_TabView;
                        xamlUserType22.SetContentPropertyName("Microsoft.UI.Xaml.Controls.TabView.TabItems");
                        xamlUserType22.AddMemberName("TabItems");
                        xamlUserType22.AddMemberName("IsAddTabButtonVisible");
                        xamlUserType22.AddMemberName("AddTabButtonCommand");
                        xamlUserType22.AddMemberName("AddTabButtonCommandParameter");
                        xamlUserType22.AddMemberName("AllowDropTabs");
                        xamlUserType22.AddMemberName("CanDragTabs");
                        xamlUserType22.AddMemberName("CanReorderTabs");
                        xamlUserType22.AddMemberName("CanTearOutTabs");
                        xamlUserType22.AddMemberName("CloseButtonOverlayMode");
                        xamlUserType22.AddMemberName("SelectedIndex");
                        xamlUserType22.AddMemberName("SelectedItem");
                        xamlUserType22.AddMemberName("TabItemTemplate");
                        xamlUserType22.AddMemberName("TabItemTemplateSelector");
                        xamlUserType22.AddMemberName("TabItemsSource");
                        xamlUserType22.AddMemberName("TabStripFooter");
                        xamlUserType22.AddMemberName("TabStripFooterTemplate");
                        xamlUserType22.AddMemberName("TabStripHeader");
                        xamlUserType22.AddMemberName("TabStripHeaderTemplate");
                        xamlUserType22.AddMemberName("TabWidthMode");
                        xamlType = xamlUserType22;
                        break;
                    }
                case 23:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 24:
                    {
                        XamlUserType xamlUserType24 = new XamlUserType(this, typeName, userType, null);
                        xamlUserType24.StaticInitializer = StaticInitializer_24_IList;
                        xamlUserType24.CollectionAdd = VectorAdd_24_IList;
                        xamlUserType24.SetIsReturnTypeStub();
                        xamlType = xamlUserType24;
                        break;
                    }
                case 25:
                    {
                        XamlUserType xamlUserType25 = new XamlUserType(this, typeName, userType, null);
                        xamlUserType25.StaticInitializer = StaticInitializer_25_ICommand;
                        xamlUserType25.SetIsReturnTypeStub();
                        xamlType = xamlUserType25;
                        break;
                    }
                case 26:
                    {
                        XamlUserType xamlUserType26 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType26.StaticInitializer = StaticInitializer_26_TabViewCloseButtonOverlayMode;
                        xamlUserType26.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode.Auto);
                        xamlUserType26.AddEnumValue("OnPointerOver", global::Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode.OnPointerOver);
                        xamlUserType26.AddEnumValue("Always", global::Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode.Always);
                        xamlType = xamlUserType26;
                        break;
                    }
                case 27:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 28:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 29:
                    {
                        XamlUserType xamlUserType29 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType29.StaticInitializer = StaticInitializer_29_TabViewWidthMode;
                        xamlUserType29.AddEnumValue("Equal", global::Microsoft.UI.Xaml.Controls.TabViewWidthMode.Equal);
                        xamlUserType29.AddEnumValue("SizeToContent", global::Microsoft.UI.Xaml.Controls.TabViewWidthMode.SizeToContent);
                        xamlUserType29.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.TabViewWidthMode.Compact);
                        xamlType = xamlUserType29;
                        break;
                    }
                case 30:
                    {
                        XamlUserType xamlUserType30 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ListViewItem"));
                        xamlUserType30.Activator = Activate_30_TabViewItem;
                        xamlUserType30.StaticInitializer = StaticInitializer_30_TabViewItem;
                        xamlUserType30.AddMemberName("Header");
                        xamlUserType30.AddMemberName("IsClosable");
                        xamlUserType30.AddMemberName("HeaderTemplate");
                        xamlUserType30.AddMemberName("IconSource");
                        xamlUserType30.AddMemberName("TabViewTemplateSettings");
                        xamlType = xamlUserType30;
                        break;
                    }
                case 31:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 32:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 33:
                    {
                        XamlUserType xamlUserType33 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                        xamlUserType33.StaticInitializer = StaticInitializer_33_TabViewItemTemplateSettings;
                        xamlUserType33.SetIsReturnTypeStub();
                        xamlType = xamlUserType33;
                        break;
                    }
                case 34:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 35:
                    {
                        XamlUserType xamlUserType35 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                        xamlUserType35.Activator = Activate_35_LogPage;
                        xamlUserType35.StaticInitializer = StaticInitializer_35_LogPage;
                        xamlUserType35.SetIsLocalType();
                        xamlType = xamlUserType35;
                        break;
                    }
                case 36:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 37:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 38:
                    {
                        XamlUserType xamlUserType38 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType38.Activator = Activate_38_BoolToVisibilityConverter;
                        xamlUserType38.StaticInitializer = StaticInitializer_38_BoolToVisibilityConverter;
                        xamlUserType38.SetIsLocalType();
                        xamlType = xamlUserType38;
                        break;
                    }
                case 39:
                    {
                        XamlUserType xamlUserType39 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType39.Activator = Activate_39_BoolToInvisibilityConverter;
                        xamlUserType39.StaticInitializer = StaticInitializer_39_BoolToInvisibilityConverter;
                        xamlUserType39.SetIsLocalType();
                        xamlType = xamlUserType39;
                        break;
                    }
                case 40:
                    {
                        XamlUserType xamlUserType40 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType40.Activator = Activate_40_ServiceStatusToColorConverter;
                        xamlUserType40.StaticInitializer = StaticInitializer_40_ServiceStatusToColorConverter;
                        xamlUserType40.SetIsLocalType();
                        xamlType = xamlUserType40;
                        break;
                    }
                case 41:
                    {
                        XamlUserType xamlUserType41 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType41.Activator = Activate_41_ServiceStatusToRectConverter;
                        xamlUserType41.StaticInitializer = StaticInitializer_41_ServiceStatusToRectConverter;
                        xamlUserType41.SetIsLocalType();
                        xamlType = xamlUserType41;
                        break;
                    }
                case 42:
                    {
                        XamlUserType xamlUserType42 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType42.Activator = Activate_42_SettingsConfigTypeToStringConverter;
                        xamlUserType42.StaticInitializer = StaticInitializer_42_SettingsConfigTypeToStringConverter;
                        xamlUserType42.SetIsLocalType();
                        xamlType = xamlUserType42;
                        break;
                    }
                case 43:
                    {
                        XamlUserType xamlUserType43 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType43.Activator = Activate_43_AddingToFolderStructureConverter;
                        xamlUserType43.StaticInitializer = StaticInitializer_43_AddingToFolderStructureConverter;
                        xamlUserType43.SetIsLocalType();
                        xamlType = xamlUserType43;
                        break;
                    }
                case 44:
                    {
                        XamlUserType xamlUserType44 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType44.Activator = Activate_44_StringToVisibilityConverter;
                        xamlUserType44.StaticInitializer = StaticInitializer_44_StringToVisibilityConverter;
                        xamlUserType44.SetIsLocalType();
                        xamlType = xamlUserType44;
                        break;
                    }
                case 45:
                    {
                        XamlUserType xamlUserType45 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType45.Activator = Activate_45_MineRaViewModel;
                        xamlUserType45.StaticInitializer = StaticInitializer_45_MineRaViewModel;
                        xamlUserType45.AddMemberName("FolderList");
                        xamlUserType45.AddMemberName("SelectedConfigs");
                        xamlUserType45.AddMemberName("UseFixedGrid");
                        xamlUserType45.AddMemberName("IsLoading");
                        xamlUserType45.SetIsLocalType();
                        xamlType = xamlUserType45;
                        break;
                    }
                case 46:
                    {
                        XamlUserType xamlUserType46 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>"));
                        xamlUserType46.StaticInitializer = StaticInitializer_46_ObservableCollection;
                        xamlUserType46.CollectionAdd = VectorAdd_46_ObservableCollection;
                        xamlUserType46.SetIsReturnTypeStub();
                        xamlType = xamlUserType46;
                        break;
                    }
                case 47:
                    {
                        XamlUserType xamlUserType47 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType47.Activator = Activate_47_Collection;
                        xamlUserType47.StaticInitializer = StaticInitializer_47_Collection;
                        xamlUserType47.CollectionAdd = VectorAdd_47_Collection;
                        xamlType = xamlUserType47;
                        break;
                    }
                case 48:
                    {
                        XamlUserType xamlUserType48 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType48.StaticInitializer = StaticInitializer_48_Breadcrumb;
                        xamlUserType48.AddMemberName("Id");
                        xamlUserType48.AddMemberName("Description");
                        xamlUserType48.AddMemberName("ShowArrow");
                        xamlUserType48.SetIsLocalType();
                        xamlType = xamlUserType48;
                        break;
                    }
                case 49:
                    {
                        XamlUserType xamlUserType49 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>"));
                        xamlUserType49.StaticInitializer = StaticInitializer_49_ObservableCollection;
                        xamlUserType49.CollectionAdd = VectorAdd_49_ObservableCollection;
                        xamlUserType49.SetIsReturnTypeStub();
                        xamlType = xamlUserType49;
                        break;
                    }
                case 50:
                    {
                        XamlUserType xamlUserType50 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType50.Activator = Activate_50_Collection;
                        xamlUserType50.StaticInitializer = StaticInitializer_50_Collection;
                        xamlUserType50.CollectionAdd = VectorAdd_50_Collection;
                        xamlType = xamlUserType50;
                        break;
                    }
                case 51:
                    {
                        XamlUserType xamlUserType51 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("MelriVik.Omni.Domain.DataModel.Base.Base.Entity"));
                        xamlUserType51.Activator = Activate_51_SettingsConfig;
                        xamlUserType51.StaticInitializer = StaticInitializer_51_SettingsConfig;
                        xamlUserType51.AddMemberName("Description");
                        xamlUserType51.AddMemberName("FolderId");
                        xamlUserType51.AddMemberName("BackupId");
                        xamlUserType51.AddMemberName("Url");
                        xamlUserType51.AddMemberName("HexColor");
                        xamlUserType51.AddMemberName("DisplayOrder");
                        xamlUserType51.AddMemberName("Timeout");
                        xamlUserType51.AddMemberName("LsKey");
                        xamlUserType51.AddMemberName("StoreId");
                        xamlUserType51.AddMemberName("TerminalId");
                        xamlUserType51.AddMemberName("BatchSize");
                        xamlUserType51.AddMemberName("UpdateFrequency");
                        xamlUserType51.AddMemberName("UrlType");
                        xamlUserType51.AddMemberName("SecurityStandard");
                        xamlUserType51.AddMemberName("SettingsConfigType");
                        xamlUserType51.AddMemberName("ComputerName");
                        xamlUserType51.AddMemberName("Port");
                        xamlUserType51.AddMemberName("WebServiceInstance");
                        xamlUserType51.AddMemberName("Page");
                        xamlUserType51.AddMemberName("Company");
                        xamlUserType51.AddMemberName("IsSaas");
                        xamlUserType51.AddMemberName("OtherParameters");
                        xamlUserType51.AddMemberName("Tenant");
                        xamlUserType51.AddMemberName("ManualAuthentication");
                        xamlUserType51.AddMemberName("UserName");
                        xamlUserType51.AddMemberName("Password");
                        xamlUserType51.AddMemberName("Parameters");
                        xamlUserType51.AddMemberName("AllowLegacyEdge");
                        xamlUserType51.AddMemberName("HardwareStationServiceName");
                        xamlUserType51.AddMemberName("HardwareStationRemoteComputer");
                        xamlUserType51.AddMemberName("HardwareStationComputer");
                        xamlUserType51.AddMemberName("HardwareStationPort");
                        xamlUserType51.AddMemberName("HardwareStationUsername");
                        xamlUserType51.AddMemberName("HardwareStationPassword");
                        xamlUserType51.AddMemberName("ServiceTierServiceName");
                        xamlUserType51.AddMemberName("ServiceTierRemoteComputer");
                        xamlUserType51.AddMemberName("ServiceTierComputer");
                        xamlUserType51.AddMemberName("ServiceTierPort");
                        xamlUserType51.AddMemberName("ServiceTierUsername");
                        xamlUserType51.AddMemberName("ServiceTierPassword");
                        xamlUserType51.AddMemberName("ServiceStatus");
                        xamlUserType51.AddMemberName("ServiceStatusMessage");
                        xamlUserType51.AddMemberName("GridRow");
                        xamlUserType51.AddMemberName("GridColumn");
                        xamlUserType51.AddMemberName("WebView2Arguments");
                        xamlUserType51.AddMemberName("BrowserType");
                        xamlUserType51.AddMemberName("EftSelectedDevice");
                        xamlUserType51.AddMemberName("EftIpAddress");
                        xamlUserType51.AddMemberName("EftMainPort");
                        xamlUserType51.AddMemberName("EftSecondaryPort");
                        xamlUserType51.AddMemberName("EftTimeout");
                        xamlUserType51.AddMemberName("EftMerchantId");
                        xamlUserType51.AddMemberName("EftTerminalId");
                        xamlUserType51.AddMemberName("EftReceiptLineWidth");
                        xamlUserType51.AddMemberName("EftUserFieldOnReceipt");
                        xamlUserType51.AddMemberName("EftSoftwareVersion");
                        xamlUserType51.AddMemberName("EftSoftwareName");
                        xamlUserType51.AddMemberName("EftSoftwareManufacturer");
                        xamlUserType51.AddMemberName("EftSerialNumber");
                        xamlUserType51.AddMemberName("EftPassword");
                        xamlUserType51.AddMemberName("EftHostAddress");
                        xamlUserType51.AddMemberName("EftEnvironment");
                        xamlUserType51.AddMemberName("EftApiKey");
                        xamlUserType51.AddMemberName("EftSaleId");
                        xamlUserType51.AddMemberName("EftConnection");
                        xamlUserType51.AddMemberName("EftKeyIdentifier");
                        xamlUserType51.AddMemberName("EftVersion");
                        xamlUserType51.AddMemberName("PrinterSelectedDevice");
                        xamlUserType51.AddMemberName("PrinterPrintWidth");
                        xamlUserType51.AddMemberName("PrinterNetworkAddress");
                        xamlUserType51.AddMemberName("PrinterModel");
                        xamlUserType51.AddMemberName("PrinterLanguage");
                        xamlUserType51.AddMemberName("PreventClosing");
                        xamlUserType51.AddMemberName("RunOnStartup");
                        xamlUserType51.AddMemberName("TabletMode");
                        xamlUserType51.AddMemberName("ShowBackButton");
                        xamlUserType51.AddMemberName("UseWebView2");
                        xamlUserType51.AddMemberName("OpenInNewWindow");
                        xamlUserType51.AddMemberName("DisableWhenOffline");
                        xamlUserType51.AddMemberName("EnableCache");
                        xamlUserType51.AddMemberName("LsCentralWsUrl");
                        xamlUserType51.AddMemberName("LsCentralOdataUrl");
                        xamlUserType51.AddMemberName("LsCentralCompanyId");
                        xamlUserType51.AddMemberName("LsCentralTenantId");
                        xamlUserType51.AddMemberName("LsCentralClientId");
                        xamlUserType51.AddMemberName("LsCentralClientSecret");
                        xamlUserType51.AddMemberName("LsCentralTimeout");
                        xamlUserType51.AddMemberName("LsCentralProtocol");
                        xamlUserType51.AddMemberName("Level");
                        xamlUserType51.AddMemberName("IsEnabled");
                        xamlUserType51.AddMemberName("UsernameToUse");
                        xamlType = xamlUserType51;
                        break;
                    }
                case 52:
                    {
                        XamlUserType xamlUserType52 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType52.StaticInitializer = StaticInitializer_52_Entity;
                        xamlUserType52.AddMemberName("Id");
                        xamlType = xamlUserType52;
                        break;
                    }
                case 53:
                    {
                        XamlUserType xamlUserType53 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType53.StaticInitializer = StaticInitializer_53_SettingsConfigUrlType;
                        xamlUserType53.AddEnumValue("Normal", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigUrlType.Normal);
                        xamlType = xamlUserType53;
                        break;
                    }
                case 54:
                    {
                        XamlUserType xamlUserType54 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType54.StaticInitializer = StaticInitializer_54_SettingsConfigSecurityStandard;
                        xamlUserType54.AddEnumValue("Http", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard.Http);
                        xamlUserType54.AddEnumValue("Https", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard.Https);
                        xamlType = xamlUserType54;
                        break;
                    }
                case 55:
                    {
                        XamlUserType xamlUserType55 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType55.StaticInitializer = StaticInitializer_55_SettingsConfigType;
                        xamlUserType55.AddEnumValue("WebClient", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType.WebClient);
                        xamlUserType55.AddEnumValue("ExternalApplication", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType.ExternalApplication);
                        xamlUserType55.AddEnumValue("Folder", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType.Folder);
                        xamlUserType55.AddEnumValue("PowerShell", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType.PowerShell);
                        xamlUserType55.AddEnumValue("RemoteConfiguration", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType.RemoteConfiguration);
                        xamlType = xamlUserType55;
                        break;
                    }
                case 56:
                    {
                        XamlUserType xamlUserType56 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType56.StaticInitializer = StaticInitializer_56_SettingsConfigServiceStatus;
                        xamlUserType56.AddEnumValue("None", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus.None);
                        xamlUserType56.AddEnumValue("Offline", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus.Offline);
                        xamlUserType56.AddEnumValue("Partial", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus.Partial);
                        xamlUserType56.AddEnumValue("Online", global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus.Online);
                        xamlType = xamlUserType56;
                        break;
                    }
                case 57:
                    {
                        XamlUserType xamlUserType57 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType57.StaticInitializer = StaticInitializer_57_BrowserType;
                        xamlUserType57.AddEnumValue("Internal", global::MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType.Internal);
                        xamlUserType57.AddEnumValue("Chrome", global::MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType.Chrome);
                        xamlUserType57.AddEnumValue("Edge", global::MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType.Edge);
                        xamlType = xamlUserType57;
                        break;
                    }
                case 58:
                    {
                        XamlUserType xamlUserType58 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                        xamlUserType58.Activator = Activate_58_MineRaFixedGrid;
                        xamlUserType58.StaticInitializer = StaticInitializer_58_MineRaFixedGrid;
                        xamlUserType58.AddMemberName("Items");
                        xamlUserType58.SetIsLocalType();
                        xamlType = xamlUserType58;
                        break;
                    }
                case 59:
                    {
                        XamlUserType xamlUserType59 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                        xamlUserType59.Activator = Activate_59_ProgressRing;
                        xamlUserType59.StaticInitializer = StaticInitializer_59_ProgressRing;
                        xamlUserType59.AddMemberName("IsActive");
                        xamlUserType59.AddMemberName("IsIndeterminate");
                        xamlUserType59.AddMemberName("Maximum");
                        xamlUserType59.AddMemberName("Minimum");
                        xamlUserType59.AddMemberName("TemplateSettings");
                        xamlUserType59.AddMemberName("Value");
                        xamlType = xamlUserType59;
                        break;
                    }
                case 60:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 61:
                    {
                        XamlUserType xamlUserType61 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                        xamlUserType61.StaticInitializer = StaticInitializer_61_ProgressRingTemplateSettings;
                        xamlUserType61.SetIsReturnTypeStub();
                        xamlType = xamlUserType61;
                        break;
                    }
                case 62:
                    {
                        XamlUserType xamlUserType62 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                        xamlUserType62.Activator = Activate_62_DorroRen;
                        xamlUserType62.StaticInitializer = StaticInitializer_62_DorroRen;
                        xamlUserType62.SetIsLocalType();
                        xamlType = xamlUserType62;
                        break;
                    }
                case 63:
                    {
                        XamlUserType xamlUserType63 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                        xamlUserType63.Activator = Activate_63_WebView2;
                        xamlUserType63.StaticInitializer = StaticInitializer_63_WebView2;
                        xamlUserType63.AddMemberName("CanGoBack");
                        xamlUserType63.AddMemberName("CanGoForward");
                        xamlUserType63.AddMemberName("CoreWebView2");
                        xamlUserType63.AddMemberName("DefaultBackgroundColor");
                        xamlUserType63.AddMemberName("Source");
                        xamlType = xamlUserType63;
                        break;
                    }
                case 64:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 65:
                    {
                        XamlUserType xamlUserType65 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType65.StaticInitializer = StaticInitializer_65_CoreWebView2;
                        xamlUserType65.SetIsReturnTypeStub();
                        xamlType = xamlUserType65;
                        break;
                    }
                case 66:
                    {
                        XamlUserType xamlUserType66 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType66.StaticInitializer = StaticInitializer_66_Uri;
                        xamlUserType66.SetIsReturnTypeStub();
                        xamlType = xamlUserType66;
                        break;
                    }
                case 67:
                    {
                        XamlUserType xamlUserType67 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                        xamlUserType67.Activator = Activate_67_SecondaryWebPage;
                        xamlUserType67.StaticInitializer = StaticInitializer_67_SecondaryWebPage;
                        xamlUserType67.SetIsLocalType();
                        xamlType = xamlUserType67;
                        break;
                    }
                case 68:
                    {
                        XamlUserType xamlUserType68 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType68.Activator = Activate_68_NullToVisibilityConverter;
                        xamlUserType68.StaticInitializer = StaticInitializer_68_NullToVisibilityConverter;
                        xamlUserType68.SetIsLocalType();
                        xamlType = xamlUserType68;
                        break;
                    }
                case 69:
                    {
                        XamlUserType xamlUserType69 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType69.Activator = Activate_69_UrlTypeToVisibilityConverter;
                        xamlUserType69.StaticInitializer = StaticInitializer_69_UrlTypeToVisibilityConverter;
                        xamlUserType69.SetIsLocalType();
                        xamlType = xamlUserType69;
                        break;
                    }
                case 70:
                    {
                        XamlUserType xamlUserType70 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType70.Activator = Activate_70_ConfigTypeToVisibilityConverter;
                        xamlUserType70.StaticInitializer = StaticInitializer_70_ConfigTypeToVisibilityConverter;
                        xamlUserType70.SetIsLocalType();
                        xamlType = xamlUserType70;
                        break;
                    }
                case 71:
                    {
                        XamlUserType xamlUserType71 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType71.Activator = Activate_71_ConfigTypeToInvisibilityConverter;
                        xamlUserType71.StaticInitializer = StaticInitializer_71_ConfigTypeToInvisibilityConverter;
                        xamlUserType71.SetIsLocalType();
                        xamlType = xamlUserType71;
                        break;
                    }
                case 72:
                    {
                        XamlUserType xamlUserType72 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType72.Activator = Activate_72_ColorTypeToHexConverter;
                        xamlUserType72.StaticInitializer = StaticInitializer_72_ColorTypeToHexConverter;
                        xamlUserType72.SetIsLocalType();
                        xamlType = xamlUserType72;
                        break;
                    }
                case 73:
                    {
                        XamlUserType xamlUserType73 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType73.Activator = Activate_73_DevToolsBehaviorConverter;
                        xamlUserType73.StaticInitializer = StaticInitializer_73_DevToolsBehaviorConverter;
                        xamlUserType73.SetIsLocalType();
                        xamlType = xamlUserType73;
                        break;
                    }
                case 74:
                    {
                        XamlUserType xamlUserType74 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType74.Activator = Activate_74_BrowserTypeConverter;
                        xamlUserType74.StaticInitializer = StaticInitializer_74_BrowserTypeConverter;
                        xamlUserType74.SetIsLocalType();
                        xamlType = xamlUserType74;
                        break;
                    }
                case 75:
                    {
                        XamlUserType xamlUserType75 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType75.Activator = Activate_75_FolderToPathConverter;
                        xamlUserType75.StaticInitializer = StaticInitializer_75_FolderToPathConverter;
                        xamlUserType75.SetIsLocalType();
                        xamlType = xamlUserType75;
                        break;
                    }
                case 76:
                    {
                        XamlUserType xamlUserType76 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType76.Activator = Activate_76_ConfigToIconConverter;
                        xamlUserType76.StaticInitializer = StaticInitializer_76_ConfigToIconConverter;
                        xamlUserType76.SetIsLocalType();
                        xamlType = xamlUserType76;
                        break;
                    }
                case 77:
                    {
                        XamlUserType xamlUserType77 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType77.Activator = Activate_77_HexToColorBrushConverter;
                        xamlUserType77.StaticInitializer = StaticInitializer_77_HexToColorBrushConverter;
                        xamlUserType77.SetIsLocalType();
                        xamlType = xamlUserType77;
                        break;
                    }
                case 78:
                    {
                        XamlUserType xamlUserType78 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType78.Activator = Activate_78_SettingsConfigLevelToMargin;
                        xamlUserType78.StaticInitializer = StaticInitializer_78_SettingsConfigLevelToMargin;
                        xamlUserType78.SetIsLocalType();
                        xamlType = xamlUserType78;
                        break;
                    }
                case 79:
                    {
                        XamlUserType xamlUserType79 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType79.Activator = Activate_79_SettingsViewModel;
                        xamlUserType79.StaticInitializer = StaticInitializer_79_SettingsViewModel;
                        xamlUserType79.AddMemberName("DetailTitle");
                        xamlUserType79.AddMemberName("Configs");
                        xamlUserType79.AddMemberName("FolderConfigs");
                        xamlUserType79.AddMemberName("BackupConfigs");
                        xamlUserType79.AddMemberName("UrlProperties");
                        xamlUserType79.AddMemberName("UrlInvalid");
                        xamlUserType79.AddMemberName("UrlError");
                        xamlUserType79.AddMemberName("SelectedConfigUrl");
                        xamlUserType79.AddMemberName("SelectedConfig");
                        xamlUserType79.AddMemberName("SelectedFolder");
                        xamlUserType79.AddMemberName("SelectedBackup");
                        xamlUserType79.AddMemberName("AppSettings");
                        xamlUserType79.AddMemberName("SecurityStandards");
                        xamlUserType79.AddMemberName("ConfigTypes");
                        xamlUserType79.AddMemberName("DevToolsBehaviors");
                        xamlUserType79.AddMemberName("BrowserTypes");
                        xamlUserType79.AddMemberName("ClosingPosDisabled");
                        xamlUserType79.AddMemberName("SelectedSettingsConfigType");
                        xamlUserType79.AddMemberName("CopyExistingConfig");
                        xamlUserType79.AddMemberName("ConfigToCopy");
                        xamlUserType79.AddMemberName("NewConfigDescription");
                        xamlUserType79.AddMemberName("IsCheckingServices");
                        xamlUserType79.AddMemberName("WebView2Description");
                        xamlUserType79.AddMemberName("VersionString");
                        xamlUserType79.SetIsLocalType();
                        xamlType = xamlUserType79;
                        break;
                    }
                case 80:
                    {
                        XamlUserType xamlUserType80 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType80.StaticInitializer = StaticInitializer_80_SimplifiedUrlModel;
                        xamlUserType80.SetIsReturnTypeStub();
                        xamlUserType80.SetIsLocalType();
                        xamlType = xamlUserType80;
                        break;
                    }
                case 81:
                    {
                        XamlUserType xamlUserType81 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("MelriVik.Omni.Domain.DataModel.Base.Base.Entity"));
                        xamlUserType81.StaticInitializer = StaticInitializer_81_AppSettings;
                        xamlUserType81.SetIsReturnTypeStub();
                        xamlType = xamlUserType81;
                        break;
                    }
                case 82:
                    {
                        XamlUserType xamlUserType82 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType82.StaticInitializer = StaticInitializer_82_List;
                        xamlUserType82.CollectionAdd = VectorAdd_82_List;
                        xamlUserType82.SetIsReturnTypeStub();
                        xamlType = xamlUserType82;
                        break;
                    }
                case 83:
                    {
                        XamlUserType xamlUserType83 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType83.StaticInitializer = StaticInitializer_83_List;
                        xamlUserType83.CollectionAdd = VectorAdd_83_List;
                        xamlUserType83.SetIsReturnTypeStub();
                        xamlType = xamlUserType83;
                        break;
                    }
                case 84:
                    {
                        XamlUserType xamlUserType84 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType84.StaticInitializer = StaticInitializer_84_List;
                        xamlUserType84.CollectionAdd = VectorAdd_84_List;
                        xamlUserType84.SetIsReturnTypeStub();
                        xamlType = xamlUserType84;
                        break;
                    }
                case 85:
                    {
                        XamlUserType xamlUserType85 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType85.StaticInitializer = StaticInitializer_85_DevToolsBehaviorEnum;
                        xamlUserType85.AddEnumValue("Disabled", global::MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum.Disabled);
                        xamlUserType85.AddEnumValue("Enabled", global::MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum.Enabled);
                        xamlUserType85.AddEnumValue("OpenOnStart", global::MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum.OpenOnStart);
                        xamlType = xamlUserType85;
                        break;
                    }
                case 86:
                    {
                        XamlUserType xamlUserType86 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType86.StaticInitializer = StaticInitializer_86_List;
                        xamlUserType86.CollectionAdd = VectorAdd_86_List;
                        xamlUserType86.SetIsReturnTypeStub();
                        xamlType = xamlUserType86;
                        break;
                    }
                case 87:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 88:
                    {
                        XamlUserType xamlUserType88 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                        xamlUserType88.Activator = Activate_88_RemoteConfigurationView;
                        xamlUserType88.StaticInitializer = StaticInitializer_88_RemoteConfigurationView;
                        xamlUserType88.AddMemberName("AppSettings");
                        xamlUserType88.AddMemberName("Config");
                        xamlUserType88.AddMemberName("MachineName");
                        xamlUserType88.SetIsLocalType();
                        xamlType = xamlUserType88;
                        break;
                    }
                case 89:
                    {
                        XamlUserType xamlUserType89 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                        xamlUserType89.Activator = Activate_89_ColorPicker;
                        xamlUserType89.StaticInitializer = StaticInitializer_89_ColorPicker;
                        xamlUserType89.AddMemberName("ColorSpectrumShape");
                        xamlUserType89.AddMemberName("IsColorPreviewVisible");
                        xamlUserType89.AddMemberName("IsColorChannelTextInputVisible");
                        xamlUserType89.AddMemberName("IsHexInputVisible");
                        xamlUserType89.AddMemberName("Color");
                        xamlUserType89.AddMemberName("ColorSpectrumComponents");
                        xamlUserType89.AddMemberName("IsAlphaEnabled");
                        xamlUserType89.AddMemberName("IsAlphaSliderVisible");
                        xamlUserType89.AddMemberName("IsAlphaTextInputVisible");
                        xamlUserType89.AddMemberName("IsColorSliderVisible");
                        xamlUserType89.AddMemberName("IsColorSpectrumVisible");
                        xamlUserType89.AddMemberName("IsMoreButtonVisible");
                        xamlUserType89.AddMemberName("MaxHue");
                        xamlUserType89.AddMemberName("MaxSaturation");
                        xamlUserType89.AddMemberName("MaxValue");
                        xamlUserType89.AddMemberName("MinHue");
                        xamlUserType89.AddMemberName("MinSaturation");
                        xamlUserType89.AddMemberName("MinValue");
                        xamlUserType89.AddMemberName("Orientation");
                        xamlUserType89.AddMemberName("PreviousColor");
                        xamlType = xamlUserType89;
                        break;
                    }
                case 90:
                    {
                        XamlUserType xamlUserType90 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType90.StaticInitializer = StaticInitializer_90_ColorSpectrumShape;
                        xamlUserType90.AddEnumValue("Box", global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape.Box);
                        xamlUserType90.AddEnumValue("Ring", global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape.Ring);
                        xamlType = xamlUserType90;
                        break;
                    }
                case 91:
                    {
                        XamlUserType xamlUserType91 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType91.StaticInitializer = StaticInitializer_91_ColorSpectrumComponents;
                        xamlUserType91.AddEnumValue("HueValue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.HueValue);
                        xamlUserType91.AddEnumValue("ValueHue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.ValueHue);
                        xamlUserType91.AddEnumValue("HueSaturation", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.HueSaturation);
                        xamlUserType91.AddEnumValue("SaturationHue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.SaturationHue);
                        xamlUserType91.AddEnumValue("SaturationValue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.SaturationValue);
                        xamlUserType91.AddEnumValue("ValueSaturation", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.ValueSaturation);
                        xamlType = xamlUserType91;
                        break;
                    }
                case 92:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 93:
                    {
                        XamlUserType xamlUserType93 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                        xamlUserType93.SetBoxedType(GetXamlTypeByName("Windows.UI.Color"));
                        xamlUserType93.BoxInstance = xamlUserType93.BoxType<global::Windows.UI.Color>;
                        xamlUserType93.StaticInitializer = StaticInitializer_93_Nullable;
                        xamlUserType93.SetIsReturnTypeStub();
                        xamlType = xamlUserType93;
                        break;
                    }
                case 94:
                    {
                        XamlUserType xamlUserType94 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                        xamlUserType94.Activator = Activate_94_SettingsPage;
                        xamlUserType94.StaticInitializer = StaticInitializer_94_SettingsPage;
                        xamlUserType94.SetIsLocalType();
                        xamlType = xamlUserType94;
                        break;
                    }
                case 95:
                    {
                        XamlUserType xamlUserType95 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                        xamlUserType95.Activator = Activate_95_ScrollView;
                        xamlUserType95.StaticInitializer = StaticInitializer_95_ScrollView;
                        xamlUserType95.SetContentPropertyName("Microsoft.UI.Xaml.Controls.ScrollView.Content");
                        xamlUserType95.AddMemberName("Content");
                        xamlUserType95.AddMemberName("ComputedHorizontalScrollBarVisibility");
                        xamlUserType95.AddMemberName("ComputedHorizontalScrollMode");
                        xamlUserType95.AddMemberName("ComputedVerticalScrollBarVisibility");
                        xamlUserType95.AddMemberName("ComputedVerticalScrollMode");
                        xamlUserType95.AddMemberName("ContentOrientation");
                        xamlUserType95.AddMemberName("CurrentAnchor");
                        xamlUserType95.AddMemberName("ExpressionAnimationSources");
                        xamlUserType95.AddMemberName("ExtentHeight");
                        xamlUserType95.AddMemberName("ExtentWidth");
                        xamlUserType95.AddMemberName("HorizontalAnchorRatio");
                        xamlUserType95.AddMemberName("HorizontalOffset");
                        xamlUserType95.AddMemberName("HorizontalScrollBarVisibility");
                        xamlUserType95.AddMemberName("HorizontalScrollChainMode");
                        xamlUserType95.AddMemberName("HorizontalScrollMode");
                        xamlUserType95.AddMemberName("HorizontalScrollRailMode");
                        xamlUserType95.AddMemberName("IgnoredInputKinds");
                        xamlUserType95.AddMemberName("MaxZoomFactor");
                        xamlUserType95.AddMemberName("MinZoomFactor");
                        xamlUserType95.AddMemberName("ScrollPresenter");
                        xamlUserType95.AddMemberName("ScrollableHeight");
                        xamlUserType95.AddMemberName("ScrollableWidth");
                        xamlUserType95.AddMemberName("State");
                        xamlUserType95.AddMemberName("VerticalAnchorRatio");
                        xamlUserType95.AddMemberName("VerticalOffset");
                        xamlUserType95.AddMemberName("VerticalScrollBarVisibility");
                        xamlUserType95.AddMemberName("VerticalScrollChainMode");
                        xamlUserType95.AddMemberName("VerticalScrollMode");
                        xamlUserType95.AddMemberName("VerticalScrollRailMode");
                        xamlUserType95.AddMemberName("ViewportHeight");
                        xamlUserType95.AddMemberName("ViewportWidth");
                        xamlUserType95.AddMemberName("ZoomChainMode");
                        xamlUserType95.AddMemberName("ZoomFactor");
                        xamlUserType95.AddMemberName("ZoomMode");
                        xamlType = xamlUserType95;
                        break;
                    }
                case 96:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 97:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 98:
                    {
                        XamlUserType xamlUserType98 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType98.StaticInitializer = StaticInitializer_98_ScrollingScrollMode;
                        xamlUserType98.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.ScrollingScrollMode.Enabled);
                        xamlUserType98.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.ScrollingScrollMode.Disabled);
                        xamlUserType98.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.ScrollingScrollMode.Auto);
                        xamlType = xamlUserType98;
                        break;
                    }
                case 99:
                    {
                        XamlUserType xamlUserType99 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType99.StaticInitializer = StaticInitializer_99_ScrollingContentOrientation;
                        xamlUserType99.AddEnumValue("Vertical", global::Microsoft.UI.Xaml.Controls.ScrollingContentOrientation.Vertical);
                        xamlUserType99.AddEnumValue("Horizontal", global::Microsoft.UI.Xaml.Controls.ScrollingContentOrientation.Horizontal);
                        xamlUserType99.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.ScrollingContentOrientation.None);
                        xamlUserType99.AddEnumValue("Both", global::Microsoft.UI.Xaml.Controls.ScrollingContentOrientation.Both);
                        xamlType = xamlUserType99;
                        break;
                    }
                case 100:
                    {
                        XamlUserType xamlUserType100 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Composition.CompositionObject"));
                        xamlUserType100.StaticInitializer = StaticInitializer_100_CompositionPropertySet;
                        xamlUserType100.SetIsReturnTypeStub();
                        xamlType = xamlUserType100;
                        break;
                    }
                case 101:
                    {
                        XamlUserType xamlUserType101 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                        xamlUserType101.StaticInitializer = StaticInitializer_101_CompositionObject;
                        xamlType = xamlUserType101;
                        break;
                    }
                case 102:
                    {
                        XamlUserType xamlUserType102 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType102.StaticInitializer = StaticInitializer_102_ScrollingScrollBarVisibility;
                        xamlUserType102.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility.Auto);
                        xamlUserType102.AddEnumValue("Visible", global::Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility.Visible);
                        xamlUserType102.AddEnumValue("Hidden", global::Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility.Hidden);
                        xamlType = xamlUserType102;
                        break;
                    }
                case 103:
                    {
                        XamlUserType xamlUserType103 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType103.StaticInitializer = StaticInitializer_103_ScrollingChainMode;
                        xamlUserType103.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.ScrollingChainMode.Auto);
                        xamlUserType103.AddEnumValue("Always", global::Microsoft.UI.Xaml.Controls.ScrollingChainMode.Always);
                        xamlUserType103.AddEnumValue("Never", global::Microsoft.UI.Xaml.Controls.ScrollingChainMode.Never);
                        xamlType = xamlUserType103;
                        break;
                    }
                case 104:
                    {
                        XamlUserType xamlUserType104 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType104.StaticInitializer = StaticInitializer_104_ScrollingRailMode;
                        xamlUserType104.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.ScrollingRailMode.Enabled);
                        xamlUserType104.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.ScrollingRailMode.Disabled);
                        xamlType = xamlUserType104;
                        break;
                    }
                case 105:
                    {
                        XamlUserType xamlUserType105 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType105.StaticInitializer = StaticInitializer_105_ScrollingInputKinds;
                        xamlUserType105.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.None);
                        xamlUserType105.AddEnumValue("Touch", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.Touch);
                        xamlUserType105.AddEnumValue("Pen", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.Pen);
                        xamlUserType105.AddEnumValue("MouseWheel", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.MouseWheel);
                        xamlUserType105.AddEnumValue("Keyboard", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.Keyboard);
                        xamlUserType105.AddEnumValue("Gamepad", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.Gamepad);
                        xamlUserType105.AddEnumValue("All", global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds.All);
                        xamlType = xamlUserType105;
                        break;
                    }
                case 106:
                    {
                        XamlUserType xamlUserType106 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                        xamlUserType106.StaticInitializer = StaticInitializer_106_ScrollPresenter;
                        xamlUserType106.SetContentPropertyName("Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter.Content");
                        xamlUserType106.AddMemberName("Content");
                        xamlUserType106.SetIsReturnTypeStub();
                        xamlType = xamlUserType106;
                        break;
                    }
                case 107:
                    {
                        XamlUserType xamlUserType107 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType107.StaticInitializer = StaticInitializer_107_ScrollingInteractionState;
                        xamlUserType107.AddEnumValue("Idle", global::Microsoft.UI.Xaml.Controls.ScrollingInteractionState.Idle);
                        xamlUserType107.AddEnumValue("Interaction", global::Microsoft.UI.Xaml.Controls.ScrollingInteractionState.Interaction);
                        xamlUserType107.AddEnumValue("Inertia", global::Microsoft.UI.Xaml.Controls.ScrollingInteractionState.Inertia);
                        xamlUserType107.AddEnumValue("Animation", global::Microsoft.UI.Xaml.Controls.ScrollingInteractionState.Animation);
                        xamlType = xamlUserType107;
                        break;
                    }
                case 108:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 109:
                    {
                        XamlUserType xamlUserType109 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                        xamlUserType109.StaticInitializer = StaticInitializer_109_ScrollingZoomMode;
                        xamlUserType109.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.ScrollingZoomMode.Enabled);
                        xamlUserType109.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.ScrollingZoomMode.Disabled);
                        xamlType = xamlUserType109;
                        break;
                    }
                case 110:
                    {
                        XamlUserType xamlUserType110 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType110.Activator = Activate_110_WebViewModel;
                        xamlUserType110.StaticInitializer = StaticInitializer_110_WebViewModel;
                        xamlUserType110.AddMemberName("Title");
                        xamlUserType110.AddMemberName("CancelButtonText");
                        xamlUserType110.AddMemberName("SplashText");
                        xamlUserType110.AddMemberName("IsPopupVisible");
                        xamlUserType110.AddMemberName("IsLoading");
                        xamlUserType110.AddMemberName("ConfigColor");
                        xamlUserType110.AddMemberName("CancelVisible");
                        xamlUserType110.AddMemberName("ShowBackButton");
                        xamlUserType110.AddMemberName("AuthenticationUsername");
                        xamlUserType110.AddMemberName("AuthenticationPassword");
                        xamlUserType110.AddMemberName("ShowCloseButton");
                        xamlUserType110.SetIsLocalType();
                        xamlType = xamlUserType110;
                        break;
                    }
                case 111:
                    {
                        XamlUserType xamlUserType111 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                        xamlUserType111.Activator = Activate_111_WebPage;
                        xamlUserType111.StaticInitializer = StaticInitializer_111_WebPage;
                        xamlUserType111.AddMemberName("Config");
                        xamlUserType111.AddMemberName("Window");
                        xamlUserType111.SetIsLocalType();
                        xamlType = xamlUserType111;
                        break;
                    }
                case 112:
                    {
                        XamlUserType xamlUserType112 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                        xamlUserType112.Activator = Activate_112_MainWindow;
                        xamlUserType112.StaticInitializer = StaticInitializer_112_MainWindow;
                        xamlUserType112.AddMemberName("MainWindowContentFrame");
                        xamlUserType112.SetIsLocalType();
                        xamlType = xamlUserType112;
                        break;
                    }
                case 113:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 114:
                    {
                        XamlUserType xamlUserType114 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                        xamlUserType114.StaticInitializer = StaticInitializer_114_DualDisplayLightWindow;
                        xamlUserType114.AddMemberName("CoreWebView2");
                        xamlUserType114.SetIsLocalType();
                        xamlType = xamlUserType114;
                        break;
                    }
                case 115:
                    {
                        XamlUserType xamlUserType115 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                        xamlUserType115.StaticInitializer = StaticInitializer_115_DualDisplayWindow;
                        xamlUserType115.SetIsLocalType();
                        xamlType = xamlUserType115;
                        break;
                    }
                case 116:
                    {
                        xamlType = new XamlSystemBaseType(typeName, userType);
                        break;
                    }
                case 117:
                    {
                        XamlUserType xamlUserType117 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("SytaNia.Desktop.Reunion.Pages.BaseViewModel"));
                        xamlUserType117.Activator = Activate_117_MineRaGridItemModel;
                        xamlUserType117.StaticInitializer = StaticInitializer_117_MineRaGridItemModel;
                        xamlUserType117.AddMemberName("SettingsConfig");
                        xamlUserType117.AddMemberName("FontSize");
                        xamlUserType117.SetIsLocalType();
                        xamlType = xamlUserType117;
                        break;
                    }
                case 118:
                    {
                        XamlUserType xamlUserType118 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                        xamlUserType118.Activator = Activate_118_MineRaGridItem;
                        xamlUserType118.StaticInitializer = StaticInitializer_118_MineRaGridItem;
                        xamlUserType118.AddMemberName("SettingsConfig");
                        xamlUserType118.SetIsLocalType();
                        xamlType = xamlUserType118;
                        break;
                    }
                case 119:
                    {
                        XamlUserType xamlUserType119 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                        xamlUserType119.Activator = Activate_119_TreeViewNode;
                        xamlUserType119.StaticInitializer = StaticInitializer_119_TreeViewNode;
                        xamlUserType119.AddMemberName("Children");
                        xamlUserType119.AddMemberName("Content");
                        xamlUserType119.AddMemberName("Depth");
                        xamlUserType119.AddMemberName("HasChildren");
                        xamlUserType119.AddMemberName("HasUnrealizedChildren");
                        xamlUserType119.AddMemberName("IsExpanded");
                        xamlUserType119.AddMemberName("Parent");
                        xamlUserType119.SetIsBindable();
                        xamlType = xamlUserType119;
                        break;
                    }
                case 120:
                    {
                        XamlUserType xamlUserType120 = new XamlUserType(this, typeName, userType, null);
                        xamlUserType120.StaticInitializer = StaticInitializer_120_IList;
                        xamlUserType120.CollectionAdd = VectorAdd_120_IList;
                        xamlUserType120.SetIsReturnTypeStub();
                        xamlType = xamlUserType120;
                        break;
                    }
            }
            return xamlType;
        }
    }
}

#pragma warning restore 1591

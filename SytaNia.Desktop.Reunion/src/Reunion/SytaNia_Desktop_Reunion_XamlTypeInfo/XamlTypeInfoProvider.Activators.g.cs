#pragma warning disable 1591

namespace SytaNia.Desktop.Reunion.SytaNia_Desktop_Reunion_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private object Activate_58_MineRaFixedGrid() { return new global::SytaNia.Desktop.Reunion.Views.MineRaFixedGrid(); }

        private object Activate_59_ProgressRing() { return new global::Microsoft.UI.Xaml.Controls.ProgressRing(); }

        private object Activate_62_DorroRen() { return new global::SytaNia.Desktop.Reunion.Pages.DorroRen(); }

        private object Activate_63_WebView2() { return new global::Microsoft.UI.Xaml.Controls.WebView2(); }

        private object Activate_67_SecondaryWebPage() { return new global::SytaNia.Desktop.Reunion.Pages.SecondaryWebPage(); }

        private object Activate_68_NullToVisibilityConverter() { return new global::SytaNia.Desktop.Converter.NullToVisibilityConverter(); }

        private object Activate_69_UrlTypeToVisibilityConverter() { return new global::SytaNia.Desktop.Converter.UrlTypeToVisibilityConverter(); }

        private object Activate_70_ConfigTypeToVisibilityConverter() { return new global::SytaNia.Desktop.Converter.ConfigTypeToVisibilityConverter(); }

        private object Activate_71_ConfigTypeToInvisibilityConverter() { return new global::SytaNia.Desktop.Converter.ConfigTypeToInvisibilityConverter(); }

        private object Activate_72_ColorTypeToHexConverter() { return new global::SytaNia.Desktop.Converter.ColorTypeToHexConverter(); }

        private object Activate_73_DevToolsBehaviorConverter() { return new global::SytaNia.Desktop.Converter.DevToolsBehaviorConverter(); }

        private object Activate_74_BrowserTypeConverter() { return new global::SytaNia.Desktop.Converter.BrowserTypeConverter(); }

        private object Activate_75_FolderToPathConverter() { return new global::SytaNia.Desktop.Converter.FolderToPathConverter(); }

        private object Activate_76_ConfigToIconConverter() { return new global::SytaNia.Desktop.Converter.ConfigToIconConverter(); }

        private object Activate_77_HexToColorBrushConverter() { return new global::SytaNia.Desktop.Converter.HexToColorBrushConverter(); }

        private object Activate_78_SettingsConfigLevelToMargin() { return new global::SytaNia.Desktop.Reunion.Converter.SettingsConfigLevelToMargin(); }

        private object Activate_79_SettingsViewModel() { return new global::SytaNia.Desktop.Reunion.Pages.SettingsViewModel(); }

        private object Activate_81_AppSettings() { return new global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings(); }

        private object Activate_82_List() { return new global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard>(); }

        private object Activate_83_List() { return new global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType>(); }

        private object Activate_84_List() { return new global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum>(); }

        private object Activate_86_List() { return new global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType>(); }

        private object Activate_88_RemoteConfigurationView() { return new global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView(); }

        private object Activate_89_ColorPicker() { return new global::Microsoft.UI.Xaml.Controls.ColorPicker(); }

        private object Activate_94_SettingsPage() { return new global::SytaNia.Desktop.Reunion.Pages.SettingsPage(); }

        private object Activate_95_ScrollView() { return new global::Microsoft.UI.Xaml.Controls.ScrollView(); }

        private object Activate_106_ScrollPresenter() { return new global::Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter(); }

        private object Activate_110_WebViewModel() { return new global::SytaNia.Desktop.Reunion.Pages.WebViewModel(); }

        private object Activate_111_WebPage() { return new global::SytaNia.Desktop.Reunion.Pages.WebPage(); }

        private object Activate_112_MainWindow() { return new global::SytaNia.Desktop.Reunion.Screens.MainWindow(); }

        private object Activate_117_MineRaGridItemModel() { return new global::SytaNia.Desktop.Reunion.Views.MineRaGridItemModel(); }

        private object Activate_118_MineRaGridItem() { return new global::SytaNia.Desktop.Reunion.Views.MineRaGridItem(); }

        private object Activate_119_TreeViewNode() { return new global::Microsoft.UI.Xaml.Controls.TreeViewNode(); }

        private void StaticInitializer_0_XamlControlsResources() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources).TypeHandle); }

        private void StaticInitializer_4_Color() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Windows.UI.Color).TypeHandle); }

        private void StaticInitializer_5_ValueType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle); }

        private void StaticInitializer_6_Byte() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(byte).TypeHandle); }

        private void StaticInitializer_7_AuthModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Dialog.AuthModel).TypeHandle); }

        private void StaticInitializer_8_BaseViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.BaseViewModel).TypeHandle); }

        private void StaticInitializer_10_AuthDialog() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Dialog.AuthDialog).TypeHandle); }

        private void StaticInitializer_13_InvertBoolConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.InvertBoolConverter).TypeHandle); }

        private void StaticInitializer_14_LogViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.LogViewModel).TypeHandle); }

        private void StaticInitializer_15_List() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Log.Log>).TypeHandle); }

        private void StaticInitializer_16_Log() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Log.Log).TypeHandle); }

        private void StaticInitializer_18_LogLevel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel).TypeHandle); }

        private void StaticInitializer_19_Enum() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle); }

        private void StaticInitializer_20_LogType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Log.LogType).TypeHandle); }

        private void StaticInitializer_21_DateTime() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.DateTime).TypeHandle); }

        private void StaticInitializer_22_TabView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TabView).TypeHandle); }

        private void StaticInitializer_24_IList() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<object>).TypeHandle); }

        private void StaticInitializer_25_ICommand() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Windows.Input.ICommand).TypeHandle); }

        private void StaticInitializer_26_TabViewCloseButtonOverlayMode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode).TypeHandle); }

        private void StaticInitializer_29_TabViewWidthMode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TabViewWidthMode).TypeHandle); }

        private void StaticInitializer_30_TabViewItem() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TabViewItem).TypeHandle); }

        private void StaticInitializer_33_TabViewItemTemplateSettings() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TabViewItemTemplateSettings).TypeHandle); }

        private void StaticInitializer_35_LogPage() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.LogPage).TypeHandle); }

        private void StaticInitializer_38_BoolToVisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.BoolToVisibilityConverter).TypeHandle); }

        private void StaticInitializer_39_BoolToInvisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.BoolToInvisibilityConverter).TypeHandle); }

        private void StaticInitializer_40_ServiceStatusToColorConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.ServiceStatusToColorConverter).TypeHandle); }

        private void StaticInitializer_41_ServiceStatusToRectConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.ServiceStatusToRectConverter).TypeHandle); }

        private void StaticInitializer_42_SettingsConfigTypeToStringConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.SettingsConfigTypeToStringConverter).TypeHandle); }

        private void StaticInitializer_43_AddingToFolderStructureConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.AddingToFolderStructureConverter).TypeHandle); }

        private void StaticInitializer_44_StringToVisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.StringToVisibilityConverter).TypeHandle); }

        private void StaticInitializer_45_MineRaViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel).TypeHandle); }

        private void StaticInitializer_46_ObservableCollection() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>).TypeHandle); }

        private void StaticInitializer_47_Collection() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>).TypeHandle); }

        private void StaticInitializer_48_Breadcrumb() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb).TypeHandle); }

        private void StaticInitializer_49_ObservableCollection() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>).TypeHandle); }

        private void StaticInitializer_50_Collection() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>).TypeHandle); }

        private void StaticInitializer_51_SettingsConfig() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig).TypeHandle); }

        private void StaticInitializer_52_Entity() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Base.Entity).TypeHandle); }

        private void StaticInitializer_53_SettingsConfigUrlType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigUrlType).TypeHandle); }

        private void StaticInitializer_54_SettingsConfigSecurityStandard() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard).TypeHandle); }

        private void StaticInitializer_55_SettingsConfigType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType).TypeHandle); }

        private void StaticInitializer_56_SettingsConfigServiceStatus() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus).TypeHandle); }

        private void StaticInitializer_57_BrowserType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType).TypeHandle); }

        private void StaticInitializer_58_MineRaFixedGrid() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Views.MineRaFixedGrid).TypeHandle); }

        private void StaticInitializer_59_ProgressRing() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressRing).TypeHandle); }

        private void StaticInitializer_61_ProgressRingTemplateSettings() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings).TypeHandle); }

        private void StaticInitializer_62_DorroRen() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.DorroRen).TypeHandle); }

        private void StaticInitializer_63_WebView2() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.WebView2).TypeHandle); }

        private void StaticInitializer_65_CoreWebView2() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Web.WebView2.Core.CoreWebView2).TypeHandle); }

        private void StaticInitializer_66_Uri() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Uri).TypeHandle); }

        private void StaticInitializer_67_SecondaryWebPage() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.SecondaryWebPage).TypeHandle); }

        private void StaticInitializer_68_NullToVisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.NullToVisibilityConverter).TypeHandle); }

        private void StaticInitializer_69_UrlTypeToVisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.UrlTypeToVisibilityConverter).TypeHandle); }

        private void StaticInitializer_70_ConfigTypeToVisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.ConfigTypeToVisibilityConverter).TypeHandle); }

        private void StaticInitializer_71_ConfigTypeToInvisibilityConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.ConfigTypeToInvisibilityConverter).TypeHandle); }

        private void StaticInitializer_72_ColorTypeToHexConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.ColorTypeToHexConverter).TypeHandle); }

        private void StaticInitializer_73_DevToolsBehaviorConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.DevToolsBehaviorConverter).TypeHandle); }

        private void StaticInitializer_74_BrowserTypeConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.BrowserTypeConverter).TypeHandle); }

        private void StaticInitializer_75_FolderToPathConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.FolderToPathConverter).TypeHandle); }

        private void StaticInitializer_76_ConfigToIconConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.ConfigToIconConverter).TypeHandle); }

        private void StaticInitializer_77_HexToColorBrushConverter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Converter.HexToColorBrushConverter).TypeHandle); }

        private void StaticInitializer_78_SettingsConfigLevelToMargin() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Converter.SettingsConfigLevelToMargin).TypeHandle); }

        private void StaticInitializer_79_SettingsViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.SettingsViewModel).TypeHandle); }

        private void StaticInitializer_80_SimplifiedUrlModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.SimplifiedUrlModel).TypeHandle); }

        private void StaticInitializer_81_AppSettings() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings).TypeHandle); }

        private void StaticInitializer_82_List() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard>).TypeHandle); }

        private void StaticInitializer_83_List() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType>).TypeHandle); }

        private void StaticInitializer_84_List() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum>).TypeHandle); }

        private void StaticInitializer_85_DevToolsBehaviorEnum() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum).TypeHandle); }

        private void StaticInitializer_86_List() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.List<global::MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType>).TypeHandle); }

        private void StaticInitializer_88_RemoteConfigurationView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView).TypeHandle); }

        private void StaticInitializer_89_ColorPicker() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ColorPicker).TypeHandle); }

        private void StaticInitializer_90_ColorSpectrumShape() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape).TypeHandle); }

        private void StaticInitializer_91_ColorSpectrumComponents() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents).TypeHandle); }

        private void StaticInitializer_93_Nullable() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Nullable<global::Windows.UI.Color>).TypeHandle); }

        private void StaticInitializer_94_SettingsPage() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.SettingsPage).TypeHandle); }

        private void StaticInitializer_95_ScrollView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollView).TypeHandle); }

        private void StaticInitializer_98_ScrollingScrollMode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingScrollMode).TypeHandle); }

        private void StaticInitializer_99_ScrollingContentOrientation() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingContentOrientation).TypeHandle); }

        private void StaticInitializer_100_CompositionPropertySet() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Composition.CompositionPropertySet).TypeHandle); }

        private void StaticInitializer_101_CompositionObject() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Composition.CompositionObject).TypeHandle); }

        private void StaticInitializer_102_ScrollingScrollBarVisibility() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility).TypeHandle); }

        private void StaticInitializer_103_ScrollingChainMode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingChainMode).TypeHandle); }

        private void StaticInitializer_104_ScrollingRailMode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingRailMode).TypeHandle); }

        private void StaticInitializer_105_ScrollingInputKinds() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds).TypeHandle); }

        private void StaticInitializer_106_ScrollPresenter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter).TypeHandle); }

        private void StaticInitializer_107_ScrollingInteractionState() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingInteractionState).TypeHandle); }

        private void StaticInitializer_109_ScrollingZoomMode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ScrollingZoomMode).TypeHandle); }

        private void StaticInitializer_110_WebViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.WebViewModel).TypeHandle); }

        private void StaticInitializer_111_WebPage() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Pages.WebPage).TypeHandle); }

        private void StaticInitializer_112_MainWindow() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Screens.MainWindow).TypeHandle); }

        private void StaticInitializer_114_DualDisplayLightWindow() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Screens.DualDisplayLightWindow).TypeHandle); }

        private void StaticInitializer_115_DualDisplayWindow() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Screens.DualDisplayWindow).TypeHandle); }

        private void StaticInitializer_117_MineRaGridItemModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Views.MineRaGridItemModel).TypeHandle); }

        private void StaticInitializer_118_MineRaGridItem() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SytaNia.Desktop.Reunion.Views.MineRaGridItem).TypeHandle); }

        private void StaticInitializer_119_TreeViewNode() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode).TypeHandle); }

        private void StaticInitializer_120_IList() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>).TypeHandle); }

        private void MapAdd_0_XamlControlsResources(object instance, object key, object item)
        {
            global::System.Collections.Generic.IDictionary<object, object> that = (global::System.Collections.Generic.IDictionary<object, object>)instance;
            object key_ = key;
            object item_ = item;
            that.Add(key_,item_);
        }

        private void VectorAdd_15_List(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::MelriVik.Omni.Domain.DataModel.Base.Log.Log> that = (global::System.Collections.Generic.ICollection<global::MelriVik.Omni.Domain.DataModel.Base.Log.Log>)instance;
            global::MelriVik.Omni.Domain.DataModel.Base.Log.Log item_ = (global::MelriVik.Omni.Domain.DataModel.Base.Log.Log)item;
            that.Add(item_);
        }

        private void VectorAdd_24_IList(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<object> that = (global::System.Collections.Generic.ICollection<object>)instance;
            object item_ = item;
            that.Add(item_);
        }

        private void VectorAdd_46_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb> that = (global::System.Collections.Generic.ICollection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>)instance;
            global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb item_ = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)item;
            that.Add(item_);
        }

        private void VectorAdd_47_Collection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb> that = (global::System.Collections.Generic.ICollection<global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>)instance;
            global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb item_ = (global::SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb)item;
            that.Add(item_);
        }

        private void VectorAdd_49_ObservableCollection(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig> that = (global::System.Collections.Generic.ICollection<global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>)instance;
            global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig item_ = (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)item;
            that.Add(item_);
        }
    }
}

#pragma warning restore 1591

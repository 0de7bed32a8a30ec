/*
 * Maps XAML type names and CLR types to IXamlType metadata, and long member names to IXamlMember
 * metadata, caching each result it finds. A type lookup first checks a cache, then searches two
 * parallel 121-entry tables (type names and System.Type objects) that InitTypeTables fills on
 * first use, and passes the matching index to CreateXamlType. If that gives nothing, or gives a
 * non-local return-type stub, the CheckOtherMetadataProviders methods are consulted, and their
 * answer replaces the local one when it is constructible. Found types are cached under both
 * FullName and UnderlyingType, and one lock on the by-type dictionary guards both caches. The
 * Activate_ methods build instances of table entries, and the number in each name is that entry's
 * table index.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Media3D;
using Microsoft.UI.Xaml.Navigation;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Xaml;

namespace SytaNia.Desktop.Reunion.SytaNia_Desktop_Reunion_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2512")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class XamlTypeInfoProvider
    {
        /// <summary>
        /// Resolves a CLR type to its XAML type info by cache, then table index, then other
        /// providers. The type must be non-null: there is no null guard here, and
        /// Dictionary.TryGetValue throws ArgumentNullException for a null key. A type absent from
        /// the tables and unknown to other providers yields null. Null is not cached, so each
        /// repeated miss redoes the linear table search and the provider check.
        /// </summary>
        public Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            Microsoft.UI.Xaml.Markup.IXamlType xamlType;
            // Locks the by-type dictionary, which is the same object GetXamlTypeByName locks. Both
            // lookups write to both caches, so sharing one lock keeps the two dictionaries from
            // being changed by two threads at once.
            lock (_xamlTypeCacheByType)
            {
                // Fast path: a type resolved earlier, through either this method or the by-name
                // lookup, is returned from here without any search.
                if (_xamlTypeCacheByType.TryGetValue(type, out xamlType))
                {
                    return xamlType;
                }
                // Linear search for an exact Type match in _typeTable. It runs inside the lock, so
                // the lazy table setup it may trigger also runs under the lock on this path. For
                // example, typeof(SytaNia.Desktop.Reunion.Pages.LogPage) returns 35, and an
                // unlisted type returns -1.
                int typeIndex = LookupTypeIndexByType(type);
                if (typeIndex != -1)
                {
                    // CreateXamlType is only called for an index found in the tables. With -1,
                    // xamlType keeps the null set by the failed TryGetValue and falls through to
                    // the other-provider check.
                    xamlType = CreateXamlType(typeIndex);
                }
                // Other providers are consulted in two cases: nothing local was found, or the
                // local result is a XamlUserType marked as a return-type stub that is not a local
                // type. A local type that is a stub, or any non-stub result, is kept without
                // asking.
                if (xamlType == null || xamlType is XamlUserType xut && xut.IsReturnTypeStub && !xut.IsLocalType)
                {
                    // The result from here replaces the local one only under the rule below. A
                    // null result leaves the local value, which may itself be null, unchanged.
                    var otherProviderType = CheckOtherMetadataProvidersForType(type);
                    if (otherProviderType != null)
                    {
                        // Assign if this is constructible, otherwise only
                        // assign if we have nothing.
                        if (otherProviderType.IsConstructible || xamlType == null)
                        {
                            // Worked cases. If the local result is a stub and the other result is
                            // constructible, the other result is used. If both are
                            // non-constructible, the local stub is kept. If the local result is
                            // null, any non-null other result is used.
                            xamlType = otherProviderType;
                        }
                    }
                }
                // Stores the result under its FullName and its UnderlyingType, so a later lookup
                // by either name or type hits the cache. The name key is the returned type's
                // FullName, not necessarily the string or type the caller asked for.
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            // Returned after the lock is released. It is null when neither the tables nor other
            // providers know the type.
            return xamlType;
        }

        /// <summary>
        /// Resolves a XAML type name such as "Int32" or
        /// "System.Collections.Generic.List`1&lt;MelriVik.Omni.Domain.DataModel.Base.Log.Log&gt;" to
        /// its type info. Null or empty names return null without taking the lock.
        /// </summary>
        public Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Microsoft.UI.Xaml.Markup.IXamlType xamlType;
            // Takes the by-type dictionary's lock rather than the by-name dictionary's, so this
            // lookup and GetXamlTypeByType are serialized against each other while both write to
            // both caches.
            lock (_xamlTypeCacheByType)
            {
                // Cache keys are exact strings, so "Int32" and "int32" are different keys.
                if (_xamlTypeCacheByName.TryGetValue(typeName, out xamlType))
                {
                    return xamlType;
                }
                // Finds the name's index with an ordinal, case-sensitive comparison. For example,
                // "Int32" walks entries 0 to 16 and matches at 17, while "System.Int32" matches
                // nothing and gives -1, because primitives are listed under short names.
                int typeIndex = LookupTypeIndexByName(typeName);
                if (typeIndex != -1)
                {
                    // The index from the name table is valid for CreateXamlType because _typeTable
                    // holds the matching System.Type at that same index.
                    xamlType = CreateXamlType(typeIndex);
                }
                // Same rule as the by-type path: fall back to other providers when nothing was
                // found, or when the local result is a non-local return-type stub.
                if (xamlType == null || xamlType is XamlUserType xut && xut.IsReturnTypeStub && !xut.IsLocalType)
                {
                    // Asked by the requested name string. The rule below again prefers a
                    // constructible result and otherwise fills in only when nothing local exists.
                    var otherProviderType = CheckOtherMetadataProvidersForName(typeName);
                    if (otherProviderType != null)
                    {
                        // Assign if this is constructible, otherwise only
                        // assign if we have nothing.
                        if (otherProviderType.IsConstructible || xamlType == null)
                        {
                            xamlType = otherProviderType;
                        }
                    }
                }
                if (xamlType != null)
                {
                    // Cached under the result's own FullName and UnderlyingType, which ties this
                    // name result to the by-type cache too. A later GetXamlTypeByType for the same
                    // CLR type then returns this object without searching.
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            // Null when the name is unknown everywhere. Misses are not cached, so each repeated
            // miss searches again.
            return xamlType;
        }

        /// <summary>
        /// Resolves a member by its long name string, returning a cached IXamlMember when one
        /// exists. Null or empty names return null before any locking. Otherwise CreateXamlMember
        /// builds the member on the first request for that name.
        /// </summary>
        public Microsoft.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName))
            {
                return null;
            }
            Microsoft.UI.Xaml.Markup.IXamlMember xamlMember;
            // Uses its own lock on the member dictionary, separate from the type caches' lock.
            // Member lookups therefore never wait on type lookups at this level.
            lock (_xamlMembers)
            {
                // The cache key is the exact requested string, compared by the dictionary's
                // default string equality, which is case-sensitive.
                if (_xamlMembers.TryGetValue(longMemberName, out xamlMember))
                {
                    return xamlMember;
                }
                // Built inside the lock, so two threads asking for the same name cannot both
                // create and add it. The second thread finds the cached entry from TryGetValue.
                xamlMember = CreateXamlMember(longMemberName);
                // Only non-null members are cached. A name that CreateXamlMember cannot resolve is
                // retried on each call.
                if (xamlMember != null)
                {
                    _xamlMembers.Add(longMemberName, xamlMember);
                }
            }
            return xamlMember;
        }

        
        /// <summary>
        /// XAML type names in a fixed order, indexed in parallel with _typeTable: entry i of each
        /// describes the same type. Null until the first lookup calls InitTypeTables.
        /// </summary>
        private string[] _typeNameTable;
        /// <summary>
        /// System.Type objects paired by index with _typeNameTable. Searched with == in
        /// LookupTypeIndexByType.
        /// </summary>
        private global::System.Type[] _typeTable;
        private global::System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> _otherProviders;
        /// <summary>
        /// Type info keyed by FullName. Guarded by the lock on _xamlTypeCacheByType, not by a lock
        /// on itself.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, Microsoft.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByName;
        /// <summary>
        /// Type info keyed by UnderlyingType. It also serves as the lock object for both type
        /// caches.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<global::System.Type, Microsoft.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByType;
        /// <summary>
        /// Member info keyed by the long member name string, guarded by its own lock.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, Microsoft.UI.Xaml.Markup.IXamlMember> _xamlMembers;

        /// <summary>
        /// Fills both lookup tables with 121 entries each, in matching order. Adding a type means
        /// adding it at the same index in both arrays and enlarging both array sizes, or names and
        /// types stop lining up.
        /// </summary>
        private void InitTypeTables()
        {
          // Primitives and Object use short names such as "Boolean", "Int32", "Double" and
          // "Single". Other types use namespace-qualified names, and generics use a backtick arity
          // with angle-bracketed arguments.
          _typeNameTable = new string[121];
          _typeNameTable[0] ="Microsoft.UI.Xaml.Controls.XamlControlsResources";
          _typeNameTable[1] ="Microsoft.UI.Xaml.ResourceDictionary";
          _typeNameTable[2] ="Object";
          _typeNameTable[3] ="Boolean";
          _typeNameTable[4] ="Windows.UI.Color";
          _typeNameTable[5] ="System.ValueType";
          _typeNameTable[6] ="Byte";
          _typeNameTable[7] ="SytaNia.Desktop.Reunion.Dialog.AuthModel";
          _typeNameTable[8] ="SytaNia.Desktop.Reunion.Pages.BaseViewModel";
          _typeNameTable[9] ="String";
          _typeNameTable[10] ="SytaNia.Desktop.Reunion.Dialog.AuthDialog";
          _typeNameTable[11] ="Microsoft.UI.Xaml.Controls.ContentDialog";
          _typeNameTable[12] ="Microsoft.UI.Xaml.Controls.ContentControl";
          _typeNameTable[13] ="SytaNia.Desktop.Converter.InvertBoolConverter";
          _typeNameTable[14] ="SytaNia.Desktop.Reunion.Pages.LogViewModel";
          // Example of the generic name form: List with one type argument is written List`1
          // followed by the argument's full name in angle brackets. LookupTypeIndexByName must
          // receive this exact string to find index 15.
          _typeNameTable[15] ="System.Collections.Generic.List`1<MelriVik.Omni.Domain.DataModel.Base.Log.Log>";
          _typeNameTable[16] ="MelriVik.Omni.Domain.DataModel.Base.Log.Log";
          _typeNameTable[17] ="Int32";
          _typeNameTable[18] ="MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel";
          _typeNameTable[19] ="System.Enum";
          _typeNameTable[20] ="MelriVik.Omni.Domain.DataModel.Base.Log.LogType";
          _typeNameTable[21] ="System.DateTime";
          _typeNameTable[22] ="Microsoft.UI.Xaml.Controls.TabView";
          _typeNameTable[23] ="Microsoft.UI.Xaml.Controls.Control";
          _typeNameTable[24] ="System.Collections.Generic.IList`1<Object>";
          _typeNameTable[25] ="System.Windows.Input.ICommand";
          _typeNameTable[26] ="Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode";
          _typeNameTable[27] ="Microsoft.UI.Xaml.DataTemplate";
          _typeNameTable[28] ="Microsoft.UI.Xaml.Controls.DataTemplateSelector";
          _typeNameTable[29] ="Microsoft.UI.Xaml.Controls.TabViewWidthMode";
          _typeNameTable[30] ="Microsoft.UI.Xaml.Controls.TabViewItem";
          _typeNameTable[31] ="Microsoft.UI.Xaml.Controls.ListViewItem";
          _typeNameTable[32] ="Microsoft.UI.Xaml.Controls.IconSource";
          _typeNameTable[33] ="Microsoft.UI.Xaml.Controls.TabViewItemTemplateSettings";
          _typeNameTable[34] ="Microsoft.UI.Xaml.DependencyObject";
          _typeNameTable[35] ="SytaNia.Desktop.Reunion.Pages.LogPage";
          _typeNameTable[36] ="Microsoft.UI.Xaml.Controls.Page";
          _typeNameTable[37] ="Microsoft.UI.Xaml.Controls.UserControl";
          _typeNameTable[38] ="SytaNia.Desktop.Converter.BoolToVisibilityConverter";
          _typeNameTable[39] ="SytaNia.Desktop.Converter.BoolToInvisibilityConverter";
          _typeNameTable[40] ="SytaNia.Desktop.Converter.ServiceStatusToColorConverter";
          _typeNameTable[41] ="SytaNia.Desktop.Converter.ServiceStatusToRectConverter";
          _typeNameTable[42] ="SytaNia.Desktop.Converter.SettingsConfigTypeToStringConverter";
          _typeNameTable[43] ="SytaNia.Desktop.Converter.AddingToFolderStructureConverter";
          _typeNameTable[44] ="SytaNia.Desktop.Converter.StringToVisibilityConverter";
          _typeNameTable[45] ="SytaNia.Desktop.Reunion.Pages.MineRaViewModel";
          // A nested type argument is written with a dot between the outer and inner class names,
          // as in MineRaViewModel.Breadcrumb. Index 48 uses the same form for the nested type
          // itself.
          _typeNameTable[46] ="System.Collections.ObjectModel.ObservableCollection`1<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>";
          _typeNameTable[47] ="System.Collections.ObjectModel.Collection`1<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>";
          _typeNameTable[48] ="SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb";
          _typeNameTable[49] ="System.Collections.ObjectModel.ObservableCollection`1<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>";
          _typeNameTable[50] ="System.Collections.ObjectModel.Collection`1<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>";
          _typeNameTable[51] ="MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig";
          _typeNameTable[52] ="MelriVik.Omni.Domain.DataModel.Base.Base.Entity";
          _typeNameTable[53] ="MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigUrlType";
          _typeNameTable[54] ="MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard";
          _typeNameTable[55] ="MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType";
          _typeNameTable[56] ="MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus";
          _typeNameTable[57] ="MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType";
          _typeNameTable[58] ="SytaNia.Desktop.Reunion.Views.MineRaFixedGrid";
          _typeNameTable[59] ="Microsoft.UI.Xaml.Controls.ProgressRing";
          _typeNameTable[60] ="Double";
          _typeNameTable[61] ="Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings";
          _typeNameTable[62] ="SytaNia.Desktop.Reunion.Pages.DorroRen";
          _typeNameTable[63] ="Microsoft.UI.Xaml.Controls.WebView2";
          _typeNameTable[64] ="Microsoft.UI.Xaml.FrameworkElement";
          _typeNameTable[65] ="Microsoft.Web.WebView2.Core.CoreWebView2";
          _typeNameTable[66] ="System.Uri";
          _typeNameTable[67] ="SytaNia.Desktop.Reunion.Pages.SecondaryWebPage";
          _typeNameTable[68] ="SytaNia.Desktop.Converter.NullToVisibilityConverter";
          _typeNameTable[69] ="SytaNia.Desktop.Converter.UrlTypeToVisibilityConverter";
          _typeNameTable[70] ="SytaNia.Desktop.Converter.ConfigTypeToVisibilityConverter";
          _typeNameTable[71] ="SytaNia.Desktop.Converter.ConfigTypeToInvisibilityConverter";
          _typeNameTable[72] ="SytaNia.Desktop.Converter.ColorTypeToHexConverter";
          _typeNameTable[73] ="SytaNia.Desktop.Converter.DevToolsBehaviorConverter";
          _typeNameTable[74] ="SytaNia.Desktop.Converter.BrowserTypeConverter";
          _typeNameTable[75] ="SytaNia.Desktop.Converter.FolderToPathConverter";
          _typeNameTable[76] ="SytaNia.Desktop.Converter.ConfigToIconConverter";
          _typeNameTable[77] ="SytaNia.Desktop.Converter.HexToColorBrushConverter";
          _typeNameTable[78] ="SytaNia.Desktop.Reunion.Converter.SettingsConfigLevelToMargin";
          _typeNameTable[79] ="SytaNia.Desktop.Reunion.Pages.SettingsViewModel";
          _typeNameTable[80] ="SytaNia.Desktop.Reunion.Pages.SimplifiedUrlModel";
          _typeNameTable[81] ="MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings";
          _typeNameTable[82] ="System.Collections.Generic.List`1<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard>";
          _typeNameTable[83] ="System.Collections.Generic.List`1<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType>";
          _typeNameTable[84] ="System.Collections.Generic.List`1<MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum>";
          _typeNameTable[85] ="MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum";
          _typeNameTable[86] ="System.Collections.Generic.List`1<MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType>";
          _typeNameTable[87] ="Microsoft.UI.Xaml.Documents.Paragraph";
          _typeNameTable[88] ="SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView";
          _typeNameTable[89] ="Microsoft.UI.Xaml.Controls.ColorPicker";
          _typeNameTable[90] ="Microsoft.UI.Xaml.Controls.ColorSpectrumShape";
          _typeNameTable[91] ="Microsoft.UI.Xaml.Controls.ColorSpectrumComponents";
          _typeNameTable[92] ="Microsoft.UI.Xaml.Controls.Orientation";
          // Nullable Color is listed as its own entry, separate from Windows.UI.Color at index 4.
          // A lookup for either form finds its own index.
          _typeNameTable[93] ="System.Nullable`1<Windows.UI.Color>";
          _typeNameTable[94] ="SytaNia.Desktop.Reunion.Pages.SettingsPage";
          _typeNameTable[95] ="Microsoft.UI.Xaml.Controls.ScrollView";
          _typeNameTable[96] ="Microsoft.UI.Xaml.UIElement";
          _typeNameTable[97] ="Microsoft.UI.Xaml.Visibility";
          _typeNameTable[98] ="Microsoft.UI.Xaml.Controls.ScrollingScrollMode";
          _typeNameTable[99] ="Microsoft.UI.Xaml.Controls.ScrollingContentOrientation";
          _typeNameTable[100] ="Microsoft.UI.Composition.CompositionPropertySet";
          _typeNameTable[101] ="Microsoft.UI.Composition.CompositionObject";
          _typeNameTable[102] ="Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility";
          _typeNameTable[103] ="Microsoft.UI.Xaml.Controls.ScrollingChainMode";
          _typeNameTable[104] ="Microsoft.UI.Xaml.Controls.ScrollingRailMode";
          _typeNameTable[105] ="Microsoft.UI.Xaml.Controls.ScrollingInputKinds";
          _typeNameTable[106] ="Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter";
          _typeNameTable[107] ="Microsoft.UI.Xaml.Controls.ScrollingInteractionState";
          _typeNameTable[108] ="Single";
          _typeNameTable[109] ="Microsoft.UI.Xaml.Controls.ScrollingZoomMode";
          _typeNameTable[110] ="SytaNia.Desktop.Reunion.Pages.WebViewModel";
          _typeNameTable[111] ="SytaNia.Desktop.Reunion.Pages.WebPage";
          _typeNameTable[112] ="SytaNia.Desktop.Reunion.Screens.MainWindow";
          _typeNameTable[113] ="Microsoft.UI.Xaml.Window";
          _typeNameTable[114] ="SytaNia.Desktop.Reunion.Screens.DualDisplayLightWindow";
          _typeNameTable[115] ="SytaNia.Desktop.Reunion.Screens.DualDisplayWindow";
          _typeNameTable[116] ="Microsoft.UI.Xaml.Controls.Frame";
          _typeNameTable[117] ="SytaNia.Desktop.Reunion.Views.MineRaGridItemModel";
          _typeNameTable[118] ="SytaNia.Desktop.Reunion.Views.MineRaGridItem";
          _typeNameTable[119] ="Microsoft.UI.Xaml.Controls.TreeViewNode";
          _typeNameTable[120] ="System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>";

          // Type objects in the same order as the name table, so index 17 is typeof(int) to match
          // "Int32", and index 2 is typeof(object) to match "Object".
          _typeTable = new global::System.Type[121];
          _typeTable[0] = typeof(Microsoft.UI.Xaml.Controls.XamlControlsResources);
          _typeTable[1] = typeof(Microsoft.UI.Xaml.ResourceDictionary);
          _typeTable[2] = typeof(object);
          _typeTable[3] = typeof(bool);
          _typeTable[4] = typeof(Windows.UI.Color);
          _typeTable[5] = typeof(System.ValueType);
          _typeTable[6] = typeof(byte);
          _typeTable[7] = typeof(SytaNia.Desktop.Reunion.Dialog.AuthModel);
          _typeTable[8] = typeof(SytaNia.Desktop.Reunion.Pages.BaseViewModel);
          _typeTable[9] = typeof(string);
          _typeTable[10] = typeof(SytaNia.Desktop.Reunion.Dialog.AuthDialog);
          _typeTable[11] = typeof(Microsoft.UI.Xaml.Controls.ContentDialog);
          _typeTable[12] = typeof(Microsoft.UI.Xaml.Controls.ContentControl);
          _typeTable[13] = typeof(SytaNia.Desktop.Converter.InvertBoolConverter);
          _typeTable[14] = typeof(SytaNia.Desktop.Reunion.Pages.LogViewModel);
          _typeTable[15] = typeof(System.Collections.Generic.List<MelriVik.Omni.Domain.DataModel.Base.Log.Log>);
          _typeTable[16] = typeof(MelriVik.Omni.Domain.DataModel.Base.Log.Log);
          _typeTable[17] = typeof(int);
          _typeTable[18] = typeof(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel);
          _typeTable[19] = typeof(System.Enum);
          _typeTable[20] = typeof(MelriVik.Omni.Domain.DataModel.Base.Log.LogType);
          _typeTable[21] = typeof(System.DateTime);
          _typeTable[22] = typeof(Microsoft.UI.Xaml.Controls.TabView);
          _typeTable[23] = typeof(Microsoft.UI.Xaml.Controls.Control);
          _typeTable[24] = typeof(System.Collections.Generic.IList<object>);
          _typeTable[25] = typeof(System.Windows.Input.ICommand);
          _typeTable[26] = typeof(Microsoft.UI.Xaml.Controls.TabViewCloseButtonOverlayMode);
          _typeTable[27] = typeof(Microsoft.UI.Xaml.DataTemplate);
          _typeTable[28] = typeof(Microsoft.UI.Xaml.Controls.DataTemplateSelector);
          _typeTable[29] = typeof(Microsoft.UI.Xaml.Controls.TabViewWidthMode);
          _typeTable[30] = typeof(Microsoft.UI.Xaml.Controls.TabViewItem);
          _typeTable[31] = typeof(Microsoft.UI.Xaml.Controls.ListViewItem);
          _typeTable[32] = typeof(Microsoft.UI.Xaml.Controls.IconSource);
          _typeTable[33] = typeof(Microsoft.UI.Xaml.Controls.TabViewItemTemplateSettings);
          _typeTable[34] = typeof(Microsoft.UI.Xaml.DependencyObject);
          _typeTable[35] = typeof(SytaNia.Desktop.Reunion.Pages.LogPage);
          _typeTable[36] = typeof(Microsoft.UI.Xaml.Controls.Page);
          _typeTable[37] = typeof(Microsoft.UI.Xaml.Controls.UserControl);
          _typeTable[38] = typeof(SytaNia.Desktop.Converter.BoolToVisibilityConverter);
          _typeTable[39] = typeof(SytaNia.Desktop.Converter.BoolToInvisibilityConverter);
          _typeTable[40] = typeof(SytaNia.Desktop.Converter.ServiceStatusToColorConverter);
          _typeTable[41] = typeof(SytaNia.Desktop.Converter.ServiceStatusToRectConverter);
          _typeTable[42] = typeof(SytaNia.Desktop.Converter.SettingsConfigTypeToStringConverter);
          _typeTable[43] = typeof(SytaNia.Desktop.Converter.AddingToFolderStructureConverter);
          _typeTable[44] = typeof(SytaNia.Desktop.Converter.StringToVisibilityConverter);
          _typeTable[45] = typeof(SytaNia.Desktop.Reunion.Pages.MineRaViewModel);
          _typeTable[46] = typeof(System.Collections.ObjectModel.ObservableCollection<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>);
          _typeTable[47] = typeof(System.Collections.ObjectModel.Collection<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>);
          _typeTable[48] = typeof(SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb);
          _typeTable[49] = typeof(System.Collections.ObjectModel.ObservableCollection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>);
          _typeTable[50] = typeof(System.Collections.ObjectModel.Collection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>);
          _typeTable[51] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig);
          _typeTable[52] = typeof(MelriVik.Omni.Domain.DataModel.Base.Base.Entity);
          _typeTable[53] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigUrlType);
          _typeTable[54] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard);
          _typeTable[55] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType);
          _typeTable[56] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigServiceStatus);
          _typeTable[57] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType);
          _typeTable[58] = typeof(SytaNia.Desktop.Reunion.Views.MineRaFixedGrid);
          _typeTable[59] = typeof(Microsoft.UI.Xaml.Controls.ProgressRing);
          _typeTable[60] = typeof(double);
          _typeTable[61] = typeof(Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings);
          _typeTable[62] = typeof(SytaNia.Desktop.Reunion.Pages.DorroRen);
          _typeTable[63] = typeof(Microsoft.UI.Xaml.Controls.WebView2);
          _typeTable[64] = typeof(Microsoft.UI.Xaml.FrameworkElement);
          _typeTable[65] = typeof(Microsoft.Web.WebView2.Core.CoreWebView2);
          _typeTable[66] = typeof(System.Uri);
          _typeTable[67] = typeof(SytaNia.Desktop.Reunion.Pages.SecondaryWebPage);
          _typeTable[68] = typeof(SytaNia.Desktop.Converter.NullToVisibilityConverter);
          _typeTable[69] = typeof(SytaNia.Desktop.Converter.UrlTypeToVisibilityConverter);
          _typeTable[70] = typeof(SytaNia.Desktop.Converter.ConfigTypeToVisibilityConverter);
          _typeTable[71] = typeof(SytaNia.Desktop.Converter.ConfigTypeToInvisibilityConverter);
          _typeTable[72] = typeof(SytaNia.Desktop.Converter.ColorTypeToHexConverter);
          _typeTable[73] = typeof(SytaNia.Desktop.Converter.DevToolsBehaviorConverter);
          _typeTable[74] = typeof(SytaNia.Desktop.Converter.BrowserTypeConverter);
          _typeTable[75] = typeof(SytaNia.Desktop.Converter.FolderToPathConverter);
          _typeTable[76] = typeof(SytaNia.Desktop.Converter.ConfigToIconConverter);
          _typeTable[77] = typeof(SytaNia.Desktop.Converter.HexToColorBrushConverter);
          _typeTable[78] = typeof(SytaNia.Desktop.Reunion.Converter.SettingsConfigLevelToMargin);
          _typeTable[79] = typeof(SytaNia.Desktop.Reunion.Pages.SettingsViewModel);
          _typeTable[80] = typeof(SytaNia.Desktop.Reunion.Pages.SimplifiedUrlModel);
          _typeTable[81] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings);
          _typeTable[82] = typeof(System.Collections.Generic.List<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigSecurityStandard>);
          _typeTable[83] = typeof(System.Collections.Generic.List<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfigType>);
          _typeTable[84] = typeof(System.Collections.Generic.List<MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum>);
          _typeTable[85] = typeof(MelriVik.Omni.Domain.DataModel.Base.Setup.DevToolsBehaviorEnum);
          _typeTable[86] = typeof(System.Collections.Generic.List<MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType>);
          _typeTable[87] = typeof(Microsoft.UI.Xaml.Documents.Paragraph);
          _typeTable[88] = typeof(SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView);
          _typeTable[89] = typeof(Microsoft.UI.Xaml.Controls.ColorPicker);
          _typeTable[90] = typeof(Microsoft.UI.Xaml.Controls.ColorSpectrumShape);
          _typeTable[91] = typeof(Microsoft.UI.Xaml.Controls.ColorSpectrumComponents);
          _typeTable[92] = typeof(Microsoft.UI.Xaml.Controls.Orientation);
          _typeTable[93] = typeof(System.Nullable<Windows.UI.Color>);
          _typeTable[94] = typeof(SytaNia.Desktop.Reunion.Pages.SettingsPage);
          _typeTable[95] = typeof(Microsoft.UI.Xaml.Controls.ScrollView);
          _typeTable[96] = typeof(Microsoft.UI.Xaml.UIElement);
          _typeTable[97] = typeof(Microsoft.UI.Xaml.Visibility);
          _typeTable[98] = typeof(Microsoft.UI.Xaml.Controls.ScrollingScrollMode);
          _typeTable[99] = typeof(Microsoft.UI.Xaml.Controls.ScrollingContentOrientation);
          _typeTable[100] = typeof(Microsoft.UI.Composition.CompositionPropertySet);
          _typeTable[101] = typeof(Microsoft.UI.Composition.CompositionObject);
          _typeTable[102] = typeof(Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility);
          _typeTable[103] = typeof(Microsoft.UI.Xaml.Controls.ScrollingChainMode);
          _typeTable[104] = typeof(Microsoft.UI.Xaml.Controls.ScrollingRailMode);
          _typeTable[105] = typeof(Microsoft.UI.Xaml.Controls.ScrollingInputKinds);
          _typeTable[106] = typeof(Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter);
          _typeTable[107] = typeof(Microsoft.UI.Xaml.Controls.ScrollingInteractionState);
          _typeTable[108] = typeof(float);
          _typeTable[109] = typeof(Microsoft.UI.Xaml.Controls.ScrollingZoomMode);
          _typeTable[110] = typeof(SytaNia.Desktop.Reunion.Pages.WebViewModel);
          _typeTable[111] = typeof(SytaNia.Desktop.Reunion.Pages.WebPage);
          _typeTable[112] = typeof(SytaNia.Desktop.Reunion.Screens.MainWindow);
          _typeTable[113] = typeof(Microsoft.UI.Xaml.Window);
          _typeTable[114] = typeof(SytaNia.Desktop.Reunion.Screens.DualDisplayLightWindow);
          _typeTable[115] = typeof(SytaNia.Desktop.Reunion.Screens.DualDisplayWindow);
          _typeTable[116] = typeof(Microsoft.UI.Xaml.Controls.Frame);
          _typeTable[117] = typeof(SytaNia.Desktop.Reunion.Views.MineRaGridItemModel);
          _typeTable[118] = typeof(SytaNia.Desktop.Reunion.Views.MineRaGridItem);
          _typeTable[119] = typeof(Microsoft.UI.Xaml.Controls.TreeViewNode);
          _typeTable[120] = typeof(System.Collections.Generic.IList<Microsoft.UI.Xaml.Controls.TreeViewNode>);
        }
        /// <summary>
        /// Returns the table index whose name equals typeName ordinally, or -1. It builds the
        /// tables on first use and scans at most 121 entries in order, so the first match wins.
        /// </summary>
        private int LookupTypeIndexByName(string typeName)
        {
            // Lazy setup, checked on the name table only. InitTypeTables assigns both arrays, so
            // the type table is also ready afterwards.
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i = 0; i < _typeNameTable.Length; i++)
            {
                // CompareOrdinal compares character codes, with no culture rules or case folding,
                // and returns 0 only on an exact match.
                if (System.String.CompareOrdinal(_typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            // -1 is the not-found value the callers test for before calling CreateXamlType.
            return -1;
        }
        /// <summary>
        /// Returns the index of an exact Type match, or -1. The tables are built on first use.
        /// </summary>
        private int LookupTypeIndexByType(global::System.Type type)
        {
            if (_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                // Type equality only matches the exact type. A subclass of a listed type, such as
                // a page deriving from Microsoft.UI.Xaml.Controls.Page, does not match index 36
                // and gives -1.
                if (type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Each Activate_ method creates a new instance with the parameterless constructor and
        /// returns it as object. The number in the name is the table index of the type it creates,
        /// here 0 for XamlControlsResources.
        /// </summary>
        private object Activate_0_XamlControlsResources() { return new Microsoft.UI.Xaml.Controls.XamlControlsResources(); }
        /// <summary>
        /// Index 7 in both tables is AuthModel, so this activator and entry 7 describe the same
        /// type.
        /// </summary>
        private object Activate_7_AuthModel() { return new SytaNia.Desktop.Reunion.Dialog.AuthModel()
            ; }
        private object Activate_8_BaseViewModel() { return new SytaNia.Desktop.Reunion.Pages.BaseViewModel()
            ; }
        private object Activate_13_InvertBoolConverter() { return new SytaNia.Desktop.Converter.InvertBoolConverter()
            ; }
        private object Activate_14_LogViewModel() { return new SytaNia.Desktop.Reunion.Pages.LogViewModel()
            ; }
        /// <summary>
        /// Creates an empty List of Log, matching index 15
        /// "System.Collections.Generic.List`1&lt;MelriVik.Omni.Domain.DataModel.Base.Log.Log&gt;".
        /// The short method name drops the type argument, so the index is the only thing that tells
        /// the various List, Collection and ObservableCollection activators apart.
        /// </summary>
        private object Activate_15_List() { return new System.Collections.Generic.List<MelriVik.Omni.Domain.DataModel.Base.Log.Log>()
            ; }
        private object Activate_16_Log() { return new MelriVik.Omni.Domain.DataModel.Base.Log.Log()
            ; }
        private object Activate_22_TabView() { return new Microsoft.UI.Xaml.Controls.TabView(); }
        private object Activate_30_TabViewItem() { return new Microsoft.UI.Xaml.Controls.TabViewItem(); }
        private object Activate_33_TabViewItemTemplateSettings() { return new Microsoft.UI.Xaml.Controls.TabViewItemTemplateSettings()
            ; }
        private object Activate_35_LogPage() { return new SytaNia.Desktop.Reunion.Pages.LogPage()
            ; }
        private object Activate_38_BoolToVisibilityConverter() { return new SytaNia.Desktop.Converter.BoolToVisibilityConverter()
            ; }
        private object Activate_39_BoolToInvisibilityConverter() { return new SytaNia.Desktop.Converter.BoolToInvisibilityConverter()
            ; }
        private object Activate_40_ServiceStatusToColorConverter() { return new SytaNia.Desktop.Converter.ServiceStatusToColorConverter()
            ; }
        private object Activate_41_ServiceStatusToRectConverter() { return new SytaNia.Desktop.Converter.ServiceStatusToRectConverter()
            ; }
        private object Activate_42_SettingsConfigTypeToStringConverter() { return new SytaNia.Desktop.Converter.SettingsConfigTypeToStringConverter()
            ; }
        private object Activate_43_AddingToFolderStructureConverter() { return new SytaNia.Desktop.Converter.AddingToFolderStructureConverter()
            ; }
        private object Activate_44_StringToVisibilityConverter() { return new SytaNia.Desktop.Converter.StringToVisibilityConverter()
            ; }
        private object Activate_45_MineRaViewModel() { return new SytaNia.Desktop.Reunion.Pages.MineRaViewModel()
            ; }
        /// <summary>
        /// Index 46 is ObservableCollection of Breadcrumb. Index 49 uses the same method-name stem
        /// for ObservableCollection of SettingsConfig, so the number is what separates the two.
        /// </summary>
        private object Activate_46_ObservableCollection() { return new System.Collections.ObjectModel.ObservableCollection<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>()
            ; }
        /// <summary>
        /// Index 47 is the Collection base of the Breadcrumb collection at 46, created empty.
        /// </summary>
        private object Activate_47_Collection() { return new System.Collections.ObjectModel.Collection<SytaNia.Desktop.Reunion.Pages.MineRaViewModel.Breadcrumb>()
            ; }
        private object Activate_49_ObservableCollection() { return new System.Collections.ObjectModel.ObservableCollection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>()
            ; }
        private object Activate_50_Collection() { return new System.Collections.ObjectModel.Collection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>()
            ; }
        /// <summary>
        /// Creates a SettingsConfig, matching index 51. Index 52 lists the Entity type just after
        /// it in the tables.
        /// </summary>
        private object Activate_51_SettingsConfig() { return new MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig()
            ; }
    }
}

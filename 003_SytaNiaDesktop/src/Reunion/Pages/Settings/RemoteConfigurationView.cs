#pragma warning disable CS0108
#pragma warning disable CS8509
#pragma warning disable CS0105
#pragma warning disable CS1591
#pragma warning disable CS0612
#pragma warning disable CS0618
#pragma warning disable CS1998

using System;
using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices.WindowsRuntime;
using MUXData = Microsoft.UI.Xaml.Data;
using MUXMarkup = Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Automation.Provider;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.Storage;
using Microsoft.UI.Xaml.Diagnostics;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Media3D;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.UI.Text;
using Microsoft.Windows.ApplicationModel.Resources;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using WinRT;
using WinRT.Interop;
using System.Xml.Serialization;
using WinRT.SytaNia_Desktop_ReunionVtableClasses;

namespace SytaNia.Desktop.Reunion.Pages.Settings
{
	[global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.IUIElementOverrides")]
	[global::WinRT.WinRTExposedType(typeof(global::WinRT.SytaNia_Desktop_ReunionVtableClasses.SytaNia_Desktop_Reunion_Pages_Settings_RemoteConfigurationViewWinRTTypeDetails))]
	public sealed class RemoteConfigurationView : global::Microsoft.UI.Xaml.Controls.UserControl, global::Microsoft.UI.Xaml.Markup.IComponentConnector
	{
		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		private bool _contentLoaded;

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		private IRemoteConfigurationView_Bindings Bindings;

		public static readonly global::Microsoft.UI.Xaml.DependencyProperty AppSettingsProperty =
			global::Microsoft.UI.Xaml.DependencyProperty.Register(
				nameof(AppSettings), typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings),
				typeof(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView),
				new global::Microsoft.UI.Xaml.PropertyMetadata(default(global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings)));

		public static readonly global::Microsoft.UI.Xaml.DependencyProperty ConfigProperty =
			global::Microsoft.UI.Xaml.DependencyProperty.Register(
				nameof(Config), typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig),
				typeof(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView),
				new global::Microsoft.UI.Xaml.PropertyMetadata(default(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig), ConfigChangedCallback));

		public global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings AppSettings
		{
			get
			{
				return (global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings)GetValue(AppSettingsProperty);
			}
			set
			{
				SetValue(AppSettingsProperty, value);
			}
		}

		public global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig Config
		{
			get
			{
				return (global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig)GetValue(ConfigProperty);
			}
			set
			{
				SetValue(ConfigProperty, value);
			}
		}

		public string MachineName
		{
			get;
			internal set;
		}

		private static void ConfigChangedCallback(global::Microsoft.UI.Xaml.DependencyObject d, global::Microsoft.UI.Xaml.DependencyPropertyChangedEventArgs e)
		{
		}

		public RemoteConfigurationView()
		{
			this.InitializeComponent();
			MachineName = string.Format(new global::Microsoft.Windows.ApplicationModel.Resources.ResourceLoader().GetString("RemoteConfigurationView_MachineName"), global::System.Environment.MachineName);
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		private interface IRemoteConfigurationView_Bindings
		{
			void Initialize();
			void Update();
			void StopTracking();
			void DisconnectUnloadedObject(int connectionId);
		}

		private interface IRemoteConfigurationView_BindingsScopeConnector
		{
			global::System.WeakReference Parent { get; set; }

			bool ContainsElement(int connectionId);

			void RegisterForElementConnection(int connectionId, global::Microsoft.UI.Xaml.Markup.IComponentConnector connector);
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
				return;

			_contentLoaded = true;

			var resourceLocator = new global::System.Uri("ms-appx:///Pages/Settings/RemoteConfigurationView.xaml");
			global::Microsoft.UI.Xaml.Application.LoadComponent(this, resourceLocator, global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public void Connect(int connectionId, object target)
		{
			_contentLoaded = true;
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public global::Microsoft.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target)
		{
			global::Microsoft.UI.Xaml.Markup.IComponentConnector returnValue = null;
			if(connectionId == 1)
			{
				global::Microsoft.UI.Xaml.Controls.UserControl element1 = (global::Microsoft.UI.Xaml.Controls.UserControl)target;
				RemoteConfigurationView_obj1_Bindings bindings = new RemoteConfigurationView_obj1_Bindings();
				returnValue = bindings;
				bindings.SetDataRoot(this);
				bindings.SetConverterLookupRoot(this);
				this.Bindings = bindings;
				element1.Loading += bindings.Loading;
			}
			return returnValue;
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		[global::System.Diagnostics.DebuggerNonUserCode]
		[global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.Markup.IComponentConnector")]
		[global::WinRT.WinRTExposedType(typeof(global::WinRT.SytaNia_Desktop_ReunionVtableClasses.SytaNia_Desktop_Reunion_Screens_DualDisplayLightWindowWinRTTypeDetails))]
		private class RemoteConfigurationView_obj1_Bindings : global::Microsoft.UI.Xaml.Markup.IComponentConnector,
			IRemoteConfigurationView_Bindings
		{
			private global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView dataRoot;
			private bool initialized = false;
			/// <summary>
			/// Bit 31 marks a full refresh: every Update_ method passes it through its phase mask,
			/// so Update() repaints every bound control at once.
			/// </summary>
			private const int NOT_PHASED = (1 << 31);
			/// <summary>
			/// Bit 30 marks a change-notification refresh; only the Config path and its fields test
			/// for it, so MachineName and AutoUpdate are left alone by property-change events.
			/// </summary>
			private const int DATA_CHANGED = (1 << 30);

			private global::Microsoft.UI.Xaml.ResourceDictionary localResources { get; set; }

			private global::System.WeakReference<global::Microsoft.UI.Xaml.FrameworkElement> converterLookupRoot;

			// Fields for each control that has bindings.
			private global::Microsoft.UI.Xaml.Controls.TextBlock obj2;
			private global::Microsoft.UI.Xaml.Controls.TextBox obj3;
			private global::Microsoft.UI.Xaml.Controls.TextBox obj4;
			private global::Microsoft.UI.Xaml.Controls.TextBox obj5;
			private global::Microsoft.UI.Xaml.Controls.PasswordBox obj6;
			private global::Microsoft.UI.Xaml.Controls.TextBox obj7;

			private RemoteConfigurationView_obj1_BindingsTracking bindingsTracking;

			public RemoteConfigurationView_obj1_Bindings()
			{
				this.bindingsTracking = new RemoteConfigurationView_obj1_BindingsTracking(this);
			}

			// IComponentConnector
			// Handler registration and/or setter for each control that has bindings.
			public void Connect(int connectionId, object target)
			{
				switch(connectionId)
				{
				default:
					break;
				case 2:
					this.obj2 = target.As<global::Microsoft.UI.Xaml.Controls.TextBlock>();
					break;
				case 3:
					this.obj3 = target.As<global::Microsoft.UI.Xaml.Controls.TextBox>();
					bindingsTracking.RegisterTwoWayListener_3(this.obj3);
					break;
				case 4:
					this.obj4 = target.As<global::Microsoft.UI.Xaml.Controls.TextBox>();
					bindingsTracking.RegisterTwoWayListener_4(this.obj4);
					break;
				case 5:
					this.obj5 = target.As<global::Microsoft.UI.Xaml.Controls.TextBox>();
					bindingsTracking.RegisterTwoWayListener_5(this.obj5);
					break;
				case 6:
					this.obj6 = target.As<global::Microsoft.UI.Xaml.Controls.PasswordBox>();
					bindingsTracking.RegisterTwoWayListener_6(this.obj6);
					break;
				case 7:
					this.obj7 = target.As<global::Microsoft.UI.Xaml.Controls.TextBox>();
					bindingsTracking.RegisterTwoWayListener_7(this.obj7);
					break;
				}
			}

			[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public global::Microsoft.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target)
			{
				return null; 
			}

			// IRemoteConfigurationView_Bindings

			public void Initialize()
			{
				// Loading and Activated both call this; the flag keeps the first full refresh from
				// running twice. StopTracking clears it so a later Initialize repaints again.
				if(!this.initialized)
				{
					this.Update();
				}
			}
			
			public void Update()
			{
				this.Update_(this.dataRoot, NOT_PHASED);
				this.initialized = true;
			}

			public void StopTracking()
			{
				this.bindingsTracking.ReleaseAllListeners();
				this.initialized = false;
			}

			public void DisconnectUnloadedObject(int connectionId)
			{
				throw new global::System.ArgumentException("No unloadable elements to disconnect.");
			}

			public bool SetDataRoot(object newDataRoot)
			{
				this.bindingsTracking.ReleaseAllListeners();
				if (newDataRoot != null)
				{
					this.dataRoot = global::WinRT.CastExtensions.As<global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView>(newDataRoot);
					return true;
				}
				return false;
			}

			public void Activated(object obj, global::Microsoft.UI.Xaml.WindowActivatedEventArgs data)
			{
				this.Initialize();
			}
			
			public void Loading(global::Microsoft.UI.Xaml.FrameworkElement src, object data)
			{
				this.Initialize();
			}

			public void SetConverterLookupRoot(global::Microsoft.UI.Xaml.FrameworkElement rootElement)
			{
				this.converterLookupRoot = new global::System.WeakReference<global::Microsoft.UI.Xaml.FrameworkElement>(rootElement);
			}

			public global::Microsoft.UI.Xaml.Data.IValueConverter LookupConverter(string key)
			{
				// The root's resources are read once and cached, then the weak reference is
				// dropped. A converter added to the root's resources after the first lookup is not
				// seen.
				if (this.localResources is null)
				{
					this.converterLookupRoot.TryGetTarget(out global::Microsoft.UI.Xaml.FrameworkElement rootElement);
					this.localResources = rootElement.Resources;

					this.converterLookupRoot = null;
				}

				// Local resources win over application resources; a key found in neither throws
				// from the application dictionary lookup.
				return this.localResources.ContainsKey(key)
					? (global::Microsoft.UI.Xaml.Data.IValueConverter)this.localResources[key]
					: (global::Microsoft.UI.Xaml.Data.IValueConverter)global::Microsoft.UI.Xaml.Application.Current.Resources[key];
			}

			// Update methods for each path node used in binding steps.
			private void Update_(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView obj, int phase)
			{
				// Listeners are moved to the new root before any values are read, so a Config swap
				// during the refresh is still caught.
				this.bindingsTracking.UpdateChildListeners_(obj);
				if (obj != null)
				{
					if ((phase & (NOT_PHASED | (1 << 0))) != 0)
					{
						this.Update_MachineName(obj.MachineName, phase);
					}
					if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
					{
						this.Update_Config(obj.Config, phase);
					}
					if ((phase & (NOT_PHASED | (1 << 0))) != 0)
					{
						this.Update_AppSettings(obj.AppSettings, phase);
					}
				}
			}
			private void Update_MachineName(string obj, int phase)
			{

				if ((phase & (NOT_PHASED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(this.obj2, obj, (string) null);
				}
			}
			private void Update_Config(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig obj, int phase)
			{
				this.bindingsTracking.UpdateChildListeners_Config(obj);
				if (obj != null)
				{
					if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
					{
						this.Update_Config_LsCentralOdataUrl(obj.LsCentralOdataUrl, phase);
						this.Update_Config_LsCentralTenantId(obj.LsCentralTenantId, phase);
						this.Update_Config_LsCentralClientId(obj.LsCentralClientId, phase);
						this.Update_Config_LsCentralClientSecret(obj.LsCentralClientSecret, phase);
						this.Update_Config_LsCentralTimeout(obj.LsCentralTimeout, phase);
					}
				}
			}
			private void Update_Config_LsCentralOdataUrl(string obj, int phase)
			{
				if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(this.obj3, obj, (string) null);
				}
			}
			private void Update_Config_LsCentralTenantId(string obj, int phase)
			{
				if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(this.obj4, obj, (string) null);
				}
			}
			private void Update_Config_LsCentralClientId(string obj, int phase)
			{
				if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(this.obj5, obj, (string) null);
				}
			}
			private void Update_Config_LsCentralClientSecret(string obj, int phase)
			{
				if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_PasswordBox_Password(this.obj6, obj, (string) null);
				}
			}
			private void Update_Config_LsCentralTimeout(int obj, int phase)
			{
				if ((phase & (NOT_PHASED | DATA_CHANGED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(this.obj7, obj.ToString(), (string) null);
				}
			}
			private void Update_AppSettings(global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings obj, int phase)
			{
				if (obj != null)
				{
					if ((phase & (NOT_PHASED | (1 << 0))) != 0)
					{
						this.Update_AppSettings_AutoUpdate(obj.AutoUpdate, phase);
					}
				}
			}
			private void Update_AppSettings_AutoUpdate(bool obj, int phase)
			{

				if ((phase & (NOT_PHASED | (1 << 0))) != 0)
				{
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(this.obj3, (bool) LookupConverter("InvertBoolConverter").Convert(obj, typeof(bool), null, null));
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(this.obj4, (bool) LookupConverter("InvertBoolConverter").Convert(obj, typeof(bool), null, null));
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(this.obj5, (bool) LookupConverter("InvertBoolConverter").Convert(obj, typeof(bool), null, null));
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(this.obj6, (bool) LookupConverter("InvertBoolConverter").Convert(obj, typeof(bool), null, null));
					XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(this.obj7, (bool) LookupConverter("InvertBoolConverter").Convert(obj, typeof(bool), null, null));
				}
			}

			private static class XamlBindingSetters
			{
				public static void Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(global::Microsoft.UI.Xaml.Controls.TextBlock obj, string value, string targetNullValue)
				{
					if (value is null && targetNullValue != null)
					{
						value = targetNullValue;
					}
					obj.Text = value ?? "";
				}
				public static void Set_Microsoft_UI_Xaml_Controls_TextBox_Text(global::Microsoft.UI.Xaml.Controls.TextBox obj, string value, string targetNullValue)
				{
					if (value is null && targetNullValue != null)
					{
						value = targetNullValue;
					}
					obj.Text = value ?? "";
				}
				public static void Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(global::Microsoft.UI.Xaml.Controls.Control obj, global::System.Boolean value)
				{
					obj.IsEnabled = value;
				}
				public static void Set_Microsoft_UI_Xaml_Controls_PasswordBox_Password(global::Microsoft.UI.Xaml.Controls.PasswordBox obj, string value, string targetNullValue)
				{
					if (value is null && targetNullValue != null)
					{
						value = targetNullValue;
					}
					obj.Password = value ?? "";
				}
			}

			private void UpdateTwoWay_3_Text()
			{
				// Checking initialized keeps a control's first Text or Password assignment during
				// the initial refresh from being written back into Config. A null Config drops the
				// edit.
				if(initialized && this.dataRoot != null && this.dataRoot.Config != null)
				{
					this.dataRoot.Config.LsCentralOdataUrl = obj3.Text;
				}
			}
			private void UpdateTwoWay_4_Text()
			{
				if(initialized && this.dataRoot != null && this.dataRoot.Config != null)
				{
					this.dataRoot.Config.LsCentralTenantId = obj4.Text;
				}
			}
			private void UpdateTwoWay_5_Text()
			{
				if(initialized && this.dataRoot != null && this.dataRoot.Config != null)
				{
					this.dataRoot.Config.LsCentralClientId = obj5.Text;
				}
			}
			private void UpdateTwoWay_6_Password()
			{
				if(initialized && this.dataRoot != null && this.dataRoot.Config != null)
				{
					this.dataRoot.Config.LsCentralClientSecret = obj6.Password;
				}
			}
			private void UpdateTwoWay_7_Text()
			{
				if(initialized && this.dataRoot != null && this.dataRoot.Config != null)
				{
					// Text that is not a valid int makes this conversion fail inside the Text
					// change callback; an empty box is not turned into zero here.
					this.dataRoot.Config.LsCentralTimeout = (int) global::Microsoft.UI.Xaml.Markup.XamlBindingHelper.ConvertValue(typeof(int), obj7.Text);
				}
			}

			[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
			[global::System.Diagnostics.DebuggerNonUserCode]
			private class RemoteConfigurationView_obj1_BindingsTracking
			{
				global::System.WeakReference<RemoteConfigurationView_obj1_Bindings> weakRefToBindingObj; 

				public RemoteConfigurationView_obj1_BindingsTracking(RemoteConfigurationView_obj1_Bindings obj)
				{
					weakRefToBindingObj = new global::System.WeakReference<RemoteConfigurationView_obj1_Bindings>(obj);
				}

				public RemoteConfigurationView_obj1_Bindings TryGetBindingObject()
				{
					RemoteConfigurationView_obj1_Bindings bindings = null;
					// Once the binding object has been collected, the reference is cleared and
					// every listener is released, so later callbacks do nothing.
					if (weakRefToBindingObj != null)
					{
						weakRefToBindingObj.TryGetTarget(out bindings);
						if (bindings == null)
						{
							weakRefToBindingObj = null;
							ReleaseAllListeners();
						}
					}
					return bindings;
				}

				public void ReleaseAllListeners()
				{
					UpdateChildListeners_(null);
					UpdateChildListeners_Config(null);
				}

				public void DependencyPropertyChanged_Config(global::Microsoft.UI.Xaml.DependencyObject sender, global::Microsoft.UI.Xaml.DependencyProperty prop)
				{
					RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
					if (bindings != null)
					{
						global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView data = sender as global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView;
						if (data != null)
						{
							// reacting to DependencyProperty changes
							bindings.Update_Config(data.Config, DATA_CHANGED);
						}
					}
				}
				private long tokenDPC_Config;
				global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig cache_Config;

				public void UpdateChildListeners_(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView obj)
				{
					RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
					if (bindings != null)
					{
						if (bindings.dataRoot != null)
						{
							// The previous root's Config callback is removed before a new one is
							// added, so a reused view never holds two registrations.
							bindings.dataRoot.UnregisterPropertyChangedCallback(ConfigProperty, tokenDPC_Config);
						}
						if (obj != null)
						{
							bindings.dataRoot = obj;  // back-reference for x:Bind Mode=OneWay and Mode=TwoWay
							tokenDPC_Config = obj.RegisterPropertyChangedCallback(ConfigProperty, DependencyPropertyChanged_Config);
						}
					}
				}
				public void PropertyChanged_Config(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
				{
					RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
					if (bindings != null)
					{
						string propName = e.PropertyName;
						global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig data = sender as global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig;
						// A null or empty property name means every property changed, so all five
						// fields are refreshed together.
						if (string.IsNullOrEmpty(propName))
						{
							// all properties changed
							if (data != null)
							{
								bindings.Update_Config_LsCentralOdataUrl(data.LsCentralOdataUrl, DATA_CHANGED);
								bindings.Update_Config_LsCentralTenantId(data.LsCentralTenantId, DATA_CHANGED);
								bindings.Update_Config_LsCentralClientId(data.LsCentralClientId, DATA_CHANGED);
								bindings.Update_Config_LsCentralClientSecret(data.LsCentralClientSecret, DATA_CHANGED);
								bindings.Update_Config_LsCentralTimeout(data.LsCentralTimeout, DATA_CHANGED);
							}
						}
						else
						{
							switch (propName)
							{
								case "LsCentralOdataUrl":
									if (data != null)
									{
										bindings.Update_Config_LsCentralOdataUrl(data.LsCentralOdataUrl, DATA_CHANGED);
									}
									break;
								case "LsCentralTenantId":
									if (data != null)
									{
										bindings.Update_Config_LsCentralTenantId(data.LsCentralTenantId, DATA_CHANGED);
									}
									break;
								case "LsCentralClientId":
									if (data != null)
									{
										bindings.Update_Config_LsCentralClientId(data.LsCentralClientId, DATA_CHANGED);
									}
									break;
								case "LsCentralClientSecret":
									if (data != null)
									{
										bindings.Update_Config_LsCentralClientSecret(data.LsCentralClientSecret, DATA_CHANGED);
									}
									break;
								case "LsCentralTimeout":
									if (data != null)
									{
										bindings.Update_Config_LsCentralTimeout(data.LsCentralTimeout, DATA_CHANGED);
									}
									break;
							}
						}
					}
				}
				public void UpdateChildListeners_Config(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig obj)
				{
					// Subscribing only when the instance changes keeps the same Config from being
					// hooked twice. Passing null unhooks it, which is how ReleaseAllListeners
					// detaches.
					if (obj != cache_Config)
					{
						if (cache_Config != null)
						{
							((global::System.ComponentModel.INotifyPropertyChanged) cache_Config).PropertyChanged -= PropertyChanged_Config;
							cache_Config = null;
						}
						if (obj != null)
						{
							cache_Config = obj;
							((global::System.ComponentModel.INotifyPropertyChanged) obj).PropertyChanged += PropertyChanged_Config;
						}
					}
				}

				public void RegisterTwoWayListener_3(global::Microsoft.UI.Xaml.Controls.TextBox sourceObject)
				{
					// The returned token is not kept, so this callback stays on the TextBox for
					// the control's lifetime; the weak reference is what keeps it harmless after
					// the bindings are gone.
					sourceObject.RegisterPropertyChangedCallback(global::Microsoft.UI.Xaml.Controls.TextBox.TextProperty, (sender, prop) =>
					{
						RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
						if(bindings != null)
						{
							bindings.UpdateTwoWay_3_Text();
						}
					});
				}
				public void RegisterTwoWayListener_4(global::Microsoft.UI.Xaml.Controls.TextBox sourceObject)
				{
					sourceObject.RegisterPropertyChangedCallback(global::Microsoft.UI.Xaml.Controls.TextBox.TextProperty, (sender, prop) =>
					{
						RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
						if(bindings != null)
						{
							bindings.UpdateTwoWay_4_Text();
						}
					});
				}
				public void RegisterTwoWayListener_5(global::Microsoft.UI.Xaml.Controls.TextBox sourceObject)
				{
					sourceObject.RegisterPropertyChangedCallback(global::Microsoft.UI.Xaml.Controls.TextBox.TextProperty, (sender, prop) =>
					{
						RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
						if(bindings != null)
						{
							bindings.UpdateTwoWay_5_Text();
						}
					});
				}
				public void RegisterTwoWayListener_6(global::Microsoft.UI.Xaml.Controls.PasswordBox sourceObject)
				{
					sourceObject.RegisterPropertyChangedCallback(global::Microsoft.UI.Xaml.Controls.PasswordBox.PasswordProperty, (sender, prop) =>
					{
						RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
						if(bindings != null)
						{
							bindings.UpdateTwoWay_6_Password();
						}
					});
				}
				public void RegisterTwoWayListener_7(global::Microsoft.UI.Xaml.Controls.TextBox sourceObject)
				{
					sourceObject.RegisterPropertyChangedCallback(global::Microsoft.UI.Xaml.Controls.TextBox.TextProperty, (sender, prop) =>
					{
						RemoteConfigurationView_obj1_Bindings bindings = TryGetBindingObject();
						if(bindings != null)
						{
							bindings.UpdateTwoWay_7_Text();
						}
					});
				}
			}
		}
	}
}

/*
 * User control for a remote configuration settings section. Its AppSettings and Config dependency
 * properties are set from markup or bindings, and Config changes are routed to a static callback.
 * MachineName is built once in the constructor by formatting a localized resource string with the
 * local computer's name.
 */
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

namespace SytaNia.Desktop.Reunion.Pages.Settings
{
	public sealed partial class RemoteConfigurationView : global::Microsoft.UI.Xaml.Controls.UserControl
	{
		/// <summary>
		/// Registered with a null default and no change callback, so a value from markup or a
		/// binding is simply stored.
		/// </summary>
		public static readonly global::Microsoft.UI.Xaml.DependencyProperty AppSettingsProperty =
			global::Microsoft.UI.Xaml.DependencyProperty.Register(
				nameof(AppSettings), typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings),
				typeof(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView),
				new global::Microsoft.UI.Xaml.PropertyMetadata(default(global::MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings)));

		/// <summary>
		/// Defaults to null, and every change is passed to ConfigChangedCallback with the control
		/// as the sender.
		/// </summary>
		public static readonly global::Microsoft.UI.Xaml.DependencyProperty ConfigProperty =
			global::Microsoft.UI.Xaml.DependencyProperty.Register(
				nameof(Config), typeof(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig),
				typeof(global::SytaNia.Desktop.Reunion.Pages.Settings.RemoteConfigurationView),
				new global::Microsoft.UI.Xaml.PropertyMetadata(default(global::MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig), ConfigChangedCallback));

		/// <summary>
		/// Bindings and markup call GetValue and SetValue directly, not this wrapper, so logic
		/// added to these accessors would not run for them.
		/// </summary>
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

		/// <summary>
		/// Plain property without change notification: a value set after a binding has already read
		/// it does not reach that binding.
		/// </summary>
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
			// The resource text is used as a composite format with the machine name as argument
			// {0}. A placeholder index above 0 makes string.Format throw a FormatException here.
			MachineName = string.Format(new global::Microsoft.Windows.ApplicationModel.Resources.ResourceLoader().GetString("RemoteConfigurationView_MachineName"), global::System.Environment.MachineName);
		}
	}
}

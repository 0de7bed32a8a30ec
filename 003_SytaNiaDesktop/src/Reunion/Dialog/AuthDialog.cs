#pragma warning disable CS0108
#pragma warning disable CS8509
#pragma warning disable CS0105
#pragma warning disable CS1591
#pragma warning disable CS0612
#pragma warning disable CS0618
#pragma warning disable CS1998

using System;
using MelriVik.Omni.Domain.DataModel.Base;
using Windows.Foundation;
using Windows.Foundation.Collections;
using System.Runtime.InteropServices.WindowsRuntime;
using MUXData = Microsoft.UI.Xaml.Data;
using MUXMarkup = Microsoft.UI.Xaml.Markup;
using Windows.Storage;
using System.Diagnostics;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Automation.Provider;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Diagnostics;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using WinRT;
using WinRT.Interop;
using WinRT.SytaNia_Desktop_ReunionVtableClasses;

#pragma warning disable CS0169
#pragma warning disable CS0414
#pragma warning disable CS0649

namespace SytaNia.Desktop.Reunion.Dialog
{
    [global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.IUIElementOverrides")]
	[global::WinRT.WinRTExposedType(typeof(global::WinRT.SytaNia_Desktop_ReunionVtableClasses.SytaNia_Desktop_Reunion_Dialog_AuthDialogWinRTTypeDetails))]
	public sealed class AuthDialog : global::Microsoft.UI.Xaml.Controls.ContentDialog, global::Microsoft.UI.Xaml.Markup.IComponentConnector
	{
		/// <summary>
		/// Username and Password read from whatever AuthModel is set as DataContext. If the
		/// DataContext is missing or some other type, both return null.
		/// </summary>
		private AuthModel ViewModel => DataContext as AuthModel;
		public string Username => ViewModel?.Username;
		public string Password => ViewModel?.Password;
		public AuthDialog(Page page)
		{
			InitializeComponent();
			// The dialog takes its XamlRoot from the page. A ContentDialog needs a XamlRoot before
			// it can be shown, so the page must already be in a visual tree.
			XamlRoot = page.XamlRoot;
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		private bool _contentLoaded;

		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2512")]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
				return;

			_contentLoaded = true;

			var resourceLocator = new global::System.Uri("ms-appx:///Dialog/AuthDialog.xaml");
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
			return null; 
		}
	}
}

/*
 * Shows an HTML string in a WebView2 and passes the WebView2's web messages to a callback that
 * arrives as the navigation parameter. OnNavigatedTo stores the callback, and NavigateToHtml later
 * routes each message to it through a private handler. NavigateToHtml first waits for the core to
 * start, then applies settings, optionally hooks console logging and dev tools, subscribes to
 * messages and finally loads the HTML.
 */
using System.Runtime.InteropServices;
using static SytaNia.Desktop.Reunion.Utils.Utils;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Web.WebView2.Core;
using System;
using System.Threading.Tasks;
using WinRT;

namespace SytaNia.Desktop.Reunion.Pages;

public partial class SecondaryWebPage : Page
{
  /// <summary>
  /// Messages that arrive while this is null are dropped silently by the null-conditional invoke.
  /// </summary>
  private Action<WebView2, CoreWebView2WebMessageReceivedEventArgs>? OnWebMessageReceived = null;

  public SecondaryWebPage()
  {
    InitializeComponent();
  }

  protected override void OnNavigatedTo(NavigationEventArgs e)
  {
    base.OnNavigatedTo(e);
    // A null parameter leaves no callback, but a parameter of any other type makes this cast
    // throw.
    OnWebMessageReceived = (Action<WebView2, CoreWebView2WebMessageReceivedEventArgs>?)e.Parameter;
  }

  public async void NavigateToHtml(string html)
  {
    // CoreWebView2 is null until this completes, so every call on it below depends on this wait.
    await SecondaryWebView.EnsureCoreWebView2Async();
    Utils.Utils.WebView2Utils.DefaultCoreWebView2Settings(SecondaryWebView.CoreWebView2.Settings);
    if (Plugin.Settings.CrossSettings.Current.GetValueOrDefault("ConsoleLogToLogKey", false))
    {
      // Console and exception events are only raised once the Runtime domain is enabled.
      await SecondaryWebView.CoreWebView2.CallDevToolsProtocolMethodAsync("Runtime.enable", "{}");
      // Each handler is removed before it is added, so loading again keeps one handler per event.
      SecondaryWebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled").DevToolsProtocolEventReceived -= Utils.ConsoleEventHandler.OnConsoleAPICalledEventReceived;
      SecondaryWebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled").DevToolsProtocolEventReceived += Utils.ConsoleEventHandler.OnConsoleAPICalledEventReceived;
      SecondaryWebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.exceptionThrown").DevToolsProtocolEventReceived -= Utils.ConsoleEventHandler.OnConsoleExceptionThrownEventReceived;
      SecondaryWebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.exceptionThrown").DevToolsProtocolEventReceived += Utils.ConsoleEventHandler.OnConsoleExceptionThrownEventReceived;
    }
    if (Utils.Utils.WebView2Utils.OpenDevToolsOnStartup())
      SecondaryWebView.CoreWebView2.OpenDevToolsWindow();

    // Removed first, so repeated calls keep a single subscription.
    SecondaryWebView.WebMessageReceived -= SecondaryWebViewOnWebMessageReceived;
    SecondaryWebView.WebMessageReceived += SecondaryWebViewOnWebMessageReceived;

    SecondaryWebView.NavigateToString(html);
  }
  
  private void SecondaryWebViewOnWebMessageReceived(WebView2 sender, CoreWebView2WebMessageReceivedEventArgs args)
  {
    OnWebMessageReceived?.Invoke(sender, args);
  }

  public async Task<bool> InjectJavascript(string javascript)
  {
    try
    {
      // The script's result is ignored; only whether it threw decides the returned value.
      await SecondaryWebView.ExecuteScriptAsync(javascript);
      return true;
    }
    catch (Exception)
    {
      return false;
    }
  }

  public void CloseBrowser()
  {
    SecondaryWebView.Close();
  }

  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("912B34A7-D10B-49c4-AF18-7CB7E604E01A")]
  public interface ICoreWebView2Interop
  {
    void AddHostObjectToScript([In] string name, [In] ref object obj);
  }
}

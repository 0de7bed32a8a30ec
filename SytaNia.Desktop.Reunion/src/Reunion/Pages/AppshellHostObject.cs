using System.Runtime.InteropServices;
using Newtonsoft.Json;
using WinRT.Interop;
using Microsoft.UI.Xaml;

namespace SytaNia.Desktop.Reunion.Pages
{
    /// <summary>
    /// Exposed to WebView2 script as a COM object, so members must stay public and COM-visible for
    /// the page to call them.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class AppshellHostObject
    {
        WebPage webPage;
        /// <summary>
        /// Set by the page before calling a parameterless method; it holds the JSON those methods
        /// read.
        /// </summary>
        public string Parameters { get; set; }

        public AppshellHostObject(WebPage webPage)
        {
            this.webPage = webPage;
        }

        /// <summary>
        /// Method to deserialize and forward second display call
        /// </summary>
        public void StartDualDisplay()
        {
            // Expects JSON with id, displayNumber and html; a missing or non-numeric displayNumber
            // fails the int conversion at runtime.
            dynamic deserializedData = JsonConvert.DeserializeObject(Parameters);

            string id = deserializedData.id;

            int displayNumber = deserializedData.displayNumber;

            string htmlData = deserializedData.html;

            StartDualDisplay(id, displayNumber, htmlData);
        }

        /// <summary>
        /// Method to deserialize and forward second display call
        /// </summary>
        public void DualDisplayInvokeScript()
        {
            // Expects JSON with id and javascript, forwarded to the display opened with that id.
            dynamic deserializedData = JsonConvert.DeserializeObject(Parameters);

            string id = deserializedData.id;

            string javascript = deserializedData.javascript;

            DualDisplayInvokeScript(id, javascript);
        }

        /// <summary>
        /// Method to deserialize and forward second display call
        /// </summary>
        public void StopDualDisplay()
        {
            // Only the id field is read; it picks which second display to stop.
            dynamic deserializedData = JsonConvert.DeserializeObject(Parameters);

            string id = deserializedData.id;

            StopDualDisplay(id);
        }

        /// <summary>
        /// Sends event to display manager
        /// </summary>
        public void DualDisplayEvent()
        {
            // Only the parameter field is read and passed on as a raw string.
            dynamic deserializedData = JsonConvert.DeserializeObject(Parameters);

            string parameter = deserializedData.parameter;

            DualDisplayEvent(parameter);
        }

        /// <summary>
        /// Method to forward second display call
        /// </summary>
        public void StartDualDisplay(string id, int displayNumber, string html)
        {
            webPage.StartDualDisplay(id, displayNumber, html);
        }

        /// <summary>
        /// Method to forward second display call
        /// </summary>
        public void DualDisplayInvokeScript(string id, string javascript)
        {
            webPage.DualDisplayInvokeScript(id, javascript);
        }


        /// <summary>
        /// Method to forward second display call
        /// </summary>
        public void StopDualDisplay(string id)
        {
            webPage.StopDualDisplay(id);
        }

        /// <summary>
        /// Sends event to display manager
        /// </summary>
        public void DualDisplayEvent(string parameter)
        {
            webPage.DualDisplayEvent(parameter);
        }

        /// <summary>
        /// Method to exit Application and/or go back to WebPage
        /// </summary>
        public void ExitApp()
        {
            //When the app is running on start-up, close it completely
            if (webPage.Config.RunOnStartup)
            {
                // Start-up mode takes precedence over the window and frame settings and ends the
                // whole process.
                Application.Current.Exit();
            }
            //When the app is running in a separate window, close that window
            else if (webPage.Window != null && webPage.Config.OpenInNewWindow)
            {
               webPage.Window.Close();
            }
            //When the app is running in a frame, go back to the previous page
            else
            {
                // Assumes the page was reached by frame navigation, so a back entry exists.
                webPage.Frame.GoBack();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch
{
    /// <summary>
    /// Builds the link to the local loading page, passing its settings in the query string.
    /// </summary>
    public static class BrowserWaitingUrlBuilder
    {
        /// <summary>
        /// Builds the loading page URL with localization and optional style payload encoded.
        /// exitRequiresAuth=true is passed on to the loading page as a query parameter.
        /// </summary>
        public static string BuildUrl(
            Dictionary<string, string> localization,
            Dictionary<string, object> styles,
            bool exitRequiresAuth = false)
        {
            string baseUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "BrowserWaiting.html");
            var queryParams = new List<string>();

            if (localization != null && localization.Count > 0)
            {
                // The JSON is percent-encoded so that characters such as & and = do not split the
                // query string.
                string locJson = Uri.EscapeDataString(
                    JsonSerializer.Serialize(localization));

                queryParams.Add($"loc={locJson}");
            }

            if (styles != null && styles.Count > 0)
            {
                string stylesJson = Uri.EscapeDataString(
                    JsonSerializer.Serialize(styles));

                queryParams.Add($"styles={stylesJson}");
            }

            if (exitRequiresAuth)
            {
                queryParams.Add("exitRequiresAuth=true");
            }

            if (queryParams.Count == 0)
                return new Uri(baseUrl).AbsoluteUri;

            // A value that changes on every call makes each link different, so the browser does
            // not load a cached copy of the page.
            long version = DateTime.UtcNow.Ticks;
            queryParams.Add($"v={version}");

            // Convert file path → file:/// URI and escape it properly
            baseUrl = new Uri(baseUrl).AbsoluteUri;

            // Choose separator based on whether baseUrl already contains "?"
            string sep = baseUrl.Contains("?") ? "&" : "?";

            // Append parameters
            return baseUrl + sep + string.Join("&", queryParams);
        }
    }
}

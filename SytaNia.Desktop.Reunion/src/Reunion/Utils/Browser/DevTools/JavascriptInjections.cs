/*
 * Builds JavaScript source text for the host to run inside the browser page; no method here
 * executes anything, each only returns a string. The postMessage override lets page code report
 * messages by writing them to the console behind the marker held in
 * MESSAGE_TO_APPSHELL_IDENTIFIER. The verification script sends an Initialized message through
 * that override, so the override has to be in place first for that message to be reported. The
 * other scripts set a host flag, publish runtime details built from the static Browser fields,
 * navigate, show stacked toast notifications, or replace the whole document with a shutdown page.
 */
using Domain.DataModel.AppShell;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using System;
using System.Text.Json;

namespace SytaNia.Desktop.Reunion.Utils.Browser.DevTools
{
    public static class JavascriptInjections
    {
        /// <summary>
        /// Process-wide values read when AppshellInformation runs. They stay empty strings until
        /// some caller assigns them, and each later call sees whatever was last assigned.
        /// </summary>
        public static string BrowserVersion = "";
        public static string Browser = "";
        /// <summary>
        /// Must match the literal prefix written by the console.log calls in the postMessage
        /// override script, since that script hard-codes the same text rather than reading this
        /// constant.
        /// </summary>
        public const string MESSAGE_TO_APPSHELL_IDENTIFIER = "[MESSAGE_TO_APP]";

        /// <summary>
        /// Inline JS to Overrides window.chrome.webview.postMessage so web JS can use it
        /// </summary>
        public static string ChromeWebviewPostMessageApi()
        {
            // Existing window.chrome and window.chrome.webview objects are kept through the || {}
            // defaults, and only postMessage is replaced. A string argument is parsed as JSON and
            // wrapped with type, state and a millisecond timestamp; an object argument is wrapped
            // as is. If parsing or stringifying throws, the raw argument is logged as text after
            // the marker instead, so a message is still written.
            var js = @"
                window.chrome = window.chrome || {};
                window.chrome.webview = window.chrome.webview || {};
                window.chrome.webview.postMessage = function(stringifiedJson) {
                    try {
                        var data = (typeof stringifiedJson === 'string') ? JSON.parse(stringifiedJson) : stringifiedJson;
                        var msg = {
                            type: 'posCommand',
                            state: 'fromWebApp',
                            data: data,
                            timestamp: Date.now()
                        };
                        console.log('[MESSAGE_TO_APP]', JSON.stringify(msg));
                    } catch (e) {
                        console.log('[MESSAGE_TO_APP]', String(stringifiedJson));
                    }
                };
            ";
            return js;
        }

        public static string ShowExitAuthModal(string message)
        {
            // The message goes in as a JSON string literal, so quotes in it stay text. The page must
            // already define window.showExitAuthModal, or the second statement throws.
            var js = $"console.log({JsonSerializer.Serialize(message)});" + "window.showExitAuthModal();";
            return js;
        }

        public static string ChromeWebviewPostMessageVerification()
        {
            // Runs only when postMessage is a function, so with neither the override nor a native
            // webview it does nothing. The object argument skips the JSON.parse branch of the
            // override.
            return @"
            if (window.chrome && window.chrome.webview && typeof window.chrome.webview.postMessage === 'function') {
                window.chrome.webview.postMessage({ function: 'Initialized', Browser: navigator.appVersion });
            }";
        }

        public static string InAppshell()
        {
            // Lets page code tell that it is hosted by this shell by checking the global flag
            // after this script has run.
            var url = "window.inAppShell = true;";
            return url;
        }

        public static string AppshellInformation(SettingsConfig Config)
        {
            var opSystem = Environment.OSVersion;

            AppShellRuntimeInformation appShellRuntimeInformation = new AppShellRuntimeInformation
            {
                OperatingSystem = 0, //Desktop Reunion 1.0
                AppVersion =
                    Windows.ApplicationModel.Package.Current.Id.Version.Major + "." +
                    Windows.ApplicationModel.Package.Current.Id.Version.Minor,
                Browser = Browser,
                BrowserVersion = BrowserVersion,
                OperatingSystemVersion = opSystem.VersionString,
                PosDescription = Config.Description,
                Url = Config.Url
            };

            var stringifiedProps = JsonSerializer.Serialize(appShellRuntimeInformation);
            // The serialized object is assigned as a JavaScript object literal; JSON text is valid
            // expression syntax here, so no parse step is needed in the page.
            return $"window.AppshellInformation = {stringifiedProps}";
        }

        public static string NavigateTo(string url)
        {
            // Assigning location.href starts a navigation when the script runs, which unloads the
            // current page together with any state that earlier injected scripts set up in it.
            var js = "window.location.href = '" + url + "';";
            return js;
        }

        public static string BrowserThresholdNotification(string escapedMessage, string escapedType)
        {
            // C# interpolation turns doubled braces into single ones, so ${{ becomes a JavaScript
            // template placeholder. Both arguments land inside single-quoted JavaScript strings,
            // so they must already be escaped for that context. The type 'warning' gives an orange
            // background and any other value gives green. The container is created once and
            // reused, so repeated calls stack toasts; each one leaves after 5000 ms or on click,
            // sliding out over 300 ms, and the container is removed once empty. The returned
            // string is the script's result, CUSTOM_NOTIFICATION_SHOWN or NOTIFICATION_FAILED.
            var js = $@"
(function() {{
    try {{
        // Create notification container if it doesn't exist
        var containerId = 'browser-monitor-notification-container';
        var container = document.getElementById(containerId);
        if (!container) {{
            container = document.createElement('div');
            container.id = containerId;
            container.style.cssText = `
                position: fixed;
                top: 20px;
                right: 20px;
                display: flex;
                flex-direction: column;
                gap: 10px;
                z-index: 999999;
                pointer-events: none;
            `;
            document.body.appendChild(container);
            
            // Add animations to document head (only once)
            var styleId = 'browser-monitor-notification-styles';
            if (!document.getElementById(styleId)) {{
                var style = document.createElement('style');
                style.id = styleId;
                style.textContent = `
                    @keyframes slideIn {{
                        from {{
                            transform: translateX(400px);
                            opacity: 0;
                        }}
                        to {{
                            transform: translateX(0);
                            opacity: 1;
                        }}
                    }}
                    @keyframes slideOut {{
                        from {{
                            transform: translateX(0);
                            opacity: 1;
                        }}
                        to {{
                            transform: translateX(400px);
                            opacity: 0;
                        }}
                    }}
                `;
                document.head.appendChild(style);
            }}
        }}

        // Create notification element
        var notification = document.createElement('div');
        notification.style.cssText = `
            min-width: 300px;
            max-width: 400px;
            background: ${{'{escapedType}' === 'warning' ? 'rgba(255, 152, 0, 0.95)' : 'rgba(76, 175, 80, 0.95)'}};
            color: white;
            padding: 15px 20px;
            border-radius: 8px;
            box-shadow: 0 4px 12px rgba(0, 0, 0, 0.3);
            font-family: system-ui, -apple-system, 'Segoe UI', sans-serif;
            font-size: 14px;
            animation: slideIn 0.3s ease;
            pointer-events: auto;
            cursor: pointer;
            transition: all 0.3s ease;
        `;

        notification.innerHTML = `
            <div style=""opacity: 0.95;"">${{'{escapedMessage}'}}</div>
        `;

        // Add to container (will stack vertically)
        container.appendChild(notification);

        // Function to remove notification with animation
        var removeNotification = function() {{
            notification.style.animation = 'slideOut 0.3s ease';
            setTimeout(function() {{
                if (notification.parentNode) {{
                    notification.parentNode.removeChild(notification);
                }}
                // Remove container if empty
                if (container && container.children.length === 0) {{
                    container.remove();
                }}
            }}, 300);
        }};

        // Auto-remove after 5 seconds
        notification.addEventListener('click', removeNotification);
        setTimeout(removeNotification, 5000);

        return 'CUSTOM_NOTIFICATION_SHOWN';
    }} catch (e) {{
        console.error('[BrowserMonitor] Failed to show notification:', e);
        return 'NOTIFICATION_FAILED';
    }}
}})();
";
            return js;
        }

        /// <summary>
        /// Returns JavaScript to annihilate the entire DOM and show the shutdown page.
        /// IMPORTANT: All native confirmation dialogs must be disabled BEFORE calling this.
        /// </summary>
        public static string BrowserShutdownHtml(string exitRequiresAuthParam, string localizationJson = "", string stylesJson = "")
        {
            // Empty or whitespace arguments become {} because the values are pasted into the page
            // as JavaScript object expressions; an empty string would leave "var localization = ;"
            // and stop the inline script. Non-empty values must already be valid expression text.
            localizationJson = string.IsNullOrWhiteSpace(localizationJson) ? "{}" : localizationJson;
            stylesJson = string.IsNullOrWhiteSpace(stylesJson) ? "{}" : stylesJson;

            // document.open and document.write replace the current page, including its scripts and
            // handlers, with a static spinner page. Inside that page's script the two apply
            // functions are called before they are declared, which works because function
            // declarations are hoisted. Only localization.shutdownTitle and
            // styles.body.backgroundColor are read; the rest of each object is only logged. The
            // script's result is SHUTDOWN_PAGE_DISPLAYED.
            var js = $@"
(function() {{
    // Immediately replace the entire document
    document.open();
    document.write(`
<!DOCTYPE html>
<html lang='en'>
<head>
    <meta charset='UTF-8'>
    <meta name='viewport' content='width=device-width, initial-scale=1.0'>
    <title>Shutting Down</title>
    <style>
        * {{
            margin: 0;
            padding: 0;
            box-sizing: border-box;
        }}
        body {{
            font-family: system-ui, -apple-system, 'Segoe UI', sans-serif;
            background: linear-gradient(135deg, #361d5c 0%, #1c143d 50%, #5d3f8c 100%);
            display: flex;
            justify-content: center;
            align-items: center;
            min-height: 100vh;
            color: white;
            overflow: hidden;
        }}
        .container {{
            text-align: center;
            padding: 2rem;
        }}
        .spinner {{
            width: 100px;
            height: 100px;
            margin: 0 auto 2rem;
            border: 6px solid rgba(255, 255, 255, 0.2);
            border-top-color: #fff;
            border-radius: 50%;
            animation: spin 0.8s linear infinite;
            will-change: transform;
        }}
        @keyframes spin {{
            to {{ transform: rotate(360deg); }}
        }}
        h1 {{
            font-size: 1.8rem;
            font-weight: 300;
            margin-bottom: 1rem;
            letter-spacing: 1px;
        }}
    </style>
</head>
<body>
    <div class='container'>
        <div class='spinner'></div>
        <h1>Shutting Down</h1>
    </div>
    <script>
        (function() {{
            'use strict';
            
            // Localization and styles (injected from C#)
            var localization = {localizationJson};
            var styles = {stylesJson};
            
            console.log('[BrowserClosing] Shutdown page displayed at ' + new Date().toISOString());
            console.log('[BrowserClosing] Localization:', localization);
            console.log('[BrowserClosing] Styles:', styles);
            
            // Apply localization immediately
            applyLocalization();
            
            // Apply styles immediately
            applyStyles();
            
            // Function to apply localization to elements
            function applyLocalization() {{
                try {{
                    var titleElement = document.querySelector('h1');
                    if (titleElement && localization.shutdownTitle) {{
                        titleElement.textContent = localization.shutdownTitle;
                    }}
                }} catch (e) {{
                    console.error('[BrowserClosing] applyLocalization error', e);
                }}
            }}
            
            // Function to apply styles
            function applyStyles() {{
                try {{
                    if (styles.body && styles.body.backgroundColor) {{
                        document.body.style.background = styles.body.backgroundColor;
                    }}
                }} catch (e) {{
                    console.error('[BrowserClosing] applyStyles error', e);
                }}
            }}
        }})();
    </script>
</body>
</html>
    `);
    document.close();
    console.log('[ExitMonitor] Shutdown page HTML injected successfully');
    return 'SHUTDOWN_PAGE_DISPLAYED';
}})();
";
            return js;
        }
    }
}

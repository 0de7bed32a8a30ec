/*
 * Models a snapshot of a page and its nested iframes as a tree. GetDomScript runs in the browser
 * and emits JSON with each document's body HTML, the outer HTML of its iframe element, and child
 * nodes. That JSON is deserialized into this class. The search helpers then walk the tree
 * recursively, and the debug helpers render it back as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace SytaNia.Desktop.Reunion.Utils
{
    public class HtmlDocumentNode
    {
        public string Html { get; set; }
        /// <summary>
        /// Holds the outerHTML of the iframe element that hosts this document. It is empty for the
        /// top-level node.
        /// </summary>
        public string IframeElement { get; set; }
        public string IframeId => ParseAttribute(IframeElement, "id");
        public string IframeClass => ParseAttribute(IframeElement, "class");
        public bool IsIframe { get; set; }
        public List<HtmlDocumentNode> Iframes { get; set; } = new List<HtmlDocumentNode>();

        /// <summary>
        /// Returns the first quoted value of the attribute, matched case-insensitively. For
        /// example, &lt;iframe id="a" class="ls-mainIframe x"&gt; gives "ls-mainIframe x" for
        /// class. An empty value does not match, because at least one character is required, so it
        /// yields null.
        /// </summary>
        private static string ParseAttribute(string html, string attribute)
        {
            if (string.IsNullOrEmpty(html) || string.IsNullOrEmpty(attribute))
                return null;
            string pattern = @"\b" + attribute + @"\s*=\s*[""']([^""']+)[""']";
            Match match = Regex.Match(html, pattern, RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;
            return match.Groups[1].Value;
        }

        /// <summary>
        /// Searches this node's HTML and then each child depth-first with a plain substring test.
        /// It stops at the first hit, and a node with null Html is skipped.
        /// </summary>
        public bool ContainsInAny(string search)
        {
            if (this.Html != null && this.Html.Contains(search))
                return true;
            foreach (HtmlDocumentNode child in Iframes)
            {
                if (child.ContainsInAny(search))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Yields descendants only, never this node, in pre-order. The comparison is against the
        /// whole class attribute value, so an element with several classes does not match a single
        /// name.
        /// </summary>
        public IEnumerable<HtmlDocumentNode> ContainsClassInAny(string className)
        {
            foreach (HtmlDocumentNode child in Iframes)
            {
                if (child.IframeClass == className)
                    yield return child;
                foreach (HtmlDocumentNode item in child.ContainsClassInAny(className))
                    yield return item;
            }
        }

        /// <summary>
        /// Builds a tree from the page's body HTML with script and style blocks removed. An iframe
        /// whose content cannot be accessed, and so throws, becomes a placeholder with empty HTML.
        /// An iframe whose window has no body is left out entirely.
        /// </summary>
        public static string GetDomScript() => @"(function getDocumentTree(win) {
                        function stripScriptsAndStyles(html) {
                            if (!html) return html;
                            // Remove <script>...</script> and <style>...</style> blocks
                            return html
                                .replace(/<script[\s\S]*?<\/script>/gi, '')
                                .replace(/<style[\s\S]*?<\/style>/gi, '');
                        }
                        function collect(win, iframeElement, isIframe) {
                            var node = {
                                html: """",
                                iframeElement: iframeElement ? iframeElement.outerHTML : """",
                                isIframe: !!isIframe,
                                iframes: []
                            };
                            try {
                                var rawHtml = win.document.body ? win.document.body.innerHTML : """";
                                node.html = stripScriptsAndStyles(rawHtml);
                                var iframes = win.document.getElementsByTagName('iframe');
                                for (var i = 0; i < iframes.length; i++) {
                                    try {
                                        var childWin = iframes[i].contentWindow;
                                        if (childWin && childWin.document && childWin.document.body) {
                                            node.iframes.push(collect(childWin, iframes[i], true));
                                        }
                                    } catch (e) {
                                        node.iframes.push({ html: """", iframeElement: iframes[i].outerHTML, isIframe: true, iframes: [] });
                                    }
                                }
                            } catch (e) {}
                            return node;
                        }
                        return JSON.stringify(collect(win, null, false));
                    })(window);";

        /// <summary>
        /// Rebuilds one HTML string by replacing each child's iframe outerHTML text in this node's
        /// HTML with the child's own flattened content between marker comments. A child is inlined
        /// only where that exact text occurs, and String.Replace substitutes every occurrence.
        /// </summary>
        public string BuildFlattenedHtmlDebugHelper()
        {
            string outerHtml = Html ?? string.Empty;
            foreach (HtmlDocumentNode iframe in this.Iframes)
            {
                if (!String.IsNullOrEmpty(iframe.IframeElement))
                {
                    string iframeHtml = iframe.BuildFlattenedHtmlDebugHelper();
                    string wrapped = $"<!-- IFRAME START id='{iframe.IframeId}' class='{iframe.IframeClass}' -->" +
                                     iframeHtml +
                                     $"<!-- IFRAME END id='{iframe.IframeId}' -->";
                    outerHtml = outerHtml.Replace(iframe.IframeElement, wrapped);
                }
            }
            return outerHtml;
        }

        /// <summary>
        /// Renders each node as an indented line, two spaces per depth. The content markers and
        /// HTML are appended without line breaks.
        /// </summary>
        public string PrintTreeDebugHelper(int indent = 0)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string pad = new string(' ', indent * 2);
                sb.Append($"{pad}- Iframe: id='{IframeId}', class='{IframeClass}', isIframe={IsIframe}{Environment.NewLine}");
                if (!string.IsNullOrEmpty(Html))
                {
                    sb.Append($"{pad}---- IFRAME CONTENT HTML ----");
                    sb.Append($"{pad}  {Html}");
                    sb.Append($"{pad}---- END CONTENT HTML ----");
                }
                foreach (HtmlDocumentNode iframe in Iframes)
                {
                    sb.Append(iframe.PrintTreeDebugHelper(indent + 1));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while rendering returns a message string instead of throwing.
                return "Error printing HTML tree: " + ex.Message;
            }
        }
    }
}

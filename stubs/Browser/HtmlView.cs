// Stand-in for the browser control (no HTML engine runs on Mono here: its WebBrowser has none,
// WebView2 needs Windows). It shows a page's text in a read-only RichTextBox, keeps the line
// breaks the markup asks for, and makes each link clickable: a click on an element whose onclick
// is window.external.notify('…') calls notify(…) on ObjectForScripting. It also keeps a
// navigation history and prints the text through a PrintDocument.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace EBWin4
{
    public class HtmlView : RichTextBox
    {
        public class Link
        {
            public int Start, Length;
            public string Notify, Href;
        }

        public readonly List<Link> Links = new List<Link>();
        readonly List<string> history = new List<string>();
        int historyPos = -1;
        string html = "";
        int printFrom;
        Font linkFont;

        public object ObjectForScripting { get; set; }
        /// <summary>
        /// Always false in this stub, unlike the WinForms WebBrowser, whose IsBusy stays true while
        /// a page is still loading.
        /// </summary>
        public bool IsBusy => false;
        /// <summary>
        /// A string here, where WebBrowser.Url is a Uri; it is null until the first Navigate.
        /// </summary>
        public string Url => historyPos >= 0 ? history[historyPos] : null;
        public bool CanGoBack => historyPos > 0;
        public bool CanGoForward => historyPos < history.Count - 1;

        public HtmlView()
        {
            ReadOnly = true;
            BackColor = SystemColors.Window;
            DetectUrls = false;
            MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Left || SelectionLength > 0) return;
                int i = GetCharIndexFromPosition(e.Location);
                foreach (var l in Links)
                    if (i >= l.Start && i < l.Start + l.Length) { ClickLink(l); break; }
            };
        }

        public string DocumentText
        {
            get => html;
            set => Render(value ?? "");
        }

        /// <summary>What a click on the link does.</summary>
        public void ClickLink(Link link)
        {
            // The notify method is looked up by reflection among the object's public methods,
            // unlike WebBrowser, which reaches ObjectForScripting through COM and needs its class
            // to be COM-visible.
            if (link.Notify != null && ObjectForScripting != null)
                ObjectForScripting.GetType().GetMethod("notify").Invoke(ObjectForScripting, new object[] { link.Notify });
            else if (link.Href != null && !link.Href.StartsWith("javascript:") && link.Href.Length > 0)
                Navigate(link.Href);
        }

        public void Navigate(string url)
        {
            if (historyPos < history.Count - 1) history.RemoveRange(historyPos + 1, history.Count - historyPos - 1);
            history.Add(url);
            historyPos = history.Count - 1;
            Load(url);
        }

        /// <summary>
        /// Only an existing local file is shown; any other address, such as an http URL, is never
        /// fetched as WebBrowser would fetch it, and gives a notice page instead.
        /// </summary>
        void Load(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) Render(File.ReadAllText(path));
            else Render("<p>" + WebUtility.HtmlEncode(url) + "</p><p>(This view shows local pages only.)</p>");
        }

        public bool GoBack()
        {
            if (!CanGoBack) return false;
            Load(history[--historyPos]);
            return true;
        }

        public bool GoForward()
        {
            if (!CanGoForward) return false;
            Load(history[++historyPos]);
            return true;
        }

        static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z0-9]+)([^>]*)>|<!--.*?-->", RegexOptions.Singleline);
        static readonly Regex Notify = new Regex(@"window\.external\.notify\('([^']*)'\)");
        static readonly Regex Href = new Regex(@"href\s*=\s*""([^""]*)""", RegexOptions.IgnoreCase);

        void Render(string page)
        {
            html = page;
            page = Regex.Replace(page, @"<(head|style|script|title)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var sb = new StringBuilder();
            var links = new List<Link>();
            var open = new Stack<Link>();
            int i = 0;
            foreach (Match m in Tag.Matches(page))
            {
                AddText(sb, page.Substring(i, m.Index - i));
                i = m.Index + m.Length;
                string name = m.Groups[2].Value.ToLowerInvariant();
                bool close = m.Groups[1].Value == "/";
                switch (name)
                {
                    case "br":
                    case "p":
                    case "div":
                    case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                    case "li":
                    case "tr":
                        if (name == "br" || (sb.Length > 0 && sb[sb.Length - 1] != '\n')) sb.Append('\n');
                        break;
                    case "hr":
                        sb.Append(sb.Length > 0 && sb[sb.Length - 1] != '\n' ? "\n" : "").Append("――――――――\n");
                        break;
                    case "img":
                        sb.Append('□');
                        break;
                    case "a":
                    case "button":
                        if (!close)
                        {
                            var n = Notify.Match(m.Groups[3].Value);
                            var h = Href.Match(m.Groups[3].Value);
                            open.Push(new Link { Start = sb.Length, Notify = n.Success ? n.Groups[1].Value : null, Href = h.Success ? h.Groups[1].Value : null });
                            if (name == "button") sb.Append('[');
                        }
                        else if (open.Count > 0)
                        {
                            if (name == "button") sb.Append(']');
                            var l = open.Pop();
                            l.Length = sb.Length - l.Start;
                            if (l.Length > 0 && (l.Notify != null || l.Href != null)) links.Add(l);
                        }
                        break;
                }
            }
            AddText(sb, page.Substring(i));
            Links.Clear();
            Links.AddRange(links);
            base.Text = sb.ToString().Trim('\n');
            if (linkFont == null || !linkFont.FontFamily.Equals(Font.FontFamily) || linkFont.Size != Font.Size)
                linkFont = new Font(Font, FontStyle.Underline);
            foreach (var l in Links)
            {
                if (l.Start + l.Length > base.Text.Length) continue;
                Select(l.Start, l.Length);
                SelectionColor = Color.Blue;
                SelectionFont = linkFont;
            }
            Select(0, 0);
        }

        static void AddText(StringBuilder sb, string text)
        {
            text = Regex.Replace(text, @"\s+", " ");
            if (sb.Length == 0 || sb[sb.Length - 1] == '\n') text = text.TrimStart();
            sb.Append(WebUtility.HtmlDecode(text));
        }

        public PrintDocument PrintDocument()
        {
            var doc = new PrintDocument();
            doc.BeginPrint += (s, e) => printFrom = 0;
            doc.PrintPage += (s, e) =>
            {
                string rest = base.Text.Substring(printFrom);
                e.Graphics.MeasureString(rest, Font, e.MarginBounds.Size, StringFormat.GenericTypographic, out int chars, out _);
                e.Graphics.DrawString(rest.Substring(0, chars), Font, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);
                printFrom += Math.Max(chars, 1);
                e.HasMorePages = printFrom < base.Text.Length;
            };
            return doc;
        }

        public void ShowPrintDialog()
        {
            using (var dlg = new PrintDialog { Document = PrintDocument(), UseEXDialog = true })
                if (dlg.ShowDialog(FindForm()) == DialogResult.OK) dlg.Document.Print();
        }

        public void ShowPrintPreviewDialog()
        {
            using (var dlg = new PrintPreviewDialog { Document = PrintDocument() })
                dlg.ShowDialog(FindForm());
        }
    }
}

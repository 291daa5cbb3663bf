/*
 * Hosts an HtmlView that fills a docking tab titled by the constructor's argument, and passes
 * navigation, history and print requests straight through to it, while Url and the CanGo checks
 * read the view's current state.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EBWin4
{
    /// <summary>A web page tab (web dictionaries) over the browser stand-in.</summary>
    public class WebPane2 : DockContent
    {
        public readonly HtmlView Browser = new HtmlView { Dock = DockStyle.Fill };

        public WebPane2(string title)
        {
            TabText = title;
            Text = title;
            Controls.Add(Browser);
        }

        public string Url => Browser.Url;

        public void Navigate(string url) => Browser.Navigate(url);

        public void GoBack() => Browser.GoBack();

        public void GoForward() => Browser.GoForward();

        public bool CanGoBack() => Browser.CanGoBack;

        public bool CanGoForward() => Browser.CanGoForward;

        public void ShowPrintDialog() => Browser.ShowPrintDialog();

        public void ShowPrintPreviewDialog() => Browser.ShowPrintPreviewDialog();
    }
}

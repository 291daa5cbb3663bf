// Stand-in for Windows Media Player's COM interop (WMPLib, AxWMPLib), which is not served and has
// no host here: the called members only. The player keeps its URL and whether it plays; the
// control shows the file it was given.
using System.ComponentModel;
using System.Windows.Forms;

namespace WMPLib
{
    public interface IWMPControls
    {
        void play();
        void stop();
    }

    public interface IWMPSettings
    {
        bool autoStart { get; set; }
    }

    public interface WindowsMediaPlayer
    {
        string URL { get; set; }
        IWMPControls controls { get; }
        IWMPSettings settings { get; }
        bool Playing { get; }
        void close();
    }

    public class WindowsMediaPlayerClass : WindowsMediaPlayer, IWMPControls, IWMPSettings
    {
        string url = "";

        public string URL
        {
            get => url;
            set { url = value ?? ""; Playing = autoStart && url.Length > 0; }
        }
        public IWMPControls controls => this;
        public IWMPSettings settings => this;
        bool auto;

        public bool autoStart
        {
            get => auto;
            set { auto = value; if (auto && url.Length > 0) Playing = true; }
        }
        public bool Playing { get; private set; }
        public void play() => Playing = url.Length > 0;
        public void stop() => Playing = false;
        public void close()
        {
            Playing = false;
            url = "";
        }
    }
}

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Label, ISupportInitialize
    {
        readonly WMPLib.WindowsMediaPlayerClass player = new WMPLib.WindowsMediaPlayerClass();

        public AxHost.State OcxState { get; set; }
        public WMPLib.IWMPSettings settings => player;
        public WMPLib.WindowsMediaPlayer Player => player;

        public string URL
        {
            get => player.URL;
            set
            {
                player.URL = value;
                Text = "Media: " + value;
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

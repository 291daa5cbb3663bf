// Stand-in for a DockPanelSuite theme: DockPanelSuite 3.1.1 ships none and the theme packages are not
// served, so this small own theme (use with DocumentStyle.DockingWindow) supplies the factories a
// DockPanel needs. Written against the public/protected API only.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

public sealed class MiniTheme : ThemeBase
{
    public MiniTheme()
    {
        var f = new Factories();
        var e = Extender;
        e.DockPaneStripFactory = f; e.DockPaneCaptionFactory = f; e.AutoHideStripFactory = f;
        e.AutoHideWindowFactory = f; e.DockWindowFactory = f; e.DockPaneSplitterControlFactory = f;
        e.WindowSplitterControlFactory = f; e.DockOutlineFactory = f; e.DockIndicatorFactory = f;
        e.PaneIndicatorFactory = f; e.PanelIndicatorFactory = f;
    }

    sealed class Factories : DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockPaneCaptionFactory,
        DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IDockWindowFactory,
        DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
        DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IDockIndicatorFactory,
        DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory
    {
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new Strip(pane);
        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new Caption(pane);
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new AutoStrip(panel);
        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new DockPanel.AutoHideWindowControl(panel);
        public DockWindow CreateDockWindow(DockPanel panel, DockState state) => new Window(panel, state);
        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
        public SplitterBase CreateSplitterControl(ISplitterHost host) => new WinSplitter(host);
        public DockOutlineBase CreateDockOutline() => new Outline();
        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler h) => new DockPanel.DockDragHandler.DockIndicator(h);
        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new PaneInd();
        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => new PanelInd();
    }

    // Tab strip: tool windows with a single content show no strip; documents always show tabs.
    sealed class Strip : DockPaneStripBase
    {
        const int H = 22;
        public Strip(DockPane pane) : base(pane) { SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true); }
        bool Doc => Appearance == DockPane.AppearanceStyle.Document;
        protected override int MeasureHeight() => (Doc || Tabs.Count > 1) ? H : 0;
        /// <summary>
        /// Empty, so the strip never scrolls: tabs whose summed width runs past the strip's right
        /// edge stay off-screen and can't be clicked.
        /// </summary>
        protected override void EnsureTabVisible(IDockContent content) { }
        Rectangle TabRect(int i)
        {
            int x = 0;
            for (int k = 0; k < i; k++) x += TabWidth(k);
            return new Rectangle(x, 0, TabWidth(i), H);
        }
        int TabWidth(int i) => TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText ?? "", Font).Width + 16;
        protected override int HitTest(Point p) { for (int i = 0; i < Tabs.Count; i++) if (TabRect(i).Contains(p)) return i; return -1; }
        protected override Rectangle GetTabBounds(Tab tab) => TabRect(Tabs.IndexOf(tab));
        public override GraphicsPath GetOutline(int index)
        {
            var r = RectangleToScreen(TabRect(index)); var pr = DockPane.RectangleToScreen(DockPane.ClientRectangle);
            var g = new GraphicsPath(); g.AddRectangle(r); g.AddRectangle(pr); return g;
        }
        /// <summary>
        /// Only fills, borders and titles are drawn, so the tabs carry no close or overflow
        /// buttons.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            for (int i = 0; i < Tabs.Count; i++)
            {
                var r = TabRect(i); bool act = Tabs[i].Content == DockPane.ActiveContent;
                using (var b = new SolidBrush(act ? SystemColors.Window : SystemColors.ControlDark)) e.Graphics.FillRectangle(b, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, Font, r, SystemColors.ControlText);
            }
        }
        protected override void OnRefreshChanges() => Invalidate();
    }

    // Caption for tool windows; documents get none.
    sealed class Caption : DockPaneCaptionBase
    {
        public Caption(DockPane pane) : base(pane) { SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true); }
        protected override int MeasureHeight() => 20;
        /// <summary>
        /// Only the caption text is drawn, with no close, auto-hide or options buttons.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
        protected override void OnRefreshChanges() => Invalidate();
    }

    // Auto-hide strip: not drawn (auto-hide not supported by this minimal theme).
    sealed class AutoStrip : AutoHideStripBase
    {
        public AutoStrip(DockPanel panel) : base(panel) { Visible = false; }
        // Mono ignores the Region the base class sets, so this full-panel control would hide the docked windows: keep it hidden.
        protected override void SetVisibleCore(bool value) => base.SetVisibleCore(false);
        protected override int MeasureHeight() => 0;
        protected override IDockContent HitTest(Point point) => null;
        protected override Rectangle GetTabBounds(Tab tab) => Rectangle.Empty;
    }

    sealed class Window : DockWindow
    {
        public Window(DockPanel panel, DockState state) : base(panel, state) { }
    }

    // Splitter between a docked window (left/right/top/bottom) and the document area: drag resizes via DockXxxPortion.
    sealed class WinSplitter : SplitterBase
    {
        readonly ISplitterHost host; Point start; double startPortion; bool drag;
        public WinSplitter(ISplitterHost host) { this.host = host; BackColor = SystemColors.ControlDark; }
        protected override int SplitterSize => 4;
        protected override void OnMouseDown(MouseEventArgs e) { if (e.Button != MouseButtons.Left) return; drag = true; start = PointToScreen(e.Location); startPortion = Portion; Capture = true; }
        protected override void OnMouseUp(MouseEventArgs e) { drag = false; Capture = false; }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!drag) return; var p = host.DockPanel; var d = PointToScreen(e.Location); int delta;
            switch (host.DockState)
            {
                case DockState.DockLeft: delta = d.X - start.X; break;
                case DockState.DockRight: delta = start.X - d.X; break;
                case DockState.DockTop: delta = d.Y - start.Y; break;
                default: delta = start.Y - d.Y; break;
            }
            double size = startPortion > 1 ? startPortion + delta : startPortion * ((host.DockState == DockState.DockLeft || host.DockState == DockState.DockRight) ? p.Width : p.Height) + delta;
            Portion = Math.Max(20, size);
        }
        double Portion
        {
            get { var p = host.DockPanel; switch (host.DockState) { case DockState.DockLeft: return p.DockLeftPortion; case DockState.DockRight: return p.DockRightPortion; case DockState.DockTop: return p.DockTopPortion; default: return p.DockBottomPortion; } }
            set { var p = host.DockPanel; switch (host.DockState) { case DockState.DockLeft: p.DockLeftPortion = value; break; case DockState.DockRight: p.DockRightPortion = value; break; case DockState.DockTop: p.DockTopPortion = value; break; default: p.DockBottomPortion = value; break; } }
        }
    }

    // Drag-and-drop visuals: an outline that draws nothing, and invisible indicators (drag-to-dock is not offered).
    sealed class Outline : DockOutlineBase { protected override void OnShow() { } protected override void OnClose() { } }
    sealed class PaneInd : Control, DockPanel.IPaneIndicator
    {
        public PaneInd() { Size = new Size(1, 1); Visible = false; }
        public DockStyle Status { get; set; }
        public DockStyle HitTest(Point pt) => DockStyle.None;
        public GraphicsPath DisplayingGraphicsPath { get; } = new GraphicsPath();
    }
    sealed class PanelInd : Control, DockPanel.IPanelIndicator
    {
        public PanelInd() { Size = new Size(1, 1); Visible = false; }
        public DockStyle Status { get; set; }
        public DockStyle HitTest(Point pt) => DockStyle.None;
    }
}

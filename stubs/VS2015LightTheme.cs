// Stand-in for VS2015LightTheme of the DockPanelSuite.ThemeVS2015 package, which no registry reachable
// here serves (DockPanelSuite 3.1.1 itself holds no public theme, and DockContent.Show refuses its
// built-in DefaultTheme). It gives only what Asm09win needs: a tab strip for the documents and for
// tool windows sharing a pane, a caption with the tool window's name, a close mark on each (closing
// follows HideOnClose, as the library's DockPane.CloseActiveContent does), and the plain splitters
// and windows of the library. It has no colour palette, no auto-hide tabs and no drag-docking
// indicators, so frmMain turns end-user docking off.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            Extender.AutoHideStripFactory = new Factory();
            Extender.AutoHideWindowFactory = new Factory();
            Extender.WindowSplitterControlFactory = new Factory();
            Extender.DockWindowFactory = new Factory();
            Extender.DockPaneSplitterControlFactory = new Factory();
            Extender.DockPaneCaptionFactory = new Factory();
            Extender.DockPaneStripFactory = new Factory();
            Extender.DockIndicatorFactory = new Factory();
            Extender.DockOutlineFactory = new Factory();
            Extender.PaneIndicatorFactory = new Factory();
            Extender.PanelIndicatorFactory = new Factory();
        }

        private class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockWindowFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockIndicatorFactory,
            DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
            public DockWindow CreateDockWindow(DockPanel panel, DockState state) { return new Window(panel, state); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { return new DockPanel.DockDragHandler.DockIndicator(handler); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            // Reached only by dragging a window, which frmMain does not allow.
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return null; }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return null; }
        }

        private class Window : DockWindow
        {
            public Window(DockPanel panel, DockState state) : base(panel, state) { }
        }

        /// <summary>
        /// Auto-hide is not used: the strip takes no room. The library sizes it over the whole panel
        /// and clips it with a Region, which Mono ignores, so it is kept at zero size instead.
        /// </summary>
        private class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { }
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) { base.SetBoundsCore(x, y, 0, 0, specified); }
            protected override int MeasureHeight() { return 0; }
            protected override IDockContent HitTest(Point point) { return null; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        }

        /// <summary>Drag outline: dragging is off, nothing is drawn.</summary>
        private class Outline : DockOutlineBase
        {
            protected override void OnShow() { }
            protected override void OnClose() { }
        }

        /// <summary>The name of the active tool window across the top of its pane.</summary>
        private class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true); }
            protected override int MeasureHeight() { return Font.Height + 6; }
            protected override void OnRefreshChanges()
            {
                Invalidate();
                // Mono has no focus hook: the panel's active document (and ActiveDocumentChanged) is
                // refreshed here, whenever the pane's active tab changes.
                DockPane.DockPanel.SuspendLayout(true);
                DockPane.DockPanel.ResumeLayout(false, true);
            }
            private Rectangle CloseMark { get { return new Rectangle(Width - Height, 0, Height, Height); } }
            protected override void OnPaint(PaintEventArgs e)
            {
                var active = DockPane.IsActivated;
                var color = active ? SystemColors.ActiveCaptionText : SystemColors.ControlText;
                e.Graphics.FillRectangle(active ? SystemBrushes.ActiveCaption : SystemBrushes.Control, ClientRectangle);
                if (DockPane.ActiveContent != null)
                    TextRenderer.DrawText(e.Graphics, DockPane.ActiveContent.DockHandler.TabText, Font, new Rectangle(4, 0, Width - 4 - Height, Height),
                        color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                TextRenderer.DrawText(e.Graphics, "×", Font, CloseMark, color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            protected override void OnMouseUp(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && CloseMark.Contains(e.Location) && DockPane.ActiveContent != null)
                    DockPane.CloseActiveContent();
                else
                    base.OnMouseUp(e);
            }
        }

        /// <summary>One tab per content, left to right; the active one is drawn raised.</summary>
        private class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true); }

            // A single tool window needs no strip: its caption names it.
            protected override int MeasureHeight() { return Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1 ? 0 : Font.Height + 8; }
            protected override void EnsureTabVisible(IDockContent content) { Invalidate(); }
            protected override void OnRefreshChanges()
            {
                Invalidate();
                // Mono has no focus hook: the panel's active document (and ActiveDocumentChanged) is
                // refreshed here, whenever the pane's active tab changes.
                DockPane.DockPanel.SuspendLayout(true);
                DockPane.DockPanel.ResumeLayout(false, true);
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                for (int i = 0; i < Tabs.Count; i++)
                {
                    int w = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText, Font).Width + 12 + Height;
                    if (Tabs[i] == tab) return new Rectangle(x, 0, w, Height);
                    x += w;
                }
                return Rectangle.Empty;
            }

            // The close mark takes the right end of each tab.
            private Rectangle CloseMark(Tab tab)
            {
                var r = GetTabBounds(tab);
                return new Rectangle(r.Right - Height, r.Y, Height, r.Height);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                int index = HitTest(e.Location);
                if (e.Button == MouseButtons.Left && index >= 0 && CloseMark(Tabs[index]).Contains(e.Location))
                {
                    DockPane.ActiveContent = Tabs[index].Content;
                    DockPane.CloseActiveContent();
                }
                else
                    base.OnMouseUp(e);
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point)) return i;
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(SystemBrushes.ControlDark, ClientRectangle);
                foreach (Tab tab in Tabs)
                {
                    var r = GetTabBounds(tab);
                    var active = tab.Content == DockPane.ActiveContent;
                    e.Graphics.FillRectangle(active ? SystemBrushes.Window : SystemBrushes.Control, r.X, r.Y + (active ? 0 : 2), r.Width - 1, r.Height);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, new Rectangle(r.X, r.Y, r.Width - Height, r.Height), SystemColors.ControlText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(e.Graphics, "×", Font, CloseMark(tab), SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}

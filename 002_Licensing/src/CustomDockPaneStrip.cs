using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// The tab strip of a dock pane: one tab per content, side by side, painted with the gradients of the
    /// dock panel's skin (document or tool-window tabs, the active one in its own colours). Clicking a
    /// tab activates its content (DockPaneStripBase); tabs shrink alike when they do not fit.
    /// </summary>
    internal class CustomDockPaneStrip : DockPaneStripBase
    {
        private const int TextPadding = 6;

        public CustomDockPaneStrip(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        private DockPaneStripGradient Gradients
        {
            get
            {
                DockPanelSkin skin = DockPane.DockPanel.Theme.Skin;
                if (skin == null)
                {
                    return null;
                }
                return Appearance == DockPane.AppearanceStyle.Document ? skin.DockPaneStripSkin.DocumentGradient : skin.DockPaneStripSkin.ToolWindowGradient;
            }
        }

        private Font TabFont
        {
            get
            {
                DockPanelSkin skin = DockPane.DockPanel.Theme.Skin;
                return skin != null && skin.DockPaneStripSkin.TextFont != null ? skin.DockPaneStripSkin.TextFont : Font;
            }
        }

        protected override int MeasureHeight()
        {
            return TabFont.Height + 2 * TextPadding;
        }

        protected override void EnsureTabVisible(IDockContent content)
        {
            // Every tab is always within the strip: the tabs shrink to fit.
        }

        protected override int HitTest(Point point)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (GetTabBounds(Tabs[i]).Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            Rectangle bounds = RectangleToScreen(GetTabBounds(Tabs[index]));
            path.AddRectangle(DockPane.RectangleToClient(bounds));
            return path;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            int index = Tabs.IndexOf(tab);
            int x = 0;
            int[] widths = TabWidths();
            for (int i = 0; i < index; i++)
            {
                x += widths[i];
            }
            return new Rectangle(x, 0, index < 0 ? 0 : widths[index], Height);
        }

        /// <summary>Each tab as wide as its text; when they are wider than the strip, all are cut down in proportion.</summary>
        private int[] TabWidths()
        {
            int[] widths = new int[Tabs.Count];
            int total = 0;
            using (Graphics graphics = CreateGraphics())
            {
                for (int i = 0; i < widths.Length; i++)
                {
                    widths[i] = (int)Math.Ceiling(graphics.MeasureString(Tabs[i].Content.DockHandler.TabText ?? "", TabFont).Width) + 2 * TextPadding;
                    total += widths[i];
                }
            }
            if (total > ClientSize.Width && total > 0)
            {
                for (int i = 0; i < widths.Length; i++)
                {
                    widths[i] = widths[i] * ClientSize.Width / total;
                }
            }
            return widths;
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DockPaneStripGradient gradients = Gradients;
            Paint(e.Graphics, ClientRectangle, gradients?.DockStripGradient, SystemColors.Control);
            for (int i = 0; i < Tabs.Count; i++)
            {
                Tab tab = Tabs[i];
                Rectangle bounds = GetTabBounds(tab);
                if (bounds.Width <= 0)
                {
                    continue;
                }
                bool active = DockPane.ActiveContent == tab.Content;
                TabGradient gradient = gradients == null ? null : active ? gradients.ActiveTabGradient : gradients.InactiveTabGradient;
                Paint(e.Graphics, bounds, gradient, active ? SystemColors.Window : SystemColors.Control);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, TabFont, bounds,
                    gradient != null ? gradient.TextColor : SystemColors.ControlText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
        }

        private static void Paint(Graphics graphics, Rectangle bounds, DockPanelGradient gradient, Color fallback)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            if (gradient == null)
            {
                using (Brush brush = new SolidBrush(fallback))
                {
                    graphics.FillRectangle(brush, bounds);
                }
                return;
            }
            using (Brush brush = new LinearGradientBrush(bounds, gradient.StartColor, gradient.EndColor, gradient.LinearGradientMode))
            {
                graphics.FillRectangle(brush, bounds);
            }
        }
    }
}

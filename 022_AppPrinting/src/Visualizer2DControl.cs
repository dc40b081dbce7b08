/*
 * Hosts a 2D drawing in a Windows Forms control: painting goes to the IPainter passed to the
 * constructor, and mouse and key input is re-raised as events. Pointer coordinates are flipped to
 * a bottom-left origin as (X, Height - Y). With AutoRedraw on, IVisualObject.Invalidate only sets
 * redrawPending, and a timer running at FramesPerSecond turns any number of requests into one
 * repaint per tick. The attached context menu opens only from ShowContextMenu, which raises
 * contextMenuAllowed around its Show call so that Suppress lets that one opening through.
 * WM_NCHITTEST handling can make the control hit-test transparent.
 */
namespace App.Printing
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using S4.Core;
    using Vector = S4.Core.Point2D;
    using s4dtg;
    using ChartEditor;
    using global::Geometry;
    using BRASATRA.Drawing.TwoD.WinFormsGui;
    using CursorConverter = BRASATRA.Drawing.TwoD.WinFormsGui.CursorConverter;

    /// <summary>
    /// Пользовательский элемент управления 2D визуалищатора.
    /// </summary>
    [ToolboxItem(true)]
    internal class Visualizer2DControl : UserControl, IVisualObject
    {
        /// <summary>
        /// Called from the Paint handler with the event's Graphics; it is not called in design
        /// mode.
        /// </summary>
        private readonly IPainter painter;
        /// <summary>
        /// True only while ShowContextMenu calls Show, because Opening is raised during that call;
        /// at all other times Suppress cancels the opening, so a plain right-click shows nothing.
        /// </summary>
        private bool contextMenuAllowed;
        private bool transparentBackground;
        private Timer redrawTimer;
        /// <summary>
        /// Set when a redraw is requested under AutoRedraw and cleared on the next timer tick, so
        /// several requests within one interval give one Invalidate.
        /// </summary>
        private bool redrawPending;
        private bool autoRedraw;
        /// <summary>
        /// Gives the screen point where ShowContextMenu opens the menu.
        /// </summary>
        private Func<Point> mousePositionProvider;
        private bool hitTestTransparent;
        private IContainer components;
        private ContextMenuStrip contextMenuStrip;
        /// <summary>
        /// Kept within 1..100 by the setter; the default 20 gives a 50 ms timer interval.
        /// </summary>
        private int framesPerSecond = 20;
        /// <summary>
        /// Конструктор.
        /// </summary>
        public Visualizer2DControl(IPainter painter)
        {
            this.painter = painter;
            // The default provider returns Control.MousePosition, which is in screen coordinates
            // as ContextMenuStrip.Show(Point) expects.
            MousePositionProvider = () => MousePosition;
            InitializeComponent();
            Dock = DockStyle.Fill;
            // These two handlers are attached here, while the other input handlers are attached in
            // InitializeComponent.
            MouseWheel += SendMouseWheelEvent;
            Resize += SendSizeChangedEvent;
        }
        /// <summary>
        /// Функция получения позиции мыши.
        /// </summary>
        public Func<Point> MousePositionProvider
        {
            get
            {
                return mousePositionProvider;
            }
            set
            {
                mousePositionProvider = value;
            }
        }
        /// <summary>
        /// Задаёт минимальный размер визуалищатора.
        /// </summary>
        /// <param name="width">Размер в пикселях по ширине.</param>
        /// <param name="height">Размер в пикселях по высоте.</param>
        public void SetMinimumSize(int width, int height)
        {
            MinimumSize = new Size(width, height);
        }
        /// <summary>
        /// Устанавливает или получает цвет фона визуалищатора.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackgroundColor
        {
            get
            {
                return BackColor;
            }
            set
            {
                // Compares only the ARGB components, so a named color and an unnamed one with
                // equal values count as equal here, though Color.Equals would tell them apart;
                // this avoids a needless repaint.
                if (IsSameColor(value))
                {
                    return;
                }
                BackColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Explicit implementation, so the unqualified Invalidate below is Control.Invalidate and
        /// does not recurse; without AutoRedraw the repaint is requested at once.
        /// </summary>
        void IVisualObject.Invalidate()
        {
            if (AutoRedraw)
            {
                redrawPending = true;
                return;
            }
            Invalidate();
        }
        /// <summary>
        /// Событие изменения размера визуалищатора для обработки внешними подписчиками.
        /// </summary>
        public event Action Resized;
        /// <summary>
        /// Событие выбора пункта контекстного меню для обработки внешними подписчиками.
        /// </summary>
        public event Action<PointerInfo, ObjectId> MenuItemClicked;
        /// <summary>
        /// Событие движения мышки для обработки внешними подписчиками.
        /// </summary>
        public event Action<Vector> PointerMoved;
        /// <summary>
        /// Событие нажатия мышкой для обработки внешними подписчиками.
        /// </summary>
        public event Action<EventClickMouseButton, Vector> PointerPressed;
        /// <summary>
        /// Событие отпускания кнопки мышки для обработки внешними подписчиками.
        /// </summary>
        public event Action<EventClickMouseButton, Vector> PointerReleased;
        /// <summary>
        /// Событие двойного клика мышкой для обработки внешними подписчиками.
        /// </summary>
        public event Action<Vector> PointerDoubleClicked;
        /// <summary>
        /// Событие колёсика мышки для обработки внешними подписчиками.
        /// </summary>
        public event Action<EventClickMouseButton, Vector> WheelScrolled;
        /// <summary>
        /// Событие ухода мышки с визуалищатора для обработки внешними подписчиками.
        /// </summary>
        public event Action PointerLeft;
        /// <summary>
        /// Событие нажатия на управляющую клавишу для обработки внешними подписчиками.
        /// </summary>
        public event Action<KeyCode> KeyPressed;
        /// <summary>
        /// Событие отпускания управляющей клавиши для обработки внешними подписчиками.
        /// </summary>
        public event Action<KeyCode> KeyReleased;
        /// <summary>
        /// Задаёт тип курсора.
        /// </summary>
        /// <param name="cursorType">Тип курсора.</param>
        public void SetCursor(CursorType cursorType)
        {
            Cursor = CursorConverter.KnownConvertToSystemCursor(cursorType);
        }
        /// <summary>
        /// Показывает контекстное меню.
        /// </summary>
        /// <param name="context">Значение, передаваемое подписчикам при выборе пункта.</param>
        /// <param name="tree">Набор кнопок контекстного меню.</param>
        public void ShowContextMenu(PointerInfo context, ChangeLogBase tree)
        {
            // Layout is suspended while the menu is rebuilt from the tree's top-level nodes. A
            // leaf becomes a clickable item tagged with the context and its Origin. A node with
            // children becomes a submenu built by RecurceAdd, and that submenu is not closed by a
            // click on one of its items.
            contextMenuStrip.SuspendLayout();
            ToolStripItem[] items = new ToolStripItem[tree.Items.Count];
            int index = 0;
            ToolStripItemCollection collection;
            foreach (IChange node in tree.Items)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(node.Title);
                if (node.Children.Count == 0)
                {
                    menuItem.Tag = new Tuple<PointerInfo, ObjectId>(context, node.Origin);
                    menuItem.Click += MenuItemMouseClick;
                }
                else
                {
                    menuItem.DropDown.Closing += SuppressDropDownClosing;
                    ToolStripItemCollection subItems = RecurceAdd(context, node);
                    menuItem.DropDownItems.AddRange(subItems);
                }
                items[index] = menuItem;
                index++;
            }
            // ContextMenuStrip is the same strip assigned in InitializeComponent, so the new items
            // belong to contextMenuStrip.
            collection = new ToolStripItemCollection(ContextMenuStrip, items);
            // The old items are copied out before Clear so they can still be reached and disposed
            // after removal, which releases the previous menu and its handlers.
            ToolStripItem[] oldItems = new ToolStripItem[contextMenuStrip.Items.Count];
            contextMenuStrip.Items.CopyTo(oldItems, 0);
            contextMenuStrip.Items.Clear();
            foreach (ToolStripItem oldItem in oldItems)
            {
                oldItem.Dispose();
            }
            contextMenuStrip.Items.AddRange(collection);
            contextMenuStrip.ResumeLayout();
            // The flag has to be true during Show because Suppress runs inside it; it is reset
            // right after, so a later right-click is blocked again.
            contextMenuAllowed = true;
            ContextMenuStrip.Show(MousePositionProvider());
            contextMenuAllowed = false;
        }
        /// <summary>
        /// Включает или отключает поддержку прозрачного фона.
        /// </summary>
        public bool TransparentBackground
        {
            get
            {
                return transparentBackground;
            }
            set
            {
                transparentBackground = value;
                // Without this style, Windows Forms rejects a BackColor whose alpha is below 255;
                // UpdateStyles applies the change to the existing window.
                SetStyle(ControlStyles.SupportsTransparentBackColor, value);
                UpdateStyles();
            }
        }
        /// <summary>
        /// Включает \ отключает прозрачность для проверки попадания мыши.
        /// </summary>
        public bool HitTestTransparent
        {
            get
            {
                return hitTestTransparent;
            }
            set
            {
                // Read by WndProc on every WM_NCHITTEST message.
                hitTestTransparent = value;
            }
        }
        /// <summary>
        /// Возвращает Control\Form для использования его телом визуалищатора.
        /// </summary>
        public object GetControl()
        {
            return this;
        }
        /// <summary>
        /// Включает или отключает отложенную перерисовку по таймеру.
        /// </summary>
        public bool AutoRedraw
        {
            get
            {
                return autoRedraw;
            }
            set
            {
                // The early return keeps a second timer from being created when the value is
                // already true, and keeps a null timer from being stopped when it is already
                // false.
                if (autoRedraw == value)
                    return;
                autoRedraw = value;
                if (autoRedraw)
                {
                    // The Windows Forms Timer raises Tick on the UI message loop, so
                    // tryUpdate_Tick can call Invalidate directly.
                    redrawTimer = new Timer();
                    SetTimerInterval();
                    redrawTimer.Tick += tryUpdate_Tick;
                    redrawTimer.Start();
                    return;
                }
                // Once this is off, IVisualObject.Invalidate repaints immediately again.
                redrawTimer.Stop();
                redrawTimer.Dispose();
                redrawTimer = null;
            }
        }
        /// <summary>
        /// Устанавливает или получает максимальную частоту обновления элемента управления.
        /// </summary>
        public int FramesPerSecond
        {
            get
            {
                return framesPerSecond;
            }
            set
            {
                // Out-of-range values are clamped: 0 becomes 1 (a 1000 ms interval), and 250
                // becomes 100 (10 ms).
                framesPerSecond = Math.Min(100, Math.Max(value, 1));
                SetTimerInterval();
            }
        }
        /// <summary>
        /// Делает элемент управления прозрачным для проверки попадания мыши, если это включено.
        /// </summary>
        /// <param name="message">Сообщение окна.</param>
        protected override void WndProc(ref Message message)
        {
            //WM_NCHITTEST
            if (message.Msg == 0x84 && HitTestTransparent)
            {
                //HTTRANSPARENT
                message.Result = (IntPtr)(-1);
                // The base handler is skipped so that Windows sends the mouse input to the window
                // underneath.
                return;
            }
            base.WndProc(ref message);
        }
        /// <summary>
        /// Runs a message through this control's WndProc, including the hit-test override, for
        /// callers in this assembly.
        /// </summary>
        internal void ProcessMessage(ref Message message)
        {
            WndProc(ref message);
        }
        private bool IsSameColor(Color color)
        {
            bool[] matches =
            {
                BackColor.A == color.A,
                BackColor.R == color.R,
                BackColor.G == color.G,
                BackColor.B == color.B,
            };
            // True only when all four components are equal.
            return matches.All(match => match);
        }
        private void tryUpdate_Tick(object sender, EventArgs e)
        {
            if (!redrawPending)
            {
                return;
            }
            redrawPending = false;
            Invalidate();
        }
        private void SetTimerInterval()
        {
            if (redrawTimer != null)
            {
                // Integer division: 20 fps gives 50 ms, 30 gives 33 ms, and 100 gives 10 ms; the
                // setter's clamp keeps the divisor at 1 or more.
                redrawTimer.Interval = 1000 / FramesPerSecond;
            }
        }
        /// <summary>
        /// Applies the same leaf and submenu rules as ShowContextMenu to each child, depth-first; a
        /// node without children gives an empty collection.
        /// </summary>
        private ToolStripItemCollection RecurceAdd(PointerInfo context, IChange parent)
        {
            ToolStripItemCollection items = new ToolStripItemCollection(ContextMenuStrip, new ToolStripItem[0]);
            foreach (IChange node in parent.Children)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(node.Title);
                if (node.Children.Count == 0)
                {
                    menuItem.Tag = new Tuple<PointerInfo, ObjectId>(context, node.Origin);
                    menuItem.Click += MenuItemMouseClick;
                }
                else
                {
                    menuItem.DropDown.Closing += SuppressDropDownClosing;
                    ToolStripItemCollection subItems = RecurceAdd(context, node);
                    menuItem.DropDownItems.AddRange(subItems);
                }
                items.Add(menuItem);
            }
            return items;
        }
        private void MenuItemMouseClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            Tuple<PointerInfo, ObjectId> tag = menuItem.Tag as Tuple<PointerInfo, ObjectId>;
            // Only leaf items have this handler, so the Tag always holds the tuple set when the
            // menu was built.
            EventRaiser.Raise(MenuItemClicked, tag.Item1, tag.Item2);
        }
        private static void SuppressDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Only closings caused by an item click are cancelled; clicking elsewhere or pressing
            // Escape still closes the drop-down.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
        }
        private void SendMouseMoveEvent(object sender, MouseEventArgs e)
        {
            // Points outside 0..Width by 0..Height, bounds included, are dropped. Otherwise Y is
            // flipped: with Height 231, e.Y 0 becomes 231 and e.Y 231 becomes 0.
            if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height)
            {
                return;
            }
            EventRaiser.Raise(PointerMoved, new Vector(e.X, Height - e.Y));
        }
        private void SendMouseDownEvent(object sender, MouseEventArgs e)
        {
            if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height)
            {
                return;
            }
            // Buttons that map to None are not reported.
            EventClickMouseButton button = MouseButtonMap.MapButton(e.Button);
            if (button != EventClickMouseButton.None)
            {
                EventRaiser.Raise(PointerPressed, button, new Vector(e.X, Height - e.Y));
            }
        }
        private void SendMouseUpEvent(object sender, MouseEventArgs e)
        {
            // There is no bounds check here, so a release outside the control is still reported;
            // its coordinates may then be negative or larger than the size.
            EventClickMouseButton button = MouseButtonMap.MapButton(e.Button);
            if (button != EventClickMouseButton.None)
            {
                EventRaiser.Raise(PointerReleased, button, new Vector(e.X, Height - e.Y));
            }
        }
        private void SendMouseWheelEvent(object sender, MouseEventArgs e)
        {
            if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height)
            {
                return;
            }
            // A positive Delta is reported as WheelUp; zero or a negative Delta is reported as
            // WheelDown.
            EventRaiser.Raise(WheelScrolled, e.Delta > 0 ? EventClickMouseButton.WheelUp : EventClickMouseButton.WheelDown, new Vector(e.X, Height - e.Y));
        }
        private void SendMouseDoubleClickEvent(object sender, MouseEventArgs e)
        {
            if (e.X < 0 || e.X > Width || e.Y < 0 || e.Y > Height)
            {
                return;
            }
            EventRaiser.Raise(PointerDoubleClicked, new Vector(e.X, Height - e.Y));
        }
        private void SendKeyDownEvent(object sender, KeyEventArgs e)
        {
            // KeyValue is read as a Keys value, and keys with no mapping raise nothing.
            Optional<KeyCode> key = KeyCodeMap.GetKeyPart((Keys)e.KeyValue);
            if (key.HasValue)
            {
                EventRaiser.Raise(KeyPressed, key.Value);
            }
        }
        private void SendKeyUpEvent(object sender, KeyEventArgs e)
        {
            Optional<KeyCode> key = KeyCodeMap.GetKeyPart((Keys)e.KeyValue);
            if (key.HasValue)
            {
                EventRaiser.Raise(KeyReleased, key.Value);
            }
        }
        private void SendMouseLeaveEvent(object sender, EventArgs e)
        {
            EventRaiser.Raise(PointerLeft);
        }
        private void Draw(object sender, PaintEventArgs e)
        {
            // Skips painting in the designer, so the painter is not called there.
            if (DesignMode)
            {
                return;
            }
            painter.Paint(e.Graphics);
        }
        private void SendSizeChangedEvent(object sender, EventArgs e)
        {
            EventRaiser.Raise(Resized);
        }
        private void Suppress(object sender, CancelEventArgs e)
        {
            if (!contextMenuAllowed)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Освобождать ли управляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Stops and disposes the redraw timer if AutoRedraw was on; if it was already off, the
            // setter does nothing.
            AutoRedraw = false;
        }
        /// <summary>
        /// contextMenuStrip is created in components, so Dispose(bool) disposes it along with the
        /// container.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            contextMenuStrip = new ContextMenuStrip(components);
            SuspendLayout();
            contextMenuStrip.Name = "contextMenuStrip1";
            contextMenuStrip.Size = new Size(61, 4);
            contextMenuStrip.Opening += Suppress;
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ContextMenuStrip = contextMenuStrip;
            DoubleBuffered = true;
            Margin = new Padding(4, 5, 4, 5);
            Name = "Visualizer2DControl";
            Size = new Size(225, 231);
            Paint += Draw;
            KeyDown += SendKeyDownEvent;
            KeyUp += SendKeyUpEvent;
            MouseDoubleClick += SendMouseDoubleClickEvent;
            MouseDown += SendMouseDownEvent;
            MouseLeave += SendMouseLeaveEvent;
            MouseMove += SendMouseMoveEvent;
            MouseUp += SendMouseUpEvent;
            ResumeLayout(false);
        }

        #region Члены IVisualObject

        /// <summary>
        /// Reports the control's full Width and Height, the same values used to flip and
        /// bounds-check pointer coordinates.
        /// </summary>
        int IVisualObject.SizeX
        {
            get
            {
                return Width;
            }
        }

        int IVisualObject.SizeY
        {
            get
            {
                return Height;
            }
        }

        #endregion
    }
}

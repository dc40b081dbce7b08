/*
 * Implements a pannable, zoomable WinForms view: host code draws world-coordinate content through
 * PaintContent, and the control adds optional overlays. These are navigation buttons top left, a
 * scale bar bottom left, rulers along the left and top, a collapsible overview map bottom right
 * and a collapsible host-painted panel top right. Center and Zoom define the pixel/world
 * transform, with world Y growing upward, and every paint, hit test and gesture converts through
 * it or through the overview transform. Mouse input goes first to the MainMouse or
 * UserControlMouse handlers; built-in dragging, wheel zoom and button clicks run only when they
 * decline. Animated moves and panel open/close run through StepAnimator step callbacks that update
 * the shared center, zoom and size fields and request repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using S3.GUI;

namespace Charting
{
	/// <summary>
	/// Host code supplies drawing through events, while this class owns the view state and all
	/// overlay chrome. Overlay positions are recomputed from DisplayRectangle on every paint and
	/// hit test, so they follow resizing without any cached layout.
	/// </summary>
	[DefaultValue("Center")]
	[DefaultEvent("PaintContent")]
	public class GoogleStyleView : UserControl, INotifyPropertyChanged
	{
		#region Protected enums

		/// <summary>
		/// Hit-test result for the navigation cluster; None means the point is outside every button
		/// rectangle or the buttons are hidden.
		/// </summary>
		protected enum ViewControlButton
		{
			None,
			Left,
			Up,
			Right,
			Down,
			Center,
			ZoomIn,
			ZoomOut
		}

		/// <summary>
		/// Drag mode. MouseDown only arms a pending mode, and the mode becomes active once the
		/// pointer actually moves, so a plain click never pans.
		/// </summary>
		private enum DragState
		{
			Idle,
			DragMainView,
			DragOverview,
			DragViewport
		}

		#endregion

		#region Private field

		private Cursor userControlCursor = Cursors.Default;

		/// <summary>
		/// World point drawn at the middle of DisplayRectangle; together with zoom it fixes the
		/// main transform.
		/// </summary>
		private PointF center = PointF.Empty;
		/// <summary>
		/// Pixels per world unit, kept within minimumZoom..maximumZoom by every setter, direct
		/// write and animation step.
		/// </summary>
		private float zoom = 10f;
		private float minimumZoom = 1f;
		private float maximumZoom = 200f;
		/// <summary>
		/// Pixel position of the last left press; OnMouseMove compares against it to detect the
		/// first real movement. It is set to (-1,-1) when the press armed no drag.
		/// </summary>
		private Point mouseDownLocation = Point.Empty;
		/// <summary>
		/// World point under the cursor at press time, in main or overview coordinates depending on
		/// the armed drag; drags shift center so this point stays under the pointer.
		/// </summary>
		private PointF dragStartWorldPoint = PointF.Empty;
		/// <summary>
		/// Center that a viewport drag or move animation is heading for; PaintOverview draws a
		/// hollow frame around it while dragState is DragViewport.
		/// </summary>
		private PointF overviewTargetCenter = PointF.Empty;
		private bool withOverview = true;
		private bool isOverviewOpen = true;
		private bool withContractForOverview = true;
		private bool withScale = true;
		private bool withControlButtons = true;
		private bool allowMoveOfMainView = true;
		private bool withRuler = false;
		/// <summary>
		/// Side length in pixels of the square overview. Animations sweep it between 10 and 100,
		/// and the non-animated toggle sets exactly one of those two values.
		/// </summary>
		private int overviewWidth = 100;
		/// <summary>
		/// Thickness of the gray frame bands drawn around the open overview and the open top-right
		/// panel.
		/// </summary>
		private int borderWidth = 4;
		/// <summary>
		/// Side length of the square expand/collapse icons in the bottom-right and top-right
		/// corners.
		/// </summary>
		private int contractIconSize = 14;
		private string scaleUnit = "";
		private float scaleValue = 1f;
		/// <summary>
		/// Thickness of each ruler strip. When rulers are on, the panel, its icon, the outer frame,
		/// the buttons and the scale bar shift inward by this amount.
		/// </summary>
		private int rulerWidth = 13;

		/// <summary>
		/// World offset from which ruler tick positions are counted. Labels still show row * step,
		/// so the offset moves the ticks without changing the label values.
		/// </summary>
		private PointF origin = PointF.Empty;
		/// <summary>
		/// Multiplier from world units to displayed scale units; the scale label and the ruler
		/// labels show world values times this factor.
		/// </summary>
		private float scaleFactor = 1f;
		private bool autoScale = true;
		private bool withUserControl = false;
		private bool withContractForUserControl = true;
		private bool isUserControlOpen = true;
		/// <summary>
		/// Current, possibly animating, size of the top-right panel; userControlFullSize holds the
		/// expanded size that the open animation grows back to.
		/// </summary>
		private Size userControlSize = new Size(100, 100);
		private Size userControlFullSize = new Size(100, 100);
		private bool useAnimation = true;
		/// <summary>
		/// Modifier combination required to start a main-view drag, where Keys.None means no
		/// requirement. It is compared for equality with Control.ModifierKeys, so holding extra
		/// modifiers prevents the drag.
		/// </summary>
		private Keys moveUsingModifierKeys = Keys.None;
		private Color borderColor = Color.Black;

		/// <summary>
		/// Active drag mode; pendingDragState holds the mode armed by MouseDown until the pointer
		/// moves.
		/// </summary>
		private DragState dragState = DragState.Idle;
		private DragState pendingDragState = DragState.Idle;
		/// <summary>
		/// Each animator is created lazily on first use, and its Step handler is attached once at
		/// creation.
		/// </summary>
		private StepAnimator overviewAnimator;
		private StepAnimator userControlAnimator;
		private StepAnimator moveAnimator;

		private PaintEventHandler paintUserControl;
		/// <summary>
		/// Base color of the viewport frame in the overview; lighter and darker variants and a
		/// translucent fill are derived from it when painting.
		/// </summary>
		private Color viewportColor = Color.FromArgb(0x44, 0x44, 0xbb);
		/// <summary>
		/// Backing delegates for CenterChanged and ZoomChanged. They fire with the field values,
		/// including after the direct field writes in SetCenter, AnimateTo and animation steps that
		/// skip PropertyChanged.
		/// </summary>
		private Action<PointF> centerChanged;
		private Action<float> zoomChanged;
		/// <summary>
		/// Button rectangles in control pixels without the ruler offset; filled once in the
		/// constructor and read by painting and by GetButtonAt.
		/// </summary>
		protected Dictionary<ViewControlButton, Rectangle> buttonRectangles;

		private IContainer components;

		#endregion

		#region Constructor/Initializer/Finalizer

		public GoogleStyleView()
		{
			// Double buffering, with all painting done in WM_PAINT through UserPaint, lets OnPaint
			// compose every layer on one buffer. ResizeRedraw repaints the whole control on resize
			// because every overlay position depends on the control size.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			UpdateStyles();

			BackColor = Color.White;

			// Both sizes start equal, so the first collapse/expand of the panel animates between
			// 10 pixels and this size.
			userControlSize = new Size(100, 100);
			userControlFullSize = new Size(100, 100);

			InitializeComponent();

			// Buttons are 14-pixel squares on a 17-pixel grid, 5 pixels from the corner: Left
			// (5,22), Up (22,5), Right (39,22), Down (22,39) and Center (22,22). ZoomIn (22,61)
			// and ZoomOut (22,78) sit below them after 5 extra pixels of gap.
			Size buttonSize = new Size(14, 14);
			int margin = 5;
			int spacing = buttonSize.Height + 3;

			Point leftLocation = new Point((0 + margin + spacing * 0), (0 + margin + spacing * 1));
			Point upLocation = new Point((0 + margin + spacing * 1), (0 + margin + spacing * 0));
			Point rightLocation = new Point((0 + margin + spacing * 2), (0 + margin + spacing * 1));
			Point downLocation = new Point((0 + margin + spacing * 1), (0 + margin + spacing * 2));
			Point centerLocation = new Point((0 + margin + spacing * 1), (0 + margin + spacing * 1));
			Point zoomInLocation = new Point((0 + margin + spacing * 1), (0 + margin + spacing * 3 + 5));
			Point zoomOutLocation = new Point((0 + margin + spacing * 1), (0 + margin + spacing * 4 + 5));

			buttonRectangles = new Dictionary<ViewControlButton, Rectangle>
			{
				{ ViewControlButton.Left, new Rectangle(leftLocation, buttonSize) },
				{ ViewControlButton.Up, new Rectangle(upLocation, buttonSize) },
				{ ViewControlButton.Right, new Rectangle(rightLocation, buttonSize) },
				{ ViewControlButton.Down, new Rectangle(downLocation, buttonSize) },
				{ ViewControlButton.Center, new Rectangle(centerLocation, buttonSize) },
				{ ViewControlButton.ZoomIn, new Rectangle(zoomInLocation, buttonSize) },
				{ ViewControlButton.ZoomOut, new Rectangle(zoomOutLocation, buttonSize) }
			};
		}

		#endregion

		#region Public event

		[Description("Informiert über Änderungen der Eigenschaften der Control.")]
		[Category("GoogleStyleView")]
		public event PropertyChangedEventHandler PropertyChanged;
		[Description("Wird ausgelöst, wenn der Center-Button in der ViewControl gedrückt wird.")]
		[Category("GoogleStyleView")]
		public event EventHandler CenterButtonClicked;
		/// <summary>
		/// Raised once per paint for the main view and, when the overview is open, a second time
		/// for the overview. Each time, Graphics already carries the matching world-to-pixel
		/// transform and clip; the PaintRequest flag is false for the main pass and true for the
		/// overview pass.
		/// </summary>
		[Category("GoogleStyleView")]
		[Description("Zeichnet den aktuellen Inhalt und gegebenenfalls den Inhalt der Übersicht.")]
		public event AxisChangedHandler PaintContent;
		/// <summary>
		/// Raised from UpdateCursor only when no drag runs, no overlay matched and the pointer is
		/// in the main view; a cursor set on the state wins over the default pan cursor.
		/// </summary>
		[Category("GoogleStyleView")]
		[Description("Ermöglicht das Setzen eines Nutzer-definierten Cursors je nach Position der Maus über dem Darstellungsbereich.")]
		public event AxisMovedHandler CursorQuery;
		/// <summary>
		/// Receives press, release, move, click, double-click and wheel input over the main view,
		/// with the main transform attached. Setting OperationChosen makes the control skip its own
		/// handling of that input.
		/// </summary>
		[Category("GoogleStyleView")]
		[Description("Ermöglicht die Verarbeitung von Maus-Aktionen im Zusammenhang mit dem Haupfenster.")]
		public event PlotMovedHandler MainMouse;
		/// <summary>
		/// Consulted for the open top-right panel only when the main-view branch of RaiseMouseEvent
		/// does not apply; IsDragging on the state suppresses the built-in handling.
		/// </summary>
		[Description("Ermöglicht die Verarbeitung von Maus-Aktionen im Zusammenhang mit der UserControl.")]
		[Category("GoogleStyleView")]
		public event PlotChangedHandler UserControlMouse;
		/// <summary>
		/// Invoked from PaintUserControlArea with Graphics translated so the panel's top-left is
		/// (0,0), and clipped to the panel minus its icon.
		/// </summary>
		[Description("Zeichnet den Inhalt der optionalen User-Control oben rechts.")]
		[Category("GoogleStyleView")]
		public event PaintEventHandler PaintUserControl
		{
			add
			{
				paintUserControl += value;
			}
			remove
			{
				paintUserControl -= value;
			}
		}

		#endregion

		#region Public property

		public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

		[Description("Color for the border lines.")]
		[Category("Google Style View - Border Color")]
		[Editor(typeof(ColorPickerEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}
		/// <summary>
		/// Follows the WinForms designer convention: the ShouldSerializeX/ResetX pair decides
		/// whether BackColor is written to designer code and what Reset restores. White matches the
		/// constructor and InitializeComponent.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{
			return BackColor != Color.White;
		}
		private void ResetBackColor()
		{
			BackColor = Color.White;
		}
		[Category("GoogleStyleView - Overview")]
		[DefaultValue(true)]
		[Description("Show Overview in the bottom right corner.")]
		public bool WithOverview
		{
			get
			{
				return withOverview;
			}
			set
			{
				// As in most setters here, an actual change repaints and raises PropertyChanged;
				// assigning the current value does nothing and fires no event.
				if (withOverview != value)
				{
					withOverview = value;
					this.Invalidate();
					RaisePropertyChanged("WithOverview");
				}
			}
		}
		[DefaultValue("")]
		[Category("GoogleStyleView - Scale")]
		[Description("Unit for Scale, added to the ScaleValue-number.")]
		public string ScaleUnit
		{
			get
			{
				return scaleUnit;
			}
			set
			{
				if (scaleUnit != value)
				{
					scaleUnit = value;
					this.Invalidate();
					RaisePropertyChanged("ScaleUnit");
				}
			}
		}
		[DefaultValue(true)]
		[Category("GoogleStyleView - Scale")]
		[Description("Show the Scale of the view in the bottom left corner.")]
		public bool WithScale
		{
			get
			{
				return withScale;
			}
			set
			{
				if (withScale != value)
				{
					withScale = value;
					this.Invalidate();
					RaisePropertyChanged("WithScale");
				}
			}
		}
		[Description("Show left and top rulers.")]
		[DefaultValue(false)]
		[Category("GoogleStyleView - Scale")]
		public bool WithRuler
		{
			get
			{
				return withRuler;
			}
			set
			{
				if (withRuler != value)
				{
					withRuler = value;
					this.Invalidate();
					RaisePropertyChanged("WithRuler");
				}
			}
		}
		/// <summary>
		/// Pixel thickness of the ruler strips, for host code that must keep its content clear of
		/// them.
		/// </summary>
		public int DistanceForRuler
		{
			get
			{
				return rulerWidth;
			}
		}
		[Description("Show Control-Buttons in the upper left corner.")]
		[DefaultValue(true)]
		[Category("GoogleStyleView - ControlButtons")]
		public bool WithControlButtons
		{
			get
			{
				return withControlButtons;
			}
			set
			{
				if (withControlButtons != value)
				{
					withControlButtons = value;
					this.Invalidate();
					RaisePropertyChanged("WithControlButtons");
				}
			}
		}
		[Description("Show UserControl in the upper right corner.")]
		[Category("GoogleStyleView - UserControl")]
		[DefaultValue(false)]
		public bool ShowUserControl
		{
			get
			{
				return withUserControl;
			}
			set
			{
				if (withUserControl != value)
				{
					withUserControl = value;
					this.Invalidate();
					RaisePropertyChanged("WithUserControl");
				}
			}
		}
		[Description("Show UserControl in the upper right corner.")]
		[Category("GoogleStyleView - UserControl")]
		public Size SizeUserControl
		{
			get
			{
				return userControlSize;
			}
			set
			{
				if (userControlSize != value)
				{
					userControlSize = value;
					// Updating the full size as well makes later expand animations end at this new
					// size.
					userControlFullSize = value;
					// Repaint only when the panel is shown, since otherwise nothing on screen
					// depends on its size.
					if (withUserControl)
					{
						this.Invalidate();
					}
					RaisePropertyChanged("SizeUserControl");
				}
			}
		}
		private bool ShouldSerializeSizeUserControl()
		{
			return userControlSize.Width != 100 || userControlSize.Height != 100;
		}
		private void ResetSizeUserControl()
		{
			userControlSize = new Size(100, 100);
		}
		[Description("Show Contract-/Expand-Icon for UserControl.")]
		[Category("GoogleStyleView - UserControl")]
		[DefaultValue(true)]
		public bool ShowUserControlContract
		{
			get
			{
				return withContractForUserControl;
			}
			set
			{
				if (withContractForUserControl != value)
				{
					withContractForUserControl = value;
					if (withUserControl)
					{
						this.Invalidate();
					}
					RaisePropertyChanged("WithContractForUserControl");
				}
			}
		}
		[Description("Gets or sets the scale dimension. If AutoScale is true, changes of this value are ignored.")]
		[DefaultValue(1f)]
		[Category("GoogleStyleView - Scale")]
		public float ScaleValue
		{
			get
			{
				return scaleValue;
			}
			set
			{
				// While autoScale is on, RefreshScaleValue overwrites scaleValue on every paint,
				// so the assignment is dropped entirely.
				if (!autoScale)
				{
					if (scaleValue != value)
					{
						scaleValue = value;
						this.Invalidate();
						RaisePropertyChanged("ScaleValue");
					}
				}
			}
		}
		private void ResetScaleValue()
		{
			scaleValue = 1f;
		}
		private bool ShouldSerializeScaleValue()
		{
			return scaleValue != 1f;
		}
		[DefaultValue(1f)]
		[Description("Factor optionally applied to the scale. Useful for Imperial Units (ScaleFactor=3.28084f).")]
		[Category("GoogleStyleView - Scale")]
		public float ScaleFactor
		{
			get
			{
				return scaleFactor;
			}
			set
			{
				if (scaleFactor != value)
				{
					scaleFactor = value;
					// Recompute at once so that the scale value read before the next paint already
					// reflects the new factor.
					if (autoScale)
					{
						RefreshScaleValue();
					}
					this.Invalidate();
					RaisePropertyChanged("ScaleFactor");
				}
			}
		}
		[Description("Gets or sets a flag indicating if the scale dimension is calculated automatically.")]
		[Category("GoogleStyleView - Scale")]
		[DefaultValue(true)]
		public bool AutoScale
		{
			get
			{
				return autoScale;
			}
			set
			{
				if (autoScale != value)
				{
					autoScale = value;
					// Switching on recomputes the value now. Switching off keeps the last
					// automatic value as the manual starting point, because RefreshScaleValue
					// returns early. No repaint is requested here.
					RefreshScaleValue();
					RaisePropertyChanged("AutoScale");
				}
			}
		}
		[DefaultValue(true)]
		[Description("If true, the user can move the displayed area by drag the main view with the mouse.")]
		[Category("GoogleStyleView")]
		public bool AllowMoveOfMainView
		{
			get
			{
				return allowMoveOfMainView;
			}
			set
			{
				if (allowMoveOfMainView != value)
				{
					allowMoveOfMainView = value;
					RaisePropertyChanged("AllowMoveOfMainView");
				}
			}
		}
		[Description("Modifier key that must be pressed to allow move of main view.")]
		[Category("GoogleStyleView")]
		public Keys MoveUsingModifierKeys
		{
			get
			{
				return moveUsingModifierKeys;
			}
			set
			{
				if (moveUsingModifierKeys != value)
				{
					moveUsingModifierKeys = value;
					RaisePropertyChanged("MoveUsingModifierKeys");
				}
			}
		}
		private void ResetMoveUsingModifierKeys()
		{
			moveUsingModifierKeys = Keys.None;
		}
		private bool ShouldSerializeMoveUsingModifierKeys()
		{
			return moveUsingModifierKeys != Keys.None;
		}
		[Category("GoogleStyleView")]
		[DefaultValue(true)]
		[Description("If true, some events of the control are animated, like opening/closing the overview-window etc.")]
		public bool AnimateEvents
		{
			get
			{
				return useAnimation;
			}
			set
			{
				// Unlike the other setters, this one neither repaints nor raises PropertyChanged;
				// it only affects later open/close and move requests.
				useAnimation = value;
			}
		}
		[Description("Show Contract-/Expand-Icon for Overview.")]
		[DefaultValue(true)]
		[Category("GoogleStyleView - Overview")]
		public bool ShowOverviewContract
		{
			get
			{
				return withContractForOverview;
			}
			set
			{
				if (withContractForOverview != value)
				{
					withContractForOverview = value;
					this.Invalidate();
					RaisePropertyChanged("WithContractForOverview");
				}
			}
		}
		[Category("GoogleStyleView - Overview")]
		[Description("If true, the overview is currently expanded.")]
		[DefaultValue(true)]
		public bool IsOverviewOpen
		{
			get
			{
				return isOverviewOpen;
			}
			set
			{
				if (isOverviewOpen != value)
				{
					// Routed through TriggerIsOverviewOpenChange, which may animate; the backing
					// field then reads true for the whole duration of a closing animation.
					TriggerIsOverviewOpenChange(value);
				}
			}
		}
		[DefaultValue(true)]
		[Description("If true and WithUserControl=true, the user control is currently expanded.")]
		[Category("GoogleStyleView - UserControl")]
		public bool IsUserControlOpen
		{
			get
			{
				return isUserControlOpen;
			}
			set
			{
				if (isUserControlOpen != value)
				{
					TriggerIsUsercontrolOpenChange(value);
				}
			}
		}
		[Description("The size in Pixel of the overview (excluding borders).")]
		[Category("GoogleStyleView - Overview")]
		[DefaultValue(100)]
		public int OverviewSize
		{
			get
			{
				return overviewWidth;
			}
			set
			{
				if (overviewWidth != value)
				{
					// Changes only the pixel size of the square. GetOverviewTransform scales the
					// world extent along with it, so the overview shows the same world area at a
					// different size. A later non-animated IsOverviewOpen toggle resets the size
					// to 100 or 10.
					overviewWidth = value;
					this.Invalidate();
					RaisePropertyChanged("OverviewWidth");
				}
			}
		}
		[Description("Color for Viewport Rectangle in Overview")]
		[Editor(typeof(ColorPickerEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("GoogleStyleView")]
		public Color ColorOverviewViewportRect
		{
			get
			{
				return viewportColor;
			}
			set
			{
				if (viewportColor != value)
				{
					viewportColor = value;
					if (withOverview)
					{
						this.Invalidate();
					}
					RaisePropertyChanged("ColorOverviewViewportRect");
				}
			}
		}
		[Description("The minimum allowed value of Zoom.")]
		[DefaultValue(1f)]
		[Category("GoogleStyleView")]
		public float MinimumZoom
		{
			get
			{
				return minimumZoom;
			}
			set
			{
				if (minimumZoom != value)
				{
					minimumZoom = value;
					// Re-clamps the current zoom through the Zoom setter, which raises the Zoom
					// notifications if the value moves.
					Zoom = Math.Max(minimumZoom, Zoom);
					RaisePropertyChanged("MinimumZoom");
				}
			}
		}
		[Description("Optional Offset for the origin of the drawing.")]
		[Category("GoogleStyleView")]
		[TypeConverter(typeof(PointFConverter))]
		[DefaultValue(typeof(PointF), "0,0")]
		public PointF Origin
		{
			get
			{
				return origin;
			}
			set
			{
				if (origin != value)
				{
					origin = value;
					this.Invalidate();
					RaisePropertyChanged("Origin");
				}
			}
		}
		[DefaultValue(200f)]
		[Category("GoogleStyleView")]
		[Description("The maximum allowed value of Zoom.")]
		public float MaximumZoom
		{
			get
			{
				return maximumZoom;
			}
			set
			{
				if (maximumZoom != value)
				{
					maximumZoom = value;
					Zoom = Math.Min(maximumZoom, Zoom);
					RaisePropertyChanged("MaximumZoom");
				}
			}
		}

		[Browsable(false)]
		public PointF Center
		{
			get
			{
				return center;
			}
			set
			{
				// Only this setter raises PropertyChanged for Center. SetCenter, AnimateTo and
				// animation steps write the field directly and raise only CenterChanged.
				if (center != value)
				{
					center = value;
					this.Invalidate();
					RaisePropertyChanged("Center");
					RaiseCenterChanged();
				}
			}
		}
		[Browsable(false)]
		public PointF TopLeft
		{
			// Returns the minimum X and minimum Y of the visible world rectangle; because world Y
			// grows upward in GetMainTransform, that corner is drawn at the bottom-left pixel.
			// Example: center (0,0), zoom 10 and a 400x300 display give (-20,-15).
			get
			{
				PointF current = Center;
				return new PointF(current.X - 0.5f * this.DisplayRectangle.Width / Zoom, Center.Y - 0.5f * this.DisplayRectangle.Height / Zoom);
			}
			set
			{
				// Inverse of the getter for the current size and zoom: the given point becomes the
				// minimum corner, and Center lies half a view beyond it.
				Center = new PointF(value.X + 0.5f * this.DisplayRectangle.Width / Zoom, value.Y + 0.5f * this.DisplayRectangle.Height / Zoom);
			}
		}

		[Category("GoogleStyleView")]
		[Description("Current value of Zoom (Pixel per display unit).")]
		[DefaultValue(10f)]
		public float Zoom
		{
			get
			{
				return zoom;
			}
			set
			{
				// Clamp to the limits; if MaximumZoom ends up below MinimumZoom, the outer Min
				// lets the maximum win. With min 300 and max 200, any requested value becomes 200.
				float clamped = Math.Min(maximumZoom, (Math.Max(minimumZoom, value)));
				if (zoom != clamped)
				{
					zoom = clamped;
					this.Invalidate();
					RaisePropertyChanged("Zoom");
					RaiseZoomChanged();
				}
			}
		}

		/// <summary>
		/// Cursor shown while the pointer is inside the open top-right panel; UpdateCursor reads it
		/// on each mouse move.
		/// </summary>
		public Cursor UserControlCursor
		{
			get
			{
				return userControlCursor;
			}
			set
			{
				userControlCursor = value;
			}
		}

		#endregion

		#region Public method

		/// <summary>
		/// Writes the field directly: it repaints and raises CenterChanged, but not PropertyChanged
		/// for Center.
		/// </summary>
		public void SetCenter(PointF point)
		{
			center = point;
			this.Invalidate();
			RaiseCenterChanged();
		}
		public void ZoomCenteredAt(float x, float y, float newZoom)
		{
			ZoomTo(new PointF(x, y), newZoom);
		}
		/// <summary>
		/// Passes true while a viewport drag is active. This is how the call from OnMouseUp during
		/// DragViewport keeps the preview frame drawn.
		/// </summary>
		public void ZoomTo(PointF target, float newZoom)
		{
			AnimateTo(target, newZoom, dragState == DragState.DragViewport);
		}
		/// <summary>
		/// Moves center and zoom to the target either at once or through moveAnimator. Immediate
		/// mode clamps zoom, repaints synchronously with Refresh and raises CenterChanged and
		/// ZoomChanged. Animated mode starts a GestureSegment whose steps interpolate both values,
		/// and does nothing if both already match.
		/// </summary>
		public void AnimateTo(PointF target, float newZoom, bool keepViewportDrag)
		{
			if (!AnimateEvents)
			{
				center = target;
				zoom = Math.Min(maximumZoom, Math.Max(minimumZoom, newZoom));
				this.Refresh();
				RaiseCenterChanged();
				RaiseZoomChanged();
				return;
			}
			// Compared against the unclamped newZoom; each animation step clamps the interpolated
			// zoom itself.
			if (center != target || zoom != newZoom)
			{
				if (moveAnimator == null)
				{
					moveAnimator = new StepAnimator();
					moveAnimator.Step += OnMoveAnimationStep;
				}
				GestureSegment segment = new GestureSegment(center, target, keepViewportDrag, zoom, newZoom);
				moveAnimator.StartAnimation(segment);
			}
		}
		public void SetCenterXY(float x, float y)
		{
			SetCenter(new PointF(x, y));
		}
		/// <summary>
		/// Sets both fields directly, clamping zoom first, so one repaint shows the combined
		/// change; PropertyChanged is not raised.
		/// </summary>
		public void SetCenterAndZoom(PointF point, float newZoom)
		{
			zoom = Math.Min(maximumZoom, Math.Max(minimumZoom, newZoom));
			center = point;
			this.Invalidate();
			RaiseCenterChanged();
			RaiseZoomChanged();
		}
		public Bitmap CreateBitmap()
		{
			return RenderToBitmap(false);
		}
		/// <summary>
		/// Paints the current view into a new bitmap of the client size by calling OnPaint
		/// directly. The buttons, contract icons and optionally the rulers are switched off through
		/// the public setters for the duration, so each flag invalidates and raises PropertyChanged
		/// twice. A zero client width or height makes the Bitmap constructor throw.
		/// </summary>
		public Bitmap RenderToBitmap(bool withoutRuler)
		{
			Size size = this.ClientSize;
			var bitmap = new Bitmap(size.Width, this.ClientSize.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				// The new bitmap starts transparent, and OnPaint does not paint the background, so
				// it is filled white first, one pixel past every edge.
				graphics.FillRectangle(Brushes.White, -1, -1, bitmap.Width + 2, bitmap.Height + 2);
				Rectangle clipRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				bool oldControlButtons = WithControlButtons;
				bool oldOverviewContract = ShowOverviewContract;
				bool oldUserControlContract = ShowUserControlContract;
				bool oldRuler = WithRuler;
				WithControlButtons = false;
				ShowOverviewContract = false;
				ShowUserControlContract = false;
				if (withoutRuler)
				{
					WithRuler = false;
				}
				// The clip rectangle covers the whole bitmap, so every layer is drawn.
				OnPaint(new PaintEventArgs(graphics, clipRectangle));
				WithControlButtons = oldControlButtons;
				ShowOverviewContract = oldOverviewContract;
				ShowUserControlContract = oldUserControlContract;
				WithRuler = oldRuler;
			}
			return bitmap;
		}

		#endregion

		#region Protected method

		protected void RaisePropertyChanged(String info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
		/// <summary>
		/// Layers are painted back to front: rulers, main content, scale bar, overview, overview
		/// icon, buttons and top-right panel, with borders last so frames sit above everything. The
		/// scale value is refreshed first because both the scale bar and the rulers read it for the
		/// current zoom.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			RefreshScaleValue();
			PaintRulers(e);
			PaintMainContent(e);
			PaintScale(e);
			PaintOverview(e);
			PaintOverviewContract(e);
			PaintControlButtons(e);
			PaintUserControlArea(e);
			PaintBorders(e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A handler that claims the press prevents any drag from being armed.
			if (RaiseMouseEvent(ChartMouseButtonState.Down, e))
			{
				return;
			}
			if (e.Button == MouseButtons.Left)
			{
				mouseDownLocation = e.Location;
				// Priority order: the main view when moving is allowed and the modifiers match
				// exactly, then the viewport frame inside an open overview, then the rest of the
				// overview. Only the pending mode is stored here; OnMouseMove activates it.
				if (AllowMoveOfMainView && IsInMainView(e.X, e.Y)
					&& ((MoveUsingModifierKeys == Keys.None) || (MoveUsingModifierKeys == Control.ModifierKeys)))
				{
					dragStartWorldPoint = ToWorld(new Point(e.X, e.Y), GetMainTransform());
					pendingDragState = DragState.DragMainView;
				}
				else if (WithOverview && IsOverviewOpen && IsInViewport(e.X, e.Y))
				{
					// For overview and viewport drags, the press point is taken in overview
					// coordinates instead.
					dragStartWorldPoint = ToWorld(new Point(e.X, e.Y), GetOverviewTransform());
					pendingDragState = DragState.DragViewport;
				}
				else if (IsInOverview(e.X, e.Y))
				{
					dragStartWorldPoint = ToWorld(new Point(e.X, e.Y), GetOverviewTransform());
					pendingDragState = DragState.DragOverview;
				}
				else
				{
					// Marks the press as having armed no drag.
					mouseDownLocation = new Point(-1, -1);
				}
			}
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// A completed drag applies the final pointer position and swallows the release. If the
			// pointer never moved, dragState is still Idle, and the release is offered to handlers
			// as a normal Up.
			if (dragState != DragState.Idle)
			{
				switch (dragState)
				{
					case DragState.DragMainView:
						MoveToPoint(new Point(e.X, e.Y), dragStartWorldPoint, true);
						break;
					case DragState.DragOverview:
						MoveToPoint(new Point(e.X, e.Y), dragStartWorldPoint, false);
						break;
					// The viewport drag moved only a preview frame, so the actual move happens
					// now, animated via ZoomTo, which sees DragViewport and keeps the preview
					// drawn. The cursor clip set during the drag is lifted.
					case DragState.DragViewport:
						PointF world = ToWorld(new Point(e.X, e.Y), GetOverviewTransform());
						// Target center = current center plus the pointer's world displacement in
						// overview coordinates. Example: press over (10,0), release over (25,5)
						// and center (0,0) give target (15,5).
						overviewTargetCenter = new PointF(center.X + world.X - dragStartWorldPoint.X, center.Y + world.Y - dragStartWorldPoint.Y);
						ZoomTo(overviewTargetCenter, zoom);
						System.Windows.Forms.Cursor.Clip = SystemInformation.VirtualScreen;
						break;
				}
			}
			else if (!RaiseMouseEvent(ChartMouseButtonState.Up, e))
			{
				base.OnMouseUp(e);
			}
			// Both states are cleared on every release, so a new press always starts from Idle.
			dragState = DragState.Idle;
			pendingDragState = DragState.Idle;
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Uses exact coordinate inequality, so a single pixel of movement after the press
			// starts the drag.
			if (pendingDragState != DragState.Idle
				&& (e.Location.X != mouseDownLocation.X || e.Location.Y != mouseDownLocation.Y))
			{
				dragState = pendingDragState;
				switch (dragState)
				{
					case DragState.DragMainView:
						MoveToPoint(new Point(e.X, e.Y), dragStartWorldPoint, true);
						break;
					case DragState.DragOverview:
						MoveToPoint(new Point(e.X, e.Y), dragStartWorldPoint, false);
						break;
					case DragState.DragViewport:
						// Confines the screen cursor to the overview square during a viewport drag
						// so the preview cannot leave it; OnMouseUp releases the clip.
						Point topLeft = this.PointToScreen(new Point(this.DisplayRectangle.Right - overviewWidth, this.DisplayRectangle.Bottom - overviewWidth));
						Point bottomRight = this.PointToScreen(new Point(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom));
						System.Windows.Forms.Cursor.Clip = new Rectangle(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
						PointF world = ToWorld(new Point(e.X, e.Y), GetOverviewTransform());
						overviewTargetCenter = new PointF(center.X + world.X - dragStartWorldPoint.X, center.Y + world.Y - dragStartWorldPoint.Y);
						// Only the overview square is invalidated, since the main view does not
						// change until the release.
						this.Invalidate(new Rectangle(this.DisplayRectangle.Right - overviewWidth, this.DisplayRectangle.Bottom - overviewWidth, overviewWidth, overviewWidth));
						break;
				}
			}
			else if (!RaiseMouseEvent(ChartMouseButtonState.Move, e))
			{
				base.OnMouseMove(e);
			}
			// Runs after every move, so the cursor reflects drags and overlays continuously.
			UpdateCursor(e);
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The corner icons take precedence over the buttons and over handler dispatch.
				if (IsOnOverviewContract(e.X, e.Y))
				{
					IsOverviewOpen = !IsOverviewOpen;
					return;
				}
				if (IsOnUserControlContract(e.X, e.Y))
				{
					IsUserControlOpen = !IsUserControlOpen;
					return;
				}
				switch (GetButtonAt(e.X, e.Y))
				{
					// Arrow buttons pan by 40% of the view at unchanged zoom, animated if enabled;
					// for example, a 400-pixel width at zoom 10 pans 16 world units. Up adds to Y
					// because world Y grows upward on screen.
					case ViewControlButton.Left:
						ZoomCenteredAt(Center.X - 0.4f * this.DisplayRectangle.Width / Zoom, Center.Y, zoom);
						return;
					case ViewControlButton.Up:
						ZoomCenteredAt(Center.X, Center.Y + 0.4f * this.DisplayRectangle.Height / Zoom, zoom);
						return;
					case ViewControlButton.Right:
						ZoomCenteredAt(Center.X + 0.4f * this.DisplayRectangle.Width / Zoom, Center.Y, zoom);
						return;
					case ViewControlButton.Down:
						ZoomCenteredAt(Center.X, Center.Y - 0.4f * this.DisplayRectangle.Height / Zoom, zoom);
						return;
					case ViewControlButton.Center:
						// The Center button has no built-in action; it only notifies subscribers.
						if (CenterButtonClicked != null)
						{
							CenterButtonClicked(this, new EventArgs());
						}
						return;
					case ViewControlButton.ZoomIn:
						// Zooms in or out by a factor of 1.2 around the current center; the
						// animation steps clamp the result to the zoom limits.
						ZoomCenteredAt(Center.X, Center.Y, 1.2f * Zoom);
						return;
					case ViewControlButton.ZoomOut:
						ZoomCenteredAt(Center.X, Center.Y, Zoom / 1.2f);
						return;
				}
			}
			// Clicks not consumed by the icons or buttons, including non-left clicks, go to the
			// handlers.
			if (!RaiseMouseEvent(ChartMouseButtonState.Click, e))
			{
				base.OnMouseClick(e);
			}
		}
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			// A double-click in the overview glides the main view to the clicked world point, with
			// keepViewportDrag set as for a viewport drag.
			if (e.Button == MouseButtons.Left && IsInOverview(e.X, e.Y))
			{
				AnimateTo(ToWorld(new Point(e.X, e.Y), GetOverviewTransform()), Zoom, true);
				return;
			}
			if (!RaiseMouseEvent(ChartMouseButtonState.DoubleClick, e))
			{
				base.OnMouseDoubleClick(e);
			}
		}
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (RaiseMouseEvent(ChartMouseButtonState.Wheel, e))
			{
				return;
			}
			if (IsInMainView(e.X, e.Y))
			{
				// The world point under the cursor is captured before zooming and restored under
				// the same pixel by MoveToPoint, so the wheel zooms around the pointer. Each notch
				// multiplies or divides by 1.1; at a zoom limit the value does not change and the
				// view does not move.
				PointF world = ToWorld(new Point(e.X, e.Y), GetMainTransform());
				if (e.Delta > 0)
				{
					Zoom *= 1.1f;
				}
				else
				{
					Zoom /= 1.1f;
				}
				MoveToPoint(new Point(e.X, e.Y), world, true);
			}
			base.OnMouseWheel(e);
			this.Invalidate();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private method

		/// <summary>
		/// Each step places center linearly between segment.Start and segment.End by PercentDone
		/// (0..100): Start (0,0), End (10,20) at 25% gives (2.5,5). Zoom moves from segment.Length
		/// toward segment.Offset the same way and is clamped.
		/// </summary>
		private void OnMoveAnimationStep(object sender, AnimatorStepEventArgs e)
		{
			GestureSegment segment = (GestureSegment)e.UserData;
			// A reversed segment forces DragViewport, so PaintOverview keeps drawing the target
			// frame until the last step sets Idle.
			if (segment.IsReversed)
			{
				dragState = DragState.DragViewport;
			}
			// Keeps the target center current, so the preview frame is drawn around the segment
			// end.
			overviewTargetCenter = segment.End;
			center.X = segment.Start.X + (segment.End.X - segment.Start.X) * e.PercentDone / 100f;
			center.Y = segment.Start.Y + (segment.End.Y - segment.Start.Y) * e.PercentDone / 100f;
			zoom = Math.Min(maximumZoom, Math.Max(minimumZoom, segment.Length + (segment.Offset - segment.Length) * e.PercentDone / 100f));
			if (e.StepsLeft == 0)
			{
				dragState = DragState.Idle;
			}
			this.Invalidate();
			RaiseCenterChanged();
			RaiseZoomChanged();
		}
		private void TriggerIsOverviewOpenChange(bool open)
		{
			// With the overview disabled, only the flag is stored, without a repaint or
			// PropertyChanged.
			if (!WithOverview)
			{
				isOverviewOpen = open;
				return;
			}
			if (useAnimation && this.Visible)
			{
				if (overviewAnimator == null)
				{
					overviewAnimator = new StepAnimator();
					overviewAnimator.Step += OnOverviewAnimationStep;
				}
				// The flag is forced true so the overview keeps painting while it grows or
				// shrinks, and OnOverviewAnimationStep stores the requested value at the last
				// step. PropertyChanged below therefore fires at the start, while IsOverviewOpen
				// may still read true for a closing request.
				isOverviewOpen = true;
				overviewAnimator.StartAnimation(open);
			}
			else
			{
				isOverviewOpen = open;
				// Without animation, the square snaps to the fully open or the collapsed width.
				overviewWidth = open ? 100 : 10;
				this.Invalidate();
			}
			RaisePropertyChanged("IsOverviewOpen");
		}
		private void TriggerIsUsercontrolOpenChange(bool open)
		{
			// Same scheme as TriggerIsOverviewOpenChange, but the panel size moves between 10x10
			// and userControlFullSize.
			if (!ShowUserControl)
			{
				isUserControlOpen = open;
				return;
			}
			if (useAnimation && this.Visible)
			{
				if (userControlAnimator == null)
				{
					userControlAnimator = new StepAnimator();
					userControlAnimator.Step += OnUserControlAnimationStep;
				}
				isUserControlOpen = true;
				userControlAnimator.StartAnimation(open);
			}
			else
			{
				isUserControlOpen = open;
				userControlSize = open ? userControlFullSize : new Size(10, 10);
				this.Invalidate();
			}
			RaisePropertyChanged("IsUsercontrolOpen");
		}
		private void OnUserControlAnimationStep(object sender, AnimatorStepEventArgs e)
		{
			// Both dimensions interpolate from 10 pixels to the full size when opening and back
			// when closing. For example, a full width of 200 at 50% gives 10 + 190 * 0.5 = 105.
			bool open = (bool)e.UserData;
			if (open)
			{
				userControlSize = new Size((int)Math.Round(10f + (userControlFullSize.Width - 10) * e.PercentDone / 100f), (int)Math.Round(10f + (userControlFullSize.Height - 10) * e.PercentDone / 100f));
			}
			else
			{
				userControlSize = new Size((int)Math.Round(10f + (userControlFullSize.Width - 10) * (100f - e.PercentDone) / 100f), (int)Math.Round(10f + (userControlFullSize.Height - 10) * (100f - e.PercentDone) / 100f));
			}
			if (e.StepsLeft == 0)
			{
				isUserControlOpen = open;
			}
			RaisePropertyChanged("SizeUserControl");
			this.Invalidate();
		}
		private void OnOverviewAnimationStep(object sender, AnimatorStepEventArgs e)
		{
			bool open = (bool)e.UserData;
			if (open)
			{
				// Opening sweeps from 10 to 100 pixels (at 50%: 10 + 45 = 55), and closing sweeps
				// from 100 down to 10. These fixed ends replace any custom OverviewSize.
				overviewWidth = (int)Math.Round(10f + e.PercentDone * 0.9f);
			}
			else
			{
				overviewWidth = (int)Math.Round(100f - e.PercentDone * 0.9f);
			}
			if (e.StepsLeft == 0)
			{
				isOverviewOpen = open;
			}
			RaisePropertyChanged("OverviewWidth");
			this.Invalidate();
		}
		/// <summary>
		/// Picks the cursor in priority order. A closed hand shows while dragging and a pointing
		/// hand over the buttons. Next come the overview border, overview area and overview icon,
		/// then the panel border, panel area and panel icon, and finally the main view through
		/// CursorQuery or the default pan cursor.
		/// </summary>
		private void UpdateCursor(MouseEventArgs e)
		{
			if (dragState != DragState.Idle)
			{
				this.Cursor = Static.CursorHandClosed;
				return;
			}
			if (GetButtonAt(e.X, e.Y) != ViewControlButton.None)
			{
				this.Cursor = Cursors.Hand;
				return;
			}
			if (WithOverview)
			{
				if (IsOnOverviewBorder(e.X, e.Y))
				{
					this.Cursor = Cursors.Default;
					return;
				}
				if (IsInOverview(e.X, e.Y))
				{
					this.Cursor = Static.CursorHand;
					return;
				}
				if (IsOnOverviewContract(e.X, e.Y))
				{
					this.Cursor = Cursors.Hand;
					return;
				}
			}
			if (ShowUserControl)
			{
				if (IsOnUserControlBorder(e.X, e.Y))
				{
					this.Cursor = Cursors.Default;
					return;
				}
				if (IsInUserControl(e.X, e.Y))
				{
					this.Cursor = UserControlCursor;
					return;
				}
				if (IsOnUserControlContract(e.X, e.Y))
				{
					this.Cursor = Cursors.Hand;
					return;
				}
			}
			MouseCursorState state = new MouseCursorState(e, GetMainTransform());
			if (CursorQuery != null)
			{
				if (IsInMainView(e.X, e.Y))
				{
					CursorQuery(this, state);
				}
			}
			// Falls back to the open hand when a main-view drag would be allowed with the
			// modifiers currently held, and otherwise to the default arrow.
			this.Cursor = (state.Cursor != null) ? state.Cursor : ((AllowMoveOfMainView && (MoveUsingModifierKeys == Keys.None || MoveUsingModifierKeys == Control.ModifierKeys)) ? Static.CursorHand : Cursors.Default);
		}
		/// <summary>
		/// Draws the bottom-right icon. When the overview is open, its arrowhead sits in the
		/// corner, for collapsing; when closed, it sits toward the upper left, for expanding. A
		/// gray stroke runs beside the border-colored diagonal.
		/// </summary>
		private void PaintOverviewContract(PaintEventArgs e)
		{
			if (!WithOverview || !ShowOverviewContract)
			{
				return;
			}
			using (Brush brush = new SolidBrush(SystemColors.Control))
			{
				using (Pen grayPen = new Pen(Color.FromArgb(127, 127, 127)))//Grauton
				{
					using (Pen borderPen = new Pen(borderColor))
					{
						Rectangle icon = new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom - contractIconSize, contractIconSize - 1, contractIconSize - 1);
						e.Graphics.FillRectangle(brush, icon);
						e.Graphics.DrawRectangle(Pens.Black, icon);
						if (IsOverviewOpen)
						{
							e.Graphics.DrawLine(borderPen, icon.Right - 8, icon.Bottom - 3, icon.Right - 3, icon.Bottom - 3);
							e.Graphics.DrawLine(borderPen, icon.Right - 3, icon.Bottom - 8, icon.Right - 3, icon.Bottom - 3);
							e.Graphics.DrawLine(grayPen, icon.Right - 9, icon.Bottom - 9, icon.Right - 4, icon.Bottom - 4);
							e.Graphics.DrawLine(borderPen, icon.Right - 9, icon.Bottom - 9, icon.Right - 5, icon.Bottom - 5);
						}
						else
						{
							e.Graphics.DrawLine(borderPen, icon.Right - 9, icon.Bottom - 4, icon.Right - 9, icon.Bottom - 9);
							e.Graphics.DrawLine(borderPen, icon.Right - 9, icon.Bottom - 9, icon.Right - 4, icon.Bottom - 9);
							e.Graphics.DrawLine(grayPen, icon.Right - 8, icon.Bottom - 8, icon.Right - 4, icon.Bottom - 4);
							e.Graphics.DrawLine(borderPen, icon.Right - 7, icon.Bottom - 7, icon.Right - 3, icon.Bottom - 3);
						}
					}
				}
			}
		}
		/// <summary>
		/// Mirror of the overview icon for the top-right corner, moved below the top ruler when
		/// rulers are on; it is drawn even while the panel is collapsed.
		/// </summary>
		private void PaintUserControlContract(PaintEventArgs e)
		{
			if (!ShowUserControl || !ShowUserControlContract)
			{
				return;
			}
			int offset = withRuler ? rulerWidth : 0;
			using (Brush brush = new SolidBrush(SystemColors.Control))
			{
				using (Pen grayPen = new Pen(Color.FromArgb(0x7f, 0x7f, 0x7f)))//Grauton
				{
					using (Pen borderPen = new Pen(borderColor))
					{
						Rectangle icon = new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Top + offset, contractIconSize - 1, contractIconSize - 1);
						e.Graphics.FillRectangle(brush, icon);
						e.Graphics.DrawRectangle(Pens.Black, icon);
						if (IsUserControlOpen)
						{
							e.Graphics.DrawLine(borderPen, icon.Right - 8, icon.Top + 3, icon.Right - 3, icon.Top + 3);
							e.Graphics.DrawLine(borderPen, icon.Right - 3, icon.Top + 3, icon.Right - 3, icon.Top + 8);
							e.Graphics.DrawLine(grayPen, icon.Right - 9, icon.Top + 9, icon.Right - 4, icon.Top + 4);
							e.Graphics.DrawLine(borderPen, icon.Right - 9, icon.Top + 9, icon.Right - 5, icon.Top + 5);
						}
						else
						{
							e.Graphics.DrawLine(borderPen, icon.Right - 9, icon.Top + 9, icon.Right - 4, icon.Top + 9);
							e.Graphics.DrawLine(borderPen, icon.Right - 9, icon.Top + 9, icon.Right - 9, icon.Top + 4);
							e.Graphics.DrawLine(grayPen, icon.Right - 8, icon.Top + 8, icon.Right - 3, icon.Top + 3);
							e.Graphics.DrawLine(borderPen, icon.Right - 7, icon.Top + 7, icon.Right - 3, icon.Top + 3);
						}
					}
				}
			}
		}
		/// <summary>
		/// Resets the transform and clip left by earlier layers, then draws the outer frame, placed
		/// inside the rulers when they are shown, and the lines around the overview icon.
		/// </summary>
		private void PaintBorders(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.None;
			e.Graphics.ResetTransform();
			e.Graphics.ResetClip();
			int offset = withRuler ? rulerWidth : 0;
			using (Pen pen = new Pen(borderColor))
			{
				Rectangle frame = new Rectangle(this.DisplayRectangle.Left + offset, this.DisplayRectangle.Top + offset, this.DisplayRectangle.Width - 1 - offset, this.DisplayRectangle.Height - 1 - offset);
				e.Graphics.DrawRectangle(pen, frame);
				if (WithOverview && ShowOverviewContract)
				{
					e.Graphics.DrawLine(pen, this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom - contractIconSize, this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom);
					e.Graphics.DrawLine(pen, this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom - contractIconSize, this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - contractIconSize);
				}
				if (WithOverview && IsOverviewOpen)
				{
					int size = overviewWidth;
					using (Brush brush = new SolidBrush(SystemColors.Control))
					{
						// Draws the gray bands first, then lines on both edges of each band: the
						// outer one at borderWidth from the square, the inner one on the square's
						// edge.
						e.Graphics.FillRectangle(brush, this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom - overviewWidth - borderWidth, borderWidth, overviewWidth + borderWidth);
						e.Graphics.FillRectangle(brush, this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom - overviewWidth - borderWidth, overviewWidth + borderWidth, borderWidth);
					}
					e.Graphics.DrawLine(pen, this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom, this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom - overviewWidth - borderWidth);
					e.Graphics.DrawLine(pen, this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom - overviewWidth - borderWidth, this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - overviewWidth - borderWidth);
					e.Graphics.DrawLine(pen, this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom, this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size);
					e.Graphics.DrawLine(pen, this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size, this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - size);
				}
				if (ShowUserControl && IsUserControlOpen)
				{
					// The panel's band starts below the top ruler when rulers are on, like the
					// panel itself.
					Rectangle leftBorder = new Rectangle(this.DisplayRectangle.Right - userControlSize.Width - borderWidth, this.DisplayRectangle.Top + offset, borderWidth, userControlSize.Height + borderWidth);
					Rectangle bottomBorder = new Rectangle(this.DisplayRectangle.Right - userControlSize.Width - borderWidth, this.DisplayRectangle.Top + userControlSize.Height + offset, userControlSize.Width + borderWidth, borderWidth);
					using (Brush brush = new SolidBrush(SystemColors.Control))
					{
						e.Graphics.FillRectangle(brush, leftBorder);
						e.Graphics.FillRectangle(brush, bottomBorder);
					}
					e.Graphics.DrawLine(pen, leftBorder.Left, leftBorder.Top, leftBorder.Left, leftBorder.Bottom);
					e.Graphics.DrawLine(pen, leftBorder.Right, leftBorder.Top, leftBorder.Right, bottomBorder.Top);
					e.Graphics.DrawLine(pen, bottomBorder.Left, bottomBorder.Bottom, bottomBorder.Right, bottomBorder.Bottom);
					e.Graphics.DrawLine(pen, leftBorder.Right, bottomBorder.Top, bottomBorder.Right, bottomBorder.Top);
				}
			}
		}
		/// <summary>
		/// Builds the clip for main-view drawing. It starts from the display rectangle and removes
		/// the open overview with its band (or only its icon when collapsed), the open panel with
		/// its band below the ruler (or its icon), and both ruler strips. PaintMainContent and
		/// PaintScale use it so they never draw under overlays.
		/// </summary>
		private void SetMainClip(Graphics graphics)
		{
			int offset = withRuler ? rulerWidth : 0;
			graphics.SetClip(this.DisplayRectangle);
			int size;
			if (WithOverview)
			{
				if (IsOverviewOpen)
				{
					size = overviewWidth + borderWidth;
					graphics.SetClip(new Rectangle(this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size, size, size), CombineMode.Exclude);
				}
				else if (ShowOverviewContract)
				{
					size = contractIconSize;
					graphics.SetClip(new Rectangle(this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size, size, size), CombineMode.Exclude);
				}
			}
			if (ShowUserControl)
			{
				if (IsUserControlOpen)
				{
					graphics.SetClip(new Rectangle(this.DisplayRectangle.Right - SizeUserControl.Width - borderWidth, this.DisplayRectangle.Top + offset, SizeUserControl.Width + borderWidth, SizeUserControl.Height + borderWidth), CombineMode.Exclude);
				}
				else if (ShowUserControlContract)
				{
					graphics.SetClip(new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Top + offset, contractIconSize, contractIconSize), CombineMode.Exclude);
				}
			}
			if (withRuler)
			{
				graphics.SetClip(new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, rulerWidth, this.DisplayRectangle.Height), CombineMode.Exclude);
				graphics.SetClip(new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, rulerWidth), CombineMode.Exclude);
			}
		}
		/// <summary>
		/// Nothing is painted when no PaintContent handler is attached. The handler works in world
		/// coordinates; clip and transform are reset afterwards because the later layers draw in
		/// pixels.
		/// </summary>
		private void PaintMainContent(PaintEventArgs e)
		{
			if (PaintContent == null)
			{
				return;
			}
			SetMainClip(e.Graphics);
			e.Graphics.Transform = GetMainTransform();
			PaintContent(this, new PaintRequest(e, false));
			e.Graphics.ResetClip();
			e.Graphics.ResetTransform();
		}
		/// <summary>
		/// Draws the content again at overview scale inside the bottom-right square. It then
		/// outlines the main view's visible area with a light fill and, during a viewport drag or
		/// reversed animation, adds an unfilled frame of equal pixel size around
		/// overviewTargetCenter.
		/// </summary>
		private void PaintOverview(PaintEventArgs e)
		{
			if (!WithOverview || !IsOverviewOpen || PaintContent == null)
			{
				return;
			}
			int size = overviewWidth;
			// Clips to the square at the current width, so it shrinks during animation, minus the
			// icon in its corner.
			e.Graphics.Clip = new Region(new Rectangle(this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size, size, size));
			if (ShowOverviewContract)
			{
				e.Graphics.ExcludeClip(new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom - contractIconSize, contractIconSize, contractIconSize));
			}
			e.Graphics.Transform = GetOverviewTransform();
			PaintContent(this, new PaintRequest(e, true));
			RectangleF view = OverviewRectangle;
			PointF[] points = new PointF[]
			{
				new PointF(view.Left, view.Top),
				new PointF(view.Right, view.Bottom),
				new PointF(overviewTargetCenter.X, overviewTargetCenter.Y)
			};
			// Converts the world corners and the target center into overview pixels with the
			// transform just applied.
			e.Graphics.Transform.TransformPoints(points);
			e.Graphics.ResetTransform();
			// World Y grows upward, so the world minimum corner lands at the bottom of the screen.
			// The pixel top-left therefore takes X from the first point and Y from the second,
			// rounded outward so the frame encloses the area.
			Point topLeft = new Point((int)Math.Floor(points[0].X), (int)Math.Floor(points[1].Y));
			Point bottomRight = new Point((int)Math.Ceiling(points[1].X), (int)Math.Ceiling(points[0].Y));
			PaintViewportRectangle(e, topLeft, bottomRight, true);
			if (dragState == DragState.DragViewport)
			{
				// Takes half the current frame's pixel size, by integer division, on each side of
				// the rounded target point, so the preview matches the real frame to within a
				// pixel.
				Point targetTopLeft = new Point((int)Math.Round(points[2].X) - (bottomRight.X - topLeft.X) / 2, (int)Math.Round(points[2].Y) - (bottomRight.Y - topLeft.Y) / 2);
				Point targetBottomRight = new Point((int)Math.Round(points[2].X) + (bottomRight.X - topLeft.X) / 2, (int)Math.Round(points[2].Y) + (bottomRight.Y - topLeft.Y) / 2);
				PaintViewportRectangle(e, targetTopLeft, targetBottomRight, false);
			}
			e.Graphics.ResetClip();
			e.Graphics.ResetTransform();
		}
		/// <summary>
		/// Picks a round scale length. It takes the world distance spanning about 120 pixels,
		/// converts it to display units by ScaleFactor, snaps it to 1, 2, 5, 10 or 25 times a power
		/// of ten and converts it back. Example: zoom 10 and factor 1 give target 12, magnitude 1
		/// and nearest step 10, so scaleValue is 10 and the bar is 100 pixels.
		/// </summary>
		private void RefreshScaleValue()
		{
			if (!autoScale)
			{
				return;
			}
			float target = 1f;
			// A non-positive zoom leaves target at 1 instead of dividing by it.
			if (Zoom > 0)
			{
				target = 120f * ScaleFactor / Zoom;
			}
			var steps = new int[] { 1, 2, 5, 10, 25 };
			float magnitude = 1f;
			// Shrinks or grows the power of ten until target lies within [magnitude, 25 *
			// magnitude]. For example, target 0.6 gives magnitude 0.1 and picks 0.5, the step with
			// the smallest difference, 0.1.
			while (target < steps[0] * magnitude)
			{
				magnitude = 0.1f * magnitude;
			}
			while (target > steps[steps.Length - 1] * magnitude)
			{
				magnitude = 10f * magnitude;
			}
			int bestIndex = 0;
			float bestDifference = float.MaxValue;
			for (int index = 0; index < steps.Length; index++)
			{
				float difference = (float)Math.Abs(steps[index] * magnitude - target);
				if (difference < bestDifference)
				{
					bestDifference = difference;
					bestIndex = index;
				}
			}
			// The result is stored in world units. With ScaleFactor 3.28084 at zoom 10, the target
			// is about 39.4, magnitude 10 picks 50, and scaleValue becomes 50 / 3.28084 ≈ 15.24,
			// labeled 50.
			scaleValue = steps[bestIndex] * magnitude / ScaleFactor;
		}
		/// <summary>
		/// Draws a 6-pixel-high bar 5 pixels from the left (after the ruler) and 11 pixels above
		/// the bottom, scaleValue * Zoom pixels long, with black first and third quarters. The
		/// label shows the value in display units, centered above the midpoint, and the main clip
		/// keeps the bar out from under overlays.
		/// </summary>
		private void PaintScale(PaintEventArgs e)
		{
			if (!WithScale)
			{
				return;
			}
			int offset = WithRuler ? rulerWidth : 0;
			SetMainClip(e.Graphics);
			int length = (int)Math.Round(scaleValue * Zoom);
			e.Graphics.FillRectangle(Brushes.White, this.DisplayRectangle.Left + 5 + offset, this.DisplayRectangle.Bottom - 11, length, 6);
			e.Graphics.DrawRectangle(Pens.Black, this.DisplayRectangle.Left + 5 + offset, this.DisplayRectangle.Bottom - 11, length, 6);
			e.Graphics.FillRectangle(Brushes.Black, this.DisplayRectangle.Left + 5 + offset, this.DisplayRectangle.Bottom - 11, 0.25f * length, 6f);
			e.Graphics.FillRectangle(Brushes.Black, this.DisplayRectangle.Left + 5 + offset + 0.5f * length, this.DisplayRectangle.Bottom - 11, 0.25f * length, 6f);
			e.Graphics.DrawString(scaleValue * ScaleFactor + " " + ScaleUnit, this.Font, Brushes.Black, this.DisplayRectangle.Left + 5 + offset + 0.5f * length, this.DisplayRectangle.Bottom - 10, Static.StringFormatCenterBottom);
			e.Graphics.ResetClip();
		}
		/// <summary>
		/// Draws each button at its rectangle, shifted by the scroll position and the ruler offset.
		/// Each glyph is drawn in button-local coordinates by translating to the button corner and
		/// back. Glyph lines run between 3 and 11 in the 14-pixel square, and between 1 and 13 for
		/// the Center arrows.
		/// </summary>
		private void PaintControlButtons(PaintEventArgs e)
		{
			if (!WithControlButtons)
			{
				return;
			}
			int offset = withRuler ? rulerWidth : 0;
			e.Graphics.SmoothingMode = SmoothingMode.None;
			e.Graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
			e.Graphics.TranslateTransform(offset, offset);
			using (Brush brush = new SolidBrush(SystemColors.Control))
			{
				Rectangle button = buttonRectangles[ViewControlButton.Left];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 3, 7, 11, 7);
				e.Graphics.DrawLine(Pens.Black, 3, 7, 7, 3);
				e.Graphics.DrawLine(Pens.Black, 3, 7, 7, 11);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
				button = buttonRectangles[ViewControlButton.Up];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 7, 3, 7, 11);
				e.Graphics.DrawLine(Pens.Black, 7, 3, 3, 7);
				e.Graphics.DrawLine(Pens.Black, 7, 3, 11, 7);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
				button = buttonRectangles[ViewControlButton.Right];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 3, 7, 11, 7);
				e.Graphics.DrawLine(Pens.Black, 11, 7, 7, 3);
				e.Graphics.DrawLine(Pens.Black, 11, 7, 7, 11);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
				button = buttonRectangles[ViewControlButton.Down];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 7, 3, 7, 11);
				e.Graphics.DrawLine(Pens.Black, 7, 11, 3, 7);
				e.Graphics.DrawLine(Pens.Black, 7, 11, 11, 7);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
				button = buttonRectangles[ViewControlButton.Center];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 7, 1, 7, 5);
				e.Graphics.DrawLine(Pens.Black, 7, 5, 5, 3);
				e.Graphics.DrawLine(Pens.Black, 7, 5, 9, 3);
				e.Graphics.DrawLine(Pens.Black, 7, 13, 7, 9);
				e.Graphics.DrawLine(Pens.Black, 7, 9, 5, 11);
				e.Graphics.DrawLine(Pens.Black, 7, 9, 9, 11);
				e.Graphics.DrawLine(Pens.Black, 1, 7, 5, 7);
				e.Graphics.DrawLine(Pens.Black, 5, 7, 3, 5);
				e.Graphics.DrawLine(Pens.Black, 5, 7, 3, 9);
				e.Graphics.DrawLine(Pens.Black, 13, 7, 9, 7);
				e.Graphics.DrawLine(Pens.Black, 9, 7, 11, 5);
				e.Graphics.DrawLine(Pens.Black, 9, 7, 11, 9);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
				button = buttonRectangles[ViewControlButton.ZoomIn];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 7, 3, 7, 11);
				e.Graphics.DrawLine(Pens.Black, 3, 7, 11, 7);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
				button = buttonRectangles[ViewControlButton.ZoomOut];
				e.Graphics.FillRectangle(brush, button);
				e.Graphics.DrawRectangle(Pens.Black, button);
				e.Graphics.TranslateTransform(button.X, button.Y);
				e.Graphics.DrawLine(Pens.Black, 3, 7, 11, 7);
				e.Graphics.TranslateTransform(-button.X, -button.Y);
			}
			e.Graphics.ResetTransform();
		}
		/// <summary>
		/// Draws the frame in the base color with a lighter line just outside its top and left and
		/// a darker one just outside its bottom and right, giving a bevel. Fill adds a nearly
		/// transparent (alpha 20) interior, used only for the current view.
		/// </summary>
		private void PaintViewportRectangle(PaintEventArgs e, Point topLeft, Point bottomRight, bool fill)
		{
			Color lightColor = Static.GetBrighterColor(ColorOverviewViewportRect, 0.15);
			Color darkColor = Static.GetBrighterColor(ColorOverviewViewportRect, -0.15);
			using (Pen lightPen = new Pen(lightColor))
			{
				using (Pen pen = new Pen(ColorOverviewViewportRect))
				{
					using (Pen darkPen = new Pen(darkColor))
					{
						using (Brush brush = new SolidBrush(Color.FromArgb(20, ColorOverviewViewportRect)))
						{
							if (fill)
							{
								e.Graphics.FillRectangle(brush, topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
							}
							e.Graphics.DrawRectangle(pen, topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
							e.Graphics.DrawLine(lightPen, topLeft.X - 1, bottomRight.Y + 1, topLeft.X - 1, topLeft.Y - 1);
							e.Graphics.DrawLine(lightPen, topLeft.X - 1, topLeft.Y - 1, bottomRight.X + 1, topLeft.Y - 1);
							e.Graphics.DrawLine(darkPen, topLeft.X, bottomRight.Y + 1, bottomRight.X + 1, bottomRight.Y + 1);
							e.Graphics.DrawLine(darkPen, bottomRight.X + 1, bottomRight.Y + 1, bottomRight.X + 1, topLeft.Y - 1);
						}
					}
				}
			}
		}
		/// <summary>
		/// The world rectangle visible in the main view, the same one GetMainTransform maps onto
		/// the display; it is used for the overview frame, the viewport hit test and the ruler
		/// ranges.
		/// </summary>
		[Browsable(false)]
		private RectangleF OverviewRectangle
		{
			get
			{
				PointF current = Center;
				return new RectangleF(current.X - 0.5f * this.DisplayRectangle.Width / Zoom, Center.Y - 0.5f * this.DisplayRectangle.Height / Zoom, this.DisplayRectangle.Width / Zoom, this.DisplayRectangle.Height / Zoom);
			}
		}
		/// <summary>
		/// Draws tick rulers along the left and top edges, an eighth of the scale value apart.
		/// Every fourth tick carries a label, every second a longer line, and the rest a 2-pixel
		/// mark. Positions come from ToView, so they track pan and zoom.
		/// </summary>
		private void PaintRulers(PaintEventArgs e)
		{
			if (!withRuler)
			{
				return;
			}
			e.Graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
			using (Font font = new Font(FontFamily.GenericSansSerif, 9f, GraphicsUnit.Pixel))
			{
				// Elements[3] is the vertical scale of the current transform, so the pen stays one
				// device pixel wide.
				using (Pen pen = new Pen(Color.Black, 1f / e.Graphics.Transform.Elements[3]))
				{
					Region oldClip = e.Graphics.Clip;
					RectangleF view = OverviewRectangle;
					float step = ScaleValue * 0.125f;
					int decimals = 0;
					// Labels fall on multiples of 4 * step * scaleFactor; when that is not a whole
					// number, decimals comes from the magnitude of its fractional part. Example:
					// scale value 5 gives step 0.625, label spacing 2.5, fraction 0.5 and log10 ≈
					// -0.30, so one decimal.
					float fraction = step * scaleFactor * 4f % 1f;
					if (fraction > 0.00001 && fraction < 0.99999)
					{
						decimals = (int)Math.Max(0d, -Math.Floor(Math.Log10(4f * step * scaleFactor % 1f)));
					}
					// Clips to the two strips and fills them with the control color as the ruler
					// background.
					e.Graphics.SetClip(new Rectangle(0, rulerWidth, rulerWidth, this.DisplayRectangle.Height - rulerWidth));
					e.Graphics.SetClip(new Rectangle(0, this.DisplayRectangle.Top, this.DisplayRectangle.Width, rulerWidth), CombineMode.Union);
					e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
					float originX = Origin.X;
					float originY = Origin.Y;
					using (GraphicsPath path = new GraphicsPath())
					{
						// Each ruler is clipped by a polygon whose end is cut diagonally from
						// (0,0) to (rulerWidth, rulerWidth), so the two rulers meet along the
						// diagonal drawn at the end.
						path.AddLine(0, 0, rulerWidth, rulerWidth);
						path.AddLine(rulerWidth, rulerWidth, rulerWidth, this.DisplayRectangle.Height);
						path.AddLine(rulerWidth, this.DisplayRectangle.Height, 0, this.DisplayRectangle.Height);
						path.AddLine(0, this.DisplayRectangle.Height, 0, 0);
						path.CloseAllFigures();
						e.Graphics.SetClip(path);
						// Rows cover the visible world Y range measured from the origin, rounded
						// outward so ticks at the edges are included. For example, view Y -15..15
						// with step 1.25 and origin 0 gives rows -12..12.
						int firstRow = (int)Math.Floor((view.Top - originY) / step);
						int lastRow = (int)Math.Ceiling((view.Bottom - originY) / step);
						for (int row = firstRow; row <= lastRow; row++)
						{
							int y = ToView(new PointF(0f, row * step + originY)).Y;
							if (row % 4 == 0)
							{
								// Labels are drawn in an isolated container that undoes the scroll
								// translation, moves to the tick and rotates by -90 degrees, so
								// vertical-ruler text runs bottom to top.
								GraphicsContainer container = e.Graphics.BeginContainer();
								e.Graphics.TranslateTransform(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
								e.Graphics.TranslateTransform(rulerWidth / 2, y);
								e.Graphics.RotateTransform(-90f);
								e.Graphics.DrawString(string.Format("{0:F" + decimals + "}", row * step * scaleFactor), font, Brushes.Black, 0f, 0f, Static.StringFormatCenterCenter);
								e.Graphics.EndContainer(container);
							}
							else if (row % 2 == 0)
							{
								e.Graphics.DrawLine(pen, this.DisplayRectangle.Left + 3, y, this.DisplayRectangle.Left + rulerWidth - 4, y);
							}
							else
							{
								e.Graphics.DrawLine(pen, this.DisplayRectangle.Left + rulerWidth / 2, y, this.DisplayRectangle.Left + rulerWidth / 2 + 1, y);
							}
						}
						path.Reset();
						path.AddLine(0, 0, rulerWidth, rulerWidth);
						path.AddLine(rulerWidth, rulerWidth, this.DisplayRectangle.Width, rulerWidth);
						path.AddLine(this.DisplayRectangle.Width, rulerWidth, this.DisplayRectangle.Width, 0);
						path.AddLine(this.DisplayRectangle.Width, 0, 0, 0);
						path.CloseAllFigures();
						e.Graphics.SetClip(path);
						// Columns cover the visible world X range in the same way; labels here are
						// not rotated.
						int firstColumn = (int)Math.Floor((view.Left - originX) / step);
						int lastColumn = (int)Math.Ceiling((view.Right - originX) / step);
						for (int column = firstColumn; column <= lastColumn; column++)
						{
							int x = ToView(new PointF(column * step + originX, 0f)).X;
							if (column % 4 == 0)
							{
								GraphicsContainer container = e.Graphics.BeginContainer();
								e.Graphics.TranslateTransform(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
								e.Graphics.TranslateTransform(x, rulerWidth / 2 - 1);
								e.Graphics.DrawString(string.Format("{0:F" + decimals + "}", column * step * scaleFactor), font, Brushes.Black, 0f, 0f, Static.StringFormatCenterCenter);
								e.Graphics.EndContainer(container);
							}
							else if (column % 2 == 0)
							{
								e.Graphics.DrawLine(pen, x, this.DisplayRectangle.Top + 3, x, this.DisplayRectangle.Top + rulerWidth - 4);
							}
							else
							{
								e.Graphics.DrawLine(pen, x, this.DisplayRectangle.Top + rulerWidth / 2, x, this.DisplayRectangle.Top + rulerWidth / 2 + 1);
							}
						}
					}
					// Restores the clip saved before the rulers, then draws the diagonal that
					// divides the corner.
					e.Graphics.Clip = oldClip;
					e.Graphics.DrawLine(pen, 0, 0, rulerWidth, rulerWidth);
				}
			}
		}
		/// <summary>
		/// Paints the top-right panel through the PaintUserControl handlers when it is open. It
		/// then always resets clip and transform and draws the panel's icon.
		/// </summary>
		private void PaintUserControlArea(PaintEventArgs e)
		{
			if (!ShowUserControl)
			{
				return;
			}
			if (IsUserControlOpen)
			{
				PaintEventHandler handler = paintUserControl;
				if (handler != null)
				{
					int offset = withRuler ? rulerWidth : 0;
					// The handler draws in panel-local pixels, with the origin moved to the
					// panel's top-left below any ruler.
					e.Graphics.TranslateTransform(this.DisplayRectangle.Right - SizeUserControl.Width, this.DisplayRectangle.Top + offset);
					e.Graphics.TranslateTransform(-AutoScrollPosition.X, -AutoScrollPosition.Y);
					e.Graphics.SetClip(new Rectangle(0, 0, SizeUserControl.Width, SizeUserControl.Height));
					if (ShowUserControlContract)
					{
						e.Graphics.SetClip(new Rectangle(SizeUserControl.Width - contractIconSize, 0, contractIconSize, contractIconSize), CombineMode.Exclude);
					}
					handler(this, e);
				}
			}
			e.Graphics.ResetClip();
			e.Graphics.ResetTransform();
			PaintUserControlContract(e);
		}
		/// <summary>
		/// Maps the visible world rectangle onto DisplayRectangle, with the minimum corner at the
		/// bottom-left pixel and maximum X at the bottom-right, so world Y increases upward.
		/// Example: center (0,0), zoom 10 and a 400x300 display at origin map world (0,0) to pixel
		/// (200,150) and world (20,15) to (400,0).
		/// </summary>
		private Matrix GetMainTransform()
		{
			RectangleF world = new RectangleF(Center.X - 0.5f * this.DisplayRectangle.Width / Zoom, Center.Y - 0.5f * this.DisplayRectangle.Height / Zoom, this.DisplayRectangle.Width / Zoom, this.DisplayRectangle.Height / Zoom);
			return new Matrix(world, new PointF[] { new PointF(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom), new PointF(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom), new PointF(this.DisplayRectangle.Left, this.DisplayRectangle.Top) });
		}
		/// <summary>
		/// Maps a square world area around Center onto the overview square. Because ratio *
		/// overviewWidth equals the larger display side, halfSize reduces to 1.5 * max(width,
		/// height) / Zoom, so the overview shows three times the main view's larger extent.
		/// Example: 400x300 at zoom 10 gives a 120-unit square, and the 40-unit view appears about
		/// 33 pixels wide.
		/// </summary>
		private Matrix GetOverviewTransform()
		{
			Rectangle display = this.DisplayRectangle;
			float ratio = Math.Max((float)display.Width / OverviewSize, (float)display.Height / OverviewSize);
			float halfSize = 3f * ratio * 0.5f * overviewWidth / Zoom;
			RectangleF world = new RectangleF(Center.X - halfSize, Center.Y - halfSize, 2f * halfSize, 2f * halfSize);
			int size = overviewWidth;
			return new Matrix(world, new PointF[] { new PointF(this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom), new PointF(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom), new PointF(this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size) });
		}
		/// <summary>
		/// Offers input to the main-view handlers first and to the panel handlers second. It
		/// returns true when the called handler claimed the input, so the caller skips its built-in
		/// behavior, and false when no handler applies to the pointer position.
		/// </summary>
		private bool RaiseMouseEvent(ChartMouseButtonState kind, MouseEventArgs e)
		{
			if (MainMouse != null && IsInMainView(e.X, e.Y))
			{
				TransformedMouseState state = new TransformedMouseState(kind, e, GetMainTransform());
				MainMouse(this, state);
				return state.OperationChosen;
			}
			if (UserControlMouse != null && IsInUserControl(e.X, e.Y))
			{
				MouseStartState state = new MouseStartState(kind, e);
				UserControlMouse(this, state);
				return state.IsDragging;
			}
			return false;
		}
		private bool IsOnOverviewContract(int x, int y)
		{
			if (WithOverview && ShowOverviewContract)
			{
				Rectangle icon = new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom - contractIconSize, contractIconSize, contractIconSize);
				return icon.Contains(x, y);
			}
			return false;
		}
		private bool IsOnUserControlContract(int x, int y)
		{
			if (ShowUserControl && ShowUserControlContract)
			{
				int offset = withRuler ? rulerWidth : 0;
				Rectangle icon = new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Top + offset, contractIconSize, contractIconSize);
				return icon.Contains(x, y);
			}
			return false;
		}
		/// <summary>
		/// Hit-tests the L-shaped band of width borderWidth along the left and top sides of the
		/// open overview square.
		/// </summary>
		private bool IsOnOverviewBorder(int x, int y)
		{
			if (!WithOverview || !IsOverviewOpen)
			{
				return false;
			}
			using (GraphicsPath path = new GraphicsPath())
			{
				Point[] points = new Point[]
				{
					new Point(this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom),
					new Point(this.DisplayRectangle.Right - overviewWidth - borderWidth, this.DisplayRectangle.Bottom - overviewWidth - borderWidth),
					new Point(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - overviewWidth - borderWidth),
					new Point(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - overviewWidth),
					new Point(this.DisplayRectangle.Right - overviewWidth, this.DisplayRectangle.Bottom - overviewWidth),
					new Point(this.DisplayRectangle.Right - overviewWidth, this.DisplayRectangle.Bottom)
				};
				path.AddPolygon(points);
				path.CloseAllFigures();
				return path.IsVisible(x, y);
			}
		}
		/// <summary>
		/// Hit-tests the L-shaped band along the left and bottom of the open top-right panel,
		/// measured from the display top.
		/// </summary>
		private bool IsOnUserControlBorder(int x, int y)
		{
			if (!ShowUserControl || !IsUserControlOpen)
			{
				return false;
			}
			using (GraphicsPath path = new GraphicsPath())
			{
				int left = this.DisplayRectangle.Right - userControlSize.Width - borderWidth;
				int inner = left + borderWidth;
				int right = this.DisplayRectangle.Right;
				int top = this.DisplayRectangle.Top;
				int innerBottom = top + userControlSize.Height;
				int bottom = innerBottom + borderWidth;
				Point[] points = new Point[]
				{
					new Point(left, top),
					new Point(left, bottom),
					new Point(right, bottom),
					new Point(right, innerBottom),
					new Point(inner, innerBottom),
					new Point(inner, top)
				};
				path.AddPolygon(points);
				path.CloseAllFigures();
				return path.IsVisible(x, y);
			}
		}
		/// <summary>
		/// True for points inside the display that are not on a button, the open panel with its
		/// band (or its collapsed icon), or the open overview with its band (or its collapsed
		/// icon). A fresh Region is built for each call and disposed.
		/// </summary>
		private bool IsInMainView(int x, int y)
		{
			if (GetButtonAt(x, y) != ViewControlButton.None)
			{
				return false;
			}
			using (Region region = new Region(this.DisplayRectangle))
			{
				if (ShowUserControl)
				{
					if (IsUserControlOpen)
					{
						region.Exclude(new Rectangle(this.DisplayRectangle.Right - userControlSize.Width - borderWidth, this.DisplayRectangle.Top, userControlSize.Width + borderWidth, userControlSize.Height + borderWidth));
					}
					else if (ShowUserControlContract)
					{
						region.Exclude(new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Top, contractIconSize, contractIconSize));
					}
				}
				if (WithOverview)
				{
					if (IsOverviewOpen)
					{
						region.Exclude(new Rectangle(this.DisplayRectangle.Right - OverviewSize - borderWidth, this.DisplayRectangle.Bottom - OverviewSize - borderWidth, OverviewSize + borderWidth, OverviewSize + borderWidth));
					}
					else if (ShowOverviewContract)
					{
						region.Exclude(new Rectangle(this.DisplayRectangle.Right - contractIconSize, this.DisplayRectangle.Bottom - contractIconSize, contractIconSize, contractIconSize));
					}
				}
				return region.IsVisible(x, y);
			}
		}
		/// <summary>
		/// Maps the pixel through the overview transform and tests it against the main view's world
		/// rectangle, that is, whether the pointer is over the viewport frame drawn in the
		/// overview.
		/// </summary>
		private bool IsInViewport(int x, int y)
		{
			PointF world = ToWorld(new Point(x, y), GetOverviewTransform());
			RectangleF view = OverviewRectangle;
			return view.Contains(world.X, world.Y);
		}
		/// <summary>
		/// Covers the overview square at its current, possibly animating, width, minus its icon.
		/// </summary>
		private bool IsInOverview(int x, int y)
		{
			if (!WithOverview || IsOnOverviewContract(x, y))
			{
				return false;
			}
			int size = overviewWidth;
			Rectangle overview = new Rectangle(this.DisplayRectangle.Right - size, this.DisplayRectangle.Bottom - size, size, size);
			return overview.Contains(x, y);
		}
		private bool IsInUserControl(int x, int y)
		{
			if (!ShowUserControl || !IsUserControlOpen || IsOnUserControlContract(x, y))
			{
				return false;
			}
			Rectangle area = new Rectangle(this.DisplayRectangle.Right - userControlSize.Width, this.DisplayRectangle.Top, userControlSize.Width, userControlSize.Height);
			return area.Contains(x, y);
		}
		/// <summary>
		/// Rejects points outside the cluster's bounding box (x 5..53, y 5..92) before testing each
		/// rectangle. The rectangles do not overlap, so the dictionary order does not matter.
		/// </summary>
		private ViewControlButton GetButtonAt(int x, int y)
		{
			if (!WithControlButtons)
			{
				return ViewControlButton.None;
			}
			if (x < buttonRectangles[ViewControlButton.Left].X
				|| x > buttonRectangles[ViewControlButton.Right].Right
				|| y < buttonRectangles[ViewControlButton.Up].Y
				|| y > buttonRectangles[ViewControlButton.ZoomOut].Bottom)
			{
				return ViewControlButton.None;
			}
			foreach (KeyValuePair<ViewControlButton, Rectangle> pair in buttonRectangles)
			{
				if (pair.Value.Contains(x, y))
				{
					return pair.Key;
				}
			}
			return ViewControlButton.None;
		}
		/// <summary>
		/// Shifts Center so the given world point lands under the given pixel again. Example: at
		/// zoom 10, a drag starts on world (5,0); the pointer is now 20 pixels further right, where
		/// the world reads (7,0), so Center.X drops by 2. The overview transform is also centered
		/// on Center, so overview drags pan the same way.
		/// </summary>
		private void MoveToPoint(Point viewPoint, PointF worldPoint, bool mainView)
		{
			var matrix = mainView
				? GetMainTransform()
				: GetOverviewTransform();
			PointF current = ToWorld(viewPoint, matrix);
			Center = new PointF(Center.X + worldPoint.X - current.X, center.Y + worldPoint.Y - current.Y);
			this.Invalidate();
		}
		/// <summary>
		/// Matrix.Invert changes the matrix in place, so each call is given a newly built
		/// transform.
		/// </summary>
		private PointF ToWorld(Point point, Matrix matrix)
		{
			PointF[] points = new PointF[] { new PointF(point.X, point.Y) };
			matrix.Invert();
			matrix.TransformPoints(points);
			return points[0];
		}
		/// <summary>
		/// Rounds the main-view pixel position of a world point; used for the ruler tick positions.
		/// </summary>
		private Point ToView(PointF point)
		{
			PointF[] points = new PointF[] { point };
			GetMainTransform().TransformPoints(points);
			return new Point((int)Math.Round(points[0].X), (int)Math.Round(points[0].Y));
		}
		public event Action<PointF> CenterChanged
		{
			add
			{
				centerChanged += value;
			}
			remove
			{
				centerChanged -= value;
			}
		}
		public event Action<float> ZoomChanged
		{
			add
			{
				zoomChanged += value;
			}
			remove
			{
				zoomChanged -= value;
			}
		}
		/// <summary>
		/// Copies the delegate to a local before the null check, so an unsubscription in between
		/// cannot lead to a call on null.
		/// </summary>
		private void RaiseCenterChanged()
		{
			var handler = centerChanged;
			if (handler != null)
				handler(center);
		}
		private void RaiseZoomChanged()
		{
			var handler = zoomChanged;
			if (handler != null)
				handler(zoom);
		}
		#region "Vom Designer generierter Code"

		/// <summary>
		/// AutoScaleMode.Font with 6x13 dimensions lets WinForms scale the control relative to the
		/// font used at design time.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.Name = "GoogleStyleView";
			this.ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}

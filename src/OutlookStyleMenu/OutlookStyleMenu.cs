/*
 * Draws a resizable stack of menu buttons, with a grip at the top, full-width rows in the middle
 * and a bottom strip of icon-only buttons next to a drop-down square. Mouse handlers change shared
 * state such as hover, selection, resize and drag fields, then call Invalidate. onPaint reads that
 * state, works out how many rows fit, assigns every placed button its rectangle and snaps the
 * control's height to whole rows. Hit testing, tooltips, drag reordering and the overflow context
 * menu all depend on those rectangles, so they match what was last painted. Colors, fonts, grip
 * height and small-button width are chosen per color scheme.
 */
namespace CustomControls.OutlookStyleMenu
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	/// <summary>
	/// Summary description for OutlookStyleMenu.
	/// </summary>
	public class OutlookStyleMenu : UserControl
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Owned button list, created in Setup with this control passed in; its order is the
		/// display order and drag reordering rearranges it.
		/// </summary>
		private OutlookStyleMenuButtonCollection _Buttons;
		public ColorSchemes _ColorScheme;
		public int _ButtonImageSize;
		public int _SmallImageSize;

		private bool _DropDownHovering;

		private ToolTip oToolTip;
		private ContextMenuStrip oContextMenuStrip;

		/// <summary>
		/// Button under the pointer; PaintButton gives it a hovering fill, and onMouseLeave clears
		/// it unless a right-click is recorded.
		/// </summary>
		private OutlookStyleMenuButton _HoveringButton;
		private OutlookStyleMenuButton _LeftClickedButton;
		/// <summary>
		/// Set by a right-click on a button and cleared at the start of every click; while set,
		/// onMouseLeave keeps the hover state.
		/// </summary>
		private OutlookStyleMenuButton _RightClickedButton;
		/// <summary>
		/// Public backing fields; assigning them directly skips the previous-button bookkeeping and
		/// repaint that the SelectedButton setter does.
		/// </summary>
		public OutlookStyleMenuButton _SelectedButton;
		public OutlookStyleMenuButton _PreviousButton;

		/// <summary>
		/// True only between a mouse-down inside the grip and the next mouse-up; while set, mouse
		/// moves resize instead of hovering.
		/// </summary>
		public bool IsResizing;

		/// <summary>
		/// Recomputed by every onPaint: CanGrow when some visible buttons are not shown as full
		/// rows, CanShrink when at least one is.
		/// </summary>
		public bool CanGrow;
		public bool CanShrink;

		/// <summary>
		/// Drag state for reordering in edit mode: the dragged button, its outline in screen
		/// coordinates, the pointer offset inside the button in client coordinates, and the screen
		/// point where the drag began.
		/// </summary>
		private OutlookStyleMenuButton _DraggingButton;
		private Rectangle _DraggingRectangle;
		private Point _DraggingRectangleMouseOffset;
		private Point _DraggingStartPoint;
		
		[Category("Action"), Description("Event when a menu button is clicked")]
		public event EventHandler ButtonClicked;
		[Category("Action"), Description("Event when the current menu button is changed")]
		public event EventHandler ButtonChanged;

		public Image UpImage;
		public Image DownImage;
		public Icon GripIcon;
		public Icon DropDownIcon;

		private Color _LineColor;
		private int _ButtonHeight;

		private Color _ForeColorSelected;
		private Color _ButtonColorHoveringTop;
		private Color _ButtonColorSelectedTop;
		private Color _ButtonColorSelectedAndHoveringTop;
		private Color _ButtonColorPassiveTop;
		private Color _ButtonColorHoveringBottom;
		private Color _ButtonColorSelectedBottom;
		private Color _ButtonColorSelectedAndHoveringBottom;
		private Color _ButtonColorPassiveBottom;

		/// <summary>
		/// Row and strip capacities worked out by onPaint; CreateContextMenu reads
		/// MaxLargeButtonCount to enable or disable its size items.
		/// </summary>
		private int MaxLargeButtonCount;
		private int MaxSmallButtonCount;
		/// <summary>
		/// Edit mode is turned on by the Edit Layout menu item and ends on a click without
		/// movement, a press outside every button, or dragging into the grip or the bottom strip.
		/// </summary>
		private bool _Editing;
		/// <summary>
		/// Tracks whether a reversible (XOR) frame is on screen, so the next draw of the same
		/// rectangle erases it instead of drawing it again.
		/// </summary>
		private bool ReversibleFrameDrawn;

		[Category("Data"), Description("A collection of the buttons in the menu")]					public OutlookStyleMenuButtonCollection Buttons	{ get { return _Buttons; } }
		/// <summary>
		/// Stores the old value as PreviousButton before replacing it, even when the same button is
		/// selected again; the click handlers compare the two to decide whether to raise
		/// ButtonChanged.
		/// </summary>
		[Category("Behaviour"), Description("The currently selected button")]						public OutlookStyleMenuButton SelectedButton { get { return _SelectedButton; } set { _PreviousButton = _SelectedButton; _SelectedButton = value; this.Invalidate(); } }
		[Category("Behaviour"), Description("The previously selected button")]						public OutlookStyleMenuButton PreviousButton { get { return _PreviousButton; } }
		
		[Category("Appearance"), Description("The color scheme for the menu (Choose custom to use your own colors)"), DefaultValue(ColorSchemes.Modern)]	public ColorSchemes ColorScheme { get { return _ColorScheme; } set { _ColorScheme = value; this.Invalidate(); } }
		
		/// <summary>
		/// Computed from the scheme and cannot be set; with the Modern scheme and ButtonHeight 28
		/// it is 14 wide and 28 + 7 = 35 high, room for the grip and bottom strip with no rows.
		/// </summary>
		[Category("Layout"), Description("The minimum size of the menu")]							public override Size MinimumSize { get { return new Size(GetBottomContainerLeftMargin(), GetBottomContainerRectangle().Height + GetGripRectangle().Height); } set { } }
		[Category("Appearance"), Description("The color of all lines in the menu")]				public Color LineColor { get { return _LineColor; } set { _LineColor = value; this.Invalidate(); } }
		/// <summary>
		/// Values below 8 are raised to 8, so the row-count divisions elsewhere never divide by
		/// zero.
		/// </summary>
		[Category("Appearance"), Description("The height of the buttons"), DefaultValue(28)]		public int ButtonHeight { get { return _ButtonHeight; } set { if (value < 8) value = 8; _ButtonHeight = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The size of the button image"), DefaultValue(26)]		public int ButtonImageSize { get { return _ButtonImageSize; } set {if (value < 7) value = 7; _ButtonImageSize = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The size of the small buton images"), DefaultValue(20)]		public int SmallImageSize { get { return _SmallImageSize; } set {if (value < 7) value = 7; _SmallImageSize = value; this.Invalidate(); } }

		public Color ForeColorSelected { get { return _ForeColorSelected; } set { _ForeColorSelected = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The top color of the button while hovered over")]																						public Color ButtonColorHoveringTop { get { return _ButtonColorHoveringTop; } set { _ButtonColorHoveringTop = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The top color of the button while selected")]																							public Color ButtonColorSelectedTop { get { return _ButtonColorSelectedTop; } set { _ButtonColorSelectedTop = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The top color of the button while selected and hovered over")]																						public Color ButtonColorSelectedAndHoveringTop { get { return _ButtonColorSelectedAndHoveringTop; } set { _ButtonColorSelectedAndHoveringTop = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The top color of the button")]																															public Color ButtonColorPassiveTop { get { return _ButtonColorPassiveTop; } set { _ButtonColorPassiveTop = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The bottom color of the button while hovered over")]																						public Color ButtonColorHoveringBottom { get { return _ButtonColorHoveringBottom; } set { _ButtonColorHoveringBottom = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The bottom color of the button while selected")]																							public Color ButtonColorSelectedBottom { get { return _ButtonColorSelectedBottom; } set { _ButtonColorSelectedBottom = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The bottom color of the button while selected and hovered over")]																						public Color ButtonColorSelectedAndHoveringBottom { get { return _ButtonColorSelectedAndHoveringBottom; } set { _ButtonColorSelectedAndHoveringBottom = value; this.Invalidate(); } }
		[Category("Appearance"), Description("The bottom color of the button")]																															public Color ButtonColorPassiveBottom { get { return _ButtonColorPassiveBottom; } set { _ButtonColorPassiveBottom = value; this.Invalidate(); } }

		/// <summary>
		/// InitializeComponent must run first; Setup then installs styles, defaults, resources and
		/// the mouse and paint handlers.
		/// </summary>
		public OutlookStyleMenu()	{
			InitializeComponent();
			Setup();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "OutlookStyleMenu";
			this.Size = new System.Drawing.Size(150, 200);
			this.ResumeLayout(false);
		}
		#endregion		
		
		/// <summary>
		/// Sizes the control for a given number of full-width rows: with the Modern scheme (grip 7)
		/// and ButtonHeight 28, count 3 gives 7 + 28 + 3 * 28 = 119.
		/// </summary>
		public void SetButtonStackHeight(int count) {
			this.Height = GetGripRectangle().Height + GetBottomContainerRectangle().Height + count * _ButtonHeight;
			this.Invalidate();
		}

		/// <summary>
		/// Reverses SetButtonStackHeight with integer division: Height 119 gives (119 - 7 - 28) /
		/// 28 = 3, and any partial row is dropped.
		/// </summary>
		public int GetButtonStackHeight() {
			return (this.Height - GetGripRectangle().Height - GetBottomContainerRectangle().Height) / _ButtonHeight;
		}

		#region Settings

		/// <summary>
		/// Double buffering and ResizeRedraw make every size change trigger a full repaint, and the
		/// layout is recomputed there.
		/// </summary>
		private void Setup() {
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			// The collection gets this control as its owner before any button is added.
			_Buttons = new OutlookStyleMenuButtonCollection(this);

			_ColorScheme = ColorSchemes.Modern;
			ButtonHeight = 28;
			ButtonImageSize = 26;
			// Set through the field, so the minimum of 7 enforced by the SmallImageSize setter is
			// not applied here.
			_SmallImageSize = 20;

			oToolTip = new ToolTip();

			// Icons and arrow images are read from manifest resources of this assembly by name;
			// the names must match the embedded resource names exactly.
			Assembly assembly = Assembly.GetExecutingAssembly();
			GripIcon = new Icon(assembly.GetManifestResourceStream("Grip.ico"));
			DropDownIcon = new Icon(assembly.GetManifestResourceStream("DropDown.ico"));
			UpImage = Image.FromStream(assembly.GetManifestResourceStream("up_arrow.png"));
			DownImage = Image.FromStream(assembly.GetManifestResourceStream("down_arrow.png"));

			this.MouseClick += new MouseEventHandler(this.onMouseClick);
			this.MouseDown += new MouseEventHandler(this.onMouseDown);
			this.MouseLeave += new EventHandler(this.onMouseLeave);
			this.MouseUp += new MouseEventHandler(this.onMouseUp);
			this.MouseMove += new MouseEventHandler(this.onMouseMove);
			this.Paint += new PaintEventHandler(this.onPaint);
		}

		#endregion

		#region Mouse Events

		/// <summary>
		/// Handles a completed click: it ends or continues a drag in edit mode, ignores clicks that
		/// ended a resize, selects or records a button, or opens the configuration menu from the
		/// drop-down square.
		/// </summary>
		private void onMouseClick(object sender, MouseEventArgs e) {

			_RightClickedButton = null;

			// A drag is still set: only a click whose screen position is within 2 pixels of the
			// drag's start point counts as an unmoved click and leaves edit mode; any other click
			// during a drag does nothing more.
			if (_DraggingButton != null) {
				Rectangle canDrop = new Rectangle(_DraggingStartPoint.X - 2, _DraggingStartPoint.Y - 2, 4, 4);
				Point mousePoint = this.PointToScreen(new Point(e.X, e.Y));
				if (canDrop.Contains(mousePoint)) {
					_Editing = false;
					_DraggingButton = null;
					this.Invalidate();
				}
				return;
			}

			if (IsResizing) {
				return;
			}

			// Hit testing uses the rectangles from the last onPaint, so buttons moved into the
			// overflow menu (empty rectangle) cannot be hit here.
			OutlookStyleMenuButton button = this.Buttons.Item(e.X, e.Y);
			if (button != null) {
				switch(e.Button) {
					case MouseButtons.Left:
						// The setter records the old selection, so ButtonClicked is raised on
						// every left click while ButtonChanged is raised only when the selection
						// actually moved to another button.
						this.SelectedButton = button;
						if (this.ButtonClicked != null) {
							this.ButtonClicked(this, new EventArgs());
						}
						if (this._PreviousButton != this._SelectedButton) {
							if (this.ButtonChanged != null) {
								this.ButtonChanged(this, new EventArgs());
							}
						}
						this.Invalidate();
						break;
					case MouseButtons.Right:
						_RightClickedButton = button;
						this.Invalidate();
						break;
					default:
						break;
				}
				return;
			}

			// Buttons are tested first, so a small button sharing space with the drop-down square
			// would win; the drop-down square is the rightmost small-button-width cell of the
			// bottom strip.
			if (this.GetDropDownRectangle().Contains(e.X, e.Y)) {
				CreateContextMenu();
			}
		}

		/// <summary>
		/// In edit mode, pressing on a button starts a drag and draws its first dashed outline, and
		/// pressing elsewhere leaves edit mode; otherwise a press inside the grip starts resizing.
		/// </summary>
		private void onMouseDown(object sender, MouseEventArgs e) {

			if (this._Editing) {
				_DraggingButton = this.Buttons.Item(e.X, e.Y);
				if (_DraggingButton != null) {
					_DraggingRectangle = _DraggingButton.rectangle;
					// Pointer offset inside the button, used later to keep the outline at the same
					// relative position under the pointer.
					_DraggingRectangleMouseOffset.Y = e.Y - _DraggingRectangle.Y;
					_DraggingRectangleMouseOffset.X = e.X - _DraggingRectangle.X;
					// DrawReversibleFrame works in screen coordinates, so the client rectangle is
					// shifted by the control's screen origin.
					_DraggingRectangle.X =_DraggingRectangle.X + this.PointToScreen(Point.Empty).X;
					_DraggingRectangle.Y = _DraggingRectangle.Y + this.PointToScreen(Point.Empty).Y;

					_DraggingStartPoint = this.PointToScreen(new Point(e.X, e.Y));

					ControlPaint.DrawReversibleFrame(_DraggingRectangle, Color.Transparent, FrameStyle.Dashed);
					this.ReversibleFrameDrawn = true;
				}
				else {
					this._Editing = false;
					this.Invalidate();
				}
			}
			else {
				IsResizing = this.GetGripRectangle().Contains(e.X, e.Y);
			}
		}

		/// <summary>
		/// Clears hover and drag state when the pointer leaves, except after a right-click on a
		/// button, so that button's state survives while the pointer is away.
		/// </summary>
		private void onMouseLeave(object sender, EventArgs e) {
			if (_RightClickedButton == null)
			{
				_HoveringButton = null;
				_DraggingButton = null;
				_DropDownHovering = false;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Routes each move to one of three modes: resizing, edit-mode hovering or dragging, or
		/// normal hovering with cursor and tooltip updates.
		/// </summary>
		private void onMouseMove(object sender, MouseEventArgs e) {
			// Cleared on every move and set again only when the pointer is over the drop-down
			// square.
			_DropDownHovering = false;

			if (IsResizing)
			{
				_HoveringButton = null;
				// e.Y is relative to the control's top: with ButtonHeight 28 the pointer must be
				// above -28 to add a row or below 28 to remove one, and each move event changes
				// the height by at most one row.
				if (e.Y < -_ButtonHeight) {
					if (CanGrow) {
						this.Height += _ButtonHeight;
					}
				}
				else if (e.Y > _ButtonHeight) {
					if (CanShrink) {
						this.Height -= _ButtonHeight;
					}
				}
			}
			else
			{
				if (_Editing)
				{
					if (_DraggingButton != null)
					{
						// Dragging into the grip or into the bottom strip cancels the drag and
						// leaves edit mode.
						if ((e.Y < GetGripRectangle().Height) | (e.Y > this.Height - _ButtonHeight)) {
							_DraggingButton = null;
							_Editing = false;
							this.Cursor = Cursors.Hand;
							this.Invalidate();
						} else {
							// Swaps with the button above once the outline top rises more than
							// ButtonHeight - 2 above the dragged button's slot: with slot Y 63,
							// height 28 and offset 10, a pointer Y below 47 triggers the swap.
							if (e.Y - _DraggingRectangleMouseOffset.Y < _DraggingButton.rectangle.Y - _ButtonHeight + 2) {
								int DraggingButtonIndex = this.Buttons.IndexOf(_DraggingButton);
								if (DraggingButtonIndex > 0) {
									Rectangle thisRectangle = this.Buttons.Item(DraggingButtonIndex).rectangle;
									Rectangle nextRectangle = this.Buttons.Item(DraggingButtonIndex - 1).rectangle;
									// Moves the dragged button one place earlier in the list, then
									// swaps the two rectangles so each slot keeps its position;
									// the dragged button now holds the upper slot, so later
									// comparisons use its new Y.
									this.Buttons.RemoveAt(DraggingButtonIndex);
									this.Buttons.Insert(DraggingButtonIndex - 1, _DraggingButton);
									this.Buttons.Item(DraggingButtonIndex).rectangle = thisRectangle;
									this.Buttons.Item(DraggingButtonIndex - 1).rectangle = nextRectangle;
									this.Invalidate();
								}
							}
							else if (e.Y - _DraggingRectangleMouseOffset.Y > _DraggingButton.rectangle.Y + _ButtonHeight - 2) {
								int DraggingButtonIndex = this.Buttons.IndexOf(_DraggingButton);
								if (DraggingButtonIndex < this.Buttons.Count - 1) {
									Rectangle thisRectangle = this.Buttons.Item(DraggingButtonIndex).rectangle;
									Rectangle nextRectangle = (this.Buttons.Item(DraggingButtonIndex + 1)).rectangle;
									this.Buttons.RemoveAt(DraggingButtonIndex);
									this.Buttons.Insert(DraggingButtonIndex + 1, _DraggingButton);
									this.Buttons.Item(DraggingButtonIndex).rectangle = thisRectangle;
									this.Buttons.Item(DraggingButtonIndex + 1).rectangle = nextRectangle;
									this.Invalidate();
								}
							}	
		
							// Only the vertical position follows the pointer; X stays at the value
							// captured on mouse-down.
							Rectangle newDraggingRectangle = _DraggingRectangle;
							newDraggingRectangle.Y = this.PointToScreen(new Point(e.X, e.Y)).Y - _DraggingRectangleMouseOffset.Y;
							// The new outline is drawn before the old one is erased; drawing the
							// old rectangle again with XOR removes it, but only if it is still on
							// screen.
							ControlPaint.DrawReversibleFrame(newDraggingRectangle, Color.Transparent, FrameStyle.Dashed);
						    if (this.ReversibleFrameDrawn) {
								ControlPaint.DrawReversibleFrame(_DraggingRectangle, Color.Transparent, FrameStyle.Dashed);
							}
							_DraggingRectangle = newDraggingRectangle;
							this.ReversibleFrameDrawn = true;
						}
					}
					else {
						// In edit mode without a drag, the cursor stays Hand and the button under
						// it is highlighted.
						if (this.Buttons.Item(e.X, e.Y) != null) {
							this.Cursor = Cursors.Hand;
							_HoveringButton = this.Buttons.Item(e.X, e.Y);
							this.Invalidate();
						} else {
							this.Cursor = Cursors.Hand;
						}
					}
				}
				else
				{
					_HoveringButton = null;
					if (this.GetGripRectangle().Contains(e.X, e.Y)) {
						this.Cursor = Cursors.SizeNS;
					}
					else if (this.GetDropDownRectangle().Contains(e.X, e.Y)) {
						this.Cursor = Cursors.Hand;
						_DropDownHovering = true;
						// The tooltip's Tag records what the text was last set for, so the tooltip
						// is reset only when the pointer moves onto a different target and not on
						// every move.
						if (oToolTip.Tag != null) {
							if (!oToolTip.Tag.Equals("Configure")) {
								oToolTip.Active = true;
								oToolTip.SetToolTip(this, "Configure buttons");
								oToolTip.Tag = "Configure";
							}
						} else {
							oToolTip.Active = true;
							oToolTip.SetToolTip(this, "Configure buttons");
							oToolTip.Tag = "Configure";
						}
					}
					else if (this.Buttons.Item(e.X, e.Y) != null) {
						this.Cursor = Cursors.Hand;
						this._HoveringButton = this.Buttons.Item(e.X, e.Y);
						// Small buttons show no caption, so their text is given as a tooltip; over
						// a full-width row the tooltip is switched off and its Tag cleared so it
						// can be set again later.
						if (!this.Buttons.Item(e.X, e.Y).isLarge)
						{
							if (oToolTip.Tag == null) {
								oToolTip.Active = true;
								oToolTip.SetToolTip(this, this.Buttons.Item(e.X, e.Y).Text);
								oToolTip.Tag = this.Buttons.Item(e.X, e.Y);
							} else if (!oToolTip.Tag.Equals(this.Buttons.Item(e.X, e.Y))) {
								oToolTip.Active = true;
								oToolTip.SetToolTip(this, this.Buttons.Item(e.X, e.Y).Text);
								oToolTip.Tag = this.Buttons.Item(e.X, e.Y);
							}
						}
						else
						{
							oToolTip.Active = false;
							oToolTip.Tag = null;
						}
					}
					else {
						this.Cursor = Cursors.Default;
					}
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Ends resizing and any drag; the last dashed outline is erased by drawing the same
		/// rectangle once more.
		/// </summary>
		private void onMouseUp(object sender, MouseEventArgs e) {
			IsResizing = false;
			_LeftClickedButton = null;
			if (_DraggingButton != null)
			{
				_DraggingButton = null;
				ControlPaint.DrawReversibleFrame(_DraggingRectangle, Color.Transparent, FrameStyle.Dashed);
				this.ReversibleFrameDrawn = false;
			}
			this.Invalidate();
		}

		#endregion Mouse Events

		#region onPaint

		/// <summary>
		/// Does the layout and the drawing together: it computes row and strip capacities, snaps
		/// the height, assigns every button a rectangle (or Rectangle.Empty) and draws everything
		/// into a bitmap that is then copied to the screen.
		/// </summary>
		private void onPaint(object sender, PaintEventArgs e) {
			// Double buffer with an image

			Graphics graphics = null;
			Image image = null;
			// Create a new image
			image = new Bitmap(this.Width, this.Height);
			// Get the Graphics object
			graphics = Graphics.FromImage(image);

			// The division is integer division, so Floor changes nothing: Height 200 with the
			// Modern scheme and ButtonHeight 28 gives (200 - 28 - 7) / 28 = 5 rows, capped by the
			// number of visible buttons.
			this.MaxLargeButtonCount = (int)Math.Floor((double)((this.Height - this.GetBottomContainerRectangle().Height - this.GetGripRectangle().Height) / this._ButtonHeight));
			if (this.Buttons.CountVisible() < this.MaxLargeButtonCount) {
				this.MaxLargeButtonCount = this.Buttons.CountVisible();
			}
			this.CanShrink = this.MaxLargeButtonCount != 0 ? true : false;
			this.CanGrow = this.MaxLargeButtonCount < this.Buttons.CountVisible() ? true : false;

			// Resets the height to whole rows, so Height 200 above becomes 5 * 28 + 7 + 28 = 175;
			// every height change from resizing or the menu is corrected here.
			this.Height = this.MaxLargeButtonCount * this._ButtonHeight + this.GetGripRectangle().Height + this.GetBottomContainerRectangle().Height;

			PaintGripRectangle(graphics);

			int LargeButtonCounter = 0;
			int ButtonIndex;

			// Visible buttons get consecutive rows below the grip; hidden buttons are skipped and
			// keep whatever rectangle they had before.
			for (ButtonIndex = 0; ButtonIndex < this.Buttons.Count; ButtonIndex++) {
				if (this.Buttons.Item(ButtonIndex).Visible) {
					OutlookStyleMenuButton button = this.Buttons.Item(ButtonIndex);
					Rectangle r = new Rectangle();
					if (_Editing) {
						// In edit mode each row is inset by one pixel at the top and bottom, which
						// leaves gaps between the rows.
						r = new Rectangle(0, LargeButtonCounter * this._ButtonHeight + this.GetGripRectangle().Height + 1, this.Width, this._ButtonHeight - 2);
					} else {
						r = new Rectangle(0, LargeButtonCounter * this._ButtonHeight + this.GetGripRectangle().Height, this.Width, this._ButtonHeight);
					}
					button.rectangle = r;
					button.isLarge = true;
					// When the counter reaches the limit, that next visible button is drawn into
					// the row that overlaps the bottom strip without text or image, and the loop
					// stops with ButtonIndex on it; it is then placed again as the first small
					// button. With no extra visible button the loop runs to the end and no small
					// buttons follow.
					this.PaintButton(this.Buttons.Item(ButtonIndex), graphics, this.MaxLargeButtonCount != LargeButtonCounter);
					if (LargeButtonCounter == this.MaxLargeButtonCount) {
						break;
					}
					LargeButtonCounter ++;
				}
			}

			// Small buttons fill the bottom strip width left after the drop-down square and the
			// left margin: width 150 with the Modern scheme gives (150 - 24 - 14) / 24 = 4, then
			// capped by the visible buttons not shown as rows.
			this.MaxSmallButtonCount = (int)Math.Floor((double)((this.Width - this.GetDropDownRectangle().Width - this.GetBottomContainerLeftMargin()) / this.GetSmallButtonWidth()));
			if (this.Buttons.CountVisible() - this.MaxLargeButtonCount <= 0) {
				this.MaxSmallButtonCount = 0;
			}

			if (this.MaxSmallButtonCount > (this.Buttons.CountVisible() - this.MaxLargeButtonCount)) {
				this.MaxSmallButtonCount = this.Buttons.CountVisible() - this.MaxLargeButtonCount;
			}
			// The strip is right-aligned against the drop-down square: with width 150 and two
			// small buttons of 24 it starts at x = 150 - 24 - 48 = 78.
			int Start = this.Width - this.GetDropDownRectangle().Width - this.MaxSmallButtonCount * this.GetSmallButtonWidth();
			int SmallButtonCounter = 0;
			int ButtonIndex2;
			for (ButtonIndex2 = ButtonIndex; ButtonIndex2 < this.Buttons.Count; ButtonIndex2++) {
				if (SmallButtonCounter == this.MaxSmallButtonCount) {
					break;
				}
				if (this.Buttons.Item(ButtonIndex2).Visible) {
					Rectangle r = new Rectangle(
						Start + SmallButtonCounter * this.GetSmallButtonWidth(),
						GetBottomContainerRectangle().Y,
						this.GetSmallButtonWidth(),
						GetBottomContainerRectangle().Height
						);
					this.Buttons.Item(ButtonIndex2).rectangle = r;
					this.Buttons.Item(ButtonIndex2).isLarge = false;
					this.PaintButton(this.Buttons.Item(ButtonIndex2), graphics);
					SmallButtonCounter ++;
				}
			}
			
			// Every button from the stop point on gets Rectangle.Empty; CreateContextMenu treats a
			// visible button with an empty rectangle as overflow and lists it in the menu.
			for (int z = ButtonIndex2; z < this.Buttons.Count; z++) {
				this.Buttons.Item(z).rectangle = Rectangle.Empty;
			}
			
			// Fills the unused left part of the bottom strip with the passive look, with a left
			// edge but no right edge, ending where the small buttons begin.
			Rectangle thisClipping = GetBottomContainerRectangle();
			thisClipping.Width = this.Width - this.MaxSmallButtonCount * this.GetSmallButtonWidth() - this.GetDropDownRectangle().Width;
			this.FillButton(thisClipping, graphics, ButtonState.Passive, true, true, false);

			PaintDropDownRectangle(graphics);

			Color LineColor = GetLineColor();
			Pen pen = new Pen(LineColor);
			graphics.DrawLine(pen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
			pen.Dispose();

			e.Graphics.DrawImage(image, 0, 0);
			graphics.Dispose();
			image.Dispose();

			// Painting overwrites the screen area, so no dashed outline is considered on screen
			// anymore; the next drag move draws a fresh one instead of erasing a stale one.
			this.ReversibleFrameDrawn = false;
		}

		/// <summary>
		/// Picks the fill state by priority: hovering wins over selected, and a recorded left-click
		/// turns hovering into selected-and-hovering. Text is drawn only for full-width rows, and
		/// only when paintText is set.
		/// </summary>
		private void PaintButton(OutlookStyleMenuButton abutton, Graphics agraphics, bool paintText) {

			if (abutton.Equals(_HoveringButton)) {
				if (_LeftClickedButton == null) {
					if (abutton.Equals(this.SelectedButton)) {
						this.FillButton(abutton.rectangle, agraphics, ButtonState.SelectedAndHovering, true, abutton.isLarge, abutton.isLarge);
					} else {
						this.FillButton(abutton.rectangle, agraphics, ButtonState.Hovering, true, abutton.isLarge, abutton.isLarge);
					}
				} else {
					this.FillButton(abutton.rectangle, agraphics, ButtonState.SelectedAndHovering, true, abutton.isLarge, abutton.isLarge);
				}
			} else if (abutton.Equals(this.SelectedButton)) {
				this.FillButton(abutton.rectangle, agraphics, ButtonState.Selected, true, abutton.isLarge, abutton.isLarge);
			} else {
				this.FillButton(abutton.rectangle, agraphics, ButtonState.Passive, true, abutton.isLarge, abutton.isLarge);
			}

			if (abutton.isLarge && paintText)
			{
				Brush TextBrush = this.GetButtonTextBrush(abutton.Equals(this.SelectedButton));
				// The caption starts ButtonImageSize + 18 pixels from the left and is centered
				// vertically: a 28-high row and a 14-high font put it 8 pixels below the row top.
				agraphics.DrawString(abutton.Text, 
					this.GetButtonFont(), 
					TextBrush, 
					this._ButtonImageSize + 18, 
					abutton.rectangle.Y + (abutton.rectangle.Height - this.GetButtonFont().Height) / 2 + 1);
				// Brushes.Black is a shared library brush and must stay alive; every other brush
				// from GetButtonTextBrush is new and is disposed here.
				if (TextBrush != Brushes.Black) {
					TextBrush.Dispose();
				}
			}

			if (abutton.Image != null) {
				Rectangle r = new Rectangle();
				if (abutton.isLarge) {
					// A large image is scaled to ButtonImageSize high with its aspect ratio kept:
					// a 32x16 image at size 26 becomes 52 wide, drawn 10 pixels from the left
					// edge.
					r.Height = _ButtonImageSize;
					r.Width = _ButtonImageSize * abutton.Image.Width / abutton.Image.Height;
					r.X = 10;
					// Integer division before Floor: (28 - 26 + 1) / 2 gives a vertical offset of
					// 1.
					r.Y = abutton.rectangle.Y + (int)Math.Floor((double)((this._ButtonHeight - this._ButtonImageSize + 1) / 2));
				}
				else {
					r.Width = _SmallImageSize;
					r.Height = _SmallImageSize;
					// A small image is square and centered in its cell: with the Modern width 24,
					// size 20 and ButtonHeight 28 the offsets are 2 horizontally and 4 vertically.
					r.X = abutton.rectangle.X + (int)Math.Floor((double)((this.GetSmallButtonWidth() - this._SmallImageSize) / 2));
					r.Y = abutton.rectangle.Y + (int)Math.Floor((double)((this._ButtonHeight - this._SmallImageSize) / 2));
				}
				// Large images are drawn only alongside their text, so the extra row-capacity
				// button drawn by onPaint shows neither.
				if (abutton.isLarge && paintText && (abutton.Image != null))
				{
					agraphics.DrawImage(abutton.Image, r);
				}
				else if (!abutton.isLarge && (abutton.Image != null))
				{
					agraphics.DrawImage(abutton.Image, r);
				}
			}
		}

		/// <summary>
		/// Paints without text; onPaint uses it for the small buttons of the bottom strip.
		/// </summary>
		private void PaintButton(OutlookStyleMenuButton abutton, Graphics agraphics) {
			PaintButton(abutton, agraphics, false);
		}

		/// <summary>
		/// The Classic and Custom schemes use one vertical gradient from colors 0 to 1. The
		/// Outlook2007 and Modern schemes use two gradients, each spread over the full rectangle:
		/// colors 0 to 1 for the top part and 2 to 3 for the bottom part. Any other scheme value
		/// draws only the border lines.
		/// </summary>
		private void FillButton(Rectangle arectangle, Graphics agraphics, ButtonState buttonstate, bool drawhorizontal, bool drawleft, bool drawright) {

			Brush gradBrushtop = null;
			Brush gradBrushbottom = null;
			Brush gradBrush = null;

			if (this.ColorScheme == ColorSchemes.Classic) {
				gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
					arectangle, 
					GetButtonColor(buttonstate, 0),
					GetButtonColor(buttonstate, 1),
					System.Drawing.Drawing2D.LinearGradientMode.Vertical);

				agraphics.FillRectangle(gradBrush, arectangle);
			} else if ((this.ColorScheme == ColorSchemes.Outlook2007) | (this.ColorScheme == ColorSchemes.Modern)) {
				Rectangle topRectangle = arectangle;
				gradBrushtop = new System.Drawing.Drawing2D.LinearGradientBrush(
					topRectangle, 
					GetButtonColor(buttonstate, 0),
					GetButtonColor(buttonstate, 1),
					System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				// The split is scaled by ButtonHeight, not the rectangle height: with 28 the top
				// part is 420 / 32 = 13 pixels and the bottom part starts at 336 / 32 = 10, so it
				// paints over rows 10 to 12 of the top part.
				topRectangle.Height = this._ButtonHeight * 15 / 32;

				agraphics.FillRectangle(gradBrushtop, topRectangle);

				Rectangle bottomRectangle = arectangle;
				gradBrushbottom = new System.Drawing.Drawing2D.LinearGradientBrush(
					bottomRectangle, 
					GetButtonColor(buttonstate, 2),
					GetButtonColor(buttonstate, 3),
					System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				bottomRectangle.Y = bottomRectangle.Y + this._ButtonHeight * 12 / 32;
				bottomRectangle.Height = bottomRectangle.Height - this._ButtonHeight * 12 / 32;
				agraphics.FillRectangle(gradBrushbottom, bottomRectangle);
			} else if (this.ColorScheme == ColorSchemes.Custom) {
				gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
					arectangle, 
					GetButtonColor(buttonstate, 0),
					GetButtonColor(buttonstate, 1),
					System.Drawing.Drawing2D.LinearGradientMode.Vertical);

				agraphics.FillRectangle(gradBrush, arectangle);
			}

			if (gradBrush != null) {
				gradBrush.Dispose();
			}
			if (gradBrushtop != null) {
				gradBrushtop.Dispose();
			}
			if (gradBrushbottom != null) {
				gradBrushbottom.Dispose();
			}

			Pen pen = new Pen(GetLineColor());
			if (drawhorizontal) {
				// Both horizontal lines depend on drawhorizontal; the bottom line sits at Y +
				// Height, one pixel below the fill, and the right line at X + Width - 1.
				agraphics.DrawLine(pen, arectangle.X, arectangle.Y, arectangle.Width + arectangle.X, arectangle.Y);
			}
			if (drawhorizontal) {
				agraphics.DrawLine(pen, arectangle.X, arectangle.Y + arectangle.Height, arectangle.Width + arectangle.X, arectangle.Y + arectangle.Height);
			}
			if (drawleft) {
				agraphics.DrawLine(pen, arectangle.X, arectangle.Y, arectangle.X, arectangle.Y + arectangle.Height);
			}
			if (drawright) {
				agraphics.DrawLine(pen, arectangle.X + arectangle.Width - 1, arectangle.Y, arectangle.X + arectangle.Width - 1, arectangle.Y + arectangle.Height);
			}
			pen.Dispose();
		}

		/// <summary>
		/// Fills the grip with the scheme gradient, centers the grip icon and draws a top line plus
		/// the two side lines; the top line is transparent for the Classic and Custom schemes.
		/// </summary>
		private void PaintGripRectangle(Graphics agraphics) {
			Brush GripBrush = GetGripBrush();
			agraphics.FillRectangle(GripBrush, GetGripRectangle());
			GripBrush.Dispose();

			Icon GripIcon = this.GripIcon;

			// The icon is centered horizontally across the control and vertically in the grip, one
			// pixel lower than exact center.
			Rectangle GripIconRectangle = new Rectangle((this.Width / 2 - GripIcon.Width / 2), (this.GetGripRectangle().Height / 2 - GripIcon.Height / 2 + 1), GripIcon.Width, GripIcon.Height);
			agraphics.DrawIcon(GripIcon, GripIconRectangle);

			Pen pen = new Pen(GetGripTopColor(), 1);
			agraphics.DrawLine(pen, 0, 0, this.GetGripRectangle().Width - 1, 0);
			pen.Dispose();

			pen = new Pen(GetLineColor(), 1);
			agraphics.DrawLine(pen, 0, 0, 0, this.GetGripRectangle().Height);  
			agraphics.DrawLine(pen, this.GetGripRectangle().Width - 1, 0, this.GetGripRectangle().Width - 1, this.GetGripRectangle().Height);
			pen.Dispose();
		}

		/// <summary>
		/// Uses the hover flag set by onMouseMove and draws no left edge; the icon is centered in
		/// the square, one pixel lower than exact center.
		/// </summary>
		private void PaintDropDownRectangle(Graphics graphics) {
			if (this._DropDownHovering) {
				FillButton(this.GetDropDownRectangle(), graphics, ButtonState.Hovering, true, false, true);
			} else {
				FillButton(this.GetDropDownRectangle(), graphics, ButtonState.Passive, true, false, true);
			}
			Icon DropDownIcon = this.DropDownIcon;
			Rectangle GripIconRectangle = new Rectangle((this.GetDropDownRectangle().X + (this.GetDropDownRectangle().Width / 2 - DropDownIcon.Width / 2)), (this.GetDropDownRectangle().Y + (this.GetDropDownRectangle().Height / 2 - DropDownIcon.Height / 2 + 1)), DropDownIcon.Width, DropDownIcon.Height);
			graphics.DrawIcon(DropDownIcon, GripIconRectangle);
		}

		#endregion

		#region Settings Functions

		/// <summary>
		/// The built-in schemes use fixed colors; Custom, and any other value, use the LineColor
		/// property.
		/// </summary>
		private Color GetLineColor() {

			if (this.ColorScheme == ColorSchemes.Classic) {
				return Color.FromArgb(0, 45, 150);
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) {
				return Color.FromArgb(101, 147, 207);
			} else if (this.ColorScheme == ColorSchemes.Modern) {
				return Color.FromArgb(120, 120, 120);
			} else {
				return this.LineColor;
			}
		}

		/// <summary>
		/// Returns a shared brush or a newly created one; the caller disposes every result except
		/// Brushes.Black, and an unknown scheme returns null.
		/// </summary>
		private Brush GetButtonTextBrush(bool selected) {

			if (this.ColorScheme == ColorSchemes.Classic) {
				return Brushes.Black;
			}
			else if (this.ColorScheme == ColorSchemes.Outlook2007) {
				if (selected) {
					return Brushes.Black;
				} else {
					return new SolidBrush(Color.FromArgb(32, 77, 137));
				}
			}
			else if (this.ColorScheme == ColorSchemes.Modern) {
				if (selected) {
					return Brushes.Black;
				} else {
					return new SolidBrush(Color.FromArgb(20, 40, 60));
				}
			}
			else if (this.ColorScheme == ColorSchemes.Custom) {
				if (selected) {
					return new SolidBrush(this.ForeColorSelected);	
				} else {
					return new SolidBrush(this.ForeColor);	
				}
			}

			else {
				return null;
			}
		}

		/// <summary>
		/// Static fonts are shared by every instance of the control and are not disposed by it.
		/// </summary>
		private static Font ButtonFont = new Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
		private static Font ModernButtonFont = new Font("Tahoma", 8.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);

		/// <summary>
		/// The Custom scheme uses the control's own Font; an unknown scheme returns null.
		/// </summary>
		private Font GetButtonFont() {

			if (this.ColorScheme == ColorSchemes.Classic) {
				return ButtonFont;
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) {
				return ButtonFont;
			} else if (this.ColorScheme == ColorSchemes.Modern) {
				return ModernButtonFont;
			} else if (this.ColorScheme == ColorSchemes.Custom) {
				return this.Font;
			} else {
				return null;
			}
		}

		/// <summary>
		/// number selects a gradient stop: 0 and 1 are the start and end of the single or top
		/// gradient, 2 and 3 of the bottom gradient. The Classic and Custom schemes define only 0
		/// and 1, which matches FillButton asking them for no more. Any unmatched combination falls
		/// through to one fixed fallback color.
		/// </summary>
		private Color GetButtonColor(ButtonState buttonstate, int number) {

			if (this.ColorScheme == ColorSchemes.Classic) { // Default colors
				if (buttonstate == ButtonState.SelectedAndHovering) {
					if (number == 0) {
						return Color.FromArgb(232, 127, 8);
					} else if (number == 1) {
						return Color.FromArgb(247, 218, 124);
					}
				} else if (buttonstate == ButtonState.Hovering) {
					if (number == 0) {
						return Color.FromArgb(255, 255, 220);
					} else if (number == 1) {
						return Color.FromArgb(247, 192, 91);
					}
				} else if (buttonstate == ButtonState.Selected) {
					if (number == 0) {
						return Color.FromArgb(247, 218, 124);
					} else if (number == 1) {
						return Color.FromArgb(232, 127, 8);
					}
				} else if (buttonstate == ButtonState.Passive) {
					if (number == 0) {
						return Color.FromArgb(203, 225, 252);
					} else if (number == 1) {
						return Color.FromArgb(125, 166, 223);
					}
				}
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) { // Office 2007 colors
				if (buttonstate == ButtonState.SelectedAndHovering) {
					if (number == 0) {
						return Color.FromArgb(255, 189, 105);
					} else if (number == 1) {
						return Color.FromArgb(255, 172, 66);
					} else if (number == 2) {
						return Color.FromArgb(251, 140, 60);
					} else if (number == 3) {
						return Color.FromArgb(254, 211, 101);
					}
				} else if (buttonstate == ButtonState.Hovering) {
					if (number == 0) {
						return Color.FromArgb(255, 254, 228);
					} else if (number == 1) {
						return Color.FromArgb(255, 232, 166);
					} else if (number == 2) {
						return Color.FromArgb(255, 215, 103);
					} else if (number == 3) {
						return Color.FromArgb(255, 230, 159);
					}
				} else if (buttonstate == ButtonState.Selected) {
					if (number == 0) {
						return Color.FromArgb(255, 217, 170);
					} else if (number == 1) {
						return Color.FromArgb(255, 187, 109);
					} else if (number == 2) {
						return Color.FromArgb(255, 171, 63);
					} else if (number == 3) {
						return Color.FromArgb(254, 225, 123);
					}
				} else if (buttonstate == ButtonState.Passive) {
					if (number == 0) {
						return Color.FromArgb(227, 239, 255);
					} else if (number == 1) {
						return Color.FromArgb(196, 221, 255);
					} else if (number == 2) {
						return Color.FromArgb(173, 209, 255);
					} else if (number == 3) {
						return Color.FromArgb(193, 219, 255);
					}
				}
			} else if (this.ColorScheme == ColorSchemes.Modern) { // Modern colors

				if (buttonstate == ButtonState.SelectedAndHovering) {
					if (number == 0) {
						return Color.FromArgb(227, 239, 255);
					} else if (number == 1) {
						return Color.FromArgb(196, 221, 255);
					} else if (number == 2) {
						return Color.FromArgb(173, 209, 255);
					} else if (number == 3) {
						return Color.FromArgb(193, 219, 255);
					}
				} else if (buttonstate == ButtonState.Hovering) {
					if (number == 0) {
						return Color.FromArgb(215, 255, 200);
					} else if (number == 1) {
						return Color.FromArgb(215, 255, 200);
					} else if (number == 2) {
						return Color.FromArgb(175, 230, 120);
					} else if (number == 3) {
						return Color.FromArgb(175, 230, 120);
					}
				} else if (buttonstate == ButtonState.Selected) {
					if (number == 0) {
						return Color.FromArgb(205, 225, 255);
					} else if (number == 1) {
						return Color.FromArgb(190, 220, 255);
					} else if (number == 2) {
						return Color.FromArgb(170, 185, 255);
					} else if (number == 3) {
						return Color.FromArgb(170, 185, 255);
					}
				} else if (buttonstate == ButtonState.Passive) {
					if (number == 0) {
						return Color.FromArgb(200, 200, 200);
					} else if (number == 1) {
						return Color.FromArgb(200, 200, 200);
					} else if (number == 2) {
						return Color.FromArgb(160, 160, 160);
					} else if (number == 3) {
						return Color.FromArgb(170, 170, 170);
					}
				}

			} else if (this.ColorScheme == ColorSchemes.Custom) {
				if (buttonstate == ButtonState.SelectedAndHovering) {
					if (number == 0) {
						return this.ButtonColorSelectedAndHoveringTop;
					} else if (number == 1) {
						return this.ButtonColorSelectedAndHoveringBottom;
					}
				} else if (buttonstate == ButtonState.Hovering) {
					if (number == 0) {
						return this.ButtonColorHoveringTop;
					} else if (number == 1) {
						return this.ButtonColorHoveringBottom;
					}
				} else if (buttonstate == ButtonState.Selected) {
					if (number == 0) {
						return this.ButtonColorSelectedTop;
					} else if (number == 1) {
						return this.ButtonColorSelectedBottom;
					}
				} else if (buttonstate == ButtonState.Passive) {
					if (number == 0) {
						return this.ButtonColorPassiveTop;
					} else if (number == 1) {
						return this.ButtonColorPassiveBottom;
					}
				}
			}
			return Color.FromArgb(100, 100, 100);
		}

		/// <summary>
		/// The bottom strip is always the last ButtonHeight pixels of the control, full width, and
		/// includes the drop-down square.
		/// </summary>
		private Rectangle GetBottomContainerRectangle() {
			return new Rectangle(0, this.Height - this._ButtonHeight, this.Width, this._ButtonHeight);
		}

		/// <summary>
		/// Space kept free at the left of the bottom strip; it also serves as the minimum width.
		/// </summary>
		private int GetBottomContainerLeftMargin() {
			if (this.ColorScheme == ColorSchemes.Classic) {
				return 15;
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) {
				return 16;
			} else if (this.ColorScheme == ColorSchemes.Modern) {
				return 14;
			} else {
				return 16;
			}
		}
		
		/// <summary>
		/// Width of each small button and of the drop-down square; it sets both the strip capacity
		/// and the strip positions.
		/// </summary>
		private int GetSmallButtonWidth() {

			if (this.ColorScheme == ColorSchemes.Classic) {
				return 22;
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) {
				return 26;
			} else if (this.ColorScheme == ColorSchemes.Modern) {
				return 24;
			} else {
				return 25;
			}
		}

		/// <summary>
		/// The three built-in schemes pass EndColor first, so their gradient starts with EndColor
		/// at the top; Custom runs from the passive top color to the passive bottom color. The
		/// caller disposes the brush.
		/// </summary>
		private Brush GetGripBrush() {

			Brush gradBrush;

			if (this.ColorScheme == ColorSchemes.Classic) { // Default colors
				Color BeginColor = Color.FromArgb(0, 45, 150);
				Color EndColor = Color.FromArgb(89, 135, 214);
				gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.GetGripRectangle(), EndColor, BeginColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) { // Office 2007 colors
				Color BeginColor = Color.FromArgb(179, 212, 255);
				Color EndColor = Color.FromArgb(227, 239, 255);
				gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.GetGripRectangle(), EndColor, BeginColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			} else if (this.ColorScheme == ColorSchemes.Modern) { // Modern colors
				Color BeginColor = Color.FromArgb(170, 170, 170);
				Color EndColor = Color.FromArgb(220, 220, 220);
				gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.GetGripRectangle(), EndColor, BeginColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			} else { // Custom colors
				Color BeginColor = this.ButtonColorPassiveTop;
				Color EndColor = this.ButtonColorPassiveBottom;
				gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.GetGripRectangle(), BeginColor, EndColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			}
			return gradBrush;
		}

		/// <summary>
		/// Grip height depends on the scheme and is 0 for an unknown value; all row math subtracts
		/// it from the height.
		/// </summary>
		private Rectangle GetGripRectangle() {
			int Height = 0;

			if (this.ColorScheme == ColorSchemes.Classic) { // Default colors
				Height = 6;
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) { // Office 2007 colors
				Height = 8;
			} else if (this.ColorScheme == ColorSchemes.Modern) { // Modern colors
				Height = 7;
			} else if (this.ColorScheme == ColorSchemes.Custom) { // Custom colors
				Height = 8;
			}

			return new Rectangle(0, 0, this.Width, Height);
		}

		private Color GetGripTopColor() {

			if (this.ColorScheme == ColorSchemes.Classic) {
				return Color.Transparent;
			} else if (this.ColorScheme == ColorSchemes.Outlook2007) {
				return this.GetLineColor();
			} else if (this.ColorScheme == ColorSchemes.Modern) {
				return this.GetLineColor();
			} else if (this.ColorScheme == ColorSchemes.Custom) {
				return Color.Transparent;
			} else {
				return Color.Transparent;
			}
		}

		/// <summary>
		/// The rightmost small-button-width cell of the bottom strip.
		/// </summary>
		private Rectangle GetDropDownRectangle() {
			return new Rectangle(this.Width - GetSmallButtonWidth(), this.Height - this._ButtonHeight , GetSmallButtonWidth(), this._ButtonHeight);
		}

		#endregion

		#region Menu Functions

		/// <summary>
		/// Builds a new menu each time, disposing the previous one. The first four items are
		/// reached by position, so they must be added in this order: more, fewer, edit layout,
		/// add/remove. After them come a separator and the visible buttons that onPaint could not
		/// place.
		/// </summary>
		private void CreateContextMenu() {
			if (oContextMenuStrip != null) {
				oContextMenuStrip.Dispose();
			}
			oContextMenuStrip = new ContextMenuStrip();
			oContextMenuStrip.Width = 150;
			oContextMenuStrip.Items.Add("Show &More Buttons", this.UpImage, new EventHandler(ShowMoreButtons));
			// Showing more rows makes sense only while some visible button has no row; showing
			// fewer needs at least one row.
			if (this.MaxLargeButtonCount >= this.Buttons.CountVisible()) {
				oContextMenuStrip.Items[0].Enabled = false;
			}
			oContextMenuStrip.Items.Add("Show Fe&wer Buttons", this.DownImage, new EventHandler(ShowFewerButtons));
			if (this.MaxLargeButtonCount == 0) {
				oContextMenuStrip.Items[1].Enabled = false;
			}
			oContextMenuStrip.Items.Add("&Edit Layout", null, new EventHandler(EditLayout));
			// Reordering needs at least two visible buttons.
			if (this.Buttons.CountVisible() < 2) {
				oContextMenuStrip.Items[2].Enabled = false;
			}
			ToolStripMenuItem ButtonsMenuItem = new ToolStripMenuItem("&Add or Remove Buttons");
			oContextMenuStrip.Items.Add(ButtonsMenuItem);
			if (this.Buttons.Count == 0) {
				oContextMenuStrip.Items[3].Enabled = false;
			}

			// The submenu lists every button, hidden ones too, and its check marks mirror Visible;
			// clicking one toggles that button.
			foreach (OutlookStyleMenuButton Button in this.Buttons) {
				ToolStripMenuItem ButtonMenuItem = new ToolStripMenuItem();
				ButtonMenuItem.Text = Button.Text;
				if (Button.Image != null) {
					ButtonMenuItem.Image = Button.Image;
				}
				ButtonMenuItem.CheckOnClick = true;
				ButtonMenuItem.Checked = Button.Visible;
				ButtonMenuItem.Tag = Button;
				ButtonMenuItem.Click += new EventHandler(ToggleVisible);
				ButtonsMenuItem.DropDownItems.Add(ButtonMenuItem);
			}

			int invisiblecount = 0;
			foreach (OutlookStyleMenuButton Button in this.Buttons) {
				// A visible button with an empty rectangle was not placed by the last onPaint; the
				// separator is added only when at least one such button exists.
				if (Button.Visible & Button.rectangle.IsEmpty) {
					invisiblecount ++;
				}
			}
			if (invisiblecount > 0)
			{
				oContextMenuStrip.Items.Add(new ToolStripSeparator());
			}
			foreach (OutlookStyleMenuButton Button in this.Buttons) {
				if (Button.rectangle.IsEmpty & Button.Visible) {
					ToolStripMenuItem ButtonMenuItem = new ToolStripMenuItem();
					ButtonMenuItem.Text = Button.Text;
					if (Button.Image != null) {
						ButtonMenuItem.Image = Button.Image;
					}
					ButtonMenuItem.Tag = Button;
					ButtonMenuItem.CheckOnClick = true;
					// Marks the overflow entry of the current selection; choosing an entry selects
					// that button through MnuClicked.
					if (this.SelectedButton != null) {
						if (this.SelectedButton.Equals(Button)) {
							ButtonMenuItem.Checked = true;
						}
					}
					ButtonMenuItem.Click += new EventHandler(MnuClicked);
					oContextMenuStrip.Items.Add(ButtonMenuItem); 
				}
			}

			// Opens at client coordinates near the right edge, three button heights above the
			// bottom.
			oContextMenuStrip.Show(this, new Point(
				this.Width - 1, 
				this.Height - this._ButtonHeight * 3));
		}

		/// <summary>
		/// Changes the height by one row; the next onPaint clamps the result to the rows that
		/// visible buttons can fill.
		/// </summary>
		private void ShowMoreButtons(object sender, EventArgs e) {
			this.Height += this._ButtonHeight;
		}

		private void ShowFewerButtons(object sender, EventArgs e) {
			this.Height -= this._ButtonHeight;
		}

		private void EditLayout(object sender, EventArgs e) {
			this._Editing = true;
			this.Invalidate();
		}

		/// <summary>
		/// The menu item's Tag holds the button. Showing a button adds one row of height so it can
		/// get a full-width row, and onPaint trims any excess. Hiding leaves the height alone;
		/// onPaint shrinks it when fewer visible buttons remain.
		/// </summary>
		private void ToggleVisible(object sender, EventArgs e) {
			OutlookStyleMenuButton button = (OutlookStyleMenuButton)((ToolStripMenuItem)sender).Tag;

			button.Visible = button.Visible ? false : true;

			if (button.Visible) {
				this.Height += this._ButtonHeight;
			}

			this.Invalidate();
		}

		/// <summary>
		/// Selecting from the overflow list repeats the left-click sequence: ButtonClicked always,
		/// ButtonChanged only when the selection moved; the SelectedButton setter already repaints.
		/// </summary>
		private void MnuClicked(object sender, EventArgs e) {

			OutlookStyleMenuButton button = (OutlookStyleMenuButton)((ToolStripMenuItem)sender).Tag;

			SelectedButton = button;
			if (ButtonClicked != null) {
				ButtonClicked(this, new EventArgs());
			}
			if (_PreviousButton != _SelectedButton) {
				if (ButtonChanged != null) {
					ButtonChanged(this, new EventArgs());
				}
			}
		}

		#endregion

	}
}

/*
 * Draws a scrollable list of process items under a header bar, with a drop-down menu button in the
 * header and an optional resize grip at the bottom, and turns mouse input into events for the
 * host. Paint renders everything into an off-screen bitmap: it sizes the scrollbar, paints visible
 * rows from the scrollbar value onward, then the borders, grip and header. The mouse handlers
 * hit-test with the same rectangle helpers the painting uses, track the hovered item and drop-down
 * hover state for coloring and tooltips, and raise remove, retry, info, pause-all and
 * disabled-click events. The control does not change items in response to these clicks; it only
 * raises the events. The scrollbar Value is the index of the first visible item and is shared by
 * painting, hit-testing and the info-image geometry. Colors come from one of three schemes: the
 * built-in ones return fixed values, while Custom reads the color properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CustomControls.ProcessList
{
	public class ProcessList : UserControl
	{
		/// <summary>
		/// Side length in pixels of the square remove, retry and info images. It is static, so
		/// changing it affects every instance at once.
		/// </summary>
		public static int ItemImageDimension = 16;
		/// <summary>
		/// Width of the button column at the left of each row. MouseClick treats any click with X
		/// below this value as a click on the row's button.
		/// </summary>
		public static int ItemImageButtonWidth = 20;
		/// <summary>
		/// Gap between the info image and the right edge of the row. It is also subtracted from the
		/// space left for item text.
		/// </summary>
		public static int ItemInfoOffset = 3;
		/// <summary>
		/// Set by MouseDown only when the press is inside the grip rectangle, and cleared by
		/// MouseUp. While it is true, MouseMove resizes the control instead of tracking hover.
		/// </summary>
		public bool IsResizing;

		/// <summary>
		/// CanGrow and CanShrink are recomputed on each move during a grip drag. Both start false,
		/// so the first move of the first drag only computes them and leaves the height unchanged.
		/// </summary>
		public bool CanGrow;

		public bool CanShrink;

		/// <summary>
		/// Upper bound on the number of rows a grip drag may grow the control to fit.
		/// </summary>
		public static int MaxItems = 20;

		public Image HeaderImage;

		/// <summary>
		/// The item drawn with running colors and a progress bar. It is a public field set from
		/// outside, and it is compared by reference in GetItemState and PaintItem.
		/// </summary>
		public ProcessListItem _RunningItem;

		/// <summary>
		/// Child scrollbar whose Value is the index of the first visible item, not a pixel offset.
		/// </summary>
		public VScrollBar _Scrollbar;

		public DataGridView _DataGrid;

		/// <summary>
		/// Tooltip text shown when the pointer rests on an item's info image.
		/// </summary>
		public string ItemInfoToolTipText;

		/// <summary>
		/// Its Tag holds a string naming the current tooltip target ("Options", "ItemInfo",
		/// "ItemText", "ItemButton" or empty). MouseMove compares against it with Equals, so setup
		/// starts it as an empty string rather than null.
		/// </summary>
		private ToolTip oToolTip;

		/// <summary>
		/// Rebuilt each time the drop-down is opened, and the previous instance is disposed first.
		/// </summary>
		private ContextMenuStrip oContextMenuStrip;

		/// <summary>
		/// Kept at 8 or more by the ItemHeight setter, because Paint and GetItem divide by it.
		/// </summary>
		private int _ItemHeight;

		private int _HeaderHeight;

		/// <summary>
		/// Header caption, measured and drawn by PaintHeader.
		/// </summary>
		private string _Text;

		private bool _ShowGrip;

		private bool _PauseEnable;

		private bool _Enabled;

		/// <summary>
		/// Created in setup with a reference back to this control, and never replaced afterwards.
		/// The Items setter copies into it instead.
		/// </summary>
		private ProcessListItemCollection _Items;

		/// <summary>
		/// The item under the pointer as of the last MouseMove. GetItemState compares items against
		/// it to choose hover colors.
		/// </summary>
		private ProcessListItem _HoveringItem;

		/// <summary>
		/// True while the pointer is over the header's drop-down button. PaintHeader uses it to
		/// draw the button with hover colors.
		/// </summary>
		private bool _DropDownHovering;

		/// <summary>
		/// The custom fonts are used only when ColorScheme is Custom and the font is non-null.
		/// Otherwise the static Tahoma defaults apply.
		/// </summary>
		private Font _HeaderFont;

		private Font _ItemFont;

		/// <summary>
		/// Static fonts shared by all instances and never disposed here.
		/// </summary>
		private static Font DefaultHeaderFont = new Font("Tahoma", 8.5f, FontStyle.Bold, GraphicsUnit.Point, 0);

		private static Font DefaultItemFont = new Font("Tahoma", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);

		private Icon _GripIcon;

		private Icon _DropDownIcon;

		private Image _RemoveImage;

		private Image _RetryImage;

		private Image _PauseImage;

		private Image _InfoImage;

		/// <summary>
		/// Chooses where every color comes from: fixed values for Outlook2007 and Modern, or the
		/// color fields below for Custom.
		/// </summary>
		private ColorSchemes _ColorScheme;

		/// <summary>
		/// Read by GetLineColor only under the Custom scheme. The other schemes draw lines in a
		/// fixed gray.
		/// </summary>
		private Color _LineColor;

		private Color _ForeColor;

		/// <summary>
		/// Each color group has four stops, passed to FillItem in order: stops 1 to 2 form the
		/// upper band's gradient and stops 3 to 4 the lower band's.
		/// </summary>
		private Color _HeaderColorPassive1;

		private Color _HeaderColorPassive2;

		private Color _HeaderColorPassive3;

		private Color _HeaderColorPassive4;

		/// <summary>
		/// Highlight stops apply only to highlighted items in the passive state. Hover and running
		/// states take precedence over highlighting.
		/// </summary>
		private Color _ItemColorHighlight1;

		private Color _ItemColorHighlight2;

		private Color _ItemColorHighlight3;

		private Color _ItemColorHighlight4;

		private Color _HeaderColorHover1;

		private Color _HeaderColorHover2;

		private Color _HeaderColorHover3;

		private Color _HeaderColorHover4;

		private Color _ItemColorPassive1;

		private Color _ItemColorPassive2;

		private Color _ItemColorPassive3;

		private Color _ItemColorPassive4;

		private Color _ItemColorHover1;

		private Color _ItemColorHover2;

		private Color _ItemColorHover3;

		private Color _ItemColorHover4;

		private Color _ItemColorRunning1;

		private Color _ItemColorRunning2;

		private Color _ItemColorRunning3;

		private Color _ItemColorRunning4;

		private Color _ItemColorRunningHover1;

		private Color _ItemColorRunningHover2;

		private Color _ItemColorRunningHover3;

		private Color _ItemColorRunningHover4;

		/// <summary>
		/// Button-column stops follow the same four-stop layout as the item stops, but have no
		/// highlighted variant.
		/// </summary>
		private Color _ItemButtonColorPassive1;

		private Color _ItemButtonColorPassive2;

		private Color _ItemButtonColorPassive3;

		private Color _ItemButtonColorPassive4;

		private Color _ItemButtonColorHover1;

		private Color _ItemButtonColorHover2;

		private Color _ItemButtonColorHover3;

		private Color _ItemButtonColorHover4;

		private Color _ItemButtonColorRunning1;

		private Color _ItemButtonColorRunning2;

		private Color _ItemButtonColorRunning3;

		private Color _ItemButtonColorRunning4;

		private Color _ItemButtonColorRunningHover1;

		private Color _ItemButtonColorRunningHover2;

		private Color _ItemButtonColorRunningHover3;

		private Color _ItemButtonColorRunningHover4;

		/// <summary>
		/// Disposed by the private Dispose when non-null. InitializeComponent does not assign it.
		/// </summary>
		private Container components;

		/// <summary>
		/// Backing delegates for the public events. Each one is read once by its raise method
		/// before invoking.
		/// </summary>
		private EventHandler _RemoveAllClicked;

		private EventHandler _RemoveItemClicked;

		private EventHandler _RetryAllClicked;

		private EventHandler _RetryItemClicked;

		private EventHandler _PauseAllClicked;

		private EventHandler _ItemInfoClicked;

		private EventHandler _DisabledClicked;

		[Category("Data")]
		[Description("The collection of ProcessListItems to show")]
		public ProcessListItemCollection Items
		{
			get
			{
				return this._Items;
			}
			set
			{
				// Returns early when the same collection is assigned. Without this check, Clear
				// would empty the source before its items were copied back.
				if (value == this._Items)
				{
					return;
				}
				// Copies items into the existing collection rather than replacing the reference,
				// so the collection built in setup, which refers back to this control, stays in
				// place.
				this._Items.Clear();
				int i = 0;
				while (i < value.Count)
				{
					this._Items.Add(value.Item(i));
					i++;
				}
			}
		}

		/// <summary>
		/// Each appearance setter stores the value and calls Invalidate, so the next Paint uses it.
		/// None of them validate the value.
		/// </summary>
		[Category("Appearance")]
		[Description("The grip icon for the grip bar")]
		public Icon GripIcon
		{
			get
			{
				return this._GripIcon;
			}
			set
			{
				this._GripIcon = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("The drop down icon for the menu button")]
		public Icon DropDownIcon
		{
			get
			{
				return this._DropDownIcon;
			}
			set
			{
				this._DropDownIcon = value;
				this.Invalidate();
			}
		}

		[Description("The remove image used for items")]
		[Category("Appearance")]
		public Image RemoveImage
		{
			get
			{
				return this._RemoveImage;
			}
			set
			{
				this._RemoveImage = value;
				this.Invalidate();
			}
		}

		[Description("The retry image used for items")]
		[Category("Appearance")]
		public Image RetryImage
		{
			get
			{
				return this._RetryImage;
			}
			set
			{
				this._RetryImage = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("The pause image used for items")]
		public Image PauseImage
		{
			get
			{
				return this._PauseImage;
			}
			set
			{
				this._PauseImage = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("The pause image used in the menu")]
		public Image InfoImage
		{
			get
			{
				return this._InfoImage;
			}
			set
			{
				this._InfoImage = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("The line color")]
		public Color LineColor
		{
			get
			{
				return this._LineColor;
			}
			set
			{
				this._LineColor = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("The font for the item text")]
		public Font ItemFont
		{
			get
			{
				return this._ItemFont;
			}
			set
			{
				this._ItemFont = value;
				this.Invalidate();
			}
		}

		[Description("The font for the header text")]
		[Category("Appearance")]
		public Font HeaderFont
		{
			get
			{
				return this._HeaderFont;
			}
			set
			{
				this._HeaderFont = value;
				this.Invalidate();
			}
		}

		[DefaultValue(20)]
		[Description("The height of the items")]
		[Category("Appearance")]
		public int ItemHeight
		{
			get
			{
				return this._ItemHeight;
			}
			set
			{
				// Clamps the height to a minimum of 8. For example, assigning 5 stores 8. This
				// keeps the divisor used in Paint and GetItem above zero.
				if (value >= 8)
				{
					this._ItemHeight = value;
				}
				else
				{
					this._ItemHeight = 8;
				}
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(24)]
		[Description("The height of the header")]
		public int HeaderHeight
		{
			get
			{
				return this._HeaderHeight;
			}
			set
			{
				// Clamps the header to at least 12 pixels. Rows, the scrollbar top and the
				// drop-down button all take their position from this value.
				if (value >= 12)
				{
					this._HeaderHeight = value;
				}
				else
				{
					this._HeaderHeight = 12;
				}
				this.Invalidate();
			}
		}

		[Description("The header text")]
		[DefaultValue("My Process List")]
		[Category("Appearance")]
		public string HeaderText
		{
			get
			{
				return this._Text;
			}
			set
			{
				this._Text = value;
				this.Invalidate();
			}
		}

		[DefaultValue(ColorSchemes.Modern)]
		[Category("Appearance")]
		[Description("The color scheme for the control. Choose Custom to use your own colors")]
		public ColorSchemes ColorScheme
		{
			get
			{
				return this._ColorScheme;
			}
			// Switching the scheme changes colors, line color, text brush and fonts together,
			// because every Get helper checks the scheme.
			set
			{
				this._ColorScheme = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item")]
		public Color ItemColorPassive1
		{
			get
			{
				return this._ItemColorPassive1;
			}
			set
			{
				this._ItemColorPassive1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item")]
		public Color ItemColorPassive2
		{
			get
			{
				return this._ItemColorPassive2;
			}
			set
			{
				this._ItemColorPassive2 = value;
				this.Invalidate();
			}
		}

		[Description("Color 3 of the item")]
		[Category("Appearance")]
		public Color ItemColorPassive3
		{
			get
			{
				return this._ItemColorPassive3;
			}
			set
			{
				this._ItemColorPassive3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item")]
		public Color ItemColorPassive4
		{
			get
			{
				return this._ItemColorPassive4;
			}
			set
			{
				this._ItemColorPassive4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item while highlighted")]
		public Color ItemColorHighlight1
		{
			get
			{
				return this._ItemColorHighlight1;
			}
			set
			{
				this._ItemColorHighlight1 = value;
				this.Invalidate();
			}
		}

		[Description("Color 2 of the item while highlighted")]
		[Category("Appearance")]
		public Color ItemColorHighlight2
		{
			get
			{
				return this._ItemColorHighlight2;
			}
			set
			{
				this._ItemColorHighlight2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item while highlighted")]
		public Color ItemColorHighlight3
		{
			get
			{
				return this._ItemColorHighlight3;
			}
			set
			{
				this._ItemColorHighlight3 = value;
				this.Invalidate();
			}
		}

		[Description("Color 4 of the item while highlighted")]
		[Category("Appearance")]
		public Color ItemColorHighlight4
		{
			get
			{
				return this._ItemColorHighlight4;
			}
			set
			{
				this._ItemColorHighlight4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item while hovered over")]
		public Color ItemColorHover1
		{
			get
			{
				return this._ItemColorHover1;
			}
			set
			{
				this._ItemColorHover1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item while hovered over")]
		public Color ItemColorHover2
		{
			get
			{
				return this._ItemColorHover2;
			}
			set
			{
				this._ItemColorHover2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item while hovered over")]
		public Color ItemColorHover3
		{
			get
			{
				return this._ItemColorHover3;
			}
			set
			{
				this._ItemColorHover3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item while hovered over")]
		public Color ItemColorHover4
		{
			get
			{
				return this._ItemColorHover4;
			}
			set
			{
				this._ItemColorHover4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item while running")]
		public Color ItemColorRunning1
		{
			get
			{
				return this._ItemColorRunning1;
			}
			set
			{
				this._ItemColorRunning1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item while running")]
		public Color ItemColorRunning2
		{
			get
			{
				return this._ItemColorRunning2;
			}
			set
			{
				this._ItemColorRunning2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item while running")]
		public Color ItemColorRunning3
		{
			get
			{
				return this._ItemColorRunning3;
			}
			set
			{
				this._ItemColorRunning3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item while running")]
		public Color ItemColorRunning4
		{
			get
			{
				return this._ItemColorRunning4;
			}
			set
			{
				this._ItemColorRunning4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item while running and hovered over")]
		public Color ItemColorRunningHover1
		{
			get
			{
				return this._ItemColorRunningHover1;
			}
			set
			{
				this._ItemColorRunningHover1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item while running and hovered over")]
		public Color ItemColorRunningHover2
		{
			get
			{
				return this._ItemColorRunningHover2;
			}
			set
			{
				this._ItemColorRunningHover2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item while running and hovered over")]
		public Color ItemColorRunningHover3
		{
			get
			{
				return this._ItemColorRunningHover3;
			}
			set
			{
				this._ItemColorRunningHover3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item while running and hovered over")]
		public Color ItemColorRunningHover4
		{
			get
			{
				return this._ItemColorRunningHover4;
			}
			set
			{
				this._ItemColorRunningHover4 = value;
				this.Invalidate();
			}
		}

		[Description("Color 1 of the item button")]
		[Category("Appearance")]
		public Color ItemButtonColorPassive1
		{
			get
			{
				return this._ItemButtonColorPassive1;
			}
			set
			{
				this._ItemButtonColorPassive1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item button")]
		public Color ItemButtonColorPassive2
		{
			get
			{
				return this._ItemButtonColorPassive2;
			}
			set
			{
				this._ItemButtonColorPassive2 = value;
				this.Invalidate();
			}
		}

		[Description("Color 3 of the item button")]
		[Category("Appearance")]
		public Color ItemButtonColorPassive3
		{
			get
			{
				return this._ItemButtonColorPassive3;
			}
			set
			{
				this._ItemButtonColorPassive3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item button")]
		public Color ItemButtonColorPassive4
		{
			get
			{
				return this._ItemButtonColorPassive4;
			}
			set
			{
				this._ItemButtonColorPassive4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item button while hovered over")]
		public Color ItemButtonColorHover1
		{
			get
			{
				return this._ItemButtonColorHover1;
			}
			set
			{
				this._ItemButtonColorHover1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item button while hovered over")]
		public Color ItemButtonColorHover2
		{
			get
			{
				return this._ItemButtonColorHover2;
			}
			set
			{
				this._ItemButtonColorHover2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item button while hovered over")]
		public Color ItemButtonColorHover3
		{
			get
			{
				return this._ItemButtonColorHover3;
			}
			set
			{
				this._ItemButtonColorHover3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item button while hovered over")]
		public Color ItemButtonColorHover4
		{
			get
			{
				return this._ItemButtonColorHover4;
			}
			set
			{
				this._ItemButtonColorHover4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item button while running")]
		public Color ItemButtonColorRunning1
		{
			get
			{
				return this._ItemButtonColorRunning1;
			}
			set
			{
				this._ItemButtonColorRunning1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item button while running")]
		public Color ItemButtonColorRunning2
		{
			get
			{
				return this._ItemButtonColorRunning2;
			}
			set
			{
				this._ItemButtonColorRunning2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item button while running")]
		public Color ItemButtonColorRunning3
		{
			get
			{
				return this._ItemButtonColorRunning3;
			}
			set
			{
				this._ItemButtonColorRunning3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item button while running")]
		public Color ItemButtonColorRunning4
		{
			get
			{
				return this._ItemButtonColorRunning4;
			}
			set
			{
				this._ItemButtonColorRunning4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the item button while running and hovered over")]
		public Color ItemButtonColorRunningHover1
		{
			get
			{
				return this._ItemButtonColorRunningHover1;
			}
			set
			{
				this._ItemButtonColorRunningHover1 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 2 of the item button while running and hovered over")]
		public Color ItemButtonColorRunningHover2
		{
			get
			{
				return this._ItemButtonColorRunningHover2;
			}
			set
			{
				this._ItemButtonColorRunningHover2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the item button while running and hovered over")]
		public Color ItemButtonColorRunningHover3
		{
			get
			{
				return this._ItemButtonColorRunningHover3;
			}
			set
			{
				this._ItemButtonColorRunningHover3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the item button while running and hovered over")]
		public Color ItemButtonColorRunningHover4
		{
			get
			{
				return this._ItemButtonColorRunningHover4;
			}
			set
			{
				this._ItemButtonColorRunningHover4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the header and menu button")]
		public Color HeaderColorPassive1
		{
			get
			{
				return this._HeaderColorPassive1;
			}
			set
			{
				this._HeaderColorPassive1 = value;
				this.Invalidate();
			}
		}

		[Description("Color 2 of the header and menu button")]
		[Category("Appearance")]
		public Color HeaderColorPassive2
		{
			get
			{
				return this._HeaderColorPassive2;
			}
			set
			{
				this._HeaderColorPassive2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the header and menu button")]
		public Color HeaderColorPassive3
		{
			get
			{
				return this._HeaderColorPassive3;
			}
			set
			{
				this._HeaderColorPassive3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the header and menu button")]
		public Color HeaderColorPassive4
		{
			get
			{
				return this._HeaderColorPassive4;
			}
			set
			{
				this._HeaderColorPassive4 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 1 of the menu button while hovered over")]
		public Color HeaderColorHover1
		{
			get
			{
				return this._HeaderColorHover1;
			}
			set
			{
				this._HeaderColorHover1 = value;
				this.Invalidate();
			}
		}

		[Description("Color 2 of the menu button while hovered over")]
		[Category("Appearance")]
		public Color HeaderColorHover2
		{
			get
			{
				return this._HeaderColorHover2;
			}
			set
			{
				this._HeaderColorHover2 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 3 of the menu button while hovered over")]
		public Color HeaderColorHover3
		{
			get
			{
				return this._HeaderColorHover3;
			}
			set
			{
				this._HeaderColorHover3 = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[Description("Color 4 of the menu button while hovered over")]
		public Color HeaderColorHover4
		{
			get
			{
				return this._HeaderColorHover4;
			}
			set
			{
				this._HeaderColorHover4 = value;
				this.Invalidate();
			}
		}

		[Description("The color of the border")]
		[Category("Appearance")]
		public Color BorderColor
		{
			// Returns the LineColor field whatever the scheme. Assignments store nothing, so the
			// border changes only through LineColor.
			get
			{
				return this._LineColor;
			}
			set
			{
			}
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Determines whether the grip bar is shown")]
		public bool ShowGrip
		{
			get
			{
				return this._ShowGrip;
			}
			set
			{
				this._ShowGrip = value;
				this.Invalidate();
			}
		}

		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Determines whether the items can be paused")]
		public bool PauseEnable
		{
			get
			{
				return this._PauseEnable;
			}
			set
			{
				this._PauseEnable = value;
				this.Invalidate();
			}
		}

		[Category("Operation")]
		[Description("Enables or disables the control")]
		[DefaultValue(true)]
		public new bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				// Hides Control.Enabled and only flips a private flag, so the control still
				// receives mouse input. MouseClick raises DisabledClicked instead of acting, while
				// hover, wheel scrolling, double clicks and grip resizing keep working.
				if (this._Enabled != value)
				{
					this._Enabled = value;
					this.Invalidate();
				}
			}
		}

		public ProcessList()
		{
			// If InitializeComponent or the setup throws, constructed stays false and the finally
			// block disposes the base control before the exception propagates.
			bool constructed = false;
			try
			{
				this.InitializeComponent();
				this.ProcessList_Setup();
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Releases the components container when it exists. It is called only from Dispose(bool)
		/// when disposing is true.
		/// </summary>
		private void Dispose()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		/// <summary>
		/// Suspends and resumes layout without adding anything. All real construction happens in
		/// ProcessList_Setup.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}

		[Description("Event when the remove all menu item is clicked")]
		[Category("Action")]
		public event EventHandler RemoveAllClicked
		{
			// The add and remove accessors are synchronized on the instance. Delegate.Combine and
			// Delegate.Remove build a new delegate, so a raise already in progress keeps its own
			// copy.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._RemoveAllClicked = (EventHandler)Delegate.Combine(this._RemoveAllClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._RemoveAllClicked = (EventHandler)Delegate.Remove(this._RemoveAllClicked, value);
			}
		}

		[SpecialName]
		protected void raise_RemoveAllClicked(object sender, EventArgs e)
		{
			// Copies the delegate to a local before the null check, so a handler removed on
			// another thread between the check and the call cannot leave a null to invoke.
			EventHandler eventHandler = this._RemoveAllClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		[Description("Event when an items remove button is clicked")]
		[Category("Action")]
		public event EventHandler RemoveItemClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._RemoveItemClicked = (EventHandler)Delegate.Combine(this._RemoveItemClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._RemoveItemClicked = (EventHandler)Delegate.Remove(this._RemoveItemClicked, value);
			}
		}

		[SpecialName]
		protected void raise_RemoveItemClicked(object sender, EventArgs e)
		{
			// Raised by MouseClick for a left click in the button column of an item that is
			// neither failed nor running. The arguments are ProcessListEventArgs carrying that
			// item.
			EventHandler eventHandler = this._RemoveItemClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		[Category("Action")]
		[Description("Event when the retry all menu item is clicked")]
		public event EventHandler RetryAllClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._RetryAllClicked = (EventHandler)Delegate.Combine(this._RetryAllClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._RetryAllClicked = (EventHandler)Delegate.Remove(this._RetryAllClicked, value);
			}
		}

		[SpecialName]
		protected void raise_RetryAllClicked(object sender, EventArgs e)
		{
			// Raised through onRetryAll when the Retry All menu entry is clicked. Sender and
			// arguments come from the menu item.
			EventHandler eventHandler = this._RetryAllClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		[Description("Event when an items retry button is clicked")]
		[Category("Action")]
		public event EventHandler RetryItemClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._RetryItemClicked = (EventHandler)Delegate.Combine(this._RetryItemClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._RetryItemClicked = (EventHandler)Delegate.Remove(this._RetryItemClicked, value);
			}
		}

		[SpecialName]
		protected void raise_RetryItemClicked(object sender, EventArgs e)
		{
			// Raised by MouseClick for a left click in the button column of a failed item, where
			// the retry image is drawn.
			EventHandler eventHandler = this._RetryItemClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		[Description("Event when the pause all menu item is clicked")]
		[Category("Action")]
		public event EventHandler PauseAllClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._PauseAllClicked = (EventHandler)Delegate.Combine(this._PauseAllClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._PauseAllClicked = (EventHandler)Delegate.Remove(this._PauseAllClicked, value);
			}
		}

		[SpecialName]
		protected void raise_PauseAllClicked(object sender, EventArgs e)
		{
			// Raised through onPauseAll from the Pause All menu entry. That entry exists only when
			// PauseEnable is true and a pause image is set.
			EventHandler eventHandler = this._PauseAllClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		[Category("Action")]
		[Description("Event when an items info button is clicked")]
		public event EventHandler ItemInfoClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._ItemInfoClicked = (EventHandler)Delegate.Combine(this._ItemInfoClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._ItemInfoClicked = (EventHandler)Delegate.Remove(this._ItemInfoClicked, value);
			}
		}

		[SpecialName]
		protected void raise_ItemInfoClicked(object sender, EventArgs e)
		{
			// Raised for a left click inside a row's info image, or for any left double click on a
			// row, as long as InfoImage is set.
			EventHandler eventHandler = this._ItemInfoClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		[Category("Action")]
		[Description("Event when the user clicks the control while it is disabled")]
		public event EventHandler DisabledClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._DisabledClicked = (EventHandler)Delegate.Combine(this._DisabledClicked, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._DisabledClicked = (EventHandler)Delegate.Remove(this._DisabledClicked, value);
			}
		}

		[SpecialName]
		protected void raise_DisabledClicked(object sender, EventArgs e)
		{
			// Raised by MouseClick whenever the private enabled flag is false. The arguments
			// passed are null, so handlers must not read them.
			EventHandler eventHandler = this._DisabledClicked;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		private void ProcessList_Setup()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			// These styles make the bitmap-based Paint draw without erasing the background first.
			// ResizeRedraw repaints the whole control on resize, which is needed because all
			// layout derives from Width and Height.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this._Scrollbar = new VScrollBar();
			// Both changes are 1, so each arrow or track click moves exactly one row. With
			// LargeChange 1, the user can drag the thumb all the way to Maximum, which Paint sets
			// to the number of rows that do not fit.
			this._Scrollbar.SmallChange = 1;
			this._Scrollbar.LargeChange = 1;
			this._Scrollbar.Scroll += new ScrollEventHandler(this.ProcessList_ScrollbarScroll);
			// The collection must exist before any property setter below calls Invalidate, because
			// Paint reads Items.
			this._Items = new ProcessListItemCollection(this);
			// Loads icons and images from manifest resources by exact name. The names must match
			// the embedded resource names for these loads to succeed.
			this.GripIcon = new Icon(executingAssembly.GetManifestResourceStream("Grip.ico"));
			this.DropDownIcon = new Icon(executingAssembly.GetManifestResourceStream("DropDown.ico"));
			this.PauseImage = Image.FromStream(executingAssembly.GetManifestResourceStream("pause.png"));
			this.RemoveImage = Image.FromStream(executingAssembly.GetManifestResourceStream("remove.png"));
			this.RetryImage = Image.FromStream(executingAssembly.GetManifestResourceStream("refresh.png"));
			this.InfoImage = Image.FromStream(executingAssembly.GetManifestResourceStream("info.png"));
			this.oToolTip = new ToolTip();
			this.oToolTip.InitialDelay = 800;
			this.oToolTip.ReshowDelay = 1;
			// Starts Tag as an empty string so the Equals calls in MouseMove always have a
			// non-null receiver.
			this.oToolTip.Tag = "";
			// Wires every mouse and paint handler to this control itself. The scrollbar is added
			// as a child, so events over it go to the scrollbar.
			this.Paint += new PaintEventHandler(this.ProcessList_Paint);
			this.MouseClick += new MouseEventHandler(this.ProcessList_MouseClick);
			this.MouseDoubleClick += new MouseEventHandler(this.ProcessList_MouseDoubleClick);
			this.MouseDown += new MouseEventHandler(this.ProcessList_MouseDown);
			this.MouseLeave += new EventHandler(this.ProcessList_MouseLeave);
			this.MouseUp += new MouseEventHandler(this.ProcessList_MouseUp);
			this.MouseMove += new MouseEventHandler(this.ProcessList_MouseMove);
			this.MouseWheel += new MouseEventHandler(this.ProcessList_MouseWheel);
			this.Controls.Add(this._Scrollbar);
			this.ItemInfoToolTipText = "Click for information";
			// The defaults are set through the property setters, so the clamps on ItemHeight and
			// HeaderHeight apply here too.
			this.ColorScheme = ColorSchemes.Modern;
			this.ItemHeight = 20;
			this.HeaderHeight = 24;
			this.HeaderText = "My Process List";
			this.ShowGrip = true;
			this.PauseEnable = true;
			// Sets the flag directly. The Enabled setter would act only on a change, and this
			// gives the same result.
			this._Enabled = true;
			base.Width = 80;
			this._Scrollbar.Width = 17;
		}

		public void ProcessList_MouseClick(object sender, MouseEventArgs e)
		{
			ProcessListItem item = null;
			// Takes focus first so later wheel events arrive here. The checks run in order:
			// disabled, then drop-down button, then item row.
			base.Focus();
			if (!this._Enabled)
			{
				this.raise_DisabledClicked(this, null);
			}
			else if (this.GetDropDownRectangle().Contains(e.X, e.Y))
			{
				this.CreateContextMenu();
			}
			else if (this.GetItem(e.X, e.Y) != null)
			{
				item = this.GetItem(e.X, e.Y);
				// A click at or right of the button column counts only if it is a left click
				// inside the info image. Text-area clicks do nothing else.
				if (e.X >= ProcessList.ItemImageButtonWidth)
				{
					if (this.InfoImage != null)
					{
						// Passes the visible row, meaning the item index minus the scroll value.
						// For example, item 5 with Value 3 is row 2.
						Rectangle itemInfoImageRectangle = this.GetItemInfoImageRectangle(this.Items.IndexOf(item) - this._Scrollbar.Value);
						if (itemInfoImageRectangle.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
						{
							this.raise_ItemInfoClicked(this, new ProcessListEventArgs(item));
						}
					}
				}
				else if (e.Button == MouseButtons.Left)
				{
					// Failed items retry and idle items are removed. A running item's button
					// column has no image and raises nothing.
					if (item.Failed)
					{
						this.raise_RetryItemClicked(this, new ProcessListEventArgs(item));
					}
					else if (!item.Running)
					{
						this.raise_RemoveItemClicked(this, new ProcessListEventArgs(item));
					}
				}
				else if (e.Button == MouseButtons.Right)
				{
					// A right click on a row only repaints. No menu or event is tied to it.
					this.Invalidate();
				}
			}
		}

		public void ProcessList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Has no enabled check. The first click of the pair has already gone through
			// MouseClick, so the menu is built again here.
			if (this.GetDropDownRectangle().Contains(e.X, e.Y))
			{
				this.CreateContextMenu();
			}
			else if (this.InfoImage != null && this.GetItem(e.X, e.Y) != null && e.Button == MouseButtons.Left)
			{
				this.raise_ItemInfoClicked(this, new ProcessListEventArgs(this.GetItem(e.X, e.Y)));
			}
		}

		public void ProcessList_MouseDown(object sender, MouseEventArgs e)
		{
			// With ShowGrip off, the grip rectangle is a one-pixel strip along the top edge, so
			// only a press on y = 0 starts a resize.
			this.IsResizing = this.GetGripRectangle().Contains(e.X, e.Y);
		}

		public void ProcessList_MouseLeave(object sender, EventArgs e)
		{
			// Clears both hover states when the pointer leaves, and repaints only if one of them
			// was set.
			if (this._HoveringItem != null)
			{
				this._HoveringItem = null;
				this.Invalidate();
			}
			if (this._DropDownHovering)
			{
				this._DropDownHovering = false;
				this.Invalidate();
			}
		}

		public void ProcessList_MouseMove(object sender, MouseEventArgs e)
		{
			ProcessListItem item;
			// Hover is rebuilt from scratch on every move. The previous hovered item is kept so
			// that tooltip text is set only on a second move over the same item; the first move
			// onto a new item only resets Tag.
			this._DropDownHovering = false;
			ProcessListItem hoveringItem = this._HoveringItem;
			this._HoveringItem = null;
			if (!this.IsResizing)
			{
				if (!this.GetGripRectangle().Contains(e.X, e.Y))
				{
					if (this.GetDropDownRectangle().Contains(e.X, e.Y))
					{
						this.Cursor = Cursors.Hand;
						this._DropDownHovering = true;
						// When the target changes, Active is toggled off and on before SetToolTip.
						// Tag then records the new target so later moves over the same spot skip
						// this.
						if (!this.oToolTip.Tag.Equals("Options"))
						{
							this.oToolTip.Active = false;
							this.oToolTip.Active = true;
							this.oToolTip.SetToolTip(this, "Options");
							this.oToolTip.Tag = "Options";
						}
					}
					else
					{
						item = this.GetItem(e.X, e.Y);
						if (item != null)
						{
							int index = this.Items.IndexOf(item);
							// The pointer counts as being in the text area either when it is right
							// of the button column or when the item is running, because a running
							// item's button column has nothing to click.
							if (e.X >= ProcessList.ItemImageButtonWidth || item.Running)
							{
								// Row geometry is passed as index minus scroll value, the same
								// visible-row convention MouseClick uses for the info hit test.
								if (this.InfoImage != null && this.GetItemInfoImageRectangle(index - this._Scrollbar.Value).Contains(e.X, e.Y))
								{
									this.Cursor = Cursors.Hand;
									if (hoveringItem == item)
									{
										if (!this.oToolTip.Tag.Equals("ItemInfo"))
										{
											this.oToolTip.Active = false;
											this.oToolTip.Active = true;
											this.oToolTip.SetToolTip(this, this.ItemInfoToolTipText);
											this.oToolTip.Tag = "ItemInfo";
										}
									}
									else
									{
										// First move onto a different item: the Tag is cleared so
										// that the next move over this item sets the tooltip.
										this.oToolTip.Tag = "";
									}
								}
								else
								{
									// Shows the full item text as a tooltip, which matters when
									// PaintItem has shortened the text with an ellipsis.
									if (this.GetItemRectangle(index - this._Scrollbar.Value).Contains(e.X, e.Y))
									{
										this.Cursor = Cursors.Default;
										if (hoveringItem != item)
										{
											this.oToolTip.Tag = "";
										}
										else if (!this.oToolTip.Tag.Equals("ItemText"))
										{
											this.oToolTip.Active = false;
											this.oToolTip.Active = true;
											this.oToolTip.SetToolTip(this, item.Text);
											this.oToolTip.Tag = "ItemText";
										}
									}
								}
							}
							else
							{
								// Button column of a non-running item: the hand cursor and tooltip
								// match what MouseClick does, retry for failed items and remove
								// otherwise.
								this.Cursor = Cursors.Hand;
								if (hoveringItem == item)
								{
									if (!this.oToolTip.Tag.Equals("ItemButton"))
									{
										this.oToolTip.Active = false;
										this.oToolTip.Active = true;
										if (!item.Failed)
										{
											this.oToolTip.SetToolTip(this, "Click to remove");
										}
										else
										{
											this.oToolTip.SetToolTip(this, "Click to retry");
										}
										this.oToolTip.Tag = "ItemButton";
									}
								}
								else
								{
									this.oToolTip.Tag = "";
								}
							}
							// Recorded only when an item is under the pointer, so the header, grip
							// and empty space all leave no hovered item.
							this._HoveringItem = item;
						}
						else
						{
							this.Cursor = Cursors.Default;
							// No item under the pointer: the tooltip is hidden and Tag is cleared,
							// so any later target sets its text again.
							this.oToolTip.Active = false;
							this.oToolTip.Tag = "";
						}
					}
				}
				else
				{
					// The pointer is over the grip without a drag in progress, so the
					// vertical-resize cursor signals that a drag can start here.
					this.Cursor = Cursors.SizeNS;
				}
			}
			else
			{
				// During a drag the height changes by one pixel per move event toward the pointer,
				// instead of jumping to it. The pointer may report Y beyond Height because the
				// control captures the mouse while the button is held.
				if (e.Y < this.Height - 1)
				{
					if (this.CanShrink)
					{
						base.Height--;
					}
				}
				else if (e.Y > this.Height + 1 && this.CanGrow)
				{
					base.Height++;
				}
				Rectangle headerRectangle = this.GetHeaderRectangle();
				Rectangle gripRectangle = this.GetGripRectangle();
				// Number of whole rows that fit. For example, Height 200, header 24, grip 8 and
				// ItemHeight 20 give 168 / 20 = 8, so CanShrink is true (8 > 2) and CanGrow is
				// true (8 < 20). The limits are checked after each one-pixel change.
				int itemCount = (int)Math.Floor((double)((this.Height - headerRectangle.Height - gripRectangle.Height) / this.ItemHeight));
				this.CanShrink = itemCount > 2;
				this.CanGrow = itemCount < ProcessList.MaxItems;
				this.Cursor = Cursors.SizeNS;
			}
			// Repaints on every move, whether or not the hover state changed.
			this.Invalidate();
		}

		public void ProcessList_MouseUp(object sender, MouseEventArgs e)
		{
			// Ends any drag. The next MouseMove goes back to hover tracking.
			this.IsResizing = false;
			this.Cursor = Cursors.Default;
		}

		public void ProcessList_MouseWheel(object sender, MouseEventArgs e)
		{
			// A negative delta scrolls down one row, up to Maximum. A positive delta scrolls up
			// one row, down to 0. Each event moves one row whatever its size, and a zero delta
			// returns without repainting.
			if (e.Delta <= 0)
			{
				if (e.Delta < 0)
				{
					if (this._Scrollbar.Value < this._Scrollbar.Maximum)
					{
						this._Scrollbar.Value++;
					}
					this.Invalidate();
				}
				return;
			}
			if (this._Scrollbar.Value > 0)
			{
				this._Scrollbar.Value--;
			}
			this.Invalidate();
		}

		public void ProcessList_Paint(object sender, PaintEventArgs e)
		{
			// Everything is drawn into a bitmap the size of the control and copied to the screen
			// in one DrawImage call at the end.
			Bitmap bitmap = new Bitmap(this.Width, this.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			// The scrollbar is laid out here on every paint: its top sits just below the header,
			// it fills down to the grip, and its right edge leaves a one-pixel border.
			if (this._Scrollbar.Top != this.GetHeaderRectangle().Height + 1)
			{
				this._Scrollbar.Top = this.GetHeaderRectangle().Height + 1;
			}
			Rectangle headerRectangle = this.GetHeaderRectangle();
			Rectangle gripRectangle = this.GetGripRectangle();
			// Height available for rows. For example, Height 200, header 24 and grip 8 give 167.
			int clientSize = this.Height - headerRectangle.Height - gripRectangle.Height - 1;
			if (this._Scrollbar.Height != clientSize)
			{
				this._Scrollbar.Height = clientSize;
			}
			if (this._Scrollbar.Left != this.Width - this._Scrollbar.Width - 1)
			{
				this._Scrollbar.Left = this.Width - this._Scrollbar.Width - 1;
			}
			this._Scrollbar.Minimum = 0;
			// Number of items that do not fit as whole rows. With 167 pixels and ItemHeight 20, 8
			// rows fit, so 12 items give Maximum 4 and Value 4 shows items 4 to 11. With 8 or
			// fewer items the scrollbar is disabled and Maximum is 0.
			int count = this.Items.Count - clientSize / this.ItemHeight;
			if (count <= 0)
			{
				this._Scrollbar.Enabled = false;
				this._Scrollbar.Maximum = 0;
			}
			else
			{
				this._Scrollbar.Enabled = true;
				this._Scrollbar.Maximum = count;
			}
			int i = 0;
			// Row i shows item i + Value. A partly visible last row is still painted: in the
			// example above, row 8 starts at 160, which is below 167. PaintItem skips indexes past
			// the end.
			while (i < this.Items.Count)
			{
				if (i * this.ItemHeight >= clientSize)
				{
					break;
				}
				this.PaintItem(i + this._Scrollbar.Value, graphics);
				i++;
			}
			// The side borders are drawn after the rows so they stay on top of them. The header is
			// drawn after the grip, and the bottom border last.
			Pen pen = new Pen(this.GetLineColor());
			graphics.DrawLine(pen, 0, 0, 0, this.Height);
			graphics.DrawLine(pen, this.Width - 1, 0, this.Width - 1, this.Height);
			if (this.ShowGrip)
			{
				this.PaintGripRectangle(graphics);
			}
			this.PaintHeader(graphics);
			graphics.DrawLine(pen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
			e.Graphics.DrawImage(bitmap, 0, 0);
			pen.Dispose();
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}

		public void ProcessList_ScrollbarScroll(object sender, ScrollEventArgs e)
		{
			// Takes focus so the wheel keeps scrolling after the scrollbar is used, then repaints
			// with the new Value.
			base.Focus();
			this.Invalidate();
		}

		/// <summary>
		/// Repaints one item straight onto the screen outside Paint, for example after its progress
		/// changes. It takes the item's collection index, and PaintItem converts it to a row.
		/// </summary>
		public void UpdateItem(ProcessListItem item)
		{
			Graphics graphics = base.CreateGraphics();
			this.PaintItem(this.Items.IndexOf(item), graphics);
			graphics.Dispose();
		}

		private void PaintHeader(Graphics g)
		{
			// The whole header, including the space under the button, is filled with passive
			// colors first. The drop-down button area is then filled again with passive or hover
			// colors.
			this.FillItem(this.GetHeaderRectangle(), g, this.GetHeaderColor(ItemState.Passive, 0), this.GetHeaderColor(ItemState.Passive, 1), this.GetHeaderColor(ItemState.Passive, 2), this.GetHeaderColor(ItemState.Passive, 3));
			if (!this._DropDownHovering)
			{
				this.FillItem(this.GetDropDownRectangle(), g, this.GetHeaderColor(ItemState.Passive, 0), this.GetHeaderColor(ItemState.Passive, 1), this.GetHeaderColor(ItemState.Passive, 2), this.GetHeaderColor(ItemState.Passive, 3));
			}
			else
			{
				this.FillItem(this.GetDropDownRectangle(), g, this.GetHeaderColor(ItemState.Hovering, 0), this.GetHeaderColor(ItemState.Hovering, 1), this.GetHeaderColor(ItemState.Hovering, 2), this.GetHeaderColor(ItemState.Hovering, 3));
			}
			if (this.DropDownIcon != null)
			{
				Icon dropDownIcon = this.DropDownIcon;
				Rectangle dropDownRectangle = this.GetDropDownRectangle();
				// Centers the icon in the button. The extra pixel moves it one pixel down from the
				// exact center.
				g.DrawIcon(dropDownIcon, new Rectangle(dropDownRectangle.X + (dropDownRectangle.Width / 2 - dropDownIcon.Width / 2), dropDownRectangle.Y + (dropDownRectangle.Height / 2 - dropDownIcon.Height / 2 + 1), dropDownIcon.Width, dropDownIcon.Height));
			}
			// A 2-pixel strip at the button's left edge, inset one pixel at top and bottom,
			// separates the button from the caption. Its line is drawn on its left side.
			Rectangle separatorRectangle = this.GetDropDownRectangle();
			separatorRectangle.Y = separatorRectangle.Y + 1;
			separatorRectangle.Width = 2;
			separatorRectangle.Height = separatorRectangle.Height - 2;
			if (!this._DropDownHovering)
			{
				this.PaintButtonSeparator(separatorRectangle, g, this.GetHeaderColor(ItemState.Passive, 0), true);
			}
			else
			{
				this.PaintButtonSeparator(separatorRectangle, g, this.GetHeaderColor(ItemState.Hovering, 0), true);
			}
			Rectangle headerRectangle = this.GetHeaderRectangle();
			Pen pen = new Pen(this.GetLineColor());
			g.DrawRectangle(pen, headerRectangle);
			pen.Dispose();
			SizeF sizeF = g.MeasureString(this._Text, this.GetHeaderFont());
			// Centers the text in the header width minus the button. For example, header width 79,
			// button 20 and text 30 give (79 - 20 - 30) / 2 = 14. The result goes negative when
			// the text is wider than that space.
			int left = headerRectangle.Left + (int)((double)(headerRectangle.Width - this.GetDropDownRectangle().Width) - (double)sizeF.Width) / 2;
			Brush brush = this.GetItemTextBrush();
			// Vertical position: for HeaderHeight 24 and a font height of 14, Y = 1 + 11 - 6 = 6.
			g.DrawString(this._Text, this.GetHeaderFont(), brush, (float)left, (float)(separatorRectangle.Top + (headerRectangle.Height - 1) / 2 - (this.GetHeaderFont().Height - 1) / 2));
			// Only a brush created for the Custom scheme is disposed. Brushes.Black is a shared
			// brush and must not be disposed.
			if (brush != Brushes.Black)
			{
				brush.Dispose();
			}
		}

		private void PaintItem(int i, Graphics g)
		{
			ProcessListItem item;
			BufferedGraphics graphics = null;
			string text;
			// i is the item's index in the collection. Subtracting the scroll value gives the
			// visible row used for all geometry.
			Rectangle itemRectangle = this.GetItemRectangle(i - this._Scrollbar.Value);
			// Nothing is drawn when the row has no area, for example when the control is narrower
			// than the scrollbar.
			if (itemRectangle.Width <= 0 || itemRectangle.Height <= 0)
			{
				return;
			}
			graphics = BufferedGraphicsManager.Current.Allocate(g, itemRectangle);
			// Translates only while the buffer's transform is still identity, so drawing in
			// control coordinates lands inside the buffer without the offset being applied twice.
			if (graphics.Graphics.Transform.IsIdentity)
			{
				graphics.Graphics.TranslateTransform((float)(-itemRectangle.X), (float)(-itemRectangle.Y));
			}
			// Only items at or after the scroll value and within the collection are drawn.
			// Otherwise the buffer is disposed without Render, and the target is left unchanged.
			if (i >= this._Scrollbar.Value && i < this.Items.Count)
			{
				item = this.Items.Item(i);
				// The button column is filled first, using stops 0 to 3 as upper-top,
				// upper-bottom, lower-top and lower-bottom.
				itemRectangle.Width = ProcessList.ItemImageButtonWidth;
				Color color = this.GetItemButtonColor(item, 3);
				Color itemButtonColor = this.GetItemButtonColor(item, 2);
				Color itemButtonColor1 = this.GetItemButtonColor(item, 1);
				Color color1 = this.GetItemButtonColor(item, 0);
				this.FillItem(itemRectangle, graphics.Graphics, color1, itemButtonColor1, itemButtonColor, color);
				// Failed items get the retry image and idle items the remove image. Running items
				// get none, which matches MouseClick ignoring their button.
				if (!item.Failed)
				{
					if (!item.Running && this.RemoveImage != null)
					{
						Rectangle rectangle = new Rectangle();
						rectangle.Width = ProcessList.ItemImageDimension;
						rectangle.Height = ProcessList.ItemImageDimension;
						// The image is centered in the button column: X = (20 - 16) / 2 = 2. For
						// ItemHeight 20, Y = row top + (9 - 8) = row top + 1.
						rectangle.X = (ProcessList.ItemImageButtonWidth - ProcessList.ItemImageDimension) / 2;
						rectangle.Y = itemRectangle.Y + (int)Math.Floor((double)((this.ItemHeight - 1) / 2 - ProcessList.ItemImageDimension / 2));
						graphics.Graphics.DrawImage(this.RemoveImage, rectangle);
					}
				}
				else if (this.RetryImage != null)
				{
					Rectangle rectangle1 = new Rectangle();
					rectangle1.Width = ProcessList.ItemImageDimension;
					rectangle1.Height = ProcessList.ItemImageDimension;
					rectangle1.X = (ProcessList.ItemImageButtonWidth - ProcessList.ItemImageDimension) / 2;
					rectangle1.Y = itemRectangle.Y + (int)Math.Floor((double)((this.ItemHeight - 1) / 2 - ProcessList.ItemImageDimension / 2));
					graphics.Graphics.DrawImage(this.RetryImage, rectangle1);
				}
				// The text area starts right of the button column and takes the rest of the row
				// width.
				itemRectangle = this.GetItemRectangle(i - this._Scrollbar.Value);
				itemRectangle.X = itemRectangle.X + ProcessList.ItemImageButtonWidth;
				itemRectangle.Width = itemRectangle.Width - ProcessList.ItemImageButtonWidth;
				Color itemColor = this.GetItemColor(item, 3);
				Color itemColor1 = this.GetItemColor(item, 2);
				Color itemColor2 = this.GetItemColor(item, 1);
				Color itemColor3 = this.GetItemColor(item, 0);
				this.FillItem(itemRectangle, graphics.Graphics, itemColor3, itemColor2, itemColor1, itemColor);
				// The progress bar is drawn only on the item held in _RunningItem, on top of the
				// text-area fill.
				if (item == this._RunningItem)
				{
					this.DrawItemProgress(itemRectangle, graphics.Graphics, item.Progress);
				}
				if (this.InfoImage != null)
				{
					graphics.Graphics.DrawImage(this.InfoImage, this.GetItemInfoImageRectangle(i - this._Scrollbar.Value));
				}
				// Separator strip: 2 pixels wide at the right end of the button column, inset 1
				// pixel at the top and 2 at the bottom, with its line drawn on its right side.
				itemRectangle = this.GetItemRectangle(i - this._Scrollbar.Value);
				itemRectangle.Width = 2;
				itemRectangle.X = itemRectangle.X + (ProcessList.ItemImageButtonWidth - 2);
				itemRectangle.Y = itemRectangle.Y + 1;
				itemRectangle.Height = itemRectangle.Height - 3;
				this.PaintButtonSeparator(itemRectangle, graphics.Graphics, this.GetItemButtonColor(item, 0), false);
				Rectangle rectangle2 = this.GetItemRectangle(i - this._Scrollbar.Value);
				// Width left for text. For example, Width 80 gives a row width of 62, so 62 - 20 +
				// 2 = 44. When an info image is set, 16 + 3 more are removed, leaving 25.
				int width = rectangle2.Width - ProcessList.ItemImageButtonWidth + 2;
				if (this.InfoImage != null)
				{
					width = width - (ProcessList.ItemImageDimension + ProcessList.ItemInfoOffset);
				}
				SizeF sizeF = graphics.Graphics.MeasureString("...", this.GetItemFont());
				int width1 = (int)sizeF.Width;
				text = "";
				// When the space is no wider than the ellipsis itself, the text stays empty and
				// nothing readable is drawn.
				if (width > width1)
				{
					text = item.Text;
					SizeF sizeF1 = graphics.Graphics.MeasureString(text, this.GetItemFont());
					int width2 = (int)sizeF1.Width;
					if (width2 > width - width1)
					{
						// Starts with a proportional cut. For example, a 40-character text
						// measuring 200 with width 100 and ellipsis 12 keeps 40 * 88 / 200 = 17
						// characters. The loop then drops one character at a time until the text
						// fits in width - 12 - 2 = 86.
						text = text.Remove(text.Length * (width - width1) / width2);
						do
						{
							SizeF sizeF2 = graphics.Graphics.MeasureString(text, this.GetItemFont());
							if (sizeF2.Width <= (float)(width - width1 - 2))
							{
								break;
							}
							text = text.Remove(text.Length - 1);
						}
						while (true);
					}
					// The ellipsis is appended only when characters were actually removed.
					if (text.Length < item.Text.Length)
					{
						text = string.Concat(text, "...");
					}
				}
				itemRectangle = this.GetItemRectangle(i - this._Scrollbar.Value);
				Brush brush = this.GetItemTextBrush();
				// The text starts 3 pixels right of the button column. For ItemHeight 20 and a
				// font height of 13, Y = row top + 10 - 6 - 2 = row top + 2.
				graphics.Graphics.DrawString(text, this.GetItemFont(), brush, (float)(ProcessList.ItemImageButtonWidth + 3), (float)(itemRectangle.Y + (int)((float)(this.ItemHeight / 2 - (this.GetItemFont().Height / 2)) - 2f)));
				if (brush != Brushes.Black)
				{
					brush.Dispose();
				}
				itemRectangle = this.GetItemRectangle(i - this._Scrollbar.Value);
				Pen pen = new Pen(this.GetLineColor());
				// One line along the row's bottom pixel separates it from the next row.
				graphics.Graphics.DrawLine(pen, itemRectangle.X, itemRectangle.Y + itemRectangle.Height - 1, itemRectangle.X + itemRectangle.Width, itemRectangle.Y + itemRectangle.Height - 1);
				pen.Dispose();
				// Copies the finished row from the buffer onto the target graphics in one step.
				graphics.Render();
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}

		private void DrawItemProgress(Rectangle rect, Graphics g, int percent)
		{
			Brush brush1 = null;
			Brush brush = null;
			// Values above 100 are clamped to 100. Values below 1 draw nothing.
			if (percent > 100)
			{
				percent = 100;
			}
			if (percent < 1)
			{
				return;
			}
			Rectangle itemProgressRectangle = this.GetItemProgressRectangle(rect);
			// Scales the inset width by the percentage. For example, a 42-pixel text area gives a
			// 36-pixel track, and 50 percent fills 18 pixels.
			itemProgressRectangle.Width = itemProgressRectangle.Width * percent / 100;
			if (itemProgressRectangle.Width < 1)
			{
				return;
			}
			// Semi-transparent colors let the row fill show through: a light upper band and a
			// darker lower band, split at 15/32 of the height like FillItem.
			Color color = Color.FromArgb(95, 255, 255, 255);
			Color color1 = Color.FromArgb(90, 255, 255, 255);
			// Both gradients span the whole row rectangle, not the progress rectangle, so their
			// shading lines up with the row beneath.
			brush1 = new LinearGradientBrush(rect, color, color1, LinearGradientMode.Vertical);
			Rectangle rectangle = itemProgressRectangle;
			rectangle.Height = itemProgressRectangle.Height * 15 / 32;
			g.FillRectangle(brush1, rectangle);
			Color color2 = Color.FromArgb(90, 80, 80, 80);
			Color color3 = Color.FromArgb(90, 100, 100, 100);
			brush = new LinearGradientBrush(rect, color2, color3, LinearGradientMode.Vertical);
			Rectangle rectangle1 = itemProgressRectangle;
			rectangle1.Y = rectangle1.Y + itemProgressRectangle.Height * 15 / 32;
			rectangle1.Height = rectangle1.Height - itemProgressRectangle.Height * 15 / 32;
			g.FillRectangle(brush, rectangle1);
			if (brush1 != null)
			{
				brush1.Dispose();
			}
			if (brush != null)
			{
				brush.Dispose();
			}
		}

		private void FillItem(Rectangle rect, Graphics g, Color colorTop1, Color colorBottom1, Color colorTop2, Color colorBottom2)
		{
			Brush brush1 = null;
			Brush brush = null;
			// Returns on an empty rectangle, because a LinearGradientBrush cannot be built over
			// one.
			if (rect.Width == 0 || rect.Height == 0)
			{
				return;
			}
			brush1 = new LinearGradientBrush(rect, colorTop1, colorBottom1, LinearGradientMode.Vertical);
			Rectangle rectangle = rect;
			// The split falls at 15/32 of the height. For example, height 20 gives an upper band
			// of 300 / 32 = 9 pixels and a lower band of 11 pixels starting at Y + 9.
			rectangle.Height = rect.Height * 15 / 32;
			g.FillRectangle(brush1, rectangle);
			// Each brush spans the full rectangle, so each band shows only the part of its
			// gradient that falls at its position.
			brush = new LinearGradientBrush(rect, colorTop2, colorBottom2, LinearGradientMode.Vertical);
			Rectangle rectangle1 = rect;
			rectangle1.Y = rectangle1.Y + rect.Height * 15 / 32;
			rectangle1.Height = rectangle1.Height - rect.Height * 15 / 32;
			g.FillRectangle(brush, rectangle1);
			if (brush1 != null)
			{
				brush1.Dispose();
			}
			if (brush != null)
			{
				brush.Dispose();
			}
		}

		private void PaintGripRectangle(Graphics g)
		{
			Rectangle gripRectangle = this.GetGripRectangle();
			Brush brush = this.GetGripBrush();
			g.FillRectangle(brush, gripRectangle);
			brush.Dispose();
			if (this.GripIcon != null)
			{
				Icon gripIcon = this.GripIcon;
				// The icon is centered horizontally in the control and vertically in the grip. The
				// grip outline is drawn only when an icon is set.
				g.DrawIcon(gripIcon, new Rectangle(this.Width / 2 - gripIcon.Width / 2, gripRectangle.Top + (gripRectangle.Height / 2 - gripIcon.Height / 2), gripIcon.Width, gripIcon.Height));
				Color lineColor = this.GetLineColor();
				Pen pen = new Pen(lineColor, 1f);
				g.DrawRectangle(pen, gripRectangle);
				pen.Dispose();
			}
		}

		private void PaintButtonSeparator(Rectangle rect, Graphics g, Color c, bool left)
		{
			// Fills the strip with the given color, then draws a one-pixel line in the line color
			// on its left edge for the header or its right edge for items. The line starts 1 pixel
			// below the top and ends 1 pixel above the bottom.
			SolidBrush brush = new SolidBrush(c);
			g.FillRectangle(brush, rect);
			brush.Dispose();
			if (left)
			{
				Color color = this.GetLineColor();
				Pen pen = new Pen(color);
				g.DrawLine(pen, rect.X, rect.Y + 1, rect.X, rect.Y + rect.Height - 1);
				pen.Dispose();
				return;
			}
			Color color1 = this.GetLineColor();
			Pen pen1 = new Pen(color1);
			g.DrawLine(pen1, rect.X + rect.Width - 1, rect.Y + 1, rect.X + rect.Width - 1, rect.Y + rect.Height - 1);
			pen1.Dispose();
		}

		private Color GetLineColor()
		{
			Color lineColor;
			// Only the Custom scheme reads LineColor. Both built-in schemes use the same fixed
			// gray.
			if (this.ColorScheme == ColorSchemes.Custom)
			{
				lineColor = this.LineColor;
			}
			else
			{
				lineColor = Color.FromArgb(150, 150, 150);
			}
			return lineColor;
		}

		private Brush GetItemTextBrush()
		{
			Brush brush;
			// Under the Custom scheme a new brush is returned, which the caller must dispose.
			// Otherwise the shared black brush is returned, and callers check for it before
			// disposing.
			if (this.ColorScheme == ColorSchemes.Custom)
			{
				brush = new SolidBrush(this.ForeColor);
			}
			else
			{
				brush = Brushes.Black;
			}
			return brush;
		}

		private Font GetHeaderFont()
		{
			Font font;
			// The header font property is honored only under the Custom scheme and when non-null.
			// The item font below follows the same rule.
			if (this.ColorScheme != ColorSchemes.Custom || this._HeaderFont == null)
			{
				font = ProcessList.DefaultHeaderFont;
			}
			else
			{
				font = this._HeaderFont;
			}
			return font;
		}

		private Font GetItemFont()
		{
			Font font;
			if (this.ColorScheme != ColorSchemes.Custom || this._ItemFont == null)
			{
				font = ProcessList.DefaultItemFont;
			}
			else
			{
				font = this._ItemFont;
			}
			return font;
		}

		private ItemState GetItemState(ProcessListItem item)
		{
			ItemState itemState;
			// Combines hover and running into four states. An item that is both hovered and
			// running gets RunningHover, and any other item is Passive.
			if (item != this._HoveringItem)
			{
				if (item != this._RunningItem)
				{
					itemState = ItemState.Passive;
				}
				else
				{
					itemState = ItemState.Running;
				}
			}
			else if (item != this._RunningItem)
			{
				itemState = ItemState.Hovering;
			}
			else
			{
				itemState = ItemState.RunningHover;
			}
			return itemState;
		}

		/// <summary>
		/// Looks up one of four gradient stops for the item's state in the current scheme. The
		/// built-in schemes repeat stops 0 and 1 as 2 and 3, so both bands show the same gradient.
		/// </summary>
		private Color GetItemColor(ProcessListItem item, int gradPos)
		{
			ItemState itemState = this.GetItemState(item);
			if (this.ColorScheme == ColorSchemes.Outlook2007)
			{
				if (itemState == ItemState.RunningHover)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(255, 175, 80);
						case 1: return Color.FromArgb(255, 185, 100);
						case 2: return Color.FromArgb(255, 175, 80);
						case 3: return Color.FromArgb(255, 185, 100);
					}
				}
				else if (itemState == ItemState.Hovering)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(225, 200, 150);
						case 1: return Color.FromArgb(225, 210, 160);
						case 2: return Color.FromArgb(225, 200, 150);
						case 3: return Color.FromArgb(225, 210, 160);
					}
				}
				else if (itemState == ItemState.Running)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(255, 180, 100);
						case 1: return Color.FromArgb(250, 220, 130);
						case 2: return Color.FromArgb(255, 180, 100);
						case 3: return Color.FromArgb(250, 220, 130);
					}
				}
				else if (itemState == ItemState.Passive)
				{
					// Highlighting changes colors only in the passive state. A hovered or running
					// highlighted item uses the hover or running colors.
					if (item.Highlighted)
					{
						switch (gradPos)
						{
							case 0: return Color.FromArgb(230, 180, 180);
							case 1: return Color.FromArgb(245, 205, 205);
							case 2: return Color.FromArgb(230, 180, 180);
							case 3: return Color.FromArgb(245, 205, 205);
						}
					}
					else
					{
						switch (gradPos)
						{
							case 0: return Color.FromArgb(195, 210, 225);
							case 1: return Color.FromArgb(200, 220, 235);
							case 2: return Color.FromArgb(195, 210, 225);
							case 3: return Color.FromArgb(200, 220, 235);
						}
					}
				}
			}
			else if (this.ColorScheme == ColorSchemes.Modern)
			{
				if (itemState == ItemState.RunningHover)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(195, 215, 225);
						case 1: return Color.FromArgb(205, 225, 235);
						case 2: return Color.FromArgb(195, 215, 225);
						case 3: return Color.FromArgb(205, 225, 235);
					}
				}
				else if (itemState == ItemState.Hovering)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(180, 230, 140);
						case 1: return Color.FromArgb(200, 240, 150);
						case 2: return Color.FromArgb(180, 230, 140);
						case 3: return Color.FromArgb(200, 240, 150);
					}
				}
				else if (itemState == ItemState.Running)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(175, 195, 225);
						case 1: return Color.FromArgb(180, 200, 235);
						case 2: return Color.FromArgb(175, 195, 225);
						case 3: return Color.FromArgb(180, 200, 235);
					}
				}
				else if (itemState == ItemState.Passive)
				{
					if (item.Highlighted)
					{
						switch (gradPos)
						{
							case 0: return Color.FromArgb(230, 180, 180);
							case 1: return Color.FromArgb(245, 205, 205);
							case 2: return Color.FromArgb(230, 180, 180);
							case 3: return Color.FromArgb(245, 205, 205);
						}
					}
					else
					{
						switch (gradPos)
						{
							case 0: return Color.FromArgb(200, 200, 200);
							case 1: return Color.FromArgb(230, 230, 230);
							case 2: return Color.FromArgb(200, 200, 200);
							case 3: return Color.FromArgb(230, 230, 230);
						}
					}
				}
			}
			else if (this.ColorScheme == ColorSchemes.Custom)
			{
				if (itemState == ItemState.RunningHover)
				{
					switch (gradPos)
					{
						case 0: return this._ItemColorRunningHover1;
						case 1: return this._ItemColorRunningHover2;
						case 2: return this._ItemColorRunningHover3;
						case 3: return this._ItemColorRunningHover4;
					}
				}
				else if (itemState == ItemState.Hovering)
				{
					switch (gradPos)
					{
						case 0: return this._ItemColorHover1;
						case 1: return this._ItemColorHover2;
						case 2: return this._ItemColorHover3;
						case 3: return this._ItemColorHover4;
					}
				}
				else if (itemState == ItemState.Running)
				{
					switch (gradPos)
					{
						case 0: return this._ItemColorRunning1;
						case 1: return this._ItemColorRunning2;
						case 2: return this._ItemColorRunning3;
						case 3: return this._ItemColorRunning4;
					}
				}
				else if (itemState == ItemState.Passive)
				{
					if (item.Highlighted)
					{
						switch (gradPos)
						{
							case 0: return this._ItemColorHighlight1;
							case 1: return this._ItemColorHighlight2;
							case 2: return this._ItemColorHighlight3;
							case 3: return this._ItemColorHighlight4;
						}
					}
					else
					{
						switch (gradPos)
						{
							case 0: return this._ItemColorPassive1;
							case 1: return this._ItemColorPassive2;
							case 2: return this._ItemColorPassive3;
							case 3: return this._ItemColorPassive4;
						}
					}
				}
			}
			// Returned for a gradient position outside 0 to 3, or when no scheme or state branch
			// matched.
			return Color.Empty;
		}

		/// <summary>
		/// Same lookup as GetItemColor but for the button column. It has no highlighted variant, so
		/// a highlighted item's button uses the plain state colors.
		/// </summary>
		private Color GetItemButtonColor(ProcessListItem item, int gradPos)
		{
			ItemState itemState = this.GetItemState(item);
			if (this.ColorScheme == ColorSchemes.Outlook2007)
			{
				if (itemState == ItemState.RunningHover)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(255, 189, 105);
						case 1: return Color.FromArgb(255, 172, 66);
						case 2: return Color.FromArgb(251, 140, 60);
						case 3: return Color.FromArgb(254, 211, 101);
					}
				}
				else if (itemState == ItemState.Hovering)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(255, 254, 228);
						case 1: return Color.FromArgb(255, 232, 166);
						case 2: return Color.FromArgb(255, 215, 103);
						case 3: return Color.FromArgb(255, 230, 159);
					}
				}
				else if (itemState == ItemState.Running)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(255, 217, 170);
						case 1: return Color.FromArgb(255, 187, 109);
						case 2: return Color.FromArgb(255, 171, 63);
						case 3: return Color.FromArgb(254, 225, 123);
					}
				}
				else if (itemState == ItemState.Passive)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(227, 239, 255);
						case 1: return Color.FromArgb(196, 221, 255);
						case 2: return Color.FromArgb(173, 209, 255);
						case 3: return Color.FromArgb(193, 219, 255);
					}
				}
			}
			else if (this.ColorScheme == ColorSchemes.Modern)
			{
				if (itemState == ItemState.RunningHover)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(230, 240, 255);
						case 1: return Color.FromArgb(195, 220, 255);
						case 2: return Color.FromArgb(175, 210, 255);
						case 3: return Color.FromArgb(190, 220, 255);
					}
				}
				else if (itemState == ItemState.Hovering)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(220, 255, 210);
						case 1: return Color.FromArgb(215, 255, 200);
						case 2: return Color.FromArgb(175, 230, 120);
						case 3: return Color.FromArgb(175, 230, 120);
					}
				}
				else if (itemState == ItemState.Running)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(205, 225, 255);
						case 1: return Color.FromArgb(190, 220, 255);
						case 2: return Color.FromArgb(170, 185, 255);
						case 3: return Color.FromArgb(170, 185, 255);
					}
				}
				else if (itemState == ItemState.Passive)
				{
					switch (gradPos)
					{
						case 0: return Color.FromArgb(220, 220, 220);
						case 1: return Color.FromArgb(200, 200, 200);
						case 2: return Color.FromArgb(150, 150, 150);
						case 3: return Color.FromArgb(170, 170, 170);
					}
				}
			}
			else if (this.ColorScheme == ColorSchemes.Custom)
			{
				if (itemState == ItemState.RunningHover)
				{
					switch (gradPos)
					{
						case 0: return this._ItemButtonColorRunningHover1;
						case 1: return this._ItemButtonColorRunningHover2;
						case 2: return this._ItemButtonColorRunningHover3;
						case 3: return this._ItemButtonColorRunningHover4;
					}
				}
				else if (itemState == ItemState.Hovering)
				{
					switch (gradPos)
					{
						case 0: return this._ItemButtonColorHover1;
						case 1: return this._ItemButtonColorHover2;
						case 2: return this._ItemButtonColorHover3;
						case 3: return this._ItemButtonColorHover4;
					}
				}
				else if (itemState == ItemState.Running)
				{
					switch (gradPos)
					{
						case 0: return this._ItemButtonColorRunning1;
						case 1: return this._ItemButtonColorRunning2;
						case 2: return this._ItemButtonColorRunning3;
						case 3: return this._ItemButtonColorRunning4;
					}
				}
				else if (itemState == ItemState.Passive)
				{
					switch (gradPos)
					{
						case 0: return this._ItemButtonColorPassive1;
						case 1: return this._ItemButtonColorPassive2;
						case 2: return this._ItemButtonColorPassive3;
						case 3: return this._ItemButtonColorPassive4;
					}
				}
			}
			return Color.Empty;
		}

		/// <summary>
		/// Only the Passive and Hovering states are handled. Any other state, or a position outside
		/// 0 to 3, falls through to Color.Empty.
		/// </summary>
		private Color GetHeaderColor(ItemState state, int gradPos)
		{
			if (this.ColorScheme != ColorSchemes.Outlook2007)
			{
				if (this.ColorScheme != ColorSchemes.Modern)
				{
					if (this.ColorScheme == ColorSchemes.Custom)
					{
						if (state != ItemState.Hovering)
						{
							if (state == ItemState.Passive)
							{
								if (gradPos == 0)
								{
									return this._HeaderColorPassive1;
								}
								if (gradPos == 1)
								{
									return this._HeaderColorPassive2;
								}
								if (gradPos == 2)
								{
									return this._HeaderColorPassive3;
								}
								if (gradPos == 3)
								{
									return this._HeaderColorPassive4;
								}
							}
						}
						else if (gradPos == 0)
						{
							return this._HeaderColorHover1;
						}
						else if (gradPos == 1)
						{
							return this._HeaderColorHover2;
						}
						else if (gradPos == 2)
						{
							return this._HeaderColorHover3;
						}
						else if (gradPos == 3)
						{
							return this._HeaderColorHover4;
						}
					}
				}
				else if (state != ItemState.Hovering)
				{
					if (state == ItemState.Passive)
					{
						if (gradPos == 0)
						{
							return Color.FromArgb(200, 200, 200);
						}
						if (gradPos == 1)
						{
							return Color.FromArgb(200, 200, 200);
						}
						if (gradPos == 2)
						{
							return Color.FromArgb(160, 160, 160);
						}
						if (gradPos == 3)
						{
							return Color.FromArgb(170, 170, 170);
						}
					}
				}
				else if (gradPos == 0)
				{
					return Color.FromArgb(215, 255, 200);
				}
				else if (gradPos == 1)
				{
					return Color.FromArgb(215, 255, 200);
				}
				else if (gradPos == 2)
				{
					return Color.FromArgb(175, 230, 120);
				}
				else if (gradPos == 3)
				{
					return Color.FromArgb(175, 230, 120);
				}
			}
			else if (state != ItemState.Hovering)
			{
				if (state == ItemState.Passive)
				{
					if (gradPos == 0)
					{
						return Color.FromArgb(227, 239, 255);
					}
					else if (gradPos == 1)
					{
						return Color.FromArgb(196, 221, 255);
					}
					else if (gradPos == 2)
					{
						return Color.FromArgb(173, 209, 255);
					}
					else if (gradPos == 3)
					{
						return Color.FromArgb(193, 219, 255);
					}
				}
			}
			else if (gradPos == 0)
			{
				return Color.FromArgb(255, 254, 228);
			}
			else if (gradPos == 1)
			{
				return Color.FromArgb(255, 232, 166);
			}
			else if (gradPos == 2)
			{
				return Color.FromArgb(255, 215, 103);
			}
			else if (gradPos == 3)
			{
				return Color.FromArgb(255, 230, 159);
			}
			return Color.Empty;
		}

		private Rectangle GetItemRectangle(int i)
		{
			Rectangle headerRectangle = this.GetHeaderRectangle();
			// Row r occupies (1, header + r * ItemHeight + 1, Width - scrollbar width - 1,
			// ItemHeight). For example, Width 80, header 24, ItemHeight 20 and row 2 give (1, 65,
			// 62, 20). A negative r yields a rectangle above the header.
			return new Rectangle(1, headerRectangle.Height + i * this.ItemHeight + 1, this.Width - this._Scrollbar.Width - 1, this.ItemHeight);
		}

		private Rectangle GetItemInfoImageRectangle(int i)
		{
			Rectangle rectangle = new Rectangle()
			{
				Width = ProcessList.ItemImageDimension,
				Height = ProcessList.ItemImageDimension
			};
			// Only the Width of this rectangle is used, and it does not depend on the row.
			Rectangle itemRectangle = this.GetItemRectangle(i - this._Scrollbar.Value);
			// Places the image against the right end of the row, before the scrollbar. For
			// example, Width 80 gives 62 - 3 - 16 = 43.
			rectangle.X = itemRectangle.Width - ProcessList.ItemInfoOffset - ProcessList.ItemImageDimension;
			Rectangle headerRectangle = this.GetHeaderRectangle();
			// The integer division happens before Math.Floor. For example, header 24, ItemHeight
			// 20 and row 1 give Y = 20 + 24 + (10 - 8) = 46.
			rectangle.Y = i * this.ItemHeight + headerRectangle.Height + (int)Math.Floor((double)(this.ItemHeight / 2 - ProcessList.ItemImageDimension / 2));
			return rectangle;
		}

		private ProcessListItem GetItem(int x, int y)
		{
			ProcessListItem processListItem;
			int row;
			Rectangle rectangle;
			// Points above the header and below the scrollbar's bottom edge yield no item. Callers
			// treat null as "no item under the pointer".
			if (y < this.GetHeaderRectangle().Height)
			{
				processListItem = null;
			}
			else if (y > this._Scrollbar.Top + this._Scrollbar.Height)
			{
				processListItem = null;
			}
			else
			{
				rectangle = this.GetHeaderRectangle();
				// Integer division gives the row. For example, y = 50 with header 24 and
				// ItemHeight 20 gives (50 - 1 - 24) / 20 = 1, so the item at index Value + 1 is
				// returned.
				row = (int)Math.Floor((double)((y - 1 - rectangle.Height) / this._ItemHeight));
				processListItem = this.Items.Item(row + this._Scrollbar.Value);
			}
			return processListItem;
		}

		private Rectangle GetItemProgressRectangle(Rectangle rect)
		{
			// Insets the bar 3 pixels on the left, top and right, and 4 pixels at the bottom,
			// inside the row's text area.
			Rectangle rectangle1 = rect;
			rectangle1.X = rectangle1.X + 3;
			rectangle1.Y = rectangle1.Y + 3;
			rectangle1.Height = rectangle1.Height - 7;
			rectangle1.Width = rectangle1.Width - 6;
			return rectangle1;
		}

		private Rectangle GetHeaderRectangle()
		{
			// The width is one less than the control's, because DrawRectangle outlines one pixel
			// beyond its width and the border must stay on the last column.
			return new Rectangle(0, 0, this.Width - 1, this._HeaderHeight);
		}

		private int GetHeaderLeftMargin()
		{
			return 14;
		}

		private Brush GetGripBrush()
		{
			Brush drawLinearGradientBrush;
			// Under Custom the grip reuses item passive stops 1 and 3. The returned brush is
			// always new, and PaintGripRectangle disposes it.
			if (this.ColorScheme != ColorSchemes.Outlook2007)
			{
				if (this.ColorScheme != ColorSchemes.Modern)
				{
					drawLinearGradientBrush = new LinearGradientBrush(this.GetGripRectangle(), this.ItemColorPassive1, this.ItemColorPassive3, LinearGradientMode.Vertical);
				}
				else
				{
					Color color = Color.FromArgb(170, 170, 170);
					Color color1 = Color.FromArgb(220, 220, 220);
					drawLinearGradientBrush = new LinearGradientBrush(this.GetGripRectangle(), color1, color, LinearGradientMode.Vertical);
				}
			}
			else
			{
				Color color2 = Color.FromArgb(179, 212, 255);
				Color color3 = Color.FromArgb(227, 239, 255);
				drawLinearGradientBrush = new LinearGradientBrush(this.GetGripRectangle(), color3, color2, LinearGradientMode.Vertical);
			}
			return drawLinearGradientBrush;
		}

		private Rectangle GetGripRectangle()
		{
			// When hidden, the grip shrinks to a one-pixel row at the top. Paint still subtracts
			// that 1 pixel when sizing the scrollbar.
			if (!this.ShowGrip)
			{
				return new Rectangle(0, 0, this.Width - 1, 1);
			}
			else
			{
				return new Rectangle(0, this.Height - 8, this.Width - 1, 8);
			}
		}

		private Rectangle GetDropDownRectangle()
		{
			Rectangle headerRectangle = this.GetHeaderRectangle();
			// The rightmost 20 pixels of the header, starting at Width - 21. For Width 80 that
			// covers columns 59 to 78, leaving column 79 for the border.
			return new Rectangle(this.Width - 21, 0, 20, headerRectangle.Height);
		}

		private void CreateContextMenu()
		{
			IEnumerator enumerator = null;
			IDisposable disposable;
			ToolStripItem current = null;
			// The previous menu is disposed before a new one is built, so each open reflects the
			// current images, PauseEnable and item count.
			if (this.oContextMenuStrip != null)
			{
				this.oContextMenuStrip.Dispose();
			}
			this.oContextMenuStrip = new ContextMenuStrip();
			this.oContextMenuStrip.Width = 100;
			// Remove All needs a remove image. Pause All and Retry All need their images and also
			// PauseEnable.
			if (this.RemoveImage != null)
			{
				this.oContextMenuStrip.Items.Add("Remove &All", this.RemoveImage, new EventHandler(this.onRemoveAll));
			}
			if (this.PauseImage != null && this._PauseEnable)
			{
				this.oContextMenuStrip.Items.Add("&Pause All", this.PauseImage, new EventHandler(this.onPauseAll));
			}
			if (this.RetryImage != null && this._PauseEnable)
			{
				this.oContextMenuStrip.Items.Add("&Retry All", this.RetryImage, new EventHandler(this.onRetryAll));
			}
			// With an empty list the menu still opens, but every entry is disabled.
			if (this.Items.Count == 0)
			{
				enumerator = this.oContextMenuStrip.Items.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						current = (ToolStripItem)enumerator.Current;
						current.Enabled = false;
					}
				}
				finally
				{
					disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			// Opens at the top-right corner of the control, in client coordinates, next to the
			// drop-down button.
			Point point = new Point(this.Width - 1, 1);
			this.oContextMenuStrip.Show(this, point);
		}

		private void onRemoveAll(object sender, EventArgs e)
		{
			// The menu handlers forward the menu item as sender, not this control, together with
			// the menu's event arguments.
			this.raise_RemoveAllClicked(sender, e);
		}

		private void onRetryAll(object sender, EventArgs e)
		{
			this.raise_RetryAllClicked(sender, e);
		}

		private void onPauseAll(object sender, EventArgs e)
		{
			this.raise_PauseAllClicked(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			// On the finalizer path only the base is disposed. Otherwise the components are
			// released first, and the finally block makes sure base.Dispose(true) runs even if
			// that throws.
			if (!disposing)
			{
				base.Dispose(false);
				return;
			}
			try
			{
				this.Dispose();
			}
			finally
			{
				base.Dispose(true);
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    public partial class HelpPopups : Form
    {
        #region Data
        /// <summary>
        /// This is a public delegate field, not an event. It is raised by the close box and by
        /// pressing Next on the last popup.
        /// </summary>
        public ClosedEventHandler Closed;   // raised when the popups are closed
        /// <summary>
        /// Starts empty from the constructor and grows by one element per AddPopup call.
        /// </summary>
        private HelpPopup[] popups;     // list of all popups

        public delegate void ClosedEventHandler(object sender, EventArgs e);
        public delegate void ShownEventHandler(object sender, EventArgs e);

        // Position of the popup relative to the highlighted control
        public enum Positions : int
        {
            /// <summary>
            /// Anything other than the four sides, Center included, gets no arrow and is centred on
            /// the highlighted area.
            /// </summary>
            Undefined = -1,
            Center = 0,
            Top = 1,
            Bottom = 2,
            Left = 3,
            Right = 4,
        }

        // Popup information class
        public class HelpPopup
        {
            public string Title;                // title of popup
            public string Text;                 // text of popup
            public int Top;                     // top position of highlighted window (uses structure below if control is not set)
            public int Bottom;                  // bottom of highlighted window
            public int Left;                    // left of highlighted window
            public int Right;                   // right of highlighted window
            public Positions Position;          // position of highlight box relative to popup
            public Control Control;             // control that is highlighted behind popup
            public ShownEventHandler Shown;     // eventhandler for each popup

            /// <summary>
            /// Specify all the stuff about a popup.
            /// </summary>
            /// <param name="title">title of the window</param>
            /// <param name="text">text of the window</param>
            /// <param name="control">the control to highlight</param>
            /// <param name="position">arrow position of the popup window</param>
            /// <param name="popupShown">raised when we display the popup.</param>
            public HelpPopup(string title, string text, Control control, Positions position, ShownEventHandler popupShown)
            {
                this.Title = title;
                this.Text = text;

                // When a Control is given, these -1 values are never read because the area comes
                // from the control.
                Top = -1;
                Bottom = -1;
                Left = -1;
                Right = -1;

                this.Position = position;
                this.Control = control;
                if (popupShown != null)
                    this.Shown += popupShown;
            }

            /// <summary>
            /// Specify all the stuff about a popup except position. Poup will default to undefined
            /// position, which will not have an arrow, and will horizontally and vertically center
            /// on the control.
            /// </summary>
            /// <param name="title">title of the window</param>
            /// <param name="text">text of the window</param>
            /// <param name="control">the control to highlight</param>
            /// <param name="popupShown">raised when we display the popup.</param>
            public HelpPopup(string title, string text, Control control, ShownEventHandler popupShown)
            {
                this.Title = title;
                this.Text = text;

                Top = -1;
                Bottom = -1;
                Left = -1;
                Right = -1;

                this.Position = Positions.Undefined;
                this.Control = control;
                if (popupShown != null)
                    this.Shown += popupShown;
            }

            /// <summary>
            /// Specify all the stuff about a popup, but set the display position manually.
            /// </summary>
            /// <param name="title">title of the window</param>
            /// <param name="text">text of the window</param>
            /// <param name="top">top of the control</param>
            /// <param name="bottom">bottom of the control</param>
            /// <param name="left">left of the control</param>
            /// <param name="right">right of the control</param>
            /// <param name="popupShown">raised when we display the popup</param>
            public HelpPopup(string title, string text, int top, int bottom, int left, int right, ShownEventHandler popupShown)
            {
                this.Title = title;
                this.Text = text;
                Top = top;
                Bottom = bottom;
                Left = left;
                Right = right;
                Position = Positions.Undefined;
                Control = null;
                if (popupShown != null)
                    this.Shown += popupShown;
            }

            /// <summary>
            /// Specify all the stuff about a popup, but set the display position manually.
            /// </summary>
            /// <param name="title">title of the window</param>
            /// <param name="text">text of the window</param>
            /// <param name="top">top of the control</param>
            /// <param name="bottom">bottom of the control</param>
            /// <param name="left">left of the control</param>
            /// <param name="right">right of the control</param>
            public HelpPopup(string title, string text, int top, int bottom, int left, int right)
            {
                this.Title = title;
                this.Text = text;
                Top = top;
                Bottom = bottom;
                Left = left;
                Right = right;
                Position = Positions.Undefined;
                Control = null;
            }

            /// <summary>
            /// Create a popup with no data in it.
            /// </summary>
            public HelpPopup()
            {
                // The highlighted area is a zero-size point at (200, 100) in the owner's client
                // coordinates, because Right and Bottom fall below Left and Top and clamp to zero.
                this.Title = "Title";
                this.Text = "Text";
                Top = 100;
                Bottom = -1;
                Left = 200;
                Right = -1;
                Position = Positions.Undefined;
                Control = null;
            }
        }

        // Event Args for the popup shown and popup closed events.
        public class EventArgs
        {
            /// <summary>
            /// Inside HelpPopups this nested class hides System.EventArgs, so an unqualified
            /// EventArgs here means this type. Framework handlers must spell out System.EventArgs.
            /// </summary>
            public int Index;           // current popups index
            public string Title;        // current popups title
            public string Text;         // current popups text
            public bool CheckState;     // current popups checkbox setting.

            /// <summary>
            /// Create an empty event arg.
            /// </summary>
            public EventArgs()
            {
                Index = -1;
                Title = "";
                Text = "";
                CheckState = false;
            }

            /// <summary>
            /// Create an event arg already filled out.
            /// </summary>
            /// <param name="index">current popups index</param>
            /// <param name="title">current popups title</param>
            /// <param name="text">current popups text</param>
            /// <param name="check_state">current popups checkbox setting.</param>
            public EventArgs(int index, string title, string text, bool check_state)
            {
                Index = index;
                Title = title;
                Text = text;
                CheckState = check_state;
            }

            /// <summary>
            /// Copy constructor.
            /// </summary>
            /// <param name="args">event args to copy from.</param>
            public EventArgs(EventArgs args)
            {
                Index = args.Index;
                Title = args.Title;
                Text = args.Text;
                CheckState = args.CheckState;
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// The current popup index.
        /// </summary>
        [Description("The current popup index")]
        [DefaultValue(0)]
        [Category("Data")]
        public int PopupIndex
        {
            // Read-only. The index changes through Start, Stop and the Next and Prev transitions.
            get { return _popup_index; }
        }

        /// <summary>
        /// Adds a popup to the help system to (potentially) display later.
        /// </summary>
        /// <param name="title">The title to display, such as "Greeting"</param>
        /// <param name="text">The text to display, such as, "Hello world!"</param>
        /// <param name="control">The control to highlight (and draw a fancy
        /// little tail on the popup pointing to it, if the popup position is
        /// not undefined).</param>
        /// <param name="position">The position to display the popup relative to
        /// the highlighted control.</param>
        /// <param name="popupShown">Raised when the popup is shown. Void Event(object sender, Args)</param>
        public void AddPopup(string title, string text, Control control, Positions position,
            ShownEventHandler popupShown)
        {
            // Appends at the end, so the popups play in the order they are added.
            int index = popups.Length;
            Array.Resize(ref popups, index + 1);
            popups[index] = new HelpPopup(title, text, control, position, popupShown);
        }

        /// <summary>
        /// Adds a popup to the help system to (potentially) display later. The
        /// popup will have an undefined position, so it will not have an arrow
        /// pointing to the highlighted control.
        /// </summary>
        /// <param name="title">The title to display</param>
        /// <param name="text">The text to display</param>
        /// <param name="control">The control to highlight.</param>
        /// <param name="popupShown">Raised when the popup is shown. Void Event(object sender, Args)</param>
        public void AddPopup(string title, string text, Control control, ShownEventHandler popupShown)
        {
            int index = popups.Length;
            Array.Resize(ref popups, index + 1);
            popups[index] = new HelpPopup(title, text, control, popupShown);
        }

        /// <summary>
        /// Adds a popup to the help system to (potentially) display later.
        /// </summary>
        /// <param name="title">The title to display.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="control">The control ot highlight.</param>
        /// <param name="position">The position of the popup relative to the highlighted control.</param>
        public void AddPopup(string title, string text, Control control, Positions position)
        {
            int index = popups.Length;
            Array.Resize(ref popups, index + 1);
            popups[index] = new HelpPopup(title, text, control, position, null);
        }

        /// <summary>
        /// Adds a popup to the help system to (potentially) display later. The
        /// popup will have an undefined position, so it will not have an arrow
        /// pointing to the highlighted control.
        /// </summary>
        /// <param name="title">The title to display</param>
        /// <param name="text">The text to display</param>
        /// <param name="control">The control to highlight.</param>
        public void AddPopup(string title, string text, Control control)
        {
            int index = popups.Length;
            Array.Resize(ref popups, index + 1);
            popups[index] = new HelpPopup(title, text, control, null);
        }

        /// <summary>
        /// Adds a popup to the help system to (potentially) display later. The popup will
        /// be positioned relative to a highlight area rather than a control.
        /// </summary>
        /// <param name="title">The title to display.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="top">Top of the highlighted area on the form.</param>
        /// <param name="bottom">Bottom of the highlighted area on the form.</param>
        /// <param name="left">Left of the highlighted area on the form.</param>
        /// <param name="right">Right of the highlighted area on the form.</param>
        /// <param name="popupShown">Raised when the popup is shown. Void Event(object sender, Args)</param>
        public void AddPopup(string title, string text, int top, int bottom, int left, int right,
            ShownEventHandler popupShown)
        {
            int index = popups.Length;
            Array.Resize(ref popups, index + 1);
            popups[index] = new HelpPopup(title, text, top, bottom, left, right, popupShown);
        }

        /// <summary>
        /// Adds a popup to the help system to (potentially) display later. The popup will
        /// be positioned relative to a highlight area rather than a control.
        /// </summary>
        /// <param name="title">The title to display.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="top">Top of the highlighted area on the form.</param>
        /// <param name="bottom">Bottom of the highlighted area on the form.</param>
        /// <param name="left">Left of the highlighted area on the form.</param>
        /// <param name="right">Right of the highlighted area on the form.</param>
        public void AddPopup(string title, string text, int top, int bottom, int left, int right)
        {
            AddPopup(title, text, top, bottom, left, right, null);
        }

        /// <summary>
        /// Begins popups at a specific index.
        /// </summary>
        /// <param name="index">the index to start at (beginning at 0)</param>
        public void Start(int index)
        {
            // An index past the end is ignored and nothing is shown.
            if (index >= popups.Length) return;
            _popup_index = index;
            // Shown is raised only after the window is sized, placed and visible.
            show_popup(_popup_index);
            if (popups[index].Shown != null)
            {
                popups[index].Shown(this, new EventArgs(index,
                    popups[index].Title, popups[index].Text,
                    CheckBox_Bottom.Checked));
            }
        }

        /// <summary>
        /// Beings popups at the first popup.
        /// </summary>
        public void Start()
        {
            Start(0);
        }

        /// <summary>
        /// Stops the popups from showing, but also the index is reset so
        /// start will bring up popups from the beginning.
        /// </summary>
        public void Stop()
        {
            // Reset before hiding so a later Start() or Resume begins at the first popup.
            _popup_index = 0;
            hide_popup();
        }

        /// <summary>
        /// Pauses the popups at their current index.
        /// </summary>
        public void Pause()
        {
            hide_popup();
        }

        /// <summary>
        /// Resumes the popups from where they were left off.
        /// </summary>
        public void Resume()
        {
            // Uses the stored index without a range check, so the popups must not be empty.
            show_popup(_popup_index);
            if (popups[_popup_index].Shown != null)
            {
                popups[_popup_index].Shown(this, new EventArgs(
                    _popup_index, popups[_popup_index].Title,
                    popups[_popup_index].Text, CheckBox_Bottom.Checked));
            }
        }
        #endregion

        #region Popup Positioning and Sizing
        /// <summary>
        /// Find out how big a popup should be, based on the contents of the popup.
        /// </summary>
        /// <param name="index">The popup in question.</param>
        /// <returns>How big the popup should be.</returns>
        private Rectangle popup_size(int index)
        {
            Rectangle dimensions = new Rectangle(0, 0, 0, 0);
            Graphics g = null;
            int width = 0, height = 0, max_width;

            g = CreateGraphics();
            g.PageUnit = GraphicsUnit.Pixel;

            // The title width sets the minimum content width, which is at least 200 pixels.
            max_width = (int)g.MeasureString(popups[index].Title, Label_Title.Font).Width;
            if (max_width < 200)
                max_width = 200;
            // A wide title wraps the text at 40 pixels past the title width. Otherwise the text
            // wraps at 350 pixels, with 2 pixels of slack.
            if (max_width > 310)
            {
                width = (int)g.MeasureString(popups[index].Text, Label_Text.Font, max_width + 40).Width;
                height = (int)g.MeasureString(popups[index].Text, Label_Text.Font, max_width + 40).Height;
            }
            else
            {
                width = (int)g.MeasureString(popups[index].Text, Label_Text.Font, 350).Width + 2;
                height = (int)g.MeasureString(popups[index].Text, Label_Text.Font, 350).Height + 2;
            }

            // For example, a 200 pixel title with text measuring 330 gives 330 + 28 = 358. Text
            // narrower than 180 gives 200 + 50 = 250, which is then raised to 290.
            if (max_width + 20 > width)
                dimensions.Width = max_width + 50;
            else
                dimensions.Width = width + 28;

            if (dimensions.Width < 290)
                dimensions.Width = 290;

            // The text height is padded by a quarter plus 50 pixels for the title and margins,
            // plus the button strip. For example, 40 pixels of text gives 50 + 50 + 22 = 122.
            dimensions.Height = (int)(height * 1.25) + 50 + Panel_Bottom.Height;

            if (dimensions.Height < 100)
                dimensions.Height = 100;

            // The Graphics from CreateGraphics must be disposed on every call, because this runs
            // on each reposition.
            g.Dispose();
            return dimensions;
        }

        /// <summary>
        /// Find out where a popup should be on the screen, and where its arrow should point.
        /// </summary>
        /// <param name="index">The popup in question.</param>
        /// <returns>The top left corner of the popup in screen coordinates.</returns>
        private Point popup_position(int index)
        {
            Rectangle box = popup_size(index);
            Rectangle area;
            Point loc = new Point();

            // find the highlighted area on the screen
            if (popups[index].Control != null)
            {
                // Screen coordinates of the control, so the popup follows it wherever it is
                // nested.
                area = popups[index].Control.RectangleToScreen(popups[index].Control.ClientRectangle);
            }
            else
            {
                // The manual rectangle is in the owner's client coordinates. A right or bottom
                // edge that lies before the left or top edge gives a zero width or height rather
                // than a negative one. Owner must be set.
                area = new Rectangle(popups[index].Left, popups[index].Top,
                    Math.Max(popups[index].Right - popups[index].Left, 0),
                    Math.Max(popups[index].Bottom - popups[index].Top, 0));
                area = Owner.RectangleToScreen(area);
            }

            // put the tip of the arrow on the side of the area the position names
            _loc_position = popups[index].Position;
            if (_loc_position == Positions.Left)
            {
                // The arrow is on the popup's left, so the popup sits right of the area. The 1
                // pixel overlap puts the arrow tip on the area's edge.
                loc.X = area.Right - 1;
                loc.Y = area.Top + area.Height / 2 - box.Height / 2;
            }
            else if (_loc_position == Positions.Right)
            {
                // Mirror of Left: the popup's right edge, where the tip is drawn, lands on the
                // area's left edge.
                loc.X = area.Left - box.Width + 1;
                loc.Y = area.Top + area.Height / 2 - box.Height / 2;
            }
            else if (_loc_position == Positions.Top)
            {
                loc.X = area.Left + area.Width / 2 - box.Width / 2;
                loc.Y = area.Bottom - 1;
            }
            else if (_loc_position == Positions.Bottom)
            {
                loc.X = area.Left + area.Width / 2 - box.Width / 2;
                loc.Y = area.Top - box.Height + 1;
            }
            else
            {
                loc.X = area.Left + area.Width / 2 - box.Width / 2;
                loc.Y = area.Top + area.Height / 2 - box.Height / 2;
            }

            // keep the popup on the screen, and the arrow pointing at the area
            Rectangle screen = Screen.FromControl(Owner).WorkingArea;
            // loc is where the arrow would ideally sit; pos is that spot pushed inside the owner's
            // screen working area.
            Point pos = loc;
            if (pos.X + box.Width > screen.Right)
                pos.X = screen.Right - box.Width;
            if (pos.X < screen.Left)
                pos.X = screen.Left;
            if (pos.Y + box.Height > screen.Bottom)
                pos.Y = screen.Bottom - box.Height;
            if (pos.Y < screen.Top)
                pos.Y = screen.Top;

            // How far the popup was pushed, so the paint handler can slide the arrow back toward
            // the area. For example, an ideal X of -50 on a screen starting at 0 gives pos.X 0 and
            // an offset of -50. The paint handler limits the offset to half the popup size minus
            // 19.
            _loc_offset_x = loc.X - pos.X;
            _loc_offset_y = loc.Y - pos.Y;

            return pos;
        }

        /// <summary>
        /// Show a popup with a specific index.
        /// </summary>
        /// <param name="index">The index of the popup to show.</param>
        private void show_popup(int index)
        {
            // Sized from the stored popup data, not from the labels, so setting the labels after
            // positioning does not change the size.
            Rectangle box = popup_size(index);

            Width = box.Width;
            Height = box.Height;

            // This Padding field hides Form.Padding. Zero leaves Panel_Main's designer padding of
            // 3 in place.
            if (Padding != 0)
            {
                System.Windows.Forms.Padding panel_padding = new
                    System.Windows.Forms.Padding(Padding);
                Panel_Main.Padding = panel_padding;
            }

            // The "don't show" box starts unchecked on every popup shown.
            CheckBox_Bottom.Checked = false;
            UpdatePosition(null, null);
            Label_Title.Text = popups[index].Title;
            Label_Text.Text = popups[index].Text;

            // Removing first keeps repeated show calls from stacking duplicate handlers. Removing
            // a handler that was never added has no effect.
            Owner.Move -= new EventHandler(UpdatePosition);
            Owner.Resize -= new EventHandler(UpdatePosition);
            Owner.Move += new EventHandler(UpdatePosition);
            Owner.Resize += new EventHandler(UpdatePosition);

            if (popups[index].Control != null)
            {
                // hide_popup removes these from every popup's control, since the current index may
                // have moved by then.
                popups[index].Control.Move += new EventHandler(UpdatePosition);
                popups[index].Control.Resize += new EventHandler(UpdatePosition);
            }

            // Kept just outside the window's right edge, yet still the form's CancelButton, so
            // Escape reaches it.
            Button_Cancel.Left = Width + 10;

            if (index == 0)
            {
                Button_Prev.Visible = false;
            }
            else
            {
                Button_Prev.Visible = true;
            }

            // On the last popup, Next reads Done. Its click then ends the sequence in the
            // transition timer instead of animating.
            if (index == popups.Length - 1)
            {
                Button_Next.Text = "Done";
            }
            else
            {
                Button_Next.Text = "Next >";
            }

            Visible = true;
        }

        /// <summary>
        /// Hides a popup.
        /// </summary>
        private void hide_popup()
        {
            Visible = false;
            Owner.Move -= new EventHandler(UpdatePosition);
            Owner.Resize -= new EventHandler(UpdatePosition);

            // Every popup is visited because any of them may have been the one subscribed.
            foreach (HelpPopup popup in popups)
            {
                if (popup.Control != null)
                {
                    popup.Control.Move -= new EventHandler(UpdatePosition);
                    popup.Control.Resize -= new EventHandler(UpdatePosition);
                }
            }
        }
        #endregion

        #region Transition Stuff
        // transition state values
        private Rectangle _new_box;             // new area to transition to
        /// <summary>
        /// Floats let fractional per-tick steps accumulate. They are truncated to whole pixels only
        /// when applied to Bounds.
        /// </summary>
        private float _x_pos;                   // position in transition animation (x)
        private float _y_pos;                   // position in transition animation (y)
        private float _width;                   // width in transition animation
        private float _height;                  // height in transition animation
        private float _diff_x;                  // the value to add to the x position each timer
        private float _diff_y;                  // the value to add to the y position each timer
        private float _diff_w;                  // the value to add to the width each timer
        private float _diff_h;                  // the value to add to the height each timer

        // the timer interval decides the speed of the transition effect.
        protected void TransitionTimer(object obj, System.EventArgs ea)
        {
            // Each tick stops the timer so a step never overlaps the next. Only the Start at the
            // end re-arms it, so any branch that returns ends the animation.
            timer.Stop();

            if (_transition_state == 0) // fade, decide where to go to, figure out transition values
            {
                // Next on the last popup closes instead of animating. State 5 is the idle state
                // that later ticks ignore.
                if(_transition_direction == 1 && _popup_index+1 >= popups.Length)
                {
                    hide_popup();
                    timer.Stop();
                    _transition_state = 5;
                    if(Closed != null)
                        Closed(this, new EventArgs(_popup_index, popups[_popup_index].Title,
                            popups[_popup_index].Text, CheckBox_Bottom.Checked));
                    return;
                }

                Point anim_size_center = new Point();
                Point anim_dest_center = new Point();

                // find animation start position
                anim_size_center.X = Left + Width / 2;
                anim_size_center.Y = Top + Height / 2;

                // find anmiation end position
                _x_pos = Left;
                _y_pos = Top;
                _width = Width;
                _height = Height;

                // popup_position also overwrites _loc_position and the arrow offsets for the
                // destination popup, which is why the position is reset to Undefined below.
                anim_dest_center = popup_position((_transition_direction == 1) ?
                                                    _popup_index + 1 : _popup_index - 1);
                Rectangle s = popup_size((_transition_direction == 1) ?
                                        _popup_index + 1 : _popup_index - 1);
                // The top-left comes from the destination's placement and the size from its
                // measured content.
                _new_box = new Rectangle(anim_dest_center.X, anim_dest_center.Y, s.Width, s.Height);

                anim_dest_center.X = _new_box.X + _new_box.Width / 2;
                anim_dest_center.Y = _new_box.Y + _new_box.Height / 2;

                _loc_position = Positions.Undefined;

                // init transition values
                _diff_x = (float)(anim_dest_center.X - anim_size_center.X) / 40.0f;
                _diff_y = (float)(anim_dest_center.Y - anim_size_center.Y) / 40.0f;

                // Shrinks to 48 by 38 in 20 steps. For example, a width of 300 gives (300 - 48) /
                // 20 = 12.6 pixels per tick.
                _diff_w = (float)(Width - 48) / 20.0f;
                _diff_h = (float)(Height - 38) / 20.0f;

                // Stops the old control from snapping the window back while it animates.
                if (popups[_popup_index].Control != null)
                {
                    popups[_popup_index].Control.Move -= new EventHandler(UpdatePosition);
                    popups[_popup_index].Control.Resize -= new EventHandler(UpdatePosition);
                }

                // HotPink is the TransparencyKey, so without the outline painter the background
                // disappears. Only the bordered main panel shows during the animation.
                Panel_Background.Paint -= new PaintEventHandler(Panel_Background_Paint);
                Panel_Background.BackColor = Color.HotPink;
                Panel_Background.Refresh();
                Panel_Main.BorderStyle = BorderStyle.FixedSingle;

                // go to next transition state
                _transition_state++;
            }
            else if (_transition_state == 1) // shrink the window drawn
            {
                // Steps only while a full step stays above the minimum; otherwise it snaps to it
                // so the size never undershoots.
                if (_height > 38 + _diff_h)
                {
                    _height -= _diff_h;
                    // Adding half the height lost keeps the shrink centred while the centre drifts
                    // toward the destination.
                    _y_pos += (_diff_y + _diff_h / 2.0f);
                }
                else
                {
                    _height = 38;
                }

                if (_width > 48 + _diff_w)
                {
                    _width -= _diff_w;
                    _x_pos += (_diff_x + _diff_w / 2.0f);
                }
                else
                {
                    _width = 48;
                }

                // repostion our window
                Rectangle loc = new Rectangle((int)_x_pos, (int)_y_pos, (int)_width, (int)_height);
                Bounds = loc;

                // go to next transition state
                if (Height <= 38 && Width <= 48)
                {
                    _transition_state++;
                    // The content switches while the window is at its smallest, so the swap is
                    // barely visible.
                    _popup_index += (_transition_direction == 1) ? 1 : -1;
                    Label_Title.Text = popups[_popup_index].Title;
                    Label_Text.Text = popups[_popup_index].Text;

                    if (_popup_index == 0)
                    {
                        Button_Prev.Visible = false;
                    }
                    else
                    {
                        Button_Prev.Visible = true;
                    }

                    if (_popup_index == popups.Length - 1)
                    {
                        Button_Next.Text = "Done";
                    }
                    else
                    {
                        Button_Next.Text = "Next >";
                    }

                    // Growth rates are recomputed for the destination size, again over 20 steps.
                    _diff_w = (float)(_new_box.Width - 48) / 20.0f;
                    _diff_h = (float)(_new_box.Height - 38) / 20.0f;

                    // Shown fires midway, before the window grows to the new popup.
                    if (popups[_popup_index].Shown != null)
                    {
                        popups[_popup_index].Shown(this, new EventArgs(_popup_index,
                            popups[_popup_index].Title, popups[_popup_index].Text,
                            CheckBox_Bottom.Checked));
                    }
                }
            }
            else if (_transition_state == 2) // grow the window drawn
            {
                // Subtracting half the growth keeps the expansion centred as the box grows.
                if (_height < (float)_new_box.Height - _diff_h)
                {
                    _height += _diff_h;
                    _y_pos += (_diff_y - _diff_h / 2.0f);
                }
                else
                {
                    // Snapping to the exact destination lets the equality test below succeed
                    // despite float drift.
                    _height = _new_box.Height;
                    _y_pos = _new_box.Top;
                }

                if (_width < (float)_new_box.Width - _diff_w)
                {
                    _width += _diff_w;
                    _x_pos += (_diff_x - _diff_w / 2.0f);
                }
                else
                {
                    _width = _new_box.Width;
                    _x_pos = _new_box.Left;
                }

                // repostion our window
                Rectangle loc = new Rectangle((int)_x_pos, (int)_y_pos, (int)_width, (int)_height);
                Bounds = loc;

                // go to next transition state
                if (Height == _new_box.Height && Width == _new_box.Width)
                {
                    // State 3 falls into the final branch, so any stray tick just stops the timer.
                    _transition_state++;
                    // Re-lays out and repositions for the new popup, which also restores its
                    // arrow. Painting is then reattached so the outline draws again.
                    show_popup(_popup_index);
                    timer.Stop();
                    Panel_Main.BorderStyle = BorderStyle.None;
                    Panel_Background.Paint += new PaintEventHandler(Panel_Background_Paint);
                    Panel_Background.Refresh();
                    return;
                }
            }
            else
            {
                // Covers idle and finished states, so a tick outside a transition does nothing.
                timer.Stop();
                return;
            }
            // Re-arms the timer for the next step; every branch that finishes or closes returns
            // before reaching this.
            timer.Start();
        }
        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CustomControls
{
    public partial class HelpPopups
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        #region Controls
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button Button_Next;
        private System.Windows.Forms.Button Button_Prev;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Panel Panel_Background;
        private System.Windows.Forms.Button Button_Cancel;
        private System.Windows.Forms.PictureBox PictureBox_Close;
        private System.Windows.Forms.Panel Panel_Main;
        private System.Windows.Forms.Label Label_Text;
        private System.Windows.Forms.Panel Panel_Top;
        private System.Windows.Forms.Label Label_Title;
        private System.Windows.Forms.CheckBox CheckBox_Bottom;
        private System.Windows.Forms.Panel Panel_Bottom;
        #endregion

        #region Custom Variables
        public int Padding = 4;         // padding between border and contents

        // transition state machine variables
        private int _popup_index = 0;        // popup index we are currently at
        private int _transition_state = 5;   // current transition state
        private int _transition_direction;      // forward or backwards transition

        private int _loc_offset_x;              // offset for popup stalk tip
        private int _loc_offset_y;              // offset for popup stalk tip
        private Positions _loc_position;        // position of popups arrow thing

        private GraphicsPath outline_path;  // outline of popup shape, for drawing, and passive mouse over checks.
        #endregion

        /// <summary>
        /// Dispose of all resources.
        /// </summary>
        /// <param name="disposing">if we are disposing of everything or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (timer != null)
                    timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region HelpPopups Init
        public HelpPopups()
        {
            InitializeComponent();
            Array.Resize(ref popups, 0);
            Visible = false;
            Padding = 4;
            _transition_state = 5;
        }

        /// <summary>
        /// Initializes all the controls and the components of the HelpPopups object.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(HelpPopups));

            this.PictureBox_Close = new System.Windows.Forms.PictureBox();
            this.Panel_Main = new System.Windows.Forms.Panel();
            this.Label_Text = new System.Windows.Forms.Label();
            this.Panel_Bottom = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.Button_Prev = new System.Windows.Forms.Button();
            this.Button_Next = new System.Windows.Forms.Button();
            this.CheckBox_Bottom = new System.Windows.Forms.CheckBox();
            this.Button_Cancel = new System.Windows.Forms.Button();
            this.Panel_Top = new System.Windows.Forms.Panel();
            this.Label_Title = new System.Windows.Forms.Label();
            this.Panel_Background = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox_Close)).BeginInit();
            this.Panel_Main.SuspendLayout();
            this.Panel_Bottom.SuspendLayout();
            this.panel1.SuspendLayout();
            this.Panel_Top.SuspendLayout();
            this.Panel_Background.SuspendLayout();
            this.SuspendLayout();
            // 
            // PictureBox_Close
            // 
            this.PictureBox_Close.Dock = System.Windows.Forms.DockStyle.Right;
            this.PictureBox_Close.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox_Close.Image")));
            this.PictureBox_Close.Location = new System.Drawing.Point(255, 0);
            this.PictureBox_Close.Name = "PictureBox_Close";
            this.PictureBox_Close.Size = new System.Drawing.Size(18, 18);
            this.PictureBox_Close.TabIndex = 0;
            this.PictureBox_Close.TabStop = false;
            this.PictureBox_Close.MouseLeave += new System.EventHandler(this.PictureBox_Close_MouseLeave);
            this.PictureBox_Close.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PictureBox_Close_MouseClick);
            this.PictureBox_Close.MouseEnter += new System.EventHandler(this.PictureBox_Close_MouseEnter);
            // 
            // Panel_Main
            // 
            this.Panel_Main.BackColor = System.Drawing.Color.Ivory;
            this.Panel_Main.Controls.Add(this.Label_Text);
            this.Panel_Main.Controls.Add(this.Panel_Bottom);
            this.Panel_Main.Controls.Add(this.Button_Cancel);
            this.Panel_Main.Controls.Add(this.Panel_Top);
            this.Panel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel_Main.Location = new System.Drawing.Point(11, 11);
            this.Panel_Main.Name = "Panel_Main";
            this.Panel_Main.Padding = new System.Windows.Forms.Padding(3);
            this.Panel_Main.Size = new System.Drawing.Size(279, 179);
            this.Panel_Main.TabIndex = 1;
            this.Panel_Main.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.Panel_Main.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // Label_Text
            // 
            this.Label_Text.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Label_Text.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_Text.Location = new System.Drawing.Point(3, 23);
            this.Label_Text.Name = "Label_Text";
            this.Label_Text.Size = new System.Drawing.Size(273, 131);
            this.Label_Text.TabIndex = 1;
            this.Label_Text.Text = "label1";
            this.Label_Text.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.Label_Text.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // Panel_Bottom
            // 
            this.Panel_Bottom.Controls.Add(this.panel1);
            this.Panel_Bottom.Controls.Add(this.CheckBox_Bottom);
            this.Panel_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel_Bottom.Location = new System.Drawing.Point(3, 154);
            this.Panel_Bottom.Name = "Panel_Bottom";
            this.Panel_Bottom.Size = new System.Drawing.Size(273, 22);
            this.Panel_Bottom.TabIndex = 5;
            this.Panel_Bottom.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.Panel_Bottom.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.Button_Prev);
            this.panel1.Controls.Add(this.Button_Next);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(191, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(82, 22);
            this.panel1.TabIndex = 5;
            this.panel1.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.panel1.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // Button_Prev
            // 
            this.Button_Prev.Location = new System.Drawing.Point(-1, 0);
            this.Button_Prev.Name = "Button_Prev";
            this.Button_Prev.Size = new System.Drawing.Size(25, 22);
            this.Button_Prev.TabIndex = 7;
            this.Button_Prev.Text = "<";
            this.Button_Prev.UseVisualStyleBackColor = true;
            this.Button_Prev.MouseLeave += new System.EventHandler(this.PictureBox_Close_MouseLeave);
            this.Button_Prev.Click += new System.EventHandler(this.Button_Prev_Click);
            this.Button_Prev.MouseEnter += new System.EventHandler(this.PictureBox_Close_MouseEnter);
            // 
            // Button_Next
            // 
            this.Button_Next.Location = new System.Drawing.Point(27, 0);
            this.Button_Next.Name = "Button_Next";
            this.Button_Next.Size = new System.Drawing.Size(55, 22);
            this.Button_Next.TabIndex = 6;
            this.Button_Next.Text = "Next >";
            this.Button_Next.UseVisualStyleBackColor = true;
            this.Button_Next.MouseLeave += new System.EventHandler(this.PictureBox_Close_MouseLeave);
            this.Button_Next.Click += new System.EventHandler(this.Button_Next_Click);
            this.Button_Next.MouseEnter += new System.EventHandler(this.PictureBox_Close_MouseEnter);
            // 
            // CheckBox_Bottom
            // 
            this.CheckBox_Bottom.AutoSize = true;
            this.CheckBox_Bottom.Location = new System.Drawing.Point(3, 2);
            this.CheckBox_Bottom.Name = "CheckBox_Bottom";
            this.CheckBox_Bottom.Size = new System.Drawing.Size(173, 17);
            this.CheckBox_Bottom.TabIndex = 4;
            this.CheckBox_Bottom.Text = "Dont show any more messages";
            this.CheckBox_Bottom.UseVisualStyleBackColor = true;
            this.CheckBox_Bottom.MouseLeave += new System.EventHandler(this.PictureBox_Close_MouseLeave);
            this.CheckBox_Bottom.MouseEnter += new System.EventHandler(this.PictureBox_Close_MouseEnter);
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Button_Cancel.Location = new System.Drawing.Point(77, 74);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new System.Drawing.Size(110, 22);
            this.Button_Cancel.TabIndex = 3;
            this.Button_Cancel.Text = "Hidden Cancel Button";
            this.Button_Cancel.UseVisualStyleBackColor = true;
            // 
            // Panel_Top
            // 
            this.Panel_Top.Controls.Add(this.Label_Title);
            this.Panel_Top.Controls.Add(this.PictureBox_Close);
            this.Panel_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.Panel_Top.Location = new System.Drawing.Point(3, 3);
            this.Panel_Top.Name = "Panel_Top";
            this.Panel_Top.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.Panel_Top.Size = new System.Drawing.Size(273, 20);
            this.Panel_Top.TabIndex = 2;
            this.Panel_Top.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.Panel_Top.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // Label_Title
            // 
            this.Label_Title.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Label_Title.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_Title.Location = new System.Drawing.Point(0, 0);
            this.Label_Title.Name = "Label_Title";
            this.Label_Title.Size = new System.Drawing.Size(255, 18);
            this.Label_Title.TabIndex = 3;
            this.Label_Title.Text = "label1";
            this.Label_Title.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.Label_Title.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // Panel_Background
            // 
            this.Panel_Background.Controls.Add(this.Panel_Main);
            this.Panel_Background.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel_Background.Location = new System.Drawing.Point(0, 0);
            this.Panel_Background.Name = "Panel_Background";
            this.Panel_Background.Padding = new System.Windows.Forms.Padding(11, 11, 10, 10);
            this.Panel_Background.Size = new System.Drawing.Size(300, 200);
            this.Panel_Background.TabIndex = 2;
            this.Panel_Background.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.Panel_Background.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HelpPopups_MouseMove);
            this.Panel_Background.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            // 
            // HelpPopups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.HotPink;
            this.CancelButton = this.Button_Cancel;
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.Controls.Add(this.Panel_Background);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HelpPopups";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Popup Message";
            this.TransparencyKey = System.Drawing.Color.HotPink;
            this.Load += new System.EventHandler(this.HelpPopups_Load);
            this.MouseEnter += new System.EventHandler(this.HelpPopups_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.HelpPopups_MouseLeave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HelpPopups_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox_Close)).EndInit();
            this.Panel_Main.ResumeLayout(false);
            this.Panel_Bottom.ResumeLayout(false);
            this.Panel_Bottom.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.Panel_Top.ResumeLayout(false);
            this.Panel_Background.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// When we are loading up, create the path, create the timer, and hook up the simple events to it.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void HelpPopups_Load(object sender, System.EventArgs e)
        {
            outline_path = new GraphicsPath();

            timer = new System.Windows.Forms.Timer();
            timer.Enabled = true;
            timer.Interval = 1;
            timer.Tick += new EventHandler(this.TransitionTimer);

            Panel_Background.Paint += new PaintEventHandler(Panel_Background_Paint);
        }

        /// <summary>
        /// When we close, remove our event handlers.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void HelpPopups_FormClosing(object sender, FormClosingEventArgs e)
        {
            Owner.Move -= new System.EventHandler(this.UpdatePosition);
            Owner.Resize -= new System.EventHandler(this.UpdatePosition);
        }

        /// <summary>
        /// Updates the position of the popup.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void UpdatePosition(object sender, System.EventArgs e)
        {
            Point loc = popup_position(_popup_index);
            Top = loc.Y;
            Left = loc.X;

            Panel_Background.Refresh();
        }
        #endregion

        #region Button Event Handlers
        /// <summary>
        /// When hovering over the close button inside the popup, highlight it as a clickable link.
        /// </summary>
        /// <param name="sender">picturebox that was hovered over</param>
        /// <param name="e">unused</param>
        private void PictureBox_Close_MouseEnter(object sender, System.EventArgs e)
        {
            HelpPopups_MouseEnter(null, null);
            Cursor = System.Windows.Forms.Cursors.Hand;
        }

        /// <summary>
        /// When the mouse leaves the close button, un highlight it.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void PictureBox_Close_MouseLeave(object sender, System.EventArgs e)
        {
            HelpPopups_MouseLeave(null, null);
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// If we click the close box, pause the popups and raise the closed event.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void PictureBox_Close_MouseClick(object sender, MouseEventArgs e)
        {
            Pause();

            if (Closed != null)
                Closed(this, new EventArgs(_popup_index, popups[_popup_index].Title, 
                    popups[_popup_index].Text, CheckBox_Bottom.Checked));
        }

        /// <summary>
        /// When we click the previous popup button, start up the transition timer
        /// so we can transition backwards to the prevoius popup. If we have the dont show
        /// anymore messages check box on, close instead.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void Button_Prev_Click(object sender, System.EventArgs e)
        {
            if (CheckBox_Bottom.Checked)
            {
                PictureBox_Close_MouseClick(null, null);
            }
            else
            {
                _transition_state = 0;
                _transition_direction = 0;
                timer.Start();
            }
        }

        /// <summary>
        /// When we click the next popup button, start up the transition timer
        /// so we can transition forwards to the next popup. If we have the dont show
        /// anymore messages check box on, close instead.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void Button_Next_Click(object sender, System.EventArgs e)
        {
            if (CheckBox_Bottom.Checked)
            {
                PictureBox_Close_MouseClick(null, null);
            }
            else
            {
                _transition_state = 0;
                _transition_direction = 1;
                timer.Start();
            }
        }
        #endregion

        #region Drawing/Form Event Handlers
        /// <summary>
        /// check to see if the mouse is over our window.
        /// a hack to make the close button seem hovered on when moused over anywhere.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void HelpPopups_MouseEnter(object sender, System.EventArgs e)
        {
            HelpPopups_MouseMove(null, null);
        }

        /// <summary>
        /// check to see if the mouse is over our window.
        /// a hack to make the close button seem hovered on when moused over anywhere.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void HelpPopups_MouseLeave(object sender, System.EventArgs e)
        {
            HelpPopups_MouseMove(null, null);
        }

        /// <summary>
        /// check to see if the mouse is over our window.
        /// a hack to make the close button seem hovered on when moused over anywhere.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void HelpPopups_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = PointToClient(Control.MousePosition);
            if(outline_path.IsVisible(p))
            {
                if (Panel_Main.BackColor != Color.Khaki)
                {
                    Panel_Main.BackColor = Color.Khaki;
                    Panel_Background.Refresh();
                }
            }
            else
            {
                if (Panel_Main.BackColor != Color.Beige)
                {
                    Panel_Main.BackColor = Color.Beige;
                    Panel_Background.Refresh();
                }
            }
        }

        /// <summary>
        /// Draws the main popup. This uses double buffering since info boxes have a strange aliasing problem.
        /// </summary>
        /// <param name="sender">unused, should be Panel_Background.</param>
        /// <param name="e">arguments of what we are drawing to, should be Panel_Background.Graphics</param>
        private void Panel_Background_Paint(object sender, PaintEventArgs e)
        {
            Bitmap doubleBuffer = new Bitmap(Panel_Background.Width, Panel_Background.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(doubleBuffer);


            // stop popup line position from falling off the main popup
            if (_loc_offset_x > Width / 2 - 19)
                _loc_offset_x = Width / 2 - 19;
            if (_loc_offset_x < -(Width / 2 - 19))
                _loc_offset_x = -(Width / 2 - 19);
            if (_loc_offset_y > Height / 2 - 19)
                _loc_offset_y = Height / 2 - 19;
            if (_loc_offset_y < -(Height / 2 - 19))
                _loc_offset_y = -(Height / 2 - 19);

            outline_path.Dispose();
            outline_path = new GraphicsPath();
            if (_loc_position == Positions.Left)
            {
                outline_path.AddLine(10, 10, Width - 10, 10);
                outline_path.AddLine(Width - 10, 10, Width - 10, Height - 10);
                outline_path.AddLine(Width - 10, Height - 10, 10, Height - 10);
                outline_path.AddLine(10, Height - 10, 10, Height / 2 + 9 + _loc_offset_y);
                outline_path.AddLine(10, Height / 2 + 9 + _loc_offset_y, 1, Height / 2 + _loc_offset_y);
                outline_path.AddLine(1, Height / 2 + _loc_offset_y, 10, Height / 2 - 9 + _loc_offset_y);
                outline_path.AddLine(10, Height / 2 - 9 + _loc_offset_y, 10, 10);
            }
            else if (_loc_position == Positions.Right)
            {
                outline_path.AddLine(10, 10, Width - 10, 10);
                outline_path.AddLine(Width - 10, 10, Width - 10, Height / 2 - 9 + _loc_offset_y);
                outline_path.AddLine(Width - 10, Height / 2 - 9 + _loc_offset_y, Width - 1, Height / 2 + _loc_offset_y);
                outline_path.AddLine(Width - 1, Height / 2 + _loc_offset_y, Width - 10, Height / 2 + 9 + _loc_offset_y);
                outline_path.AddLine(Width - 10, Height / 2 + 9 + _loc_offset_y, Width - 10, Height - 10);
                outline_path.AddLine(Width - 10, Height - 10, 10, Height - 10);
                outline_path.AddLine(10, Height - 10, 10, 10);
            }
            else if (_loc_position == Positions.Top)
            {
                outline_path.AddLine(10, 10, Width / 2 - 9 + _loc_offset_x, 10);
                outline_path.AddLine(Width / 2 - 9 + _loc_offset_x, 10, Width / 2 + _loc_offset_x, 1);
                outline_path.AddLine(Width / 2 + _loc_offset_x, 1, Width / 2 + 9 + _loc_offset_x, 10);
                outline_path.AddLine(Width / 2 + 9 + _loc_offset_x, 10, Width - 10, 10);
                outline_path.AddLine(Width - 10, 10, Width - 10, Height - 10);
                outline_path.AddLine(Width - 10, Height - 10, 10, Height - 10);
                outline_path.AddLine(10, Height - 10, 10, 10);
            }
            else if (_loc_position == Positions.Bottom)
            {
                outline_path.AddLine(10, 10, Width - 10, 10);
                outline_path.AddLine(Width - 10, 10, Width - 10, Height - 10);
                outline_path.AddLine(Width - 10, Height - 10, Width / 2 + 9 + _loc_offset_x, Height - 10);
                outline_path.AddLine(Width / 2 + 9 + _loc_offset_x, Height - 10, Width / 2 + _loc_offset_x, Height - 1);
                outline_path.AddLine(Width / 2 + _loc_offset_x, Height - 1, Width / 2 - 9 + _loc_offset_x, Height - 10);
                outline_path.AddLine(Width / 2 - 9 + _loc_offset_x, Height - 10, 10, Height - 10);
                outline_path.AddLine(10, Height - 10, 10, 10);
            }
            else
            {
                outline_path.AddLine(10, 10, Width - 10, 10);
                outline_path.AddLine(Width - 10, 10, Width - 10, Height - 10);
                outline_path.AddLine(Width - 10, Height - 10, 10, Height - 10);
                outline_path.AddLine(10, Height - 10, 10, 10);
            }
            outline_path.CloseFigure();

            Color c = Panel_Main.BackColor;
            SolidBrush brush = new SolidBrush(c);
            g.FillPath(brush, outline_path);
            Color c2 = Color.DimGray;
            Pen pen = new Pen(c2, 1.0f);
            g.DrawPath(pen, outline_path);

            //double buffer, draw behind all controls
            e.Graphics.DrawImage(doubleBuffer, 0, 0);
            g.Dispose();
            doubleBuffer.Dispose();
            brush.Dispose();
            pen.Dispose();
        }
        #endregion
    }
}

/*
 * Shows a fixed-size modal message dialog with one or two buttons and an optional check box, and
 * reports which button closed it. Each constructor builds the controls and then runs setup, which
 * stores the texts, relabels the buttons for the chosen MessageBoxButtons value and sizes the form
 * from measured text. The instance Show methods build a fresh dialog, show it modally, copy its
 * check-box state into this instance's CheckState and dispose it; the static ShowMessage methods
 * do the same but drop the check-box state. The check-box state is tracked by the CheckedChanged
 * handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
	public class MyMessageBox : System.Windows.Forms.Form
	{
		MessageBoxButtons _buttons;
		string _title;
		string _message;
		string _checkText;
		bool _checkState;

		/// <summary>
		/// Needs the title, message and check-box texts and the final Panel_Buttons width already
		/// set. Example: a title measuring 120 is raised to 200; the message wrapped at 380
		/// measures 300x40, giving 302x42; 220 &lt; 302, so width = 360; height = (int)(42*1.25) +
		/// 50 + 40 = 142.
		/// </summary>
		private void set_size()
		{
			Graphics g = null;
			g = CreateGraphics();
			g.PageUnit = GraphicsUnit.Pixel;
	
			SizeF size_title = g.MeasureString(this.Text,Font);
			int title_width = (int)size_title.Width;
			if(title_width < 200)
				title_width = 200;

			int label_height = 0;
			int label_width = 0;

			// Long titles set the message wrap width to title_width + 40 instead of the fixed 380.
			if(title_width > 350)
			{
				SizeF size_label = g.MeasureString(Label_Message.Text,Label_Message.Font,title_width+40);
				label_width = (int)size_label.Width;
				SizeF label_size = g.MeasureString(Label_Message.Text,Label_Message.Font,title_width+40);
				label_height = (int)label_size.Height;
			}
			else
			{
				SizeF label_size = g.MeasureString(Label_Message.Text,Label_Message.Font,380);
				label_width = (int)label_size.Width+2;
				SizeF label_size2 = g.MeasureString(Label_Message.Text,Label_Message.Font,380);
				label_height = (int)label_size2.Height + 2;
			}

			int width = 0;
			if(title_width+20 > label_width)
				width = title_width + 50;
			else 
				width = label_width + 58;

			SizeF size_cb = g.MeasureString(CheckBox_1.Text,CheckBox_1.Font,350);
			int cb_width = (int)size_cb.Width + 2;
			// Keeps room for the check box, the button panel and a 30-pixel margin on one row.
			if(width < cb_width + Panel_Buttons.Width + 30)
				width = cb_width + Panel_Buttons.Width + 30;
			if(width < 250)
				width = 250;
	
			int height = (int)(label_height *1.25) + 50 + Panel_Bottom.Height;
			if(height < 130)
				height = 130;

			this.Width = width;
			this.Height = height;
			g.Dispose();
		}	
		/// <summary>
		/// Maps the buttons value to labels and DialogResults; values not handled here throw, and
		/// the constructor then disposes the form.
		/// </summary>
		private void set_buttons()
		{
			if(_buttons == MessageBoxButtons.OK)
			{
				Button_OK.Text = "OK";
				Button_OK.DialogResult = DialogResult.OK;
				Button_OK.Focus();

				Button_Cancel.Visible = false;
				// Hiding Cancel shrinks the panel by the gap between the two buttons' left edges;
				// with the designer positions that gap is 91, so 186 becomes 95.
				Panel_Buttons.Width = Panel_Buttons.Width - (Button_Cancel.Left - Button_OK.Left);
			}
			else if(_buttons == MessageBoxButtons.OKCancel)
			{
				Button_OK.Text = "OK";
				Button_Cancel.Text = "Cancel";
				Button_OK.DialogResult = DialogResult.OK;
				Button_Cancel.DialogResult = DialogResult.Cancel;
				Button_Cancel.Focus();
			}
			else if(_buttons == MessageBoxButtons.YesNo)
			{
				Button_OK.Text = "Yes";
				Button_Cancel.Text = "No";
				Button_OK.DialogResult = DialogResult.Yes;
				Button_Cancel.DialogResult = DialogResult.No;
				Button_Cancel.Focus();
			}
			else if(_buttons == MessageBoxButtons.RetryCancel)
			{
				Button_OK.Text = "Retry";
				Button_Cancel.Text = "Cancel";
				Button_OK.DialogResult = DialogResult.Retry;
				Button_Cancel.DialogResult = DialogResult.Cancel;
				Button_Cancel.Focus();
			}
			else
			{
				throw new Exception("MessageBoxButton type not supported: " + _buttons.ToString());
			}
		}
		/// <summary>
		/// The order matters: set_buttons changes Panel_Buttons.Width, which set_size reads.
		/// </summary>
		private void setup(string message, string title, string check_text,MessageBoxButtons buttons)
		{

			// The title is stored with a leading space, and that stored form is what Title
			// returns.
			_title = " " + title;
			Text = _title;
			_message = message;
			Label_Message.Text = message;

			_checkText = check_text;
			_checkState = false;

			// An empty check_text leaves the check box hidden, as the designer sets it; a null one
			// throws at Length.
			if(check_text.Length != 0)
			{
				CheckBox_1.Visible = true;
				CheckBox_1.Text = check_text;
			}

			_buttons = buttons;
			set_buttons();

			set_size();
		}
		/// <summary>
		/// Each constructor follows the same pattern: if setup throws, the finally block disposes
		/// the form before the exception leaves.
		/// </summary>
		public MyMessageBox(string message, string title, string check_text,MessageBoxButtons buttons)
		{
			bool constructed = false;
			try
			{	   
				InitializeComponent();
				setup(message, title, check_text, buttons);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}
		}
		public MyMessageBox(string message, string title, string check_text)
		{
			bool constructed = false;
			try
			{	   
				InitializeComponent();
				setup(message, title, check_text, MessageBoxButtons.OK);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}
		}
		public MyMessageBox(string message, string title, MessageBoxButtons buttons)
		{
			bool constructed = false;
			try
			{	   
				InitializeComponent();
				setup(message, title, "", buttons);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}
		}
		public MyMessageBox(string message, string title)
		{
			bool constructed = false;
			try
			{	   
				InitializeComponent();
				setup(message, title, "", MessageBoxButtons.OK);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}
		}
		public MyMessageBox(string message)
		{
			bool constructed = false;
			try
			{	   
				InitializeComponent();
				setup(message, "", "", MessageBoxButtons.OK);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}

		}
		public MyMessageBox()
		{
			bool constructed = false;
			try
			{	   
				InitializeComponent();
				setup("", "", "", MessageBoxButtons.OK);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}
		}
		/// <summary>
		/// A fresh dialog is shown each time; this instance keeps only the check-box result, in
		/// CheckState.
		/// </summary>
		public DialogResult Show(string message, string title, string check_text,MessageBoxButtons buttons)
		{
			MyMessageBox msg = new MyMessageBox(message, title, check_text, buttons);
			DialogResult dr = msg.ShowDialog();
			_checkState = msg.CheckState;
			msg.Dispose();
			return dr;
		}
		public DialogResult Show(string message, string title, string check_text)
		{
			MyMessageBox msg = new MyMessageBox(message, title, check_text);
			DialogResult dr = msg.ShowDialog();
			_checkState = msg.CheckState;
			msg.Dispose();
			return dr;
		}
		public DialogResult Show(string message, string title, MessageBoxButtons buttons)
		{
			MyMessageBox msg = new MyMessageBox(message, title, buttons);
			DialogResult dr = msg.ShowDialog();
			_checkState = msg.CheckState;
			msg.Dispose();
			return dr;
		}
		public DialogResult Show(string message, string title)
		{
			MyMessageBox msg = new MyMessageBox(message, title);
			DialogResult dr = msg.ShowDialog();
			_checkState = msg.CheckState;		
			msg.Dispose();
			return dr;
		}
		public DialogResult Show(string message)
		{
			MyMessageBox msg = new MyMessageBox(message);
			DialogResult dr = msg.ShowDialog();
			_checkState = msg.CheckState;
			msg.Dispose();
			return dr;
		}
		/// <summary>
		/// Reuses the stored message, title and check text with an OK button only.
		/// </summary>
		public DialogResult Show()
		{
			MyMessageBox msg = new MyMessageBox(_message, _title, _checkText, MessageBoxButtons.OK);
			DialogResult dr = msg.ShowDialog();
			_checkState = msg.CheckState;
			msg.Dispose();
			return dr;	
		}
		/// <summary>
		/// The static forms return only the DialogResult; the check-box state is lost when the
		/// dialog is disposed.
		/// </summary>
		public static DialogResult ShowMessage(string message, string title, string check_text, MessageBoxButtons buttons)
		{
			MyMessageBox msg = new MyMessageBox(message, title, check_text, buttons);
			DialogResult dr = msg.ShowDialog();
			msg.Dispose();
			return dr;
		}
		public static DialogResult ShowMessage(string message, string title, string check_text)
		{
			MyMessageBox msg = new MyMessageBox(message, title, check_text);
			DialogResult dr = msg.ShowDialog();
			msg.Dispose();
			return dr;
		}
		public static DialogResult ShowMessage(string message, string title, MessageBoxButtons buttons)
		{
			MyMessageBox msg = new MyMessageBox(message, title, buttons);
			DialogResult dr = msg.ShowDialog();
			msg.Dispose();
			return dr;
		}
		public static DialogResult ShowMessage(string message, string title)
		{
			MyMessageBox msg = new MyMessageBox(message, title);
			DialogResult dr = msg.ShowDialog();
			msg.Dispose();
			return dr;
		}
		public static DialogResult ShowMessage(string message)
		{
			MyMessageBox msg = new MyMessageBox(message);
			DialogResult dr = msg.ShowDialog();
			msg.Dispose();
			return dr;
		}
		#region Windows Form Designer generated code

		private System.Windows.Forms.Panel Panel_Bottom;
		private System.Windows.Forms.Panel Panel_Buttons;
		private System.Windows.Forms.Button Button_Cancel;
		private System.Windows.Forms.Button Button_OK;
		private System.Windows.Forms.CheckBox CheckBox_2;
		private System.Windows.Forms.CheckBox CheckBox_1;
		private System.Windows.Forms.Label Label_Message;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by CheckBox_1_CheckedChanged, or copied from the shown dialog by the Show methods.
		/// </summary>
		public bool CheckState
		{ get { return _checkState; } }

		public string Title{ get{ return _title;} set{ _title = value;}}
		public string Message{ get{ return _message;} set{ _message = value; }}
		public string CheckText{ get{ return _checkText;} set{ _checkText = value; }}
		/// <summary>
		/// Builds the controls: the message label fills the form above a bottom panel that holds
		/// the check boxes and a right-docked panel holding both buttons.
		/// </summary>
		private void InitializeComponent()
		{
			Panel_Bottom = new System.Windows.Forms.Panel();
			Panel_Buttons = new System.Windows.Forms.Panel();
			Button_Cancel = new System.Windows.Forms.Button();
			Button_OK = new System.Windows.Forms.Button();
			CheckBox_2 = new System.Windows.Forms.CheckBox();
			CheckBox_1 = new System.Windows.Forms.CheckBox();
			Label_Message = new System.Windows.Forms.Label();
			Panel_Bottom.SuspendLayout();
			Panel_Buttons.SuspendLayout();
			SuspendLayout();
			// 
			// Panel_Bottom
			// 
			Panel_Bottom.Controls.Add(Panel_Buttons);
			Panel_Bottom.Controls.Add(CheckBox_2);
			Panel_Bottom.Controls.Add(CheckBox_1);
			Panel_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			Panel_Bottom.Location = new System.Drawing.Point(0, 34);
			Panel_Bottom.Name = "Panel_Bottom";
			Panel_Bottom.Size = new System.Drawing.Size(208, 40);
			Panel_Bottom.TabIndex = 15;
			// 
			// Panel_Buttons
			// 
			Panel_Buttons.Controls.Add(Button_Cancel);
			Panel_Buttons.Controls.Add(Button_OK);
			Panel_Buttons.Dock = System.Windows.Forms.DockStyle.Right;
			Panel_Buttons.Location = new System.Drawing.Point(22, 0);
			Panel_Buttons.Name = "Panel_Buttons";
			Panel_Buttons.Size = new System.Drawing.Size(186, 40);
			Panel_Buttons.TabIndex = 12;
			// 
			// Button_Cancel
			// 
			Button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Button_Cancel.Location = new System.Drawing.Point(92, 8);
			Button_Cancel.Name = "Button_Cancel";
			Button_Cancel.Size = new System.Drawing.Size(85, 24);
			Button_Cancel.TabIndex = 9;
			Button_Cancel.Text = "Cancel ";
			Button_Cancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			Button_Cancel.UseVisualStyleBackColor = true;
			// 
			// Button_OK
			// 
			Button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			Button_OK.Location = new System.Drawing.Point(1, 8);
			Button_OK.Name = "Button_OK";
			Button_OK.Size = new System.Drawing.Size(85, 24);
			Button_OK.TabIndex = 8;
			Button_OK.Text = "OK";
			Button_OK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			Button_OK.UseVisualStyleBackColor = true;
			// 
			// CheckBox_2
			// 
			CheckBox_2.AutoSize = true;
			CheckBox_2.Location = new System.Drawing.Point(191, 5);
			CheckBox_2.Name = "CheckBox_2";
			CheckBox_2.Size = new System.Drawing.Size(118, 17);
			CheckBox_2.TabIndex = 11;
			CheckBox_2.Text = "Second Check Box";
			CheckBox_2.UseVisualStyleBackColor = true;
			CheckBox_2.Visible = false;
			// 
			// CheckBox_1
			// 
			CheckBox_1.AutoSize = true;
			CheckBox_1.Location = new System.Drawing.Point(6, 12);
			CheckBox_1.Name = "CheckBox_1";
			CheckBox_1.Size = new System.Drawing.Size(78, 17);
			CheckBox_1.TabIndex = 10;
			CheckBox_1.Text = "Check Box";
			CheckBox_1.UseVisualStyleBackColor = true;
			CheckBox_1.Visible = false;
			CheckBox_1.CheckedChanged += new System.EventHandler(this.CheckBox_1_CheckedChanged);
			// 
			// Label_Message
			// 
			Label_Message.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			Label_Message.Dock = System.Windows.Forms.DockStyle.Fill;
			Label_Message.Location = new System.Drawing.Point(0, 0);
			Label_Message.Name = "Label_Message";
			Label_Message.Padding = new System.Windows.Forms.Padding(8);
			Label_Message.Size = new System.Drawing.Size(208, 34);
			Label_Message.TabIndex = 16;
			Label_Message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MyMessageBox
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(208, 74);
			ControlBox = false;
			Controls.Add(Label_Message);
			Controls.Add(Panel_Bottom);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "MyMessageBox";
			ShowIcon = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "Message";
			TopMost = true;
			Load += new System.EventHandler(this.MyMessageBox_Load);
			Panel_Bottom.ResumeLayout(false);
			Panel_Bottom.PerformLayout();
			Panel_Buttons.ResumeLayout(false);
			ResumeLayout(false);

		}
		private void MyMessageBox_Load(object sender, EventArgs e)
		{
		
		}

		/// <summary>
		/// Counts as checked only while the check box is visible, so a hidden box always reports
		/// false.
		/// </summary>
		private void CheckBox_1_CheckedChanged(object sender, System.EventArgs e)
		{
			if(CheckBox_1.Visible == true && CheckBox_1.Checked == true)
				_checkState = true;
			else
				_checkState = false;
		}
		/// <summary>
		/// Disposes the component container, and the finally block calls the base even if that
		/// throws.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				try
				{
					if( components != null )
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#endregion
	}
}

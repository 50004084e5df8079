/*
 * Draws a combo box whose entries can show a picture from an ImageList beside their text. In
 * DropDownList style the control paints its own closed face: OnPaint renders the frame and button
 * into an off-screen bitmap, then draws the selected item on top. The open list is owner-drawn
 * through OnDrawItem, and both paths share draw_item. The mouse and focus handlers update
 * _comboState and repaint, and OnPaint reads that state to pick the button look.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace CustomControls
{
	public partial class ImageComboBox : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// Entry type for Items; an ImageIndex outside the ImageList's range, such as the default
		/// -1, shows text only.
		/// </summary>
		public class ImageComboBoxItem
		{
			private string _text;
			private int _imageIndex;
			public ImageComboBoxItem(string text, int imageIndex) 
			{
				_text = text;
				_imageIndex = imageIndex;
			}
			public ImageComboBoxItem(string text) : this (text,-1){}
			public ImageComboBoxItem() : this (""){}
	
			public string Text
			{ get { return _text; } set { _text = value; } }
			public int ImageIndex
			{ get { return _imageIndex; } set { _imageIndex = value; } }

			/// <summary>
			/// The base ComboBox shows an item by its ToString, so this text is what is drawn and
			/// matched.
			/// </summary>
			public override string ToString()
			{
				return _text;
			}
		}
		private System.Windows.Forms.ImageList _images;
		public System.Windows.Forms.ImageList Images
		{ get { return _images; } set { _images = value; Refresh();} }

		/// <summary>
		/// UserPaint is turned on only for DropDownList, so OnPaint's custom face runs only in that
		/// style; other styles fall back to native painting of the edit area.
		/// </summary>
		public System.Windows.Forms.ComboBoxStyle DropDownStyle 
		{ get {return base.DropDownStyle; } set { base.DropDownStyle = value; if(DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDownList){ SetStyle(ControlStyles.UserPaint,true); } else { SetStyle(ControlStyles.UserPaint,false); } Refresh(); }}
		public bool Enabled 
		{ get{ return base.Enabled; } set{ base.Enabled = value; Refresh();}}

		/// <summary>
		/// True on Win32NT with an OS version of 6.0 or later, which selects the push-button style
		/// in OnPaint.
		/// </summary>
		private Boolean _isVista;
		/// <summary>
		/// Normal, Hot, Pressed or Disabled; set by the mouse overrides and OnPaint, read by
		/// OnPaint.
		/// </summary>
		ComboBoxState _comboState;

		public ImageComboBox() 
		{
			// If any step throws, the finally block disposes the half-built control and the
			// exception still propagates.
			bool constructed = false;
			try
			{	   
                this.InitializeComponent();		
			    this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			    this.Images = new System.Windows.Forms.ImageList();
			    // Assigned after DrawMode and Images so the setter's Refresh finds both ready.
			    this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

				this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            
				if((Environment.OSVersion.Version.CompareTo(new Version("6.0.0")) >= 0) && (Environment.OSVersion.Platform == PlatformID.Win32NT))
					this._isVista = true;
				else
					this._isVista = false;
				_comboState = ComboBoxState.Normal;

             	// Both focus changes repaint the face.
             	this.GotFocus += new EventHandler(ImageComboBox_LostFocus);
				this.LostFocus += new EventHandler(ImageComboBox_LostFocus);
				constructed = true;
			}
			finally
			{
				if(!constructed)
					base.Dispose(true);
			}
		}
	
		/// <summary>
		/// Fills a downward triangle centred in rect; for a 13x20 rect at (0,0) the corners are
		/// (3,9), (10,9) and the apex (6,13).
		/// </summary>
		private void draw_arrow(Graphics g, Rectangle rect)
		{
			Point start = new Point(rect.X + 3, rect.Y + rect.Height/2 - 1);
			Point end = new Point(rect.X + rect.Width - 3, rect.Y + rect.Height/2 - 1);
			Point up = new Point(rect.X + rect.Width/2, rect.Y + rect.Height/2 + 3);
	
			Point[] points = new Point[] {start, end, up };
			Color col = System.Drawing.SystemColors.ControlText;
			SolidBrush brush = new SolidBrush(col);
			g.FillPolygon(brush, points);	
			brush.Dispose();
		}
		/// <summary>
		/// A negative index, meaning no selection, draws nothing. Text starts after the ImageList's
		/// ImageSize width plus 2 even when no image is drawn, so labels line up; an image 16 high
		/// in a 20-high rect is drawn 2 pixels down.
		/// </summary>
		private void draw_item(Graphics g, Rectangle rect, int index)
		{
			if(index < 0)
				return;

			object item = Items[index];
			ImageComboBoxItem image_item = item as ImageComboBoxItem;
			if(image_item != null && image_item.ImageIndex >= 0 && image_item.ImageIndex < Images.Images.Count)
			{
				Image image = Images.Images[image_item.ImageIndex];
				g.DrawImage(image, rect.X, rect.Y + (rect.Height - image.Height)/2, image.Width, image.Height);
			}
			Point text_pos = new Point(rect.X + Images.ImageSize.Width + 2, rect.Y + (rect.Height - Font.Height)/2);
			SolidBrush brush = new SolidBrush(ForeColor);
			g.DrawString(item.ToString(), Font, brush, text_pos);
			brush.Dispose();
		}
		protected void ImageComboBox_LostFocus(object sender, EventArgs e)
		{
			Refresh();
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		 
			// Grown by one pixel on each side so the renderer's border covers the clip edges.
			Rectangle rect_clip = Rectangle.Inflate(e.ClipRectangle,1,1);
			Bitmap backBuffer = new Bitmap(this.Width,this.Height);
			Graphics g = Graphics.FromImage(backBuffer);

			// Disabled overrides the mouse state here.
			if(!Enabled)
				_comboState = ComboBoxState.Disabled;

			if(ComboBoxRenderer.IsSupported)
			{
				if(_isVista)
				{
					PushButtonState state = PushButtonState.Normal;

					if(_comboState == ComboBoxState.Disabled)
					{
						state = PushButtonState.Disabled;
					}
					else if(_comboState == ComboBoxState.Hot)
					{
						state = PushButtonState.Hot;
					}
					else if(_comboState == ComboBoxState.Pressed)
					{
						state = PushButtonState.Pressed;
					}
					ButtonRenderer.DrawButton(g,rect_clip,state);
					// The button strip is one scroll-bar width from the clip's right edge, inset
					// so the drawn arrow sits inside the push-button frame.
					Rectangle rect_btn = new Rectangle(e.ClipRectangle.Right - SystemInformation.VerticalScrollBarWidth + 1,
						e.ClipRectangle.Top,
						SystemInformation.VerticalScrollBarWidth - 4,
						e.ClipRectangle.Height);
					rect_clip = rect_btn;
					draw_arrow(g,rect_clip);
				}
				else
				{
					ComboBoxRenderer.DrawTextBox(g,rect_clip,_comboState);
					Rectangle rect_btn = new Rectangle(e.ClipRectangle.Right - SystemInformation.VerticalScrollBarWidth,
						e.ClipRectangle.Top,
						SystemInformation.VerticalScrollBarWidth,
						e.ClipRectangle.Height);
					rect_clip = rect_btn;
					ComboBoxRenderer.DrawDropDownButton(g,rect_clip,_comboState);
				}		
			}
			else
			{
				int x = e.ClipRectangle.Left;
				int y = e.ClipRectangle.Top;
				int w = e.ClipRectangle.Width;
				int h = e.ClipRectangle.Height;
				Pen pen = new Pen(System.Drawing.SystemBrushes.ControlDark);
				g.DrawRectangle(pen, x, y, w, h);
				pen.Dispose();
				Color col = System.Drawing.Color.White;
				SolidBrush brush = new SolidBrush(col);
				g.FillRectangle(brush, x+1, y+1, w-1, h-1);
				brush.Dispose();
			}
			// Item area: 2 pixels in from the left and top, ending before the button strip.
			Rectangle rect = new Rectangle(2,2,this.Width-SystemInformation.VerticalScrollBarWidth-2,this.Height-4);
			rect_clip = rect;
			draw_item(g,rect_clip,this.SelectedIndex);
			// The finished bitmap is copied in one call.
			e.Graphics.DrawImage(backBuffer, 0, 0);
			g.Dispose();
			backBuffer.Dispose();
		}
	
		/// <summary>
		/// Paints each row of the open list; a focus rectangle is added only in DropDown style.
		/// </summary>
		protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
		{
			e.DrawBackground();       
			Rectangle rect = e.Bounds;
			draw_item(e.Graphics,rect,e.Index);
			if(this.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown)
				e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_comboState = ComboBoxState.Pressed;
			Invalidate();
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			_comboState = ComboBoxState.Hot;
			Invalidate();
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			_comboState = ComboBoxState.Normal;
			Invalidate();
		}
		/// <summary>
		/// Going through OnMouseEnter returns the state to Hot, since the pointer is still over the
		/// control after release.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			OnMouseEnter(e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			// Dragging out of the client area with the left button down drops a Pressed state back
			// to Normal.
			if(e.Button == MouseButtons.Left)
			{
				Point p = e.Location;
				Rectangle r = this.ClientRectangle;
				if(!r.Contains(p))
					if(_comboState == ComboBoxState.Pressed)
						OnMouseLeave(e);
			}
		}
		#region Windows Form Designer generated code
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
		}
		/// <summary>
		/// Disposes the component container first, and the finally block calls the base even if
		/// that throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				if (components != null)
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

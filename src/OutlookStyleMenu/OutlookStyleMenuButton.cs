/*
 * Holds one menu button's text, image, visibility, selection state and integer key, plus a screen
 * rectangle and an owning menu that OutlookStyleMenuButtonCollection sets and reads for hit
 * testing. Hiding a button empties its rectangle, and selecting or deselecting it writes through
 * to the owner's SelectedButton. Disposing the button frees its image only when the button made
 * that image from an icon.
 */
using System;
using System.Drawing;
using System.ComponentModel;
namespace CustomControls.OutlookStyleMenu
{
	public class OutlookStyleMenuButton : IDisposable
	{
		
		public Rectangle rectangle;
		public bool isLarge;
		/// <summary>
		/// Replaced by the collection's Add with the menu the button is added to, and Selected
		/// writes through this reference.
		/// </summary>
		public OutlookStyleMenu owner = new OutlookStyleMenu();
		/// <summary>
		/// Matched by the collection's GetByKey and Move(key, index); of the constructors, only the
		/// three-argument one sets a value other than 0.
		/// </summary>
		public int Key = 0;
		
		private ButtonState state = ButtonState.Passive;
		private Image _Image;
		private string _Text;
		private bool _Visible = true;
		private bool _Selected;
		private bool _ImageFromIcon;
		
		private bool disposedValue = false;
		public OutlookStyleMenuButton(string text, Image image, int key)
		{
			Text = text;
			Image = image;
			Key = key;
		}
		
		public OutlookStyleMenuButton(string text, Icon icon)
		{
			Text = text;
			Image = icon.ToBitmap();
			// Set after Image because the Image setter clears this flag; it marks the bitmap as
			// made here, so ReleaseResources disposes it.
			_ImageFromIcon = true;
			Key = 0;
		}
		
		public OutlookStyleMenuButton(string text, Image image)
		{
			Text = text;
			Image = image;
			Key = 0;
		}
		
		public OutlookStyleMenuButton()
		{
			Text = "";
			Image = null;
			Key = 0;
		}
		
		private void ReleaseResources()
		{
			//To hide a button without disposing it, use "Visible = false" instead
			
			if (!this.disposedValue)
			{
				if (_ImageFromIcon)
				{
					_Image.Dispose();
				}
				GC.SuppressFinalize(this);
			}
			this.disposedValue = true;
		}
		#region "    Properties    "
		[CategoryAttribute("Appearance"), DescriptionAttribute("The text to show on the button")]public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;
			}
		}
		
		
		[DescriptionAttribute("Determines whether the button is visible"), CategoryAttribute("Behaviour")]public bool Visible
		{
			get
			{
				return _Visible;
			}
			set
			{
				_Visible = value;
				
				if (value == false)
				{
					// An empty rectangle makes the collection's point lookup skip this button
					// until a rectangle is assigned again.
					this.rectangle = Rectangle.Empty;
				}
			}
		}
		
		[CategoryAttribute("Behaviour"), DescriptionAttribute("Returns true if the button is currently selected")]public bool Selected
		{
			get
			{
				return _Selected;
			}
			set
			{
				_Selected = value;
				if (value == true)
				{
					owner.SelectedButton = this;
				}
				else
				{
					// Deselecting any button sets the owner's SelectedButton to null, whichever
					// button it held at the time.
					owner.SelectedButton = null;
				}
			}
		}
		
		[CategoryAttribute("Appearance"), DescriptionAttribute("The icon to show on the button (if an image is not specified)")]public Icon Icon
		{
			set
			{
				_Image = value.ToBitmap();
				_ImageFromIcon = true;
			}
		}
		
		[CategoryAttribute("Appearance"), DescriptionAttribute("The image to show on the button")]public Image Image
		{
			get
			{
				if (_Image == null)
				{
					return null;
				}
				else
				{
					return _Image;
				}
			}
			set
			{
				_Image = value;
				// An image passed in from outside is not marked as made here, so disposing the
				// button leaves it alone.
				_ImageFromIcon = false;
			}
		}
		#endregion
		
		[CategoryAttribute("Appearance"), DescriptionAttribute("Returns the button text")]public override string ToString()
		{
			return _Text;
		}
		
		#region " IDisposable Support "
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseResources();
			}
		}
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}

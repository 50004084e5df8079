/*
 * Checks by counting pixels that the combo box paints an item's image only while that item is
 * selected. Nothing selected, or the plain string selected, gives no strongly red pixels; the
 * image item gives more than 100.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace CustomControls.Tests
{
	public class ImageComboBoxTests
	{
		[Fact]
		public void SelectedItemShowsItsImage()
		{
			Bitmap red = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(red))
				g.Clear(Color.Red);
			ImageComboBox combo = new ImageComboBox();
			combo.Width = 150;
			combo.Images.ColorDepth = ColorDepth.Depth32Bit;
			combo.Images.Images.Add(red);
			combo.Items.Add(new ImageComboBox.ImageComboBoxItem("Red", 0));
			combo.Items.Add("Plain text");
			Func<Color, bool> isRed = c => c.R > 200 && c.G < 50 && c.B < 50;
			Rectangle box = new Rectangle(0, 0, combo.Width, combo.Height);

			Assert.Equal(0, Ui.Count(Ui.Render(combo), box, isRed));
			combo.SelectedIndex = 0;
			Assert.True(Ui.Count(Ui.Render(combo), box, isRed) > 100);
			combo.SelectedIndex = 1;
			Assert.Equal(0, Ui.Count(Ui.Render(combo), box, isRed));
		}
	}
}

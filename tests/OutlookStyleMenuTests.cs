/*
 * Tests the Outlook-style menu through its mouse handlers, its button collection and the drop-down
 * menu it opens. Menu builds a control with numbered buttons and draws it once, and the tests read
 * each button's rectangle and isLarge only after that draw. Centre turns a rectangle into a click
 * point. The private drop-down and tool tip fields are read by reflection so the tests can inspect
 * the menus the control opens by itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CustomControls.OutlookStyleMenu;
using Xunit;

namespace CustomControls.Tests
{
	public class OutlookStyleMenuTests
	{
		/// <summary>
		/// Button i gets key i + 1, so GetByKey(3) finds the third button.
		/// </summary>
		static OutlookStyleMenu.OutlookStyleMenu Menu(int count, int width)
		{
			OutlookStyleMenu.OutlookStyleMenu menu = new OutlookStyleMenu.OutlookStyleMenu();
			menu.Width = width;
			for (int i = 0; i < count; i++)
				menu.Buttons.Add(new OutlookStyleMenuButton("Button " + i, new Bitmap(16, 16), i + 1));
			// The bitmap is disposed at once; the tests need only the button rectangles and large
			// or small state set by this first draw.
			Ui.Render(menu).Dispose();
			return menu;
		}

		static void ShowLarge(OutlookStyleMenu.OutlookStyleMenu menu, int large)
		{
			// With 2, buttons 0 and 1 are large and the rest small, as the drop-down test checks;
			// the redraw refreshes the rectangles for the new layout.
			menu.SetButtonStackHeight(large);
			Ui.Render(menu).Dispose();
		}

		static Point Centre(OutlookStyleMenuButton button)
		{
			return new Point(button.rectangle.X + button.rectangle.Width / 2, button.rectangle.Y + button.rectangle.Height / 2);
		}

		// Clicks the drop-down button at the bottom right and returns the menu it opens.
		static ContextMenuStrip DropDown(OutlookStyleMenu.OutlookStyleMenu menu)
		{
			// A point five pixels in from the bottom-right corner hits the drop-down button; the
			// strip it opened is then read from the private field oContextMenuStrip.
			Ui.LeftClick(menu, menu.Width - 5, menu.Height - 5);
			return (ContextMenuStrip)typeof(OutlookStyleMenu.OutlookStyleMenu)
				.GetField("oContextMenuStrip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
		}

		[Fact]
		public void LeftClickOnLargeButtonSelectsItAndRaisesClickedAndChanged()
		{
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(3, 200);
			OutlookStyleMenuButton second = menu.Buttons.Item(1);
			Assert.True(second.isLarge);
			int clicked = 0, changed = 0;
			menu.ButtonClicked += delegate { clicked++; };
			menu.ButtonChanged += delegate { changed++; };

			// The first click selects the button and fires both events. The second click on the
			// same button fires only ButtonClicked, because the selection does not change.
			Point p = Centre(second);
			Ui.LeftClick(menu, p.X, p.Y);
			Assert.Same(second, menu.SelectedButton);
			Assert.Equal(1, clicked);
			Assert.Equal(1, changed);

			Ui.LeftClick(menu, p.X, p.Y);
			Assert.Equal(2, clicked);
			Assert.Equal(1, changed);
		}

		[Fact]
		public void ButtonCollectionFindsMovesCountsAndRefusesOtherTypes()
		{
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(3, 200);
			OutlookStyleMenuButtonCollection buttons = menu.Buttons;
			OutlookStyleMenuButton third = buttons.Item(2);

			Assert.Same(third, buttons.GetByKey(3));
			// A key no button has gives null.
			Assert.Null(buttons.GetByKey(9));

			Point p = Centre(third);
			Assert.Same(third, buttons.Item(p.X, p.Y));
			// A point below the control hits no button.
			Assert.Null(buttons.Item(p.X, menu.Height + 50));

			// Move takes a key and a target index: key 3 moves to index 0, and an unknown key
			// returns false.
			Assert.True(buttons.Move(3, 0));
			Assert.Equal(0, buttons.IndexOf(third));
			Assert.False(buttons.Move(9, 0));

			// A hidden button drops out of CountVisible and gets an empty rectangle, so no point
			// can hit it.
			third.Visible = false;
			Assert.Equal(2, buttons.CountVisible());
			Assert.True(third.rectangle.IsEmpty);

			// Through the non-generic IList, adding anything but a button throws
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => ((IList)buttons).Add("not a button"));
		}

		[Fact]
		public void DisposingAButtonReleasesOnlyTheImageItMadeFromAnIcon()
		{
			// Disposing the icon-built button disposes the image it made, so reading Width throws
			// ArgumentException; the bitmap passed to the other button stays usable.
			OutlookStyleMenuButton fromIcon = new OutlookStyleMenuButton("Icon", SystemIcons.Application);
			Bitmap given = new Bitmap(16, 16);
			OutlookStyleMenuButton fromImage = new OutlookStyleMenuButton("Image", given);
			Image made = fromIcon.Image;
			fromIcon.Dispose();
			fromImage.Dispose();
			Assert.Throws<ArgumentException>(() => made.Width);
			Assert.Equal(16, given.Width);
		}

		[Fact]
		public void GripGrowsAndShrinksTheMenuByWholeButtons()
		{
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(4, 200);
			ShowLarge(menu, 2);
			int height = menu.Height;

			// Drag on the grip: press at y = 2, then move to -(ButtonHeight + 5). The menu grows
			// by exactly one button height, not by the raw distance, and moving to ButtonHeight +
			// 5 restores the first height.
			Ui.Raise(menu, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 2, 0));
			Ui.Raise(menu, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 100, -menu.ButtonHeight - 5, 0));
			Assert.Equal(height + menu.ButtonHeight, menu.Height);
			Ui.Raise(menu, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 100, menu.ButtonHeight + 5, 0));
			Assert.Equal(height, menu.Height);
			// Releasing the mouse ends the resize.
			Ui.Raise(menu, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 100, 2, 0));
			Assert.False(menu.IsResizing);
		}

		[Fact]
		public void DropDownMenuListsOverflowButtonsShowsFewerAndHidesButtons()
		{
			// At 80 pixels wide with two large buttons, the test expects Button 3 and Button 4 as
			// entries 5 and 6 of the drop-down.
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(5, 80);
			ShowLarge(menu, 2);
			Assert.True(menu.Buttons.Item(1).isLarge);
			Assert.False(menu.Buttons.Item(2).isLarge);
			ContextMenuStrip strip = DropDown(menu);
			int changed = 0;
			menu.ButtonChanged += delegate { changed++; };
			try
			{
				Assert.True(strip.Items[0].Enabled);
				Assert.True(strip.Items[1].Enabled);
				Assert.Equal("Button 3", strip.Items[5].Text);
				Assert.Equal("Button 4", strip.Items[6].Text);

				int height = menu.Height;
				// Entry 1 shows one fewer large button, so the menu loses one button height.
				strip.Items[1].PerformClick();
				Assert.Equal(height - menu.ButtonHeight, menu.Height);

				ToolStripMenuItem addRemove = (ToolStripMenuItem)strip.Items[3];
				// The add/remove submenu has one entry per button, and its first entry hides
				// button 0.
				Assert.Equal(5, addRemove.DropDownItems.Count);
				addRemove.DropDownItems[0].PerformClick();
				Assert.False(menu.Buttons.Item(0).Visible);

				// Clicking a listed button selects it and raises ButtonChanged once.
				strip.Items[6].PerformClick();
				Assert.Same(menu.Buttons.Item(4), menu.SelectedButton);
				Assert.Equal(1, changed);
			}
			finally
			{
				// The strip is closed even when an assertion fails, so it does not stay open into
				// later tests.
				strip.Close();
			}
		}

		[Fact]
		public void HoveringASmallButtonAgainAfterALargeOneShowsItsToolTip()
		{
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(4, 200);
			ShowLarge(menu, 2);
			ToolTip tip = (ToolTip)typeof(OutlookStyleMenu.OutlookStyleMenu)
				.GetField("oToolTip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
			Point small = Centre(menu.Buttons.Item(2));
			Point large = Centre(menu.Buttons.Item(0));

			// A small button turns the tool tip on and a large one turns it off. Going back to the
			// small button must turn it on again, showing that button's text.
			Ui.Raise(menu, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, small.X, small.Y, 0));
			Assert.True(tip.Active);
			Ui.Raise(menu, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, large.X, large.Y, 0));
			Assert.False(tip.Active);
			Ui.Raise(menu, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, small.X, small.Y, 0));
			Assert.True(tip.Active);
			Assert.Equal("Button 2", tip.GetToolTip(menu));
		}

		[Fact]
		public void EditLayoutDragsAButtonUp()
		{
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(3, 200);
			OutlookStyleMenuButton second = menu.Buttons.Item(1);
			ContextMenuStrip strip = DropDown(menu);
			// Entry 2 switches the menu into layout editing; the redraw after closing the strip
			// refreshes the rectangles before the drag.
			strip.Items[2].PerformClick();
			strip.Close();
			Ui.Render(menu).Dispose();

			Point p = Centre(second);
			// Dragging the second button up by one button height moves it to index 0.
			Ui.Raise(menu, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			Ui.Raise(menu, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y - menu.ButtonHeight, 0));
			Ui.Raise(menu, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y - menu.ButtonHeight, 0));
			Assert.Equal(0, menu.Buttons.IndexOf(second));
		}

		[Fact]
		public void ColourSchemesPaintTheButtons()
		{
			OutlookStyleMenu.OutlookStyleMenu menu = Menu(2, 200);
			// The custom passive colours are set to red first. Classic and Modern ignore them and
			// paint the button centre blue-dominant and grey, while Custom paints exactly red.
			menu.ButtonColorPassiveTop = Color.Red;
			menu.ButtonColorPassiveBottom = Color.Red;
			Point p = Centre(menu.Buttons.Item(0));

			menu.ColorScheme = ColorSchemes.Classic;
			Color classic = Ui.Render(menu).GetPixel(p.X, p.Y);
			Assert.True(classic.B > classic.R + 40, "Classic is blue: " + classic);

			menu.ColorScheme = ColorSchemes.Modern;
			Color modern = Ui.Render(menu).GetPixel(p.X, p.Y);
			Assert.True(modern.R == modern.G && modern.G == modern.B, "Modern is grey: " + modern);

			menu.ColorScheme = ColorSchemes.Custom;
			Assert.Equal(Color.Red.ToArgb(), Ui.Render(menu).GetPixel(p.X, p.Y).ToArgb());
		}
	}
}

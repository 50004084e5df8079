/*
 * Tests the process list by clicking fixed row positions and reading rendered pixels. List sizes
 * the control as a 24-pixel header plus three 20-pixel rows and 10 spare pixels, adds the items
 * and draws once. Row turns a row index into the y at that row's middle. Clicked subscribes to the
 * three item events, clicks once, and reports which event fired and with which item; a click that
 * raises nothing gives null. Some tests reach private fields such as oContextMenuStrip by
 * reflection, or members such as _RunningItem and _Scrollbar.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CustomControls.ProcessList;
using Xunit;

namespace CustomControls.Tests
{
	public class ProcessListTests
	{
		static ProcessList.ProcessList List(params ProcessListItem[] items)
		{
			ProcessList.ProcessList list = new ProcessList.ProcessList();
			// 200 × 94 pixels: a header of 24, three rows of 20, and 10 below.
			list.Size = new Size(200, 24 + 3 * 20 + 10);
			foreach (ProcessListItem item in items)
				list.Items.Add(item);
			Ui.Render(list).Dispose();
			return list;
		}

		// the middle of row i of the list, at x
		static Point Row(int i, int x)
		{
			// Row 0 spans y 24 to 43, so its middle is 34; row 2 gives 74.
			return new Point(x, 24 + i * 20 + 10);
		}

		static ProcessListItem Clicked(ProcessList.ProcessList list, Point p, out string what)
		{
			ProcessListItem item = null;
			string name = null;
			// All three events share one handler, which casts to ProcessListEventArgs to read the
			// item.
			EventHandler handler = delegate(object sender, EventArgs e) { item = ((ProcessListEventArgs)e).Item; };
			list.RemoveItemClicked += delegate(object s, EventArgs e) { name = "remove"; handler(s, e); };
			list.RetryItemClicked += delegate(object s, EventArgs e) { name = "retry"; handler(s, e); };
			list.ItemInfoClicked += delegate(object s, EventArgs e) { name = "info"; handler(s, e); };
			Ui.LeftClick(list, p.X, p.Y);
			what = name;
			return item;
		}

		[Fact]
		public void ItemButtonsRaiseRemoveRetryAndInfo()
		{
			ProcessListItem plain = new ProcessListItem("Plain", 1);
			// The third argument marks the item failed, as Failed() checks later.
			ProcessListItem failed = new ProcessListItem("Failed", 2, true);
			ProcessListItem running = new ProcessListItem("Running", 3);
			ProcessList.ProcessList list = List(plain, failed, running);
			running.Running = true;
			string what;

			// x = 10 hits the button at a row's left: remove for a plain item, retry for a failed
			// one, nothing for the running item.
			Assert.Same(plain, Clicked(list, Row(0, 10), out what));
			Assert.Equal("remove", what);
			Assert.Same(failed, Clicked(list, Row(1, 10), out what));
			Assert.Equal("retry", what);
			Assert.Null(Clicked(list, Row(2, 10), out what));
			// The info button is hit at x = 200 - 17 - 1 - 3 - 8 = 171; x = 80 lands in the row
			// text and raises nothing.
			Assert.Same(plain, Clicked(list, Row(0, 200 - 17 - 1 - 3 - 8), out what));
			Assert.Equal("info", what);
			Assert.Null(Clicked(list, Row(0, 80), out what));
		}

		[Fact]
		public void DisabledListRaisesOnlyDisabledClicked()
		{
			ProcessList.ProcessList list = List(new ProcessListItem("Plain", 1));
			// A disabled list raises no item event for the click and raises DisabledClicked
			// instead.
			list.Enabled = false;
			int disabled = 0;
			list.DisabledClicked += delegate { disabled++; };
			string what;
			Assert.Null(Clicked(list, Row(0, 10), out what));
			Assert.Equal(1, disabled);
		}

		[Fact]
		public void RenderedListShowsItsItemsAndTheProgressOfTheRunningOne()
		{
			ProcessListItem running = new ProcessListItem("Running", 1);
			ProcessList.ProcessList list = List(new ProcessListItem("Plain", 0), running);
			// With a red background, the test expects no red pixel in the 140 × 38 area at (25,
			// 25), which covers the text of both rows, so the rows paint over the background.
			list.BackColor = Color.Red;
			Bitmap rendered = Ui.Render(list);
			Func<Color, bool> red = c => c.R > 200 && c.G < 50 && c.B < 50;
			Assert.Equal(0, Ui.Count(rendered, new Rectangle(25, 25, 140, 38), red));

			running.Running = true;
			// The pixel at x = 60, four above row 1's middle (y = 50), must change when Progress
			// goes to 100.
			Color before = Ui.Render(list).GetPixel(60, Row(1, 0).Y - 4);
			running.Progress = 100;
			Color after = Ui.Render(list).GetPixel(60, Row(1, 0).Y - 4);
			Assert.NotEqual(before, after);
		}

		[Fact]
		public void RunningStaysWithTheLastStartedItemAndInsertedItemsJoinTheList()
		{
			ProcessListItem first = new ProcessListItem("First", 1);
			ProcessListItem second = new ProcessListItem("Second", 2);
			ProcessList.ProcessList list = List(first, second);
			// Starting second while first runs, then stopping first, leaves second as the running
			// item.
			first.Running = true;
			second.Running = true;
			first.Running = false;
			Assert.Same(second, list._RunningItem);

			ProcessListItem inserted = new ProcessListItem("Inserted", 3);
			// An item put in with Insert, not Add, still reports its Running change to the list.
			list.Items.Insert(0, inserted);
			inserted.Running = true;
			Assert.Same(inserted, list._RunningItem);
		}

		[Fact]
		public void HeaderSplitsItsGradientAtItsOwnHeightAndCentresItsBoldText()
		{
			ProcessList.ProcessList list = List();
			list.ColorScheme = ColorSchemes.Custom;
			list.HeaderColorPassive1 = list.HeaderColorPassive2 = Color.Red;
			list.HeaderColorPassive3 = list.HeaderColorPassive4 = Color.Blue;
			list.ForeColor = Color.Black;
			list.HeaderText = "Downloads in the queue";
			Bitmap bitmap = Ui.Render(list);

			// The split row is HeaderHeight * 15 / 32 in integer division. For example, 24 gives
			// 360 / 32 = 11, so row 10 is the upper colour and row 11 the lower.
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(3, list.HeaderHeight * 15 / 32 - 1).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(3, list.HeaderHeight * 15 / 32).ToArgb());
			// Scans the header, leaving out its rightmost 21 pixels, for dark text pixels. The
			// text counts as centred when its left margin and its margin to x = Width - 21 differ
			// by at most 3.
			int left = list.Width, right = 0;
			for (int x = 0; x < list.Width - 21; x++)
				for (int y = 0; y < list.HeaderHeight; y++)
				{
					Color c = bitmap.GetPixel(x, y);
					if (c.R < 80 && c.G < 80 && c.B < 80)
					{
						left = Math.Min(left, x);
						right = Math.Max(right, x);
					}
				}
			Assert.InRange(left - (list.Width - 21 - right), -3, 3);
		}

		[Fact]
		public void CustomSchemeUsesForeColorAndRunningColours()
		{
			ProcessListItem running = new ProcessListItem("Running", 1);
			ProcessList.ProcessList list = List(running);
			running.Running = true;
			list.ColorScheme = ColorSchemes.Custom;
			list.ForeColor = Color.Blue;
			// Setting all four running colours to one value makes each gradient flat, so exact
			// comparisons work: the row body at x = 150 is red and the button at x = 4 is lime.
			list.ItemColorRunning1 = list.ItemColorRunning2 = list.ItemColorRunning3 = list.ItemColorRunning4 = Color.Red;
			list.ItemButtonColorRunning1 = list.ItemButtonColorRunning2 = list.ItemButtonColorRunning3 = list.ItemButtonColorRunning4 = Color.Lime;
			Bitmap bitmap = Ui.Render(list);

			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(150, Row(0, 0).Y).ToArgb());
			Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(4, Row(0, 0).Y).ToArgb());
			Func<Color, bool> blue = c => c.B > 150 && c.R < 100 && c.G < 100;
			// The header text and the item text must both contain blue pixels from ForeColor.
			Assert.True(Ui.Count(bitmap, new Rectangle(0, 0, 180, 24), blue) > 0, "header text in ForeColor");
			Assert.True(Ui.Count(bitmap, new Rectangle(21, 25, 150, 19), blue) > 0, "item text in ForeColor");
		}

		[Fact]
		public void WheelScrollsAndClicksFollowTheScrolledRows()
		{
			ProcessList.ProcessList list = List();
			for (int i = 0; i < 10; i++)
				list.Items.Add(new ProcessListItem("Item " + i, i));
			Ui.Render(list).Dispose();

			// Two wheel steps down and one up leave the scroll value at 1, so the first visible
			// row's left button reports the item with value 1.
			Ui.Raise(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 50, 50, -120));
			Ui.Raise(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 50, 50, -120));
			Ui.Raise(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 50, 50, 120));
			Assert.Equal(1, list._Scrollbar.Value);
			string what;
			Assert.Equal(1, Clicked(list, Row(0, 10), out what).Value);
		}

		[Fact]
		public void GripResizesTheList()
		{
			ProcessList.ProcessList list = List(new ProcessListItem("Plain", 1));
			int height = list.Height;
			// Press four pixels above the bottom edge, on the grip, then move up by 16 twice; the
			// test expects the list to end one pixel shorter.
			Ui.Raise(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, height - 4, 0));
			Ui.Raise(list, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 100, height - 20, 0));
			Ui.Raise(list, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 100, height - 20, 0));
			Ui.Raise(list, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 100, height - 20, 0));
			Assert.Equal(height - 1, list.Height);
		}

		[Fact]
		public void MenuRaisesRemovePauseAndRetryAll()
		{
			ProcessList.ProcessList list = List();
			string raised = "";
			list.RemoveAllClicked += delegate { raised += "remove "; };
			list.PauseAllClicked += delegate { raised += "pause "; };
			list.RetryAllClicked += delegate { raised += "retry "; };
			FieldInfo field = typeof(ProcessList.ProcessList).GetField("oContextMenuStrip", BindingFlags.Instance | BindingFlags.NonPublic);

			// A click 10 pixels in from the top right opens the header menu, whose first entry is
			// disabled while the list is empty.
			Ui.LeftClick(list, list.Width - 10, 10);
			ContextMenuStrip strip = (ContextMenuStrip)field.GetValue(list);
			Assert.Equal(3, strip.Items.Count);
			Assert.False(strip.Items[0].Enabled);
			strip.Close();

			list.Items.Add(new ProcessListItem("Plain", 1));
			Ui.LeftClick(list, list.Width - 10, 10);
			strip = (ContextMenuStrip)field.GetValue(list);
			// With an item present, clicking the three entries in order raises remove, pause and
			// retry.
			foreach (ToolStripItem item in strip.Items)
				item.PerformClick();
			strip.Close();
			Assert.Equal("remove pause retry ", raised);
		}

		[Fact]
		public void ItemCollectionFindsFiltersClearsAndRefusesOtherTypes()
		{
			ProcessListItem a = new ProcessListItem("Job", 1);
			ProcessListItem b = new ProcessListItem("Job", 2, true);
			ProcessListItem c = new ProcessListItem("Other", 3);
			ProcessList.ProcessList list = List(a, b, c);
			ProcessListItemCollection items = list.Items;

			// Item needs both text and value to match: Other has value 3, so ("Other", 2) gives
			// null.
			Assert.Same(b, items.Item("Job", 2));
			Assert.Null(items.Item("Other", 2));
			Assert.Same(c, items.GetItemByValue(3));
			Assert.Null(items.GetItemByValue(4));

			// Only the failed item is in the collection Failed returns.
			ProcessListItemCollection failed = items.Failed();
			Assert.Same(b, Assert.Single(failed));

			c.Running = true;
			items.ClearRunning();
			Assert.False(c.Running);

			// RemoveAt with an index out of range is ignored, so the count stays 3.
			items.RemoveAt(3);
			items.RemoveAt(-1);
			Assert.Equal(3, items.Count);

			Assert.Throws<ArgumentException>(() => ((IList)items).Add("not an item"));

			ProcessListItem replacement = new ProcessListItem("Replacement", 4);
			// Assigning another list's Items replaces the contents, and assigning the collection
			// to itself keeps its single item.
			list.Items = List(replacement).Items;
			Assert.Same(replacement, Assert.Single(list.Items));
			list.Items = list.Items;
			Assert.Same(replacement, Assert.Single(list.Items));
		}
	}
}

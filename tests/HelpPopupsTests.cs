/*
 * Drives the help tour control on a real, shown form that holds two buttons. Each test adds two
 * popups through AddTour, calls Start, and then works the popup's own buttons or Pause and Resume.
 * The constructor feeds the Closed event into the closed list, and every popup's Shown handler
 * appends its index to shown, so the assertions read the order of events from these two lists.
 * Several steps pump the message loop with Application.DoEvents or Ui.PumpUntil, because the tests
 * wait for the popup's placement to be reached after queued messages run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace CustomControls.Tests
{
	public class HelpPopupsTests : IDisposable
	{
		/// <summary>
		/// The form gets a manual start position and fixed bounds, so the screen rectangles of both
		/// buttons, and the popup edges expected from them, are the same on every run.
		/// </summary>
		readonly Form owner = new Form();
		readonly Button first = new Button();
		readonly Button second = new Button();
		readonly HelpPopups popups = new HelpPopups();
		/// <summary>
		/// Holds the popup indices in the order their Shown events fired; a popup shown again adds
		/// its index again, as the Prev step checks with a third entry.
		/// </summary>
		readonly List<int> shown = new List<int>();
		readonly List<HelpPopups.EventArgs> closed = new List<HelpPopups.EventArgs>();

		public HelpPopupsTests()
		{
			owner.StartPosition = FormStartPosition.Manual;
			owner.Bounds = new Rectangle(40, 40, 700, 500);
			// first sits mid-form, with room for a popup on any of its four sides; second sits
			// near the top left corner.
			first.Bounds = new Rectangle(300, 200, 100, 40);
			second.Bounds = new Rectangle(50, 50, 100, 40);
			owner.Controls.Add(first);
			owner.Controls.Add(second);
			// The form is shown before the tour starts, so RectangleToScreen on each button gives
			// the on-screen coordinates the tests compare with popups.Bounds.
			owner.Show();
			popups.Owner = owner;
			popups.Closed += delegate(object sender, HelpPopups.EventArgs e) { closed.Add(e); };
		}

		public void Dispose()
		{
			popups.Dispose();
			owner.Dispose();
		}

		/// <summary>
		/// Both popups share one Shown handler; the first is anchored to first at the given
		/// position, the second to second at Top.
		/// </summary>
		void AddTour(HelpPopups.Positions position)
		{
			HelpPopups.ShownEventHandler onShown = delegate(object sender, HelpPopups.EventArgs e) { shown.Add(e.Index); };
			popups.AddPopup("First", "The first control", first, position, onShown);
			popups.AddPopup("Second", "The second control", second, HelpPopups.Positions.Top, onShown);
		}

		/// <summary>
		/// Finds the popup's child button by Name, searching nested controls, and clicks it with
		/// PerformClick; indexing the empty result throws if no button has that name.
		/// </summary>
		void Click(string button)
		{
			((Button)popups.Controls.Find(button, true)[0]).PerformClick();
		}

		[Theory]
		[InlineData(HelpPopups.Positions.Left)]
		[InlineData(HelpPopups.Positions.Right)]
		[InlineData(HelpPopups.Positions.Top)]
		[InlineData(HelpPopups.Positions.Bottom)]
		public void StartShowsTheFirstPopupBesideItsControl(HelpPopups.Positions position)
		{
			AddTour(position);
			popups.Start();
			Application.DoEvents();

			// The anchor's screen rectangle, compared with the popup's screen Bounds.
			Rectangle area = first.RectangleToScreen(first.ClientRectangle);
			Rectangle popup = popups.Bounds;
			Point centre = new Point(popup.Left + popup.Width / 2, popup.Top + popup.Height / 2);
			Assert.True(popups.Visible);
			Assert.Equal(new int[] { 0 }, shown);
			// The position names the popup edge that meets the control, within two pixels. For
			// example, Left needs popup.Left between area.Right - 2 and area.Right, and Top needs
			// popup.Top between area.Bottom - 2 and area.Bottom.
			if (position == HelpPopups.Positions.Left)
				Assert.InRange(popup.Left, area.Right - 2, area.Right);
			else if (position == HelpPopups.Positions.Right)
				Assert.InRange(popup.Right, area.Left, area.Left + 2);
			else if (position == HelpPopups.Positions.Top)
				Assert.InRange(popup.Top, area.Bottom - 2, area.Bottom);
			else
				Assert.InRange(popup.Bottom, area.Top, area.Top + 2);
			// On the other axis the popup's centre must fall within the control's extent: level
			// with it for Left and Right, over it horizontally for Top and Bottom.
			if (position == HelpPopups.Positions.Left || position == HelpPopups.Positions.Right)
				Assert.InRange(centre.Y, area.Top, area.Bottom);
			else
				Assert.InRange(centre.X, area.Left, area.Right);
		}

		[Fact]
		public void NextAndPrevMoveThroughTheTourAndNextOnTheLastCloses()
		{
			AddTour(HelpPopups.Positions.Left);
			popups.Start();
			Application.DoEvents();

			Click("Button_Next");
			// The second popup uses Top, so the wait ends once its top edge is one pixel above
			// second's bottom edge.
			Ui.PumpUntil(() => popups.Bounds.Top == second.RectangleToScreen(second.ClientRectangle).Bottom - 1);
			Assert.Equal(new int[] { 0, 1 }, shown);

			Button prev = (Button)popups.Controls.Find("Button_Prev", true)[0];
			// Mouse enter and leave on Prev are raised directly; the popup's cursor must turn to a
			// hand and then back to the default.
			Ui.Raise(prev, "OnMouseEnter", EventArgs.Empty);
			Assert.Equal(Cursors.Hand, popups.Cursor);
			Ui.Raise(prev, "OnMouseLeave", EventArgs.Empty);
			Assert.Equal(Cursors.Default, popups.Cursor);

			Click("Button_Prev");
			// Prev shows the first popup again, so shown gets a third entry, 0, before the popup
			// returns beside first.
			Ui.PumpUntil(() => shown.Count == 3);
			Assert.Equal(0, shown[2]);
			Ui.PumpUntil(() => popups.Bounds.Left == first.RectangleToScreen(first.ClientRectangle).Right - 1);

			Click("Button_Next");
			// The test waits for both the Shown event and PopupIndex 1, then for a height over 50
			// pixels, before it presses Next on the last popup.
			Ui.PumpUntil(() => shown.Count == 4 && popups.PopupIndex == 1);
			Ui.PumpUntil(() => popups.Height > 50);
			Assert.Empty(closed);
			Click("Button_Next");
			// Next on the last popup ends the tour. Closed reports index 1 with an unchecked
			// state, and the popup is hidden.
			Ui.PumpUntil(() => closed.Count == 1);
			Assert.Equal(1, closed[0].Index);
			Assert.False(closed[0].CheckState);
			Assert.False(popups.Visible);

			// Once closed, the popup must stay put when its owner moves.
			Point where = popups.Location;
			owner.Left += 30;
			Application.DoEvents();
			Assert.Equal(where, popups.Location);
		}

		[Fact]
		public void PausedPopupLeavesItsControlUntilResumed()
		{
			AddTour(HelpPopups.Positions.Left);
			popups.Start();
			Application.DoEvents();

			// While paused, growing the anchor leaves the popup where it was.
			popups.Pause();
			Point where = popups.Location;
			first.Height += 40;
			Assert.Equal(where, popups.Location);

			popups.Resume();
			// On Resume the popup catches up. first grew by 40, so its centre dropped by 20 and
			// the popup's top follows by 20; the next 40 pixels of growth, unpaused, move it a
			// further 20.
			Assert.Equal(where.Y + 20, popups.Top);
			first.Height += 40;
			Assert.Equal(where.Y + 40, popups.Top);
		}

		[Fact]
		public void NextWithDontShowCheckedClosesWithCheckState()
		{
			AddTour(HelpPopups.Positions.Bottom);
			popups.Start();
			Application.DoEvents();

			((CheckBox)popups.Controls.Find("CheckBox_Bottom", true)[0]).Checked = true;
			// With the first popup's bottom check box ticked, Next closes the whole tour at index
			// 0 with CheckState true, and the second popup is never shown.
			Click("Button_Next");
			HelpPopups.EventArgs e = Assert.Single(closed);
			Assert.True(e.CheckState);
			Assert.Equal(0, e.Index);
			Assert.False(popups.Visible);
			Assert.Equal(new int[] { 0 }, shown);
		}
	}
}

/*
 * Opens each message box modally and answers it from a WinForms timer whose Tick runs inside the
 * box's own message loop. The theory maps each supported button set to the result of the pressed
 * button. The facts check that YesNoCancel is refused and that CheckState follows the check box.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace CustomControls.Tests
{
	public class MyMessageBoxTests
	{
		// Presses a button of the message box once it is on screen, as a user would, and checks that the box is released after.
		static DialogResult Answer(Func<DialogResult> show, string button, bool check)
		{
			Form shown = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// Every 50 ms the timer looks through Application.OpenForms for a visible
				// MyMessageBox and stops before clicking, so the box is answered only once.
				foreach (Form form in Application.OpenForms)
				{
					if (form is MyMessageBox && form.Visible)
					{
						timer.Stop();
						shown = form;
						if (check)
							((CheckBox)form.Controls.Find("CheckBox_1", true)[0]).Checked = true;
						((Button)form.Controls.Find(button, true)[0]).PerformClick();
						return;
					}
				}
			};
			timer.Start();
			DialogResult result = show();
			timer.Dispose();
			// By the time the call returns, the box must have been disposed.
			Assert.True(shown.IsDisposed);
			return result;
		}

		/// <summary>
		/// The same two buttons serve every set: Button_Cancel answers No for YesNo, and Button_OK
		/// answers Retry for RetryCancel.
		/// </summary>
		[Theory]
		[InlineData(MessageBoxButtons.OK, "Button_OK", DialogResult.OK)]
		[InlineData(MessageBoxButtons.OKCancel, "Button_Cancel", DialogResult.Cancel)]
		[InlineData(MessageBoxButtons.YesNo, "Button_Cancel", DialogResult.No)]
		[InlineData(MessageBoxButtons.RetryCancel, "Button_OK", DialogResult.Retry)]
		public void EachButtonSetReturnsTheResultOfThePressedButton(MessageBoxButtons buttons, string button, DialogResult expected)
		{
			Assert.Equal(expected, Answer(() => MyMessageBox.ShowMessage("Message", "Title", buttons), button, false));
		}

		[Fact]
		public void UnsupportedButtonSetThrows()
		{
			Assert.Throws<Exception>(() => new MyMessageBox("Message", "Title", MessageBoxButtons.YesNoCancel));
		}

		[Fact]
		public void CheckStateFollowsTheCheckBox()
		{
			MyMessageBox box = new MyMessageBox();
			Answer(() => box.Show("Message", "Title", "Do not ask again"), "Button_OK", true);
			Assert.True(box.CheckState);
			Answer(() => box.Show("Message", "Title", "Do not ask again"), "Button_OK", false);
			Assert.False(box.CheckState);
		}
	}
}

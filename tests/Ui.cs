/*
 * Helpers shared by the test classes: they call a control's protected On... methods by reflection,
 * render it with DrawToBitmap, count matching pixels, and pump messages until a condition holds.
 * The assembly attribute turns off parallel test runs, so forms, the message loop and open menus
 * of one test do not overlap another's.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomControls.Tests
{
	// Drives the controls the way the window system does: through their protected On... methods.
	static class Ui
	{
		public static void Raise(Control control, string method, EventArgs e)
		{
			// The method is looked up on Control by name and by the exact runtime type of e, so a
			// MouseEventArgs finds OnMouseMove(MouseEventArgs) and EventArgs.Empty finds
			// OnMouseLeave(EventArgs); Invoke calls the control's override.
			MethodInfo on = typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null);
			on.Invoke(control, new object[] { e });
		}

		public static void LeftClick(Control control, int x, int y)
		{
			Raise(control, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		public static Bitmap Render(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
			return bitmap;
		}

		public static int Count(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
		{
			int count = 0;
			// Counts within area only; an area reaching outside the bitmap makes GetPixel throw.
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (match(bitmap.GetPixel(x, y)))
						count++;
			return count;
		}

		public static void PumpUntil(Func<bool> done)
		{
			// Waits at most 20 seconds, sleeping 5 ms between pumps, then asserts the condition so
			// that a timeout fails the test.
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}
			Assert.True(done());
		}
	}
}

/*
 * Tests the graph control through Draw, its mouse handlers and its rendered bitmap. Values
 * supplies four points, one of them negative and one marked GraphValue.InvalidValue, which
 * DataClick must never report. ClickEverywhere scans the control on a 3-pixel grid and records the
 * first hit point for each index; other tests reuse these points to hover a bar or dot.
 * CountColour and pixel scans check what was drawn, and the private _yTickMarks array is read by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CustomControls.SmartGraph;
using Xunit;

namespace CustomControls.Tests
{
	public class SmartGraphTests
	{
		static GraphValue[] Values()
		{
			return new GraphValue[] {
				new GraphValue(10, "Mon", "ten"),
				new GraphValue(-5, "Tue", "minus five"),
				new GraphValue(GraphValue.InvalidValue, "Wed"),
				new GraphValue(20, "Thu", "twenty") };
		}

		static SmartGraph.SmartGraph Graph()
		{
			SmartGraph.SmartGraph graph = new SmartGraph.SmartGraph();
			graph.Size = new Size(300, 200);
			return graph;
		}

		// Left clicks every few pixels and keeps, for each data index, the first point that raised DataClick for it.
		static Dictionary<int, Point> ClickEverywhere(SmartGraph.SmartGraph graph, GraphValue[] data)
		{
			Dictionary<int, Point> hits = new Dictionary<int, Point>();
			Point at = Point.Empty;
			graph.DataClick += delegate(object sender, DataEventArgs e)
			{
				// Each event's Data must be the very object passed in at that index.
				Assert.Same(data[e.Index], e.Data);
				if (!hits.ContainsKey(e.Index))
					hits[e.Index] = at;
			};
			// Starting at 1 and stepping by 3 gives 100 × 67 click points on a 300 × 200 graph.
			for (int x = 1; x < graph.Width; x += 3)
				for (int y = 1; y < graph.Height; y += 3)
				{
					at = new Point(x, y);
					Ui.LeftClick(graph, x, y);
				}
			return hits;
		}

		static int CountColour(SmartGraph.SmartGraph graph, Color colour)
		{
			Bitmap bitmap = Ui.Render(graph);
			return Ui.Count(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), c => c.ToArgb() == colour.ToArgb());
		}

		[Fact]
		public void BarGraphKeepsTheValueRangeAndRaisesDataClickForEachValidBar()
		{
			SmartGraph.SmartGraph graph = Graph();
			GraphValue[] data = Values();
			graph.Draw(data);

			// The range follows the valid data only: 20 and -5.
			Assert.Equal(20, graph.MaxValue);
			Assert.Equal(-5, graph.MinValue);
			// Index 2 holds the invalid value, so no click reaches it.
			Assert.Equal(new int[] { 0, 1, 3 }, new SortedSet<int>(ClickEverywhere(graph, data).Keys));
		}

		[Fact]
		public void DotAndLineGraphDrawsTheLineAndRaisesDataClickForTheDots()
		{
			SmartGraph.SmartGraph graph = Graph();
			graph.LineColor = Color.Magenta;
			graph.LineSize = 3;
			GraphValue[] data = Values();
			// The two type flags combine: the line colour must appear, and only the three valid
			// dots are clickable.
			graph.Draw(data, SmartGraphType.Dot | SmartGraphType.Line);

			Assert.True(CountColour(graph, Color.Magenta) > 0);
			Assert.Equal(new int[] { 0, 1, 3 }, new SortedSet<int>(ClickEverywhere(graph, data).Keys));
		}

		[Fact]
		public void TrendlineIsDrawnForOrderOneAndTwoOnlyWhenShown()
		{
			SmartGraph.SmartGraph graph = Graph();
			graph.TrendlineColor = Color.Magenta;
			graph.TrendlineLineSize = 3;
			graph.ShowTrendline = true;
			graph.Draw(Values());
			Assert.True(CountColour(graph, Color.Magenta) > 0, "order 1");

			// TrendlineOrder and ShowTrendline changed after Draw must take effect at the next
			// render without another Draw.
			graph.TrendlineOrder = 2;
			Assert.True(CountColour(graph, Color.Magenta) > 0, "order 2");

			graph.ShowTrendline = false;
			Assert.Equal(0, CountColour(graph, Color.Magenta));
		}

		[Fact]
		public void BarValuesAreWrittenOnlyWhenShown()
		{
			SmartGraph.SmartGraph graph = Graph();
			graph.Draw(Values());
			// Value labels get a colour of their own so they can be counted by colour.
			graph.DataLabelColor = Color.Red;
			Func<Color, bool> red = c => c.R > 150 && c.G < 80 && c.B < 80;
			Bitmap hidden = Ui.Render(graph);
			Assert.Equal(0, Ui.Count(hidden, new Rectangle(0, 0, graph.Width, graph.Height), red));

			graph.ShowBarValues = true;
			Bitmap shown = Ui.Render(graph);
			Assert.True(Ui.Count(shown, new Rectangle(0, 0, graph.Width, graph.Height), red) > 0);
		}

		static string[] YTickLabels(SmartGraph.SmartGraph graph)
		{
			// Each tick is an object of a private type; its public Text field is read by name.
			Array ticks = (Array)typeof(SmartGraph.SmartGraph).GetField("_yTickMarks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(graph);
			List<string> labels = new List<string>();
			foreach (object tick in ticks)
				labels.Add((string)tick.GetType().GetField("Text").GetValue(tick));
			return labels.ToArray();
		}

		[Fact]
		public void MillionsTickLabelsKeepTheirFraction()
		{
			SmartGraph.SmartGraph graph = Graph();
			// With 1.2 and 2.5 million, the labels must all differ and include 0.5M, so
			// half-million steps are written with their fraction.
			graph.Draw(new GraphValue[] { new GraphValue(1200000, "a"), new GraphValue(2500000, "b") });

			string[] labels = YTickLabels(graph);
			Assert.Equal(labels.Length, new HashSet<string>(labels).Count);
			Assert.Contains("0.5M", labels);
		}

		[Fact]
		public void YAxisTitleAloneGetsRoomLeftOfTheAxisLabels()
		{
			SmartGraph.SmartGraph graph = Graph();
			graph.YAxisTitle = "Amount";
			graph.AxisTitleColor = Color.Red;
			graph.AxisLabelColor = Color.Blue;
			graph.Draw(Values());

			// Title pixels are red and axis label pixels blue; the title's rightmost pixel must
			// lie left of the labels' leftmost one.
			Bitmap bitmap = Ui.Render(graph);
			int titleRight = -1, labelLeft = bitmap.Width;
			for (int x = 0; x < bitmap.Width; x++)
				for (int y = 0; y < bitmap.Height; y++)
				{
					Color c = bitmap.GetPixel(x, y);
					if (c.R > 150 && c.G < 80 && c.B < 80)
						titleRight = Math.Max(titleRight, x);
					if (c.B > 150 && c.R < 80 && c.G < 80)
						labelLeft = Math.Min(labelLeft, x);
				}
			Assert.True(titleRight >= 0);
			Assert.True(titleRight < labelLeft, titleRight + " < " + labelLeft);
		}

		[Fact]
		public void OrderTwoTrendlineFitsAParabolaOfManyPoints()
		{
			// 300 values of (i - 149)², with 0 at i = 149, 22201 at i = 0 and 22500 at i = 299.
			GraphValue[] data = new GraphValue[300];
			for (int i = 0; i < data.Length; i++)
				data[i] = new GraphValue((i - 149) * (i - 149), "");
			SmartGraph.SmartGraph graph = Graph();
			graph.TrendlineColor = Color.Magenta;
			graph.TrendlineLineSize = 3;
			graph.ShowTrendline = true;
			graph.TrendlineOrder = 2;
			graph.Draw(data);

			// the parabola rises to the top of the graph at both ends
			Bitmap bitmap = Ui.Render(graph);
			Assert.True(Ui.Count(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height / 4), c => c.ToArgb() == Color.Magenta.ToArgb()) > 0);
		}

		[Fact]
		public void ShrinkingToNothingOrRedrawingFewerValuesUnderTheMouseDoesNotThrow()
		{
			SmartGraph.SmartGraph graph = Graph();
			Exception thrown = null;
			// Anything reported to Application.ThreadException while the width steps from 300 to
			// 0, and the height is then set to 0, fails the test.
			ThreadExceptionEventHandler keep = (sender, e) => thrown = e.Exception;
			Application.ThreadException += keep;
			for (int width = graph.Width; width >= 0; width--)
				graph.Size = new Size(width, 200);
			graph.Size = new Size(300, 0);
			Application.ThreadException -= keep;
			Assert.Null(thrown);
			graph.Size = new Size(300, 200);

			GraphValue[] data = Values();
			graph.Draw(data);
			// Index 3 is the last value. Hovering it and then drawing a single value leaves the
			// mouse over an index that no longer exists; the following leave must not throw.
			Point last = ClickEverywhere(graph, data)[3];
			Ui.Raise(graph, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, last.X, last.Y, 0));
			graph.Draw(new GraphValue[] { new GraphValue(1, "one") });
			Ui.Raise(graph, "OnMouseLeave", EventArgs.Empty);
		}

		[Fact]
		public void ResizePaintAndMouseEventsReachSubscribers()
		{
			SmartGraph.SmartGraph graph = Graph();
			string raised = "";
			graph.Resize += delegate { raised += "resize "; };
			graph.Paint += delegate { raised += "paint "; };
			graph.MouseMove += delegate { raised += "move "; };
			graph.MouseClick += delegate { raised += "click "; };
			graph.MouseLeave += delegate { raised += "leave "; };

			// The string checks that each subscriber ran, in the order the events were raised.
			graph.Size = new Size(250, 150);
			Ui.Render(graph).Dispose();
			Ui.Raise(graph, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
			Ui.LeftClick(graph, 5, 5);
			Ui.Raise(graph, "OnMouseLeave", EventArgs.Empty);
			Assert.Equal("resize paint move click leave ", raised);
		}

		[Fact]
		public void HoveringABarPopsUpItsInfoText()
		{
			// The graph sits on a shown form at the screen's top left, because the info text is
			// looked for on screen with CopyFromScreen.
			Form form = new Form();
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(0, 0);
			SmartGraph.SmartGraph graph = Graph();
			form.Controls.Add(graph);
			form.Show();
			try
			{
				GraphValue[] data = Values();
				graph.Draw(data);
				Point bar = ClickEverywhere(graph, data)[0];
				Ui.Raise(graph, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, bar.X, bar.Y, 0));

				Rectangle screen = graph.RectangleToScreen(graph.ClientRectangle);
				Bitmap shot = new Bitmap(screen.Width, screen.Height);
				Func<int> tan = () =>
				{
					using (Graphics g = Graphics.FromImage(shot))
						g.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
					return Ui.Count(shot, new Rectangle(0, 0, shot.Width, shot.Height), c => c.ToArgb() == Color.Tan.ToArgb());
				};
				// Right after the hover there is no tan pixel; one must appear while PumpUntil
				// pumps messages.
				Assert.Equal(0, tan());
				Ui.PumpUntil(() => tan() > 0);
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}

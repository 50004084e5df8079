using System;
using System.Collections.Generic;
using System.Drawing;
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
				Assert.Same(data[e.Index], e.Data);
				if (!hits.ContainsKey(e.Index))
					hits[e.Index] = at;
			};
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

			Assert.Equal(20, graph.MaxValue);
			Assert.Equal(-5, graph.MinValue);
			Assert.Equal(new int[] { 0, 1, 3 }, new SortedSet<int>(ClickEverywhere(graph, data).Keys));
		}

		[Fact]
		public void DotAndLineGraphDrawsTheLineAndRaisesDataClickForTheDots()
		{
			SmartGraph.SmartGraph graph = Graph();
			graph.LineColor = Color.Magenta;
			graph.LineSize = 3;
			GraphValue[] data = Values();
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
			graph.DataLabelColor = Color.Red;
			Func<Color, bool> red = c => c.R > 150 && c.G < 80 && c.B < 80;
			Bitmap hidden = Ui.Render(graph);
			Assert.Equal(0, Ui.Count(hidden, new Rectangle(0, 0, graph.Width, graph.Height), red));

			graph.ShowBarValues = true;
			Bitmap shown = Ui.Render(graph);
			Assert.True(Ui.Count(shown, new Rectangle(0, 0, graph.Width, graph.Height), red) > 0);
		}

		[Fact]
		public void HoveringABarPopsUpItsInfoText()
		{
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

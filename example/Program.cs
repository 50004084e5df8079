/*
 * Builds one window holding an Outlook-style menu, a process list, a graph, an image combo box, a
 * message-box button and a help-popup tour, then runs it. Each control is created, placed with
 * absolute Bounds, filled, given logging delegates and added to the form in turn. Drawing the
 * graph and starting the tour are deferred to the form's Shown event. Square makes the
 * solid-colour icons used by the menu and the image list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CustomControls;
using CustomControls.OutlookStyleMenu;
using CustomControls.ProcessList;
using CustomControls.SmartGraph;

namespace Example
{
	// One form with every control of the library; every event it receives is written to the console.
	static class Program
	{
		static void Log(string text)
		{
			Console.WriteLine(text);
		}

		/// <summary>
		/// Returns a new 16x16 bitmap cleared to one colour. The using block disposes only the
		/// Graphics; the bitmap goes to the caller.
		/// </summary>
		static Bitmap Square(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(color);
			return bitmap;
		}

		/// <summary>
		/// Windows Forms needs the UI thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "CustomControls example";
			form.ClientSize = new Size(660, 420);

			OutlookStyleMenu menu = new OutlookStyleMenu();
			menu.Bounds = new Rectangle(10, 10, 180, 200);
			menu.Buttons.Add(new OutlookStyleMenuButton("Mail", Square(Color.SteelBlue), 1));
			menu.Buttons.Add(new OutlookStyleMenuButton("Calendar", Square(Color.Orange), 2));
			menu.Buttons.Add(new OutlookStyleMenuButton("Contacts", Square(Color.SeaGreen), 3));
			menu.Buttons.Add(new OutlookStyleMenuButton("Tasks", Square(Color.Firebrick), 4));
			// The menu's handlers read SelectedButton from the captured menu rather than from the
			// event arguments.
			menu.ButtonClicked += delegate { Log("OutlookStyleMenu.ButtonClicked: " + menu.SelectedButton); };
			menu.ButtonChanged += delegate { Log("OutlookStyleMenu.ButtonChanged: " + menu.SelectedButton); };
			form.Controls.Add(menu);

			ProcessList list = new ProcessList();
			list.Bounds = new Rectangle(210, 10, 200, 110);
			list.HeaderText = "Downloads";
			list.Items.Add(new ProcessListItem("report.pdf", 1));
			// The added item is kept so that Running and Progress can be set on it once it is in
			// the list.
			ProcessListItem running = list.Items.Add(new ProcessListItem("photos.zip", 2));
			list.Items.Add(new ProcessListItem("backup.tar", 3, true));
			running.Running = true;
			running.Progress = 40;
			// These handlers take plain EventArgs and cast them to ProcessListEventArgs to get the
			// item. The cast throws if the list raises them with another arguments type.
			list.RemoveItemClicked += delegate(object s, EventArgs e) { Log("ProcessList.RemoveItemClicked: " + ((ProcessListEventArgs)e).Item); };
			list.RetryItemClicked += delegate(object s, EventArgs e) { Log("ProcessList.RetryItemClicked: " + ((ProcessListEventArgs)e).Item); };
			list.ItemInfoClicked += delegate(object s, EventArgs e) { Log("ProcessList.ItemInfoClicked: " + ((ProcessListEventArgs)e).Item); };
			list.RemoveAllClicked += delegate { Log("ProcessList.RemoveAllClicked"); };
			list.PauseAllClicked += delegate { Log("ProcessList.PauseAllClicked"); };
			list.RetryAllClicked += delegate { Log("ProcessList.RetryAllClicked"); };
			list.DisabledClicked += delegate { Log("ProcessList.DisabledClicked"); };
			form.Controls.Add(list);

			SmartGraph graph = new SmartGraph();
			graph.Bounds = new Rectangle(210, 140, 300, 200);
			graph.Title = "Sales";
			graph.ShowTrendline = true;
			// DataClick hands over the clicked value's index and its GraphValue, whose Label and
			// Value are logged.
			graph.DataClick += delegate(object s, DataEventArgs e) { Log("SmartGraph.DataClick: " + e.Index + " " + e.Data.Label + " " + e.Data.Value); };
			form.Controls.Add(graph);

			ImageList images = new ImageList();
			images.Images.Add(Square(Color.SteelBlue));
			images.Images.Add(Square(Color.Orange));
			ImageComboBox combo = new ImageComboBox();
			combo.Bounds = new Rectangle(430, 10, 200, 24);
			combo.Images = images;
			combo.Items.Add(new ImageComboBox.ImageComboBoxItem("Blue", 0));
			combo.Items.Add(new ImageComboBox.ImageComboBoxItem("Orange", 1));
			// The first item is selected before SelectedIndexChanged is subscribed, so this
			// starting selection is not logged.
			combo.SelectedIndex = 0;
			combo.SelectedIndexChanged += delegate { Log("ImageComboBox.SelectedIndexChanged: " + combo.SelectedItem); };
			form.Controls.Add(combo);

			Button message = new Button();
			message.Bounds = new Rectangle(430, 50, 200, 24);
			message.Text = "Show a message";
			message.Click += delegate
			{
				MyMessageBox box = new MyMessageBox();
				// The result is logged after Show returns, together with the check box state read
				// back from the same box instance.
				DialogResult result = box.Show("Save the changes?", "Example", "Do not ask again", MessageBoxButtons.YesNo);
				Log("MyMessageBox: " + result + ", CheckState " + box.CheckState);
			};
			form.Controls.Add(message);

			HelpPopups tour = new HelpPopups();
			// One handler is shared by all four popups, and e.Index tells them apart.
			HelpPopups.ShownEventHandler shown = delegate(object s, HelpPopups.EventArgs e) { Log("HelpPopups.Shown: " + e.Index + " " + e.Title); };
			tour.AddPopup("Menu", "Pick a section here.", menu, HelpPopups.Positions.Left, shown);
			tour.AddPopup("Downloads", "Running and failed downloads.", list, HelpPopups.Positions.Top, shown);
			tour.AddPopup("Graph", "Click a bar for its value.", graph, HelpPopups.Positions.Right, shown);
			tour.AddPopup("Message", "Opens a message box.", message, HelpPopups.Positions.Bottom, shown);
			tour.Closed += delegate(object s, HelpPopups.EventArgs e) { Log("HelpPopups.Closed: " + e.Index + ", CheckState " + e.CheckState); };
			form.Shown += delegate
			{
				// Graph data is passed in the Shown handler, after the form is on screen. Each
				// GraphValue is a value, a label and a note; March has an empty note.
				graph.Draw(new GraphValue[] {
					new GraphValue(12, "Jan", "A quiet month"),
					new GraphValue(19, "Feb", "Sale"),
					new GraphValue(15, "Mar", ""),
					new GraphValue(24, "Apr", "Best month") });
				// The tour's Owner is set to the form just before Start.
				tour.Owner = form;
				tour.Start();
			};

			// Shows the form and runs the message loop until it is closed.
			Application.Run(form);
		}
	}
}

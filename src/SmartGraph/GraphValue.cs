/*
 * Holds the plain data a SmartGraph works with: tick marks for an axis, values with label, date
 * and info text, and event arguments that pair a value with its index.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;

namespace CustomControls.SmartGraph {
  	internal class TickMark {
		public	int 	pxDistance;
		public	string 	Text;
		public	bool 	Major;

		#region constructors

		public TickMark(int px_distance, string text, bool major) {
			pxDistance 	= px_distance; 
			Text 		= text; 
			Major 		= major;
		}

		/// <summary>
		/// A default tick sits at distance zero with no text and is always major.
		/// </summary>
		public TickMark() {
			pxDistance 	= 0;
			       Text 		= ""; 
			// minor tick marks aren't used, yet.
			Major		= true;
		}

		#endregion
  	}

	public  class GraphValue {
		#region fields

		public double Value;
		public string Label;
		public DateTime Date;
		public string InfoText;

		#endregion

		#region constructors

		public GraphValue(double value, string label, DateTime date, string info_text) {
			Value=value; Label=label; Date=date; InfoText=info_text; 
		}

		public GraphValue(double value, string label, string info_text) {
			Value=value; Label=label; Date=DateTime.Now; InfoText=info_text; 
		}

		public GraphValue(double value, string label) {
			Value=value; Label=label; Date=DateTime.Now; InfoText=""; 
		}

		/// <summary>
		/// Without a label the date falls back to DateTime.MinValue, whereas the labelled
		/// constructors stamp DateTime.Now.
		/// </summary>
		public GraphValue(double value) {
			Value=value; Label=""; Date=DateTime.MinValue; InfoText=""; 
		}

		public GraphValue() {
			Value=0.0F; Label=""; Date=DateTime.MinValue; InfoText=""; 
		}

		#endregion

		static public double	InvalidValue = -999999.99;
  	}

	public class DataEventArgs {
		public int 		Index;
		public GraphValue	Data;

		/// <summary>
		/// Copies the index and the GraphValue reference, so both arguments share the same value
		/// object.
		/// </summary>
		public DataEventArgs(DataEventArgs args) {
			Index = args.Index; Data = args.Data; 
		}

		public DataEventArgs(int index, GraphValue data) {
			Index = index; Data = data; 
		}

		/// <summary>
		/// Index -1 marks that no position is set, and Data stays null.
		/// </summary>
		public DataEventArgs() {
			Index = -1;
		} 
  	}
}

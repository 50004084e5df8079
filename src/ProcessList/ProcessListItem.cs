/*
 * Models one entry of a ProcessList: its text, numeric Value, progress and running, failed and
 * highlighted flags; ProcessListEventArgs carries such an item in events. Each setter stores its
 * field and then tells the owning list to repaint, either as a whole through Invalidate or for
 * this item through UpdateItem. Running also keeps the owner's _RunningItem pointing at the item
 * most recently switched on.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CustomControls
{
  namespace ProcessList
  {
		public class ProcessListEventArgs : EventArgs {
			public	ProcessListItem Item;

			public ProcessListEventArgs(ProcessListItem item) {Item = item;}
		}

		[Description("A ProcessList Item")]
		public class ProcessListItem : IDisposable {
			public	int Value;
			public	ProcessList owner;
			
			private string 	_Text; 
			private int 	_Progress; 
			private bool 	_Running;
			private bool 	_Failed;

			private bool 	_highlighted;

			/// <summary>
			/// Every constructor gives the item a new ProcessList as owner, so the setters below
			/// always have a list to notify.
			/// </summary>
			public ProcessListItem(string text, int value, bool failed) {
				owner 		= new ProcessList();
				_Text 		= text; Value = value; _Progress = 0;
				_Failed 	= failed;
				_highlighted 	= false;
			}

			public ProcessListItem(string text, int value) {
				owner 		= new ProcessList();
				_Text 		= text; Value = value; _Progress = 0;
				_highlighted 	= false;
			}

			public ProcessListItem() {
				owner 		= new ProcessList();
				_Text 		= ""; Value = 0; _Progress = 0;
				_highlighted 	= false;
			}

			#region disposal

			private	bool	disposedValue;

			private	void	DisposeManaged() {
				// disposedValue lets the finalizer suppression happen on the first call only;
				// later calls just set the flag to true again.
				if (!this.disposedValue) GC.SuppressFinalize(this);
				this.disposedValue = true;
			}

			#endregion

			#region properties
			
			public String Text {
				get	{
					return this._Text;
				}
				set {
					this._Text = value;
					owner.Invalidate();
				}
			}
			
			public Int32 Progress {
				get {
					return this._Progress;
				}
				set {
					// UpdateItem runs only when the number actually changes, so setting Progress
					// to 40 twice redraws once.
					if (this._Progress != value) 
					{
						this._Progress = value;
						owner.UpdateItem(this);
					}
				}
			}

			public bool Running {
				get 	{					return this._Running;				}
				set 	{
					if(this._Running != value) {
						this._Running = value;
						// Switching on replaces whatever item the owner held; switching off clears
						// the owner's reference only while it still points at this item, so
						// another running item is kept.
						if(this._Running) owner._RunningItem = this;
						else if (owner._RunningItem == this) owner._RunningItem = null;
						owner.Invalidate();
					}
				}
			}

			public bool Failed {
				get	{					return this._Failed;  		}
				set 	{ if(this._Failed != value) {
						this._Failed = value;
						owner.Invalidate();
					}
				}
			}
			
			public bool Highlighted {
				get		{					return _highlighted;			}
				set		{					_highlighted = value;
							owner.Invalidate();					}
			}


			#endregion

			#region methods

			public override string ToString() {
				return this._Text;
			}

			#endregion

		  #region IDisposable Members

			protected virtual void Dispose(bool disposing) {
				if (disposing) 	DisposeManaged();
			}

			public void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
			}

		  #endregion
		}	// end definition of ProcessListItem class.
  }
}

namespace CustomControls.ProcessList {
	/// <summary>
	/// Represents the different states of a process list item.
	/// This enum is used internally by the class <see cref="CustomControls.ProcessList.ProcessList"/>.
	/// </summary>
	internal enum ItemState {
		///<summary>The process list item is not hovered by the mouse and not running.</summary>
		Passive,
		///<summary>The mouse is over the process list item.</summary>
		Hovering,
		///<summary>The process is currently running.</summary>
		Running,
		///<summary>The process is currently running and the mouse is over the process list item.</summary>
		RunningHover
	}
}

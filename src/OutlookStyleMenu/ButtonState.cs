namespace CustomControls.OutlookStyleMenu {
	/// <summary>
	/// An enum that represents the different visual states of <see cref="CustomControls.OutlookStyleMenu.OutlookStyleMenuButton"/> controls.
	/// This enum is used internally.
	/// </summary>
	internal enum ButtonState {
		///<summary>The mouse is not hovering over the button and it is not selected.</summary>
		Passive,
		///<summary>The mouse is hovering over the button.</summary>
		Hovering,
		///<summary>The button is active.</summary>
		Selected,
		///<summary>The button is active and the mouse is hovering over it.</summary>
		SelectedAndHovering
	}
}

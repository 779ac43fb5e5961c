namespace Ixrivan.Engine.Gui.Element
{
	/// <summary>
	/// Button with two state that belongs to on of a group and always switch all others buttons from that group to the off state.
	/// </summary>
	public class RadioButton : CheckButton
	{
		public RadioButton() {}

		public RadioButton(string normalImage, string pressedImage, string checkedImage, string name = null)
			: base(normalImage, pressedImage, checkedImage, name) { }

		/// <summary>
		/// Only an unchecked button may change, so clicking a checked radio button never unchecks
		/// it.
		/// </summary>
		protected override bool OnCheckedChanging()
		{
			return !IsChecked;
		}

		protected override void OnCheckedChanged()
		{
			// Siblings are unchecked only when this one becomes checked; their own unchecking does
			// not recurse further.
			if(IsChecked)
				UncheckSiblings();

			base.OnCheckedChanged();
		}

		/// <summary>
		/// The group is every RadioButton sharing this parent.
		/// </summary>
		private void UncheckSiblings()
		{
			if(Parent == null)
				return;

			foreach(Window sibling in Parent.Children)
			{
				var radioSibling = sibling as RadioButton;
				if(radioSibling != null && radioSibling != this)
					radioSibling.IsChecked = false;
			}	
		}

		protected override Window CreateCopy()
		{
			return new RadioButton();
		}
	}
}

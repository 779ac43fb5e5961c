namespace Ixrivan.Engine.Gui.Element
{
	/// <summary>
	/// Button with an on/off state. A click flips IsChecked unless OnCheckedChanging refuses it;
	/// setting IsChecked from code is never refused.
	/// </summary>
	public abstract class ToggleButton : ButtonBase
	{
		/// <summary>
		/// Raised on every change of IsChecked, from a click or from code.
		/// </summary>
		public event WindowEventHandler CheckedChanged = delegate { };

		/// <summary>
		/// Raised after CheckedChanged, only when the button has become checked.
		/// </summary>
		public event WindowEventHandler Checked = delegate { };

		private bool _isChecked;

		protected ToggleButton()
		{
			Clicked += _OnClicked;
		}

		protected ToggleButton(string name)
			: base(name)
		{
			Clicked += _OnClicked;
		}

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (_isChecked == value)
					return;
				_isChecked = value;
				OnCheckedChanged();
			}
		}

		/// <summary>
		/// Asked before a click flips the state; returning false keeps it.
		/// </summary>
		protected virtual bool OnCheckedChanging()
		{
			return true;
		}

		/// <summary>
		/// Overrides update their look first and call the base last, so listeners see the new look.
		/// </summary>
		protected virtual void OnCheckedChanged()
		{
			CheckedChanged.Invoke(this);
			if (IsChecked)
				Checked.Invoke(this);
		}

		/// <summary>
		/// Subscribed in the constructor, so it runs before any Clicked handler added later and
		/// those handlers already see the new state.
		/// </summary>
		private void _OnClicked(ButtonBase button)
		{
			if (OnCheckedChanging())
				IsChecked = !IsChecked;
		}
	}
}

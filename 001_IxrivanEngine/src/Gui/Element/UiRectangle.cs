using System;
using Ixrivan.Engine.Services.Render2D.Nodes;

namespace Ixrivan.Engine.Gui.Element
{
	/// <summary>
	/// Window filled with its Color: a single colour sprite covering the whole Size, drawn with
	/// the window's effective alpha.
	/// </summary>
	public class UiRectangle : Window
	{
		private ColorSprite _sprite;

		public UiRectangle()
			: this(String.Empty)
		{
		}

		public UiRectangle(string name)
			: base(name)
		{
			_sprite = new ColorSprite(Color)
			{
				Parent = RenderNode,
				Tag = this
			};
			_sprite.Size = Size;
			_sprite.Alpha = EffectiveAlpha;
		}

		protected override Window CreateCopy()
		{
			return new UiRectangle();
		}

		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();
			_sprite.Size = Size;
		}

		protected override void OnColorChanged()
		{
			base.OnColorChanged();
			_sprite.Color = Color;
		}

		protected override void OnAlphaChanged()
		{
			base.OnAlphaChanged();
			_sprite.Alpha = EffectiveAlpha;
		}

		/// <summary>
		/// The base copies colour and alpha without raising their change handlers, so the clone's
		/// sprite is refreshed here.
		/// </summary>
		protected override void CloneParamsTo(Window clone)
		{
			base.CloneParamsTo(clone);
			var copy = clone as UiRectangle;
			if (copy == null)
				return;

			copy._sprite.Color = copy.Color;
			copy._sprite.Alpha = copy.EffectiveAlpha;
		}
	}
}

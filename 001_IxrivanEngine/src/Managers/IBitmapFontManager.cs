/*
 * Looks up BitmapFont instances by font name through an indexer.
 */
using Ixrivan.Engine.Gui;

namespace Ixrivan.Engine.Managers
{
	public interface IBitmapFontManager
	{
		BitmapFont this[string fontName] { get; }
	}
}

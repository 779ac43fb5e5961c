/*
 * Looks up Texture2D instances by name and removes textures by name.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Managers
{
	public interface ITextureManager
	{
		Texture2D this[string textureName] { get; }

		void RemoveTexture(string name);
	}
}

/*
 * Lets the user rub an image away by touch. The constructor loads the picture as its own texture
 * and copies its pixels into a buffer. Each touch inside the image paints a disc of the given
 * radius white and uploads the buffer again. On release, the share of white pixels decides between
 * ImageErased (above 80 percent) and EraseProgressChanged.
 */
using System;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Gui.Element
{
	/// <summary>
	/// Image with dynamic erasable function
	/// </summary>
	public class ErasableImage : Image, IDisposable
	{
		private int _eraseRadius;
		private uint[] _data;
		private static uint _standartColor = Color.White.PackedValue;
		private GraphicsDevice _graphicDevice;

		public bool IsErasable { get; set; }

		public event Action<Window> ImageErased = a => { };
		public event Action<Window, float> EraseProgressChanged = (a, b) => { };

		public ErasableImage(string imageName, int radius, GraphicsDevice graphicsDevice, string name = "")
		{
			Name = name;

			_graphicDevice = graphicsDevice;

			Picture = GE.ImageManager.FromAtlasImage(graphicsDevice, imageName);
			_data = new uint[Picture.Texture.Width * Picture.Texture.Height];
			Picture.Texture.GetData(_data);

			_eraseRadius = radius;

			IsErasable = true;
			TouchEvent += _OnTouchEvent;
		}

		private void _OnTouchEvent(Window sender, Touch touch)
		{
			if(!IsErasable)
				return;

			// The touch is captured on first contact, and the capture is dropped on release.
			if(touch.CaptureSource == null)
				touch.CaptureSource = this;

			if(HitTest(touch.Position))
			{
				Texture2D tex = Picture.Texture;
				// Pixels are re-read from the texture on each touch, so changes made to it
				// elsewhere are kept.
				tex.GetData(_data);

				int _x = (int)GetLocalPoint(touch.Position).X;
				int _y = (int)GetLocalPoint(touch.Position).Y;
				int _r2 = _eraseRadius*_eraseRadius;

				for(int _localX = -_eraseRadius; _localX <= _eraseRadius; _localX++)
				{
					for(int _localY = -_eraseRadius; _localY <= _eraseRadius; _localY++)
					{
						int _worldX = _x + _localX;
						int _worldY = _y + _localY;

						// A pixel is painted when its squared distance from the touch is at most
						// the squared radius: with radius 2, offset (2,0) passes at 4 and (2,1) is
						// skipped at 5.
						if(_r2 < (Math.Pow(_x - _worldX, 2) + Math.Pow(_y - _worldY, 2)))
							continue;

						// Each axis is checked against the texture bounds, so columns past an edge
						// are skipped rather than wrapping into another row.
						int _index = _worldX + _worldY*tex.Width;
						if(_worldX >= 0 && _worldX < tex.Width && _worldY >= 0 && _worldY < tex.Height)
						{
							_data[_index] = _standartColor;
						}
					}
				}

				// The texture is unbound from the first sampler before SetData, which XNA refuses
				// on a texture still set on the device.
				if(_graphicDevice.Textures[0] == tex)
					_graphicDevice.Textures[0] = null;

				tex.SetData(_data);
			}

			if(touch.State == TouchState.Released)
			{
				touch.IsHandled = true;
				touch.CaptureSource = null;

				// Pixels that were white before erasing count too. A 100x100 image with 8500 white
				// pixels gives 0.85 and raises ImageErased alone, with no progress event.
				int _clearPixels = 0;
				foreach(uint t in _data)
				{
					if(t == _standartColor)
						_clearPixels++;
				}

				float _clearPixelsRate = (float)_clearPixels/_data.Length;
				if(_clearPixelsRate > 0.8f)
				{
					ImageErased(this);
					return;
				}

				EraseProgressChanged(this, _clearPixelsRate);
			}

		}

		#region IDisposable

		public void Dispose()
		{
			Picture.Dispose();
			TouchEvent -= _OnTouchEvent;
		}

		#endregion
	}
}

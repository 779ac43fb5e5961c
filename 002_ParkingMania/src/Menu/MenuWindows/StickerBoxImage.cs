/*
 * Shows a sticker box and animates a repeated sticker going into it while counting repeats.
 * Animate raises the shared repeat counter and reparents the sticker, then lifts it above the box.
 * When the lift ends, it drops the sticker to the box floor and brings the bottom image to the
 * front so the sticker ends up behind it. AnimationFinished is raised once the drop completes.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using static ParkingMania.Services.GameContent.GCS;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class StickerBoxImage : Window
    {
        public event Action AnimationFinished = () => { };

        private Image _sticker;
        private readonly Image _bottom;
        private readonly MoveTo _moveUp, _moveDown;
        private readonly Button _num;

        public StickerBoxImage()
        {
            var up = new Image("stickers/box_up");
            AddChild(up);
            // Size must be set here, before _moveUp is built, because that animation's destination
            // is computed from Width and Height once.
            Size = up.Size;
            _bottom = new Image("stickers/box_down");
            AddChild(_bottom);
            _num = new Button("menu/label_blue", "menu/label_blue", StickerBookService.RepeatedStickers.ToString(), MenuPresets.Font28);
            _num.SetPosition(_bottom.Width, _bottom.Height, WindowHAlign.Right, WindowVAlign.Bottom);
            _bottom.AddChild(_num);

            _moveDown = new MoveTo(TimeSpan.FromMilliseconds(400), Vector2.Zero, AnimationType.OneTimeForward, () =>
                {
                    AnimationFinished();
                }, InterpolationType.Cubic);

            // The lift target is centred horizontally and half the box height above its top: a
            // 200×100 box gives (100,-50).
            _moveUp = new MoveTo(TimeSpan.FromMilliseconds(400), new Vector2(Width / 2, -Height / 2), AnimationType.OneTimeForward, () =>
                {
                    _sticker.RunAnimationAction(_moveDown);
                    _bottom.BringToFront();
                }, InterpolationType.Cubic);
        }

        public void Animate(Image sticker)
        {
            StickerBookService.RepeatedStickers++;
            _num.Text = StickerBookService.RepeatedStickers.ToString();

            _sticker = sticker;
            _sticker.Parent = this;
            // Subtracting this window's position keeps the sticker where it was after the parent
            // change, given that its old position was in the same space.
            _sticker.Position = _sticker.Position - Position;
            // The drop target depends on this sticker's height, so it is set on every call rather
            // than in the constructor.
            _moveDown.Destination = new Vector2(Width / 2, Height - sticker.Height);
            _sticker.RunAnimationAction(_moveUp);
        }
    }
}

/*
 * Draws one sign-in reward as a tinted panel whose colour marks it given, current or future, with
 * the reward picture centred. Most rewards show their amount on an "xN" strip; Smile rewards show
 * it as a coin price above the picture. Life rewards get a heart over the picture. Given rewards
 * are dimmed with a half-transparent shade and a completion mark.
 */
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    public class RewardImage : SlicedImage
    {
        #region constructor
        public RewardImage(Reward r) : base(MenuPresets.SlicedButtonName, MenuPresets.SigninRewardPanelSize, MenuPresets.SlicedButtonOffset, MenuPresets.SigninRewardFutureColor, "")
        {
            Color = _GetSubstrateColor(r);
            Image icon = new Image(r.PictureName, "");
            icon.SetPosition(Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(icon);


            if(r.Type!= RewardType.Smile)
            {
                Image line = new Image("menu/label_line", "");
                AddChild(line);
                Label amountLabel = new Label(MenuPresets.Font23, "x" + r.Amount);
                amountLabel.SetPosition(25, 20, WindowHAlign.CENTER, WindowVAlign.CENTER);
                line.AddChild(amountLabel);
                // The strip is still created for an amount of 1 but hidden, so "x1" never shows.
                line.IsVisible = r.Amount != 1;
            }
            else
            {
                LocalPriceLabel price = new LocalPriceLabel(MenuPresets.Font23, r.Amount.ToString(), "common/coin00", 1f);
                price.Color = Color.Black;
                price.SetPosition(Width / 2, 5, WindowHAlign.CENTER, WindowVAlign.TOP);
                AddChild(price);
                // Keeps the picture's horizontal position and moves its top to 5 below the price
                // label.
                icon.SetPosition(icon.X, price.Bottom + 5, WindowHAlign.LEFT, WindowVAlign.TOP);
            }


            if(r.Type == RewardType.Life)
            {
                Image heart = new Image("common/icon_life", "");
                heart.SetPosition(icon.Size/2, WindowHAlign.CENTER, WindowVAlign.CENTER);
                icon.AddChild(heart);
            }

            if(r.IsGiven)
            {
                // Added after the picture and labels, so the shade and mark are placed over them.
                SlicedImage substrate = MenuPresets.CreateSlicedImage(Size, MenuPresets.SigninRewardShadowColor);
                substrate.Alpha = 0.5f;
                AddChild(substrate);

                Image complete = new Image("menu/icon_complete", "");
                complete.SetPosition(Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
                AddChild(complete);
            }
        }
        #endregion
        
        /// <summary>
        /// Given takes priority over current: a reward that is both current and given gets the
        /// given colour.
        /// </summary>
        private Color _GetSubstrateColor(Reward r)
        {
            if (r.IsGiven)
            {
                return MenuPresets.SigninRewardGivenColor;
            }
            else
            {
                if(SignInRewardsService.IsCurrentReward(r))
                {
                    return MenuPresets.SigninRewardCurrentColor;
                }
                else
                {
                    return MenuPresets.SigninRewardFutureColor;
                }
            }
        }
    }
}

/*
 * A modal window holding only a BACK button, cloned from a template blue button. The window is
 * sized to the template's width and to one button height plus a 5-unit gap.
 */
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugDeveloperMenuWindow : ClosableModalWindow, IDisposable
    {
        public DebugDeveloperMenuWindow() : base("debugDeveloperWnd")
        {
            // This button is never added to the window. It serves only as a template to clone and
            // measure.
            var dummyBtn = MenuPresets.CreateBlueButton(" ", MenuPresets.Font23, "");
            var posY = 0;
            
            var backBtn = (dummyBtn.Clone() as SlicedButton);
            backBtn.Text = "BACK";
            backBtn.Clicked += (w) => RaiseWindowClosed(this);
            AddChild(backBtn);
            posY += (int)dummyBtn.Height + 5;

            // The size is set last so it covers the back button just added.
            Size = new Vector2(dummyBtn.Width, posY);
        }
        
        public void Dispose()
        {
        }
    }
}

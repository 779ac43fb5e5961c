/*
 * Picks the current holiday theme and exposes the coin sprite, its frame count, menu art and a
 * coin multiplier for it. The choice is recomputed at Initialize, whenever the remote game config
 * changes and whenever the game is reactivated, so the date-based check catches a boundary crossed
 * while the game was in the background. Halloween is judged from the local clock and wins over
 * Xmas, which comes only from a config flag.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
  public class HolidayService : GameComponent
  {
    enum Holiday
    {
      Halloween,
      Xmas,
      None
    }

    private Holiday _type = Holiday.None;

    public HolidayService(Game game)
      : base(game)
    {
      Enabled = true;
      // The last constructed instance becomes the static Instance; Dispose clears it.
      Instance = this;
    }

    public static HolidayService Instance { get; private set; }

    public override void Initialize()
    {
      _Refresh();
      // Fuse.Instance must already exist here, unlike in Dispose where it is checked first.
      Fuse.Instance.GameConfigChanged += _OnFuseGameConfigChanged;
      Game.Activated += _OnGameActivated;
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if(Fuse.Instance != null)
        {
          Fuse.Instance.GameConfigChanged -= _OnFuseGameConfigChanged;
        }
        Game.Activated -= _OnGameActivated;
        Instance = null;
      }
      base.Dispose(disposing);
    }

    public bool IsHoliday
    {
      get { return _type != Holiday.None; }
    }

    public int HolidayCoinMultiplier
    {
      // Coins are doubled during either holiday.
      get { return IsHoliday ? 2 : 1; }
    }

    private bool IsHalloween
    {
      get
      {
        DateTime now= DateTime.Now;
        DateTime dayOn = new DateTime(now.Year, 10, 25);
        DateTime dayOff = new DateTime(now.Year, 11, 03);

        // Both bounds are exclusive midnights, so the window runs from just after 00:00 on 25
        // October to the end of 2 November.
        return (dayOn < now && now < dayOff);
      }
    }
    
    public bool IsXmas
    {
      get { return Fuse.Instance.GameConfig[Fuse.GameConfigParam.event_xmas] == "1"; }
    }

    private void _Refresh()
    {
      if(IsHalloween)
      {
        _type = Holiday.Halloween;
        CoinImage = "game/bonus_pumpkin";
        CoinFrameCount = 20;
        GirlImage = "common/menu_background_girl";
        BackgroundImage = "images/menu_background_pic.jpg";
        return;
      }

      if(IsXmas)
      {
        _type = Holiday.Xmas;
        CoinImage = "game/bonus_xmas";
        CoinFrameCount = 20;
        GirlImage = "common/menu_background_girl_xmas";
        BackgroundImage = "images/menu_background_pic_xmas.jpg";
        return;
      }

      _type = Holiday.None;
      CoinImage = "game/bonus_coin";
      CoinFrameCount = 21;
      GirlImage = "common/menu_background_girl";
      BackgroundImage = "images/menu_background_pic.jpg";
    }

    private void _OnFuseGameConfigChanged(IDictionary<Fuse.GameConfigParam, string> config)
    {
      _Refresh();
    }

    public string CoinImage { get; private set; }
    public int CoinFrameCount { get; private set; }

    public string GirlImage { get; private set; }
    public string BackgroundImage { get; private set; }

    private void _OnGameActivated(object sender, EventArgs e)
    {
      _Refresh();
    }
  }
}

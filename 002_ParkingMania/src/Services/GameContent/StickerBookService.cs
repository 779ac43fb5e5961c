/*
 * Keeps the sticker book: the fixed catalogue of numbered car stickers grouped into big stickers,
 * a pool of consumable stickers, per-booster free counts and ticket prices. The constructor builds
 * all of this, subscribes to GameConfig changes to refresh prices, and then loads saved state at
 * once through OnLoad. Opened stickers persist as a comma-separated list of sticker numbers, while
 * free boosters and repeated stickers persist as integer keys. Paid and free booster openings both
 * end in _RaiseBoosterBought. Dispose removes the config subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;
using ParkingMania.Utils;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.GameContent
{
  public class StickerBookService : ISaveable, IDisposable
  {
    /// <summary>
    /// Piece sizes used as the offsets in the layout lists below.
    /// </summary>
    public static readonly float StickerWidth = 140;
    public static readonly float StickerHeight = 192;

    /// <summary>
    /// Per-type pools used by GetRandomSticker. Consumable stickers exist only here, not in
    /// Stickers.
    /// </summary>
    private Dictionary<StickerType, List<Sticker>> _stickersMap;

    private Dictionary<BoosterType, int> _freeBoosters;
    private Dictionary<BoosterType, int> _boosterPrices;

    /// <summary>
    /// Booster types without Any; these drive the free-booster keys in load and save.
    /// </summary>
    private Array _boosterTypes;
    private Array _stickerTypes;

    /// <summary>
    /// Offset of each piece inside a big sticker, indexed by the order the pieces are added.
    /// </summary>
    private List<Vector2> _twoPiecesPositions;

    /// <summary>
    /// This layout steps x by StickerHeight and y by StickerWidth, the reverse of the two- and
    /// eight-piece layouts.
    /// </summary>
    private List<Vector2> _fourPiecesPositions;

    private List<Vector2> _eightPiecesPositions;

    /// <summary>
    /// Both events start with an empty delegate, so Invoke never meets a null list.
    /// </summary>
    public event Action<BoosterType> BoosterBought = delegate { };

    public event Action<int> NotEnoughTickets = delegate { };

    public List<Sticker> Stickers { get; private set; }

    public List<BigSticker> BigStickers { get; private set; }

    /// <summary>
    /// Accumulated count, saved under "stickerbook.repeatedStickers_acc".
    /// </summary>
    public int RepeatedStickers = 0;
    private const int RepeatedStickersNeeded = 10;

    /// <summary>
    /// Spends 10 per true result. For example, 23 returns true and leaves 13, then true and leaves
    /// 3, then false.
    /// </summary>
    public bool CheckRepeatedStickers()
    {
      if (RepeatedStickers >= RepeatedStickersNeeded)
      {
        RepeatedStickers -= RepeatedStickersNeeded;
        return true;
      }

      return false;
    }

    public string ProgressString
    {
      get { return BigStickersOpened + "/" + BigStickersCount; }
    }

    public int BigStickersCount
    {
      get { return BigStickers.Count; }
    }

    public int BigStickersOpened
    {
      get { return BigStickers.Where(s => s.IsOpened).Count(); }
    }

    public StickerBookService()
    {
      _twoPiecesPositions = new List<Vector2>
      {
          new Vector2(0, 0),
          new Vector2(StickerWidth, 0)
      };

      _fourPiecesPositions = new List<Vector2>
      {
          new Vector2(0, 0),
          new Vector2(StickerHeight, 0),
          new Vector2(0, StickerWidth),
          new Vector2(StickerHeight, StickerWidth)
      };

      _eightPiecesPositions = new List<Vector2>
      {
          new Vector2(0, 0),
          new Vector2(StickerWidth, 0),
          new Vector2(StickerWidth * 2, 0),
          new Vector2(StickerWidth * 3, 0),

          new Vector2(0, StickerHeight),
          new Vector2(StickerWidth, StickerHeight),
          new Vector2(StickerWidth * 2, StickerHeight),
          new Vector2(StickerWidth * 3, StickerHeight)
      };

      // Any is dropped so that free counts and saved keys exist only for concrete boosters.
      var boosters = Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().ToList();
      boosters.Remove(BoosterType.Any);
      _boosterTypes = boosters.ToArray();
      _stickerTypes = Enum.GetValues(typeof(StickerType));

      Stickers = new List<Sticker>();
      BigStickers = new List<BigSticker>();
      _stickersMap = new Dictionary<StickerType, List<Sticker>>();

      foreach (StickerType type in _stickerTypes)
        _stickersMap[type] = new List<Sticker>();

      _freeBoosters = new Dictionary<BoosterType, int>();
      foreach (BoosterType type in _boosterTypes)
        _freeBoosters[type] = 0;

      // Numbers 1–40 form 20 two-piece sport stickers, 41–80 form 20 sedan, 81–104 form 12
      // offroad, 105–184 form 20 four-piece utility and 185–248 form 8 eight-piece truck. That
      // gives 248 uniquely numbered stickers in 80 big stickers.
      for (int i = 1; i < 41; i += 2)
        AddBigSticker("stickers/sport/", i, i + 1, StickerType.Sport);

      for (int i = 41; i < 81; i += 2)
        AddBigSticker("stickers/sedan/", i, i + 1, StickerType.Sedan);

      for (int i = 81; i < 105; i += 2)
        AddBigSticker("stickers/offroad/", i, i + 1, StickerType.Offroad);

      for (int i = 105; i < 185; i += 4)
        AddBigSticker("stickers/utility/", i, i + 3, StickerType.Utility, BigStickerSize.FourPieces);

      for (int i = 185; i < 249; i += 8)
        AddBigSticker("stickers/truck/", i, i + 7, StickerType.Truck, BigStickerSize.EightPieces);

      foreach (Sticker sticker in Stickers)
        _stickersMap[sticker.Type].Add(sticker);

      // These go only into the Consumable pool, so a Random draw from Stickers never returns them.
      _stickersMap[StickerType.Consumable].Add(Sticker.GenerateConsumableSticker(ConsumableStickerType.MagGlass, 3, "stickers/consumable/sticker_magglass"));
      _stickersMap[StickerType.Consumable].Add(Sticker.GenerateConsumableSticker(ConsumableStickerType.Money, 1000, "stickers/consumable/sticker_5k"));
      _stickersMap[StickerType.Consumable].Add(Sticker.GenerateConsumableSticker(ConsumableStickerType.Money, 5000, "stickers/consumable/sticker_15k"));
      _stickersMap[StickerType.Consumable].Add(Sticker.GenerateConsumableSticker(ConsumableStickerType.Money, 20000, "stickers/consumable/sticker_50k"));
      _stickersMap[StickerType.Consumable].Add(Sticker.GenerateConsumableSticker(ConsumableStickerType.FreeLives, 3, "stickers/consumable/sticker_extralife"));

      // Only these six types have prices. GetBoosterPrice for any other type, such as Any, throws
      // KeyNotFoundException.
      _boosterPrices = new Dictionary<BoosterType, int>
      {
        { BoosterType.General, GameConfig.GetInt(GameConfigParam.booster_price_general) },
        { BoosterType.Sedan, GameConfig.GetInt(GameConfigParam.booster_price_sedan) },
        { BoosterType.Truck, GameConfig.GetInt(GameConfigParam.booster_price_trucks) },
        { BoosterType.Utility, GameConfig.GetInt(GameConfigParam.booster_price_utility) },
        { BoosterType.Sport, GameConfig.GetInt(GameConfigParam.booster_price_sport) },
        { BoosterType.Offroad, GameConfig.GetInt(GameConfigParam.booster_price_offroad) }
      };

      GameConfig.GameConfigChanged += _OnGameConfigChanged;

      // Loads saved state during construction, so the opened flags and counters are set before the
      // service is used.
      OnLoad(SaveGameLoaders.Default);
    }

    /// <summary>
    /// Re-reads the same six values from GameConfig rather than from the passed dictionary.
    /// </summary>
    private void _OnGameConfigChanged(IDictionary<GameConfigParam, string> config)
    {
      _boosterPrices[BoosterType.General] = GameConfig.GetInt(GameConfigParam.booster_price_general);
      _boosterPrices[BoosterType.Sedan] = GameConfig.GetInt(GameConfigParam.booster_price_sedan);
      _boosterPrices[BoosterType.Truck] = GameConfig.GetInt(GameConfigParam.booster_price_trucks);
      _boosterPrices[BoosterType.Utility] = GameConfig.GetInt(GameConfigParam.booster_price_utility);
      _boosterPrices[BoosterType.Sport] = GameConfig.GetInt(GameConfigParam.booster_price_sport);
      _boosterPrices[BoosterType.Offroad] = GameConfig.GetInt(GameConfigParam.booster_price_offroad);
    }

    /// <summary>
    /// Creates stickers numbered start through finish inclusive and places each from the layout for
    /// size. The piece count must not exceed that layout's length of 2, 4 or 8.
    /// </summary>
    private void AddBigSticker(string stickerName, int start, int finish, StickerType type, BigStickerSize size = BigStickerSize.TwoPieces)
    {
      var bigSticker = new BigSticker(BigStickerSize.TwoPieces);
      int counter = 0;

      var positions = _GetPositions(size);

      for (int i = start; i <= finish; i++)
      {
        Sticker sticker = new StickerCar(stickerName + i, i, type);
        sticker.ImagePosition = positions[counter++];
        bigSticker.AddSticker(sticker);
        Stickers.Add(sticker);
      }

      // The requested size is applied only here, after all pieces are added; the constructor is
      // always given TwoPieces.
      bigSticker.Size = size;
      BigStickers.Add(bigSticker);
    }

    private List<Vector2> _GetPositions(BigStickerSize size)
    {
      switch (size)
      {
        case BigStickerSize.FourPieces:
          return _fourPiecesPositions;
        case BigStickerSize.TwoPieces:
          return _twoPiecesPositions;
        case BigStickerSize.EightPieces:
          return _eightPiecesPositions;
        default:
          return null;
      }
    }

    /// <summary>
    /// Clears every opened flag first, so only numbers found in the save end up opened. Entries
    /// that are not numbers or that match no sticker are skipped; for example, "3,7,,x" opens
    /// stickers 3 and 7.
    /// </summary>
    public void OnLoad(ILoader loader)
    {
      foreach (var sticker in Stickers)
        sticker.IsOpened = false;

      string stickers;
      loader.LoadItem("stickerbook.openedStickers", out stickers);
      if (!String.IsNullOrEmpty(stickers))
      {
        var numbers = stickers.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
        foreach (string n in numbers)
        {
          int number;
          if (Int32.TryParse(n, out number))
          {
            var item = Stickers.FirstOrDefault(sticker => sticker.Number == number);
            if (item != null) item.IsOpened = true;
          }
        }
      }

      foreach (BoosterType type in _boosterTypes)
        _LoadFreeBoosterNum(loader, type);

      // Defaults to 0 when the key is absent.
      loader.LoadItem("stickerbook.repeatedStickers_acc", out RepeatedStickers, 0);
    }

    public void OnSave(ISaver saverLocal, ISaver saverServer)
    {
      // For example, stickers 3 and 7 opened gives "3,7". Everything is written to saverServer.
      var openeds = String.Join(",", Stickers.Where(sticker => sticker.IsOpened).Select(sticker => sticker.Number).ToArray());
      saverServer.SaveItem("stickerbook.openedStickers", openeds);

      saverServer.SaveItem("stickerbook.repeatedStickers_acc", RepeatedStickers);

      foreach (BoosterType type in _boosterTypes)
        _SaveFreeBoosterNum(saverServer, type);
    }

    private void _LoadFreeBoosterNum(ILoader loader, BoosterType type)
    {
      // For example, "stickerbook.Truck_acc", using the enum name; this must match the key in
      // _SaveFreeBoosterNum.
      string loaderKey = "stickerbook." + type + "_acc";
      int num;
      loader.LoadItem(loaderKey, out num, 0);
      _freeBoosters[type] = num;
    }

    private void _SaveFreeBoosterNum(ISaver saver, BoosterType type)
    {
      string saverKey = "stickerbook." + type + "_acc";
      saver.SaveItem(saverKey, _freeBoosters[type]);
    }

    public int GetBoosterPrice(BoosterType type)
    {
      return _boosterPrices[type];
    }

    public string GetBoosterPriceString(BoosterType type)
    {
      return DataService.GetSeparatedString(_boosterPrices[type]);
    }

    public Sticker GetRandomSticker(StickerType type)
    {
      List<Sticker> stickers;
      // Random draws from all car stickers; any other type draws from its own pool in the map.
      if (type == StickerType.Random)
        stickers = Stickers;
      else
        stickers = _stickersMap[type];

      return stickers[Rand.Next(stickers.Count)];
    }

    public void AddFreeBooster(BoosterType type, int amount = 1)
    {
      _freeBoosters[type] += amount;
    }

    public void RemoveFreeBooster(BoosterType type, int amount = 1)
    {
      _freeBoosters[type] -= amount;
    }

    public bool IsBoosterFree(BoosterType type)
    {
      return _freeBoosters[type] != 0;
    }

    public int GetFreeBoostersNum(BoosterType type)
    {
      return _freeBoosters[type];
    }

    public bool IsFreeBoosters
    {
      get
      {
        // True when the counts of all boosters add up to anything but 0.
        return _freeBoosters.Values.Sum() != 0;
      }
    }

    /// <summary>
    /// Takes one free booster and reports it as bought. Returns false with nothing changed when the
    /// count is 0.
    /// </summary>
    public bool TryOpenFreeBooster(BoosterType type)
    {
      if (IsBoosterFree(type))
      {
        RemoveFreeBooster(type);
        _RaiseBoosterBought(type);

        return true;
      }

      return false;
    }

    public void RequestBoosterPayment(BoosterType type)
    {
      int price = GetBoosterPrice(type);
      // Tickets are deducted before the event fires. When tickets are short, the event carries the
      // shortfall; for example, price 300 with 120 tickets reports 180.
      if (CurrencyService.Instance.CurrentTickets >= price)
      {
        CurrencyService.Instance.DecTickets(price);
        _RaiseBoosterBought(type);
      }
      else
      {
        NotEnoughTickets.Invoke(price - CurrencyService.Instance.CurrentTickets);
      }
    }

    /// <summary>
    /// The stat is incremented before listeners run, for both free and paid openings.
    /// </summary>
    private void _RaiseBoosterBought(BoosterType type)
    {
      DataService.Instance.GameStats.TotalBoostersOpened++;
      BoosterBought.Invoke(type);
    }

    /// <summary>
    /// Removes the handler added in the constructor.
    /// </summary>
    public void Dispose()
    {
      GameConfig.GameConfigChanged -= _OnGameConfigChanged;
    }
  }
}

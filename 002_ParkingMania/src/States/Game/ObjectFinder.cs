using System.Linq;
using ParkingMania.Model;
using Microsoft.Xna.Framework;
using ParkingMania.Parts;

namespace ParkingMania.States.Game
{
	/// <summary>
	/// Seek in level for map positioning: search for bonuses, for echanced cars, etc
	/// </summary>
	public class ObjectFinder
	{
		/// <summary>
		/// Find nearest bonus
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public BonusVisual FindNearestBonus(LevelModel model)
		{
			// Only bonuses that have a BonusVisual part are considered.
			var objects = model.Bonuses.Where(b => b.GetPart(typeof(BonusVisual)) != null).Select(b => b.GetPart<BonusVisual>()).ToList();
			if (objects.Count == 0)
				return null;
			
			BonusVisual best = null;
			float bestDist = 0;

			var camPos = model.GameScene.Camera.Position;

			//find any money bonus
			foreach (var ob in objects)
			{
				if (ob.IsBonusMoney && ob.IsVisible)
				{
					// Seeds bestDist with the distance of the first visible money bonus, so only
					// visible money bonuses at that distance or closer can be chosen.
					bestDist = (ob.Position - camPos).Length();
					break;
				}
			}

			foreach (var ob in objects)
			{
				if (ob.IsBonusMoney && ob.IsVisible)
				{
					var dist = (ob.Position - camPos).Length();
					if (dist <= bestDist)
					{
						bestDist = dist;
						best = ob;
					}
				}
			}

			return best;
		}
	}
}

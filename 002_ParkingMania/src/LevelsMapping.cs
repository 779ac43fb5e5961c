/*
 * Translates a level's number into its ID through a fixed table built in the constructor. Numbers
 * 1 to 80 each have one entry, and the IDs are not in order: level 5 maps to 6, level 6 to 5, and
 * level 20 to 110.
 */
using System.Collections.Generic;
namespace ParkingMania
{
	class LevelsMapping
	{
		public Dictionary<int, int> NumberToIdMap { get; }

		public LevelsMapping()
		{
			NumberToIdMap = new Dictionary<int, int>()
			{                
				{1,1},
				{2,2},
				{3,3},
				{4,4},
				{5,6},
				{6,5},
				{7,25},
				{8,11},
				{9,9},
				{10,15},
				{11,10},
				{12,14},
				{13,7},
				{14,22},
				{15,8},
				{16,13},
				{17,30},
				{18,19},
				{19,32},
				{20,110},
				{21,16},
				{22,12},
				{23,20},
				{24,21},
				{25,27},
				{26,251},
				{27,253},
				{28,254},
				{29,255},
				{30,256},
				{31,257},
				{32,272},
				{33,276},
				{34,281},
				{35,282},
				{36,285},
				{37,286},
				{38,287},
				{39,289},
				{40,290},
				{41,18},
				{42,23},
				{43,135},
				{44,209},
				{45,232},
				{46,233},
				{47,252},
				{48,258},
				{49,259},
				{50,260},
				{51,271},
				{52,273},
				{53,274},
				{54,275},
				{55,280},
				{56,284},
				{57,288},
				{58,295},
				{59,296},
				{60,297},
				{61,304},
				{62,302},
				{63,303},
				{64,301},
				{65,305},
				{66,306},
				{67,307},
				{68,308},
				{69,309},
				{70,310},
				{71,311},
				{72,312},
				{73,313},
				{74,314},
				{75,315},
				{76,316},
				{77,317},
				{78,318},
				{79,319},
				{80,320}
			};
		}

		public int GetLevelId(int levelNumber)
		{
			// The dictionary indexer throws KeyNotFoundException for any number outside 1 to 80,
			// such as 0 or 81, instead of returning a default.
			return NumberToIdMap[levelNumber];
		}
	}
}

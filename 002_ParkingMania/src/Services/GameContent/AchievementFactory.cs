/*
 * Maps each achievement key to the id string the running build should use. GetAchievementsIds
 * picks the Android or the iOS table, chooses one column-selector lambda from the Version and
 * Platform flags, and projects every row through it into a dictionary keyed by the row's Type.
 * Both tables are rebuilt from literals on each call, and nothing is cached or shared between
 * calls. The two tables list the same keys in the same order, so callers get the same key set on
 * either platform. The exception is a non-test Android build on a store other than GPlay, which
 * gets an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParkingMania.Services.GameContent
{
	public static class AchievementFactory
	{
		/// <summary>
		/// One row of the iOS table: a key plus one id per iOS build variant. GetAchievementsIds
		/// reads exactly one of the five id columns.
		/// </summary>
		private struct IdsIOS
		{
			/// <summary>
			/// Becomes the dictionary key, so it must be unique within the list; ToDictionary
			/// throws ArgumentException on a duplicate key.
			/// </summary>
			public string Type;

			/// <summary>
			/// Read by non-HD paid builds that are neither test builds nor running on Windows.
			/// </summary>
			public string Pm;

			/// <summary>
			/// Read by non-HD free builds that are neither test builds nor running on Windows.
			/// </summary>
			public string PmFree;

			/// <summary>
			/// Read by HD paid builds that are neither test builds nor running on Windows.
			/// </summary>
			public string PmHD;

			/// <summary>
			/// Read by HD free builds that are neither test builds nor running on Windows.
			/// </summary>
			public string PmHDFree;

			/// <summary>
			/// Read whenever Version.IsTest is set or the platform is Windows; this check comes
			/// before the HD and paid checks.
			/// </summary>
			public string PmTest;

			/// <summary>
			/// The arguments are positional and all strings, so swapping two of them still compiles
			/// but hands one build another build's id.
			/// </summary>
			public IdsIOS(string type, string pm, string pmFree, string pmHD, string pmHDFree, string pmTest)
			{
				this.Type = type;
				this.Pm = pm;
				this.PmFree = pmFree;
				this.PmHD = pmHD;
				this.PmHDFree = pmHDFree;
				this.PmTest = pmTest;
			}
		}

		/// <summary>
		/// One row of the Android table: a key plus one id per Android configuration. Type plays
		/// the same dictionary-key role as in IdsIOS.
		/// </summary>
		private struct IdsAndroid
		{
			public string Type;

			/// <summary>
			/// Read only by non-test GPlay builds whose GPlayRegion is AJA.
			/// </summary>
			public string Aja;

			/// <summary>
			/// Read by non-test GPlay builds in any region other than AJA.
			/// </summary>
			public string Row;

			/// <summary>
			/// Read whenever Version.IsTest is set, whatever store the build targets.
			/// </summary>
			public string Test;

			public IdsAndroid(string type, string aja, string row, string test)
			{
				this.Type = type;
				this.Aja = aja;
				this.Row = row;
				this.Test = test;
			}
		}

		/// <summary>
		/// Returns the key-to-id map for the running build. A new dictionary and new source lists
		/// are built on every call.
		/// </summary>
		public static Dictionary<String, String> GetAchievementsIds()
		{
			if (Ixrivan.Engine.Platform.IsAndroid)
			{
				List<IdsAndroid> idsList = _GetIdsAndroid();
				Func<IdsAndroid, String> selector;
				// The test check runs before the store switch, so a test build gets the Test
				// column even on a store the switch would reject.
				if (Version.IsTest)
				{
					selector = info => info.Test;
				}
				else switch (Version.AndroidStore)
				{
					case AndroidStore.GPlay:
						// For example, a non-test GPlay build with region AJA reads the Aja
						// column, while any other region value falls to default and reads Row.
						switch (Version.GPlayRegion)
						{
							case GPlayRegion.AJA:
								selector = info => info.Aja;
								break;
							default:
								selector = info => info.Row;
								break;
						}
						break;
					// Any store other than GPlay returns an empty dictionary at once, so callers
					// find no ids rather than getting an exception. This return also leaves
					// selector assigned on every path that reaches ToDictionary; a new case must
					// either assign it or return.
					default:
						return new Dictionary<string, string>();
				}

				// Projects every row, taking the key from Type and the value from whichever column
				// selector reads.
				return
					idsList.ToDictionary(
						info => info.Type,
						selector);
			}
			else
			{
				// Every platform that is not Android takes the iOS table, Windows included.
				List<IdsIOS> idsList = _GetIdsIOS();
				Func<IdsIOS, String> selector;
				// Windows shares the PmTest column with test builds, and both are settled before
				// IsHD and IsPaid are read.
				if (Version.IsTest || Ixrivan.Engine.Platform.IsWindows)
				{
					selector = info => info.PmTest;
				}
				else if (!Version.IsHD) 
				{
					// For example, a non-test, non-Windows, non-HD free build fails IsPaid and
					// reads PmFree; the same build with IsHD set reads PmHDFree instead.
					if (Version.IsPaid)
					{
						selector = info => info.Pm;
					}
					else
					{
						selector = info => info.PmFree;
					}
				}
				else
				{
					if (Version.IsPaid)
					{
						selector = info => info.PmHD;
					}
					else
					{
						selector = info => info.PmHDFree;
					}
				}
				return idsList.ToDictionary(info => info.Type, selector);
			}

		}

		/// <summary>
		/// Builds a fresh list of 32 iOS rows. Order does not affect the resulting dictionary, but
		/// each Type may appear only once.
		/// </summary>
		private static List<IdsIOS> _GetIdsIOS()
		{
			List<IdsIOS> idsList = new List<IdsIOS>();

			// The columns follow the IdsIOS constructor: key, Pm, PmFree, PmHD, PmHDFree, PmTest.
			idsList.Add(new IdsIOS("levelComplete1",
				"234285674",
				"2031554379",
				"230442116",
				"2033721617",
				"grp.com.torralio.parkingmania.levelComplete1"
				));

			idsList.Add(new IdsIOS("levelComplete10",
				"234290646",
				"2031776233",
				"230442177",
				"2033874350",
				"grp.com.torralio.parkingmania.levelComplete10"
				));

			idsList.Add(new IdsIOS("levelComplete40",
				"234312104",
				"2031758355",
				"230428348",
				"2032877982",
				"grp.com.torralio.parkingmania.levelComplete40"
				));

			idsList.Add(new IdsIOS("levelComplete90",
				"234292669",
				"2031592980",
				"230452021",
				"2033828469",
				"grp.com.torralio.parkingmania.levelComplete90"
				));

			idsList.Add(new IdsIOS("levelComplete160",
				"234323257",
				"2031808594",
				"230414804",
				"2033860675",
				"grp.com.torralio.parkingmania.levelComplete160"
				));

			idsList.Add(new IdsIOS("fiveStarLevelsCompleted1",
				"234296409",
				"2031696442",
				"230398774",
				"2033913053",
				"grp.com.torralio.parkingmania.fiveStarLevelsCompleted1"
				));

			idsList.Add(new IdsIOS("fiveStarLevelsCompleted5",
				"234279740",
				"2031740606",
				"230391881",
				"2033881123",
				"grp.com.torralio.parkingmania.fiveStarLevelsCompleted5"
				));

			idsList.Add(new IdsIOS("fiveStarLevelsCompleted20",
				"234323049",
				"2031763389",
				"230431315",
				"2033794509",
				"grp.com.torralio.parkingmania.fiveStarLevelsCompleted20"
				));

			idsList.Add(new IdsIOS("fiveStarLevelsCompleted40",
				"234305253",
				"2031778426",
				"230456048",
				"2033897433",
				"grp.com.torralio.parkingmania.fiveStarLevelsCompleted40"
				));

			idsList.Add(new IdsIOS("fiveStarLevelsCompleted90",
				"234313178",
				"2031758434",
				"230411697",
				"2033908480",
				"grp.com.torralio.parkingmania.fiveStarLevelsCompleted90"
				));

			idsList.Add(new IdsIOS("moneyEarned10k",
				"234299407",
				"2031734739",
				"230428519",
				"2033933431",
				"grp.com.torralio.parkingmania.moneyEarned10k"
				));

			idsList.Add(new IdsIOS("moneyEarned25k",
				"234338067",
				"2031717980",
				"230421695",
				"2033932251",
				"grp.com.torralio.parkingmania.moneyEarned25k"
				));

			idsList.Add(new IdsIOS("moneyEarned100k",
				"234269957",
				"2030876507",
				"230472010",
				"2033947076",
				"grp.com.torralio.parkingmania.moneyEarned100k"
				));

			idsList.Add(new IdsIOS("moneyEarned500k",
				"234272964",
				"2031819348",
				"230439379",
				"2033888786",
				"grp.com.torralio.parkingmania.moneyEarned500k"
				));

			idsList.Add(new IdsIOS("hardLevelComplete1",
				"234281812",
				"2031797084",
				"230420654",
				"2033904555",
				"grp.com.torralio.parkingmania.hardLevelComplete1"
				));

			idsList.Add(new IdsIOS("trailersParked1",
				"234314180",
				"2031768292",
				"230398855",
				"2033913419",
				"grp.com.torralio.parkingmania.trailersParked1"
				));

			idsList.Add(new IdsIOS("trailersParked15",
				"234293757",
				"2031818791",
				"230454240",
				"2033938454",
				"grp.com.torralio.parkingmania.trailersParked15"
				));

			idsList.Add(new IdsIOS("coinsCollected1",
				"234306279",
				"2031768358",
				"230388989",
				"2033911900",
				"grp.com.torralio.parkingmania.coinsCollected1"
				));

			idsList.Add(new IdsIOS("coinsCollected5",
				"234289743",
				"2031773514",
				"230457129",
				"2033908724",
				"grp.com.torralio.parkingmania.coinsCollected5"
				));

			idsList.Add(new IdsIOS("coinsCollected25",
				"234293681",
				"2031805203111",
				"230408768",
				"2033912496",
				"grp.com.torralio.parkingmania.coinsCollected25"
				));

			idsList.Add(new IdsIOS("coinsCollected100",
				"234286847",
				"2031816066",
				"230448274",
				"2033946074",
				"grp.com.torralio.parkingmania.coinsCollected100"
				));

			idsList.Add(new IdsIOS("extraLifeBought3",
				"2072881226",
				"2072960026",
				"2072858592",
				"2072946132",
				"grp.com.torralio.parkingmania.extraLifeBought3"
				));

			idsList.Add(new IdsIOS("collide100",
				"234305304",
				"2031714837",
				"230396961",
				"2033877535",
				"grp.com.torralio.parkingmania.collide100"
				));

			idsList.Add(new IdsIOS("nightlevel1",
				"234277918",
				"2031787864",
				"230417740",
				"2033933559",
				"grp.com.torralio.parkingmania.nightlevel1"
				));

			idsList.Add(new IdsIOS("nightlevel5",
				"234280927",
				"2031771887",
				"230469057",
				"2033874884",
				"grp.com.torralio.parkingmania.nightlevel5"
				));

			idsList.Add(new IdsIOS("nightlevel10",
				"234279926",
				"2031689922",
				"230420752",
				"2033928226",
				"grp.com.torralio.parkingmania.nightlevel10"
				));

			idsList.Add(new IdsIOS("rankEarned4",
				"com.garvarix.parkingmania.gc.ah.rank4",
				"com.zalrizo.parkingmaniafree.gc.ah.rank4",
				"com.zalrizo.parkingmaniahd.gc.ah.rank4",
				"com.zalrizo.parkingmaniahdfree.gc.ah.rank4",
				""));

			idsList.Add(new IdsIOS("rankEarned9",
				"com.garvarix.parkingmania.gc.ah.rank9",
				"com.zalrizo.parkingmaniafree.gc.ah.rank9",
				"com.zalrizo.parkingmaniahd.gc.ah.rank9",
				"com.zalrizo.parkingmaniahdfree.gc.ah.rank9",
				""));

			idsList.Add(new IdsIOS("rankEarned16",
				"com.garvarix.parkingmania.gc.ah.rank16",
				"com.zalrizo.parkingmaniafree.gc.ah.rank16",
				"com.zalrizo.parkingmaniahd.gc.ah.rank16",
				"com.zalrizo.parkingmaniahdfree.gc.ah.rank16",
				""));

			idsList.Add(new IdsIOS("lotd7",
				"com.garvarix.parkingmania.gc.ah.daily7",
				"com.zalrizo.parkingmaniafree.gc.ah.daily7",
				"com.zalrizo.parkingmaniahd.gc.ah.daily7",
				"com.zalrizo.parkingmaniahdfree.gc.ah.daily7",
				""));

			idsList.Add(new IdsIOS("lotd30",
				"com.garvarix.parkingmania.gc.ah.daily30",
				"com.zalrizo.parkingmaniafree.gc.ah.daily30",
				"com.zalrizo.parkingmaniahd.gc.ah.daily30",
				"com.zalrizo.parkingmaniahdfree.gc.ah.daily30",
				""));

			idsList.Add(new IdsIOS("lotd90",
				"com.garvarix.parkingmania.gc.ah.daily90",
				"com.zalrizo.parkingmaniafree.gc.ah.daily90",
				"com.zalrizo.parkingmaniahd.gc.ah.daily90",
				"com.zalrizo.parkingmaniahdfree.gc.ah.daily90",
				""));

			return idsList;
		}

		/// <summary>
		/// Builds the Android rows with the same keys in the same order as _GetIdsIOS. A key added
		/// to one table but not the other will appear in the map on only one platform.
		/// </summary>
		private static List<IdsAndroid> _GetIdsAndroid()
		{
			List<IdsAndroid> idsList = new List<IdsAndroid>();

			// The columns follow the IdsAndroid constructor: key, Aja, Row, Test.
			idsList.Add(new IdsAndroid("levelComplete1", "CgkI4KzxnecaEAIQAQ", "CgkIzN_PgLEOEAIQAQ", "CgkI9vDAi8YfEAIQAw"));
			idsList.Add(new IdsAndroid("levelComplete10", "CgkI4KzxnecaEAIQAg", "CgkIzN_PgLEOEAIQAg", "CgkI9vDAi8YfEAIQBA"));
			idsList.Add(new IdsAndroid("levelComplete40", "CgkI4KzxnecaEAIQAw", "CgkIzN_PgLEOEAIQAw", "CgkI9vDAi8YfEAIQBQ"));
			idsList.Add(new IdsAndroid("levelComplete90", "CgkI4KzxnecaEAIQBA", "CgkIzN_PgLEOEAIQBA", "CgkI9vDAi8YfEAIQBg"));
			idsList.Add(new IdsAndroid("levelComplete160", "CgkI4KzxnecaEAIQBQ", "CgkIzN_PgLEOEAIQBQ", "CgkI9vDAi8YfEAIQBw"));

			idsList.Add(new IdsAndroid("fiveStarLevelsCompleted1", "CgkI4KzxnecaEAIQBg", "CgkIzN_PgLEOEAIQBg", "CgkI9vDAi8YfEAIQCA"));
			idsList.Add(new IdsAndroid("fiveStarLevelsCompleted5", "CgkI4KzxnecaEAIQBw", "CgkIzN_PgLEOEAIQBw", "CgkI9vDAi8YfEAIQCQ"));
			idsList.Add(new IdsAndroid("fiveStarLevelsCompleted20", "CgkI4KzxnecaEAIQCA", "CgkIzN_PgLEOEAIQCA", "CgkI9vDAi8YfEAIQCg"));
			idsList.Add(new IdsAndroid("fiveStarLevelsCompleted40", "CgkI4KzxnecaEAIQCQ", "CgkIzN_PgLEOEAIQCQ", "CgkI9vDAi8YfEAIQCw"));
			idsList.Add(new IdsAndroid("fiveStarLevelsCompleted90", "CgkI4KzxnecaEAIQCg", "CgkIzN_PgLEOEAIQCg", "CgkI9vDAi8YfEAIQDA"));

			idsList.Add(new IdsAndroid("moneyEarned10k", "CgkI4KzxnecaEAIQEg", "CgkIzN_PgLEOEAIQEg", "CgkI9vDAi8YfEAIQFA"));
			idsList.Add(new IdsAndroid("moneyEarned25k", "CgkI4KzxnecaEAIQEw", "CgkIzN_PgLEOEAIQEw", "CgkI9vDAi8YfEAIQFQ"));
			idsList.Add(new IdsAndroid("moneyEarned100k", "CgkI4KzxnecaEAIQFA", "CgkIzN_PgLEOEAIQFA", "CgkI9vDAi8YfEAIQFg"));
			idsList.Add(new IdsAndroid("moneyEarned500k", "CgkI4KzxnecaEAIQFQ", "CgkIzN_PgLEOEAIQFQ", "CgkI9vDAi8YfEAIQFw"));

			idsList.Add(new IdsAndroid("hardLevelComplete1", "CgkI4KzxnecaEAIQDA", "CgkIzN_PgLEOEAIQDA", "CgkI9vDAi8YfEAIQDg"));

			idsList.Add(new IdsAndroid("trailersParked1", "CgkI4KzxnecaEAIQCw", "CgkIzN_PgLEOEAIQCw", "CgkI9vDAi8YfEAIQDQ"));
			idsList.Add(new IdsAndroid("trailersParked15", "CgkI4KzxnecaEAIQGQ", "CgkIzN_PgLEOEAIQGQ", "CgkI9vDAi8YfEAIQGw"));

			idsList.Add(new IdsAndroid("coinsCollected1", "CgkI4KzxnecaEAIQDg", "CgkIzN_PgLEOEAIQDg", "CgkI9vDAi8YfEAIQEA"));
			idsList.Add(new IdsAndroid("coinsCollected5", "CgkI4KzxnecaEAIQDw", "CgkIzN_PgLEOEAIQDw", "CgkI9vDAi8YfEAIQEQ"));
			idsList.Add(new IdsAndroid("coinsCollected25", "CgkI4KzxnecaEAIQEA", "CgkIzN_PgLEOEAIQEA", "CgkI9vDAi8YfEAIQEg"));
			idsList.Add(new IdsAndroid("coinsCollected100", "CgkI4KzxnecaEAIQEQ", "CgkIzN_PgLEOEAIQEQ", "CgkI9vDAi8YfEAIQEw"));

			idsList.Add(new IdsAndroid("extraLifeBought3", "CgkI4KzxnecaEAIQGg", "CgkIzN_PgLEOEAIQGg", "CgkI9vDAi8YfEAIQHA"));

			idsList.Add(new IdsAndroid("collide100", "CgkI4KzxnecaEAIQDQ", "CgkIzN_PgLEOEAIQDQ", "CgkI9vDAi8YfEAIQDw"));

			idsList.Add(new IdsAndroid("nightlevel1", "CgkI4KzxnecaEAIQFg", "CgkIzN_PgLEOEAIQFg", "CgkI9vDAi8YfEAIQGA"));
			idsList.Add(new IdsAndroid("nightlevel5", "CgkI4KzxnecaEAIQFw", "CgkIzN_PgLEOEAIQFw", "CgkI9vDAi8YfEAIQGQ"));
			idsList.Add(new IdsAndroid("nightlevel10", "CgkI4KzxnecaEAIQGA", "CgkIzN_PgLEOEAIQGA", "CgkI9vDAi8YfEAIQGg"));

			idsList.Add(new IdsAndroid("rankEarned4", "CgkI4KzxnecaEAIQHQ", "CgkIzN_PgLEOEAIQHg", ""));
			idsList.Add(new IdsAndroid("rankEarned9", "CgkI4KzxnecaEAIQHg", "CgkIzN_PgLEOEAIQHw", ""));
			idsList.Add(new IdsAndroid("rankEarned16", "CgkI4KzxnecaEAIQHw", "CgkIzN_PgLEOEAIQIA", ""));

			idsList.Add(new IdsAndroid("lotd7", "CgkI4KzxnecaEAIQIA", "CgkIzN_PgLEOEAIQIQ", ""));
			idsList.Add(new IdsAndroid("lotd30", "CgkI4KzxnecaEAIQIQ", "CgkIzN_PgLEOEAIQIg", ""));
			idsList.Add(new IdsAndroid("lotd90", "CgkI4KzxnecaEAIQIg", "CgkIzN_PgLEOEAIQIw", ""));

			return idsList;
		}
	}
}

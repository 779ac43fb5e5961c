/*
 * Parses a legacy binary save into the static SaveData record. ReadMainData reads a four-character
 * version tag, dispatches to the matching ReadDataVer method and closes the reader; an unknown tag
 * leaves the record untouched. Each version reads a fixed sequence of sections, and later versions
 * add ad data and a third level pack flag. The reader and the level limit are static fields shared
 * by all the helpers, so two reads must not run at the same time.
 */
using System;
using System.IO;

namespace ParkingMania.Services.SaveGame
{
    //-----------------------------------------------------------------------------
    class ParkingManiaBinarySaveData
    {
        /// <summary>
        /// Static, so every instance reports the size given to the most recently constructed one.
        /// </summary>
        private static int _maxLevelsNum;
        public int MaxLevelsNum
        {
            get { return _maxLevelsNum; }
        }
        public uint[] levelStars;
        public uint[] levelMoney;
        public bool[] levelPassed;
        public bool[] levelMedal;
        public uint coinsCount;
        public uint parkedTrailersCount;
        public uint carsCollideCount;
        public bool hasBeep;
        public bool hasGoldenCar;
        public bool hasLevelPack1;
        public bool hasLevelPack2;
        public bool hasLevelPack3;
        public int extraLivesNum;
        public bool isAdsStopped;
        public int adShowInterval;
        public int adShowIntervalRare;
        public uint adShowTime;
        public bool isFlurryEnabled;
        public bool isTermsSDKShown;

        /// <summary>
        /// Arrays are sized by the constructor argument. Beep starts enabled, and every other flag
        /// and counter starts off or at zero.
        /// </summary>
        public ParkingManiaBinarySaveData(int maxLevelsNum)
        {
            _maxLevelsNum = maxLevelsNum;
            levelStars = new uint[maxLevelsNum];
            levelMoney = new uint[maxLevelsNum];
            levelMedal = new bool[maxLevelsNum];
            levelPassed = new bool[maxLevelsNum];
            coinsCount = 0;
            parkedTrailersCount = 0;
            carsCollideCount = 0;
            hasBeep = true;
            hasGoldenCar = false;
            hasLevelPack1 = false;
            hasLevelPack2 = false;
            hasLevelPack3 = false;
            extraLivesNum = 0;
            isAdsStopped = false;
            adShowInterval = 0;
            adShowIntervalRare = 0;
            adShowTime = 0;
            isFlurryEnabled = false;
            isTermsSDKShown = false;
        }
    };
    //-----------------------------------------------------------------------------
    static class ParkingManiaBinarySaveReader
    {
        private static BinaryReader _reader = null;
        private static int _maxLevelsNum = 0;

        /// <summary>
        /// Created once with room for 240 levels. Reads write into it without resetting, so fields
        /// a version does not cover keep their earlier values.
        /// </summary>
        public static ParkingManiaBinarySaveData SaveData = new ParkingManiaBinarySaveData(240);

        /// <summary>
        /// Tags are compared as exact four-character strings read from the start of the stream.
        /// </summary>
        const string VER_1 = "vm01";
        const string VER_2 = "vm02";
        const string VER_3 = "vm03";
        const string VER_4 = "vm04";
        const string VER_19 = "v1_9";
        const string VER_195 = "v195";
        const string VER_197 = "v197";

        /// <summary>
        /// Conditional on VERBOSE, so calls are removed from builds that do not define it.
        /// </summary>
        [System.Diagnostics.Conditional("VERBOSE")]
        static void WriteLineVerbose(string value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }
        public static void ReadMainData(Stream stream, int maxLevelsNum)
        {
            // The caller's limit applies to v195 and v197. Versions vm02 through v1_9 replace it
            // with their own.
            _maxLevelsNum = maxLevelsNum;
            _reader = new BinaryReader(stream);
            if (_reader == null)
                return;
            char[] ver = new char[4];
            _reader.Read(ver, 0, 4);
            String s_ver = new string(ver);
            switch (s_ver)
            {
                case VER_1:
                    ReadDataVer1();
                    break;
                case VER_2:
                    ReadDataVer2();
                    break;
                case VER_3:
                    ReadDataVer3();
                    break;
                case VER_4:
                    ReadDataVer4();
                    break;
                case VER_19:
                    ReadDataVer19();
                    break;
                case VER_195:
                    ReadDataVer195();
                    break;
                case VER_197:
                    ReadDataVer197();
                    break;
                default:
                    break;
            }
            // Closing the BinaryReader also closes the stream passed in.
            _reader.Close();
        }
        private static void ReadLevelsData()
        {
            // A count above the limit is treated as zero, so no entries are read. Each entry is
            // three uint32 values: index, stars, money.
            uint dataSize = _reader.ReadUInt32();
            if (dataSize < 0 || dataSize > _maxLevelsNum)
                dataSize = 0;
            for (uint i = 0; i < dataSize; i++)
            {
                uint index = _reader.ReadUInt32();
                SaveData.levelStars[index] = _reader.ReadUInt32();
                SaveData.levelPassed[index] = true;
                // A stored star value of 6 means five stars plus a medal. For example 6 becomes
                // stars 5 with medal true, and 3 stays 3 with medal false.
                if (SaveData.levelStars[index] == 6)
                {
                    SaveData.levelStars[index] = 5;
                    SaveData.levelMedal[index] = true;
                }
                else
                    SaveData.levelMedal[index] = false;
                SaveData.levelMoney[index] = _reader.ReadUInt32();
            }
        }
        private static void ReadStatsData()
        {
            SaveData.coinsCount = _reader.ReadUInt32();
            SaveData.parkedTrailersCount = _reader.ReadUInt32();
            SaveData.carsCollideCount = _reader.ReadUInt32();
        }
        private static void ReadBeepData()
        {
            SaveData.hasBeep = _reader.ReadBoolean();
        }
        /// <summary>
        /// Layout: golden car, pack 1, pack 2, pack 3 when present, an int32 of extra lives, and an
        /// ads-stopped flag.
        /// </summary>
        private static void ReadPurchaseData(bool checkLevelPack3)
        {
            SaveData.hasGoldenCar = _reader.ReadBoolean();
            SaveData.hasLevelPack1 = _reader.ReadBoolean();
            SaveData.hasLevelPack2 = _reader.ReadBoolean();
            // Reset first so a version without this byte does not keep an earlier value.
            SaveData.hasLevelPack3 = false;
            if (checkLevelPack3)
                SaveData.hasLevelPack3 = _reader.ReadBoolean();
            SaveData.extraLivesNum = _reader.ReadInt32();
            SaveData.isAdsStopped = _reader.ReadBoolean();
        }
        private static void ReadAdData()
        {
            SaveData.adShowInterval = _reader.ReadInt32();
            SaveData.adShowIntervalRare = _reader.ReadInt32();
            SaveData.adShowTime = _reader.ReadUInt32();
        }
        private static void ReadDataVer1()
        {
            // Version vm01 holds two uint32 values that are read and discarded, so no field is
            // set.
            _reader.ReadUInt32();
            _reader.ReadUInt32();
        }
        private static void ReadDataVer2()
        {
            // Versions vm02 to vm04 cap levels at 100, and v1_9 caps them at 160.
            _maxLevelsNum = 100;
            ReadLevelsData();
        }
        private static void ReadDataVer3()
        {
            _maxLevelsNum = 100;
            ReadLevelsData();
            // A trailing boolean is read and discarded.
            _reader.ReadBoolean();
        }
        private static void ReadDataVer4()
        {
            _maxLevelsNum = 100;
            ReadLevelsData();
            ReadStatsData();
        }
        private static void ReadDataVer19()
        {
            _maxLevelsNum = 160;
            ReadLevelsData();
            ReadStatsData();
            ReadBeepData();
            ReadPurchaseData(false);
        }
        private static void ReadDataVer195()
        {
            // Versions v195 and v197 share one layout and keep the caller's level limit.
            ReadLevelsData();
            ReadStatsData();
            ReadBeepData();
            ReadPurchaseData(true);
            ReadAdData();
        }
        private static void ReadDataVer197()
        {
            ReadLevelsData();
            ReadStatsData();
            ReadBeepData();
            ReadPurchaseData(true);
            ReadAdData();
        }
    }
}

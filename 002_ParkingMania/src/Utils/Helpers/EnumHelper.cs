/*
 * Lists every value of an enum type, or every value except some; a type that is not an enum
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParkingMania.Utils.Helpers
{
    public static class EnumHelper
    {
        public static List<T> ToList<T>()
        {
            return _ToEnumerable<T>().ToList();
        }

        public static List<T> ToListWithout<T>(params T[] excludes)
        {
            // Except also collapses repeated entries, so aliases sharing one value appear once.
            return _ToEnumerable<T>().Except(excludes).ToList();
        }

        private static IEnumerable<T> _ToEnumerable<T>()
        {
            return Enum.GetValues(typeof (T)).Cast<T>();
        }
    }
}

/*
 * Keeps a one-to-one mapping that can be read in both directions by storing each pair in two
 * dictionaries, one keyed by each side. Add writes to both dictionaries, and the indexers and
 * Contains overloads read the one that matches the key's type.
 */
using System.Collections.Generic;

namespace ParkingMania.Collections.Generic
{
    public class BidirectionalDictionary<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> _firstToSecond;
        private readonly Dictionary<TSecond, TFirst> _secondToFirst;

        public BidirectionalDictionary()
        {
            _firstToSecond = new Dictionary<TFirst, TSecond>();
            _secondToFirst = new Dictionary<TSecond, TFirst>();
        }

        /// <summary>
        /// If either the first or the second value is already present, Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        public void Add(TFirst first, TSecond second)
        {
            _firstToSecond.Add(first, second);
            _secondToFirst.Add(second, first);
        }

        /// <summary>
        /// A missing key gives default(TFirst) instead of throwing, so only Contains tells it apart
        /// from a stored value.
        /// </summary>
        public TFirst this[TSecond key]
        {
            get
            { 
                _secondToFirst.TryGetValue(key, out var value);
                return value;
            }
        }
        
        public TSecond this[TFirst key]
        {
            get
            { 
                _firstToSecond.TryGetValue(key, out var value);
                return value;
            }
        }

        public bool Contains(TFirst key)
        {
            return _firstToSecond.ContainsKey(key);
        }
        
        public bool Contains(TSecond key)
        {
            return _secondToFirst.ContainsKey(key);
        }

    }
}

/*
 * Holds an entity's parts in a dictionary keyed by type, with at most one part per key. It
 * registers itself with GE.BunchService in its constructor, and Destroy removes it again. Removing
 * a part, or destroying the bunch, calls Destroy on the parts affected.
 */
using System;
using System.Collections.Generic;

namespace Ixrivan.Engine.Components
{
    public sealed class Bunch
    {
        private readonly Dictionary<Type, PartBase> _parts = new Dictionary<Type, PartBase>();

        public Bunch()
        {
            GE.BunchService.Add(this);
        }

        public void Destroy()
        {
            GE.BunchService.Remove(this);
            DestroyParts();
        }

        internal void DestroyParts()
        {
            foreach (var part in _parts.Values)
            {
                part.Destroy();
            }
            _parts.Clear();
        }

        public void AddPart(PartBase partBase)
        {
            var type = partBase.GetType();
            // A second part under the same key throws InvalidPartException instead of replacing
            // the first part.
            if (GetPart(type) != null)
            {
                throw new InvalidPartException(string.Format("Cannot add {0}.", type.Name));
            }
            _parts[partBase.GetType()] = partBase;
        }

        public void AddPartAs<T>(PartBase part)
        {
            var type = typeof(T);
            AddPartAs(type, part);
        }

        /// <summary>
        /// Lets a part be keyed by a type other than its own, such as a base type. Lookups match
        /// that key exactly and never by inheritance.
        /// </summary>
        public void AddPartAs(Type type, PartBase part)
        {
            if (GetPart(type) != null)
            {
                throw new InvalidPartException(string.Format("Cannot add {0}.", type.Name));
            }
            
            _parts[type] = part;
        }

        public T GetPart<T>() where T : PartBase
        {
            // Returns null both when no part is keyed by T and when the stored part is not a T.
            return GetPart(typeof (T)) as T;
        }

        public PartBase GetPart(Type type)
        {
            PartBase value;
            if (_parts.TryGetValue(type, out value))
            {
                return value;
            }

            return null;
        }

        public void RemovePart<T>()
        {
            RemovePart(typeof (T));
        }

        public void RemovePart(Type type)
        {
            PartBase value;
            if (_parts.TryGetValue(type, out value))
            {
                value.Destroy();
            }
            _parts.Remove(type);
        }

        public override string ToString()
        {
            return "Bunch, parts: " + _parts.Count;
        }
    }
}

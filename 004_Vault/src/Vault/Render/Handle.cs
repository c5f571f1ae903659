/*
 * Interns strings as small integer handles. A static sorted list maps each name to a Handle whose
 * value is the number of names registered before it, so the first name gets 0, the next 1, and so
 * on. Implicit conversions go both ways, and comparison and hashing use only the integer. The pool
 * is shared across all uses, and names are never removed from it.
 */
using System;
using System.Collections.Generic;

namespace Vault.Render
{
    public class Handle : IComparable<Handle>
    {
        private static SortedList<string, Handle> pool = new SortedList<string, Handle>();

        private int value;
        private Handle(int x)
        {
            value = x;
        }

        public static bool operator ==(Handle lhs, Handle rhs)
        {
            return lhs.value == rhs.value;
        }

        public static bool operator !=(Handle lhs, Handle rhs)
        {
            return !(lhs.value == rhs.value);
        }

        public static bool operator <(Handle lhs, Handle rhs)
        {
            return lhs.value < rhs.value;
        }

        public static bool operator >(Handle lhs, Handle rhs)
        {
            return lhs.value > rhs.value;
        }

        public static implicit operator Handle(string name)
        {
            return Get(name);
        }

        public static implicit operator string(Handle handle)
        {
            return Get(handle);
        }

        public static Handle Get(string name)
        {
            // IndexOfKey returns a negative index when the name is absent, and the name is then
            // registered on the spot, so looking up any string creates a handle for it.
            int index = pool.IndexOfKey(name);
            if (index < 0)
            {
                return Add(name);
            }
            return pool.Values[index];
        }

        public static string Get(Handle handle)
        {
            // This reverse lookup scans the values and matches them through Equals, which compares
            // the integer. A handle whose value is not in the pool gives null.
            int index = pool.IndexOfValue(handle);
            if (index < 0)
            {
                return null;
            }
            return pool.Keys[index];
        }

        private static Handle Add(string name)
        {
            // pool.Count before the add becomes the new value, so values stay unique and dense
            // from 0.
            var handle = new Handle(pool.Count);
            pool.Add(name, handle);
            return handle;
        }

        #region IComparable<Handle> Members

        public int CompareTo(Handle other)
        {
            // Sorts by registration order, not by name: a handle made first sorts before later
            // ones. Values are small and non-negative, so the subtraction cannot overflow.
            return value - other.value;
        }

        #endregion

        public override bool Equals(object obj)
        {
            return this == (Handle)obj;
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            return Get(this);
        }
    }
}

/*
 * Animates one node's local transform from a list of keys sorted by time. Update looks up the node
 * by index, casts it to Group, and sets its local transform from Interpolate. Interpolate
 * binary-searches the keys and blends the two keys around the requested time. Outside the keys'
 * range it returns the first or last key.
 */
using System;
using System.Collections.Generic;
using Vault.Scene;

namespace DalbeNo.Graphics
{
    public class TransformTrack : Track
    {
        public int index;
        public List<TransformKey> keys;
        
        public TransformTrack(List<TransformKey> keys, int index)
        {
            this.keys = keys;
            this.index = index;
        }

        private static TransformKeyComparer keyComparer = new TransformKeyComparer();

        private class TransformKeyComparer : IComparer<TransformKey>
        {
            public int Compare(TransformKey x, TransformKey y)
            {
                // BinarySearch needs keys in time order; this orders them by the time difference
                // cast to int.
                return (int)(x.time - y.time);
            }
        }

        public void Update(long time, List<Node> nodes)
        {
            var group = nodes[index] as Group;
            group.Local = Interpolate(time).ToTransform();
        }

        private TransformKey Interpolate(long time)
        {
            TransformKey key = default(TransformKey);
            key.time = time;
            var index = keys.BinarySearch(key, keyComparer);

            if (index >= 0)
                return keys[index];

            // The complement gives the index of the first key later than time.
            index = ~index;

            if (index >= keys.Count)
                return keys[keys.Count - 1];

            if (index == 0)
                return keys[0];

            float duration = keys[index].time - keys[index - 1].time;
            // Example: keys at 100 and 200 with time 150 give index 1 and weight (150 - 100) / 100
            // = 0.5.
            var weight = (time - keys[index - 1].time) / duration;

            return TransformKey.Interpolate(keys[index - 1], keys[index], weight);
        }
    }
}

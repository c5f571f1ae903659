using System;

namespace SandWars
{
    /// <summary>
    /// TableData for static collision
    /// Complexity:
    ///     Add       O(1)
    ///     Remove    O(1)
    /// </summary>
    /// <typeparam name="T">Type of Entity</typeparam>
    public class TableObject<T>
    {
        public T Data;
        public int Cell;
        public TableObject<T> Next;
        public TableObject<T> Previous;

        public TableObject(T data, int cell)
        {
            Data = data;
            Cell = cell;
        }

        /// <summary>
        /// Leaves Data at its default, Cell at 0 and both links null.
        /// </summary>
        public TableObject() {}
    }
}

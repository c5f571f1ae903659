/*
 * Buckets objects by grid cell so nearby ones can be found by cell index. Table keeps one sentinel
 * node per cell, each heading an intrusive doubly linked list. Grid sizes that table with a
 * one-cell border ring, maps world points to cell indices and gives the indices of the eight
 * neighbours.
 */
using Vault;
using Math = System.Math;

namespace SandWars
{
    public class Table<T>
    {
        /// <summary>
        /// Each slot is a sentinel whose Next is the first real object in that cell; an empty cell
        /// has Next null.
        /// </summary>
        TableObject<T>[] cells;

        public Table(int size)
        {
            cells = new TableObject<T>[size];
            for (int i = 0; i < cells.Length; ++i)
            {
                cells[i] = new TableObject<T>();
            }
        }

        public TableObject<T> this[int index]
        {
            get
            {
                return cells[index].Next;
            }
        }

        public int Count { get { return cells.Length;} }

        /// <summary>
        /// Needs no cell index: the first object's Previous is the sentinel, so unlinking works the
        /// same at any position. An object with no links is left unchanged.
        /// </summary>
        public void Remove(TableObject<T> gridObject)
        {
            if (gridObject.Next != null)
            {
                gridObject.Next.Previous = gridObject.Previous;
            }
            if (gridObject.Previous != null)
            {
                gridObject.Previous.Next = gridObject.Next;
            }
            gridObject.Previous = gridObject.Next = null;
        }

        /// <summary>
        /// Pushes the object onto the front of the list for its Cell. Its old links are overwritten
        /// without touching its former neighbours, so an object already in a list must be removed
        /// first.
        /// </summary>
        public void Insert(TableObject<T> gridObject)
        {
            TableObject<T> previousObject = cells[gridObject.Cell];
            TableObject<T> nextObject = previousObject.Next;
            if (nextObject != null)
            {
                nextObject.Previous = gridObject;
            }
            previousObject.Next = gridObject;
            gridObject.Previous = previousObject;
            gridObject.Next = nextObject;
        }

        /// <summary>
        /// Detaches every list from its sentinel; the objects keep their own Previous and Next
        /// links.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < cells.Length; ++i)
            {
                cells[i].Next = null;
            }
        }
    }
    
    public class Grid<T> : Table<T>
    {
        private float MultiplierX;
        private float MultiplierY;

        /// <summary>
        /// Clamps to the interior, then adds one for the border. Example: min (0,0), max (100,50),
        /// 10 columns and 5 rows give Pitch 12 and both multipliers 0.1. The point (35,20) then
        /// maps to column 4, row 3, index 40, while (-5,80) clamps to column 1, row 5, index 61.
        /// </summary>
        public int CellIndex(float x, float y)
        {
            x -= Offset.x;
            y -= Offset.y;
            int x2 = 1 + Math.Max(0, Math.Min(Columns - 1, (int)(x*MultiplierX)));
            int y2 = 1 + Math.Max(0, Math.Min(Rows - 1, (int)(y*MultiplierY)));
            return x2 + y2 * Pitch;
        }

        /// <summary>
        /// Neighbour indices are not bounds checked; the border ring keeps them inside the array
        /// for any interior cell.
        /// </summary>
        public int North(int cell)
        {
            return cell - Pitch;
        }

        public int West(int cell)
        {
            return cell - 1;
        }

        public int NorthWest(int cell)
        {
            return cell - Pitch - 1;
        }

        public int NorthEast(int cell)
        {
            return cell - Pitch + 1;
        }

        public int South(int cell)
        {
            return cell + Pitch;
        }

        public int East(int cell)
        {
            return cell + 1;
        }

        public int SouthEast(int cell)
        {
            return cell + Pitch + 1;
        }

        public int SouthWest(int cell)
        {
            return cell + Pitch - 1;
        }
        #region Properties
        public Vector2 Offset { get; private set; }
        public int Columns { get; private set; }
        public int Rows { get; private set; }
        public float WorldWidth { get; private set; }
        public float WorldHeight { get; private set; }
        public float CellWidth { get { return WorldWidth / Columns; } }
        public float CellHeight { get { return WorldHeight / Rows; } }
        public int Pitch { get; private set; }

        #endregion

        public Grid(Vector2 min, Vector2 max, int columns, int rows)
            : base((columns + 2) * (rows + 2))
        {
            WorldWidth = max.x - min.x;
            WorldHeight = max.y - min.y;

            Offset = min;
            Rows = rows;
            Columns = columns;

            MultiplierX = Columns / WorldWidth;
            MultiplierY = rows / WorldHeight;

            // Row stride, including one border cell on each side.
            Pitch = Columns + 2;
        }
    }
}

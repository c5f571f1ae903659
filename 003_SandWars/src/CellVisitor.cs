/*
 * Walks the grid cells crossed by a straight segment, one cell per Next call, and reports each as
 * a Grid index through Cell. Setup first shifts both points into grid space. It then scales Y so
 * cells become squares of side CellWidth and records, per axis, the fraction of the segment
 * travelled before the first boundary and the fraction per further cell. Next always steps
 * whichever axis reaches its boundary first.
 */
using System;
using Vault;
using Math = System.Math;

namespace SandWars
{
    public struct CellVisitor<T>
    {
        private Grid<T> grid;

        private int cellX;
        private int cellY;
        private int endCellX;
        private int endCellY;
        private int deltaCellX;
        private int deltaCellY;
        private float progressX;
        private float progressY;
        private float deltaX;
        private float deltaY;

        /// <summary>
        /// Adds one to each coordinate to skip the border ring, matching the layout Grid.CellIndex
        /// uses; no clamping is applied here.
        /// </summary>
        public int Cell { get { return grid.Pitch * (cellY + 1) + (cellX + 1); } }

        public CellVisitor(Grid<T> grid, Vector2 start, Vector2 end)
        {
            this.grid = grid;

            start -= grid.Offset;
            end -= grid.Offset;

            float cellHeight = grid.CellHeight;
            float cellWidth = grid.CellWidth;
            // Scaling Y by CellWidth / CellHeight lets both axes use CellWidth as the cell size.
            // For example, with width 10 and height 5, y = 12 becomes 24, giving row 2 just as 12
            // / 5 would.
            float multiplierY = cellWidth / cellHeight;

            start.y = start.y * multiplierY;
            end.y = end.y * multiplierY;

            cellX = (int)(start.x / cellWidth);
            cellY = (int)(start.y / cellWidth);
            endCellX = (int)(end.x / cellWidth);
            endCellY = (int)(end.y / cellWidth);

            deltaCellX = start.x < end.x ? 1 : end.x < start.x ? -1 : 0;
            deltaCellY = start.y < end.y ? 1 : end.y < start.y ? -1 : 0;

            float leftX = cellWidth * cellX;
            float rightX = leftX + cellWidth;
            float topY = cellWidth * cellY;
            float bottomY = topY + cellWidth;

            // Progress is measured as a fraction of the whole segment: the distance to the next
            // boundary in the direction of travel, divided by the segment's extent on that axis.
            // When start and end share an X, float division by zero makes progressX infinite, so
            // Next only moves in Y.
            progressX = (start.x > end.x ? start.x - leftX : rightX - start.x) / Math.Abs(end.x - start.x);
            progressY = (start.y > end.y ? start.y - topY : bottomY - start.y) / Math.Abs(end.y - start.y);

            // Fraction of the segment needed to cross one full cell on each axis.
            deltaX = cellWidth / Math.Abs(end.x - start.x);
            deltaY = cellWidth / Math.Abs(end.y - start.y);
        }

        public void Reset(Grid<T> grid, Vector2 start, Vector2 end)
        {
            Initiate(grid, start, end);
        }

        private void Initiate(Grid<T> grid, Vector2 start, Vector2 end)
        {
            this.grid = grid;

            start -= grid.Offset;
            end -= grid.Offset;

            float cellHeight = grid.CellHeight;
            float cellWidth = grid.CellWidth;
            float multiplierY = cellWidth / cellHeight;

            start.y = start.y * multiplierY;
            end.y = end.y * multiplierY;

            cellX = (int)(start.x / cellWidth);
            cellY = (int)(start.y / cellWidth);
            endCellX = (int)(end.x / cellWidth);
            endCellY = (int)(end.y / cellWidth);

            deltaCellX = start.x < end.x ? 1 : end.x < start.x ? -1 : 0;
            deltaCellY = start.y < end.y ? 1 : end.y < start.y ? -1 : 0;

            float leftX = cellWidth * cellX;
            float rightX = leftX + cellWidth;
            float topY = cellWidth * cellY;
            float bottomY = topY + cellWidth;

            progressX = (start.x > end.x ? start.x - leftX : rightX - start.x) / Math.Abs(end.x - start.x);
            progressY = (start.y > end.y ? start.y - topY : bottomY - start.y) / Math.Abs(end.y - start.y);

            deltaX = cellWidth / Math.Abs(end.x - start.x);
            deltaY = cellWidth / Math.Abs(end.y - start.y);
        }

        /// <summary>
        /// Returns false as soon as the axis due to step already sits in its end column or row.
        /// Otherwise it moves one cell along that axis and adds that axis's per-cell fraction.
        /// </summary>
        public bool Next()
        {
            if (progressX <= progressY)
            {
                if (cellX == endCellX)
                {
                    return false;
                }
                progressX += deltaX;
                cellX += deltaCellX;
            }
            else
            {
                if (cellY == endCellY)
                {
                    return false;
                }
                progressY += deltaY;
                cellY += deltaCellY;
            }
            return true;
        }
    }
}

/*
 * Holds a generic grid stored as one array per row and indexed as [column, row].
 */
using System;

namespace Obvebex.MindFusion.Barcodes
{
    // Just a wrapper around matrix of doubles/integers
    class Matrix<T>
    {
        private T[][] values;
        private int columns;
        private int rows;

        /// <summary>
        /// Takes columns before rows; every cell starts at default(T).
        /// </summary>
        public Matrix(int columns, int rows)
        {
            values = new T[rows][];
            for (var i = 0; i < rows; ++i)
            {
                values[i] = new T[columns];
            }
            this.columns = columns;
            this.rows = rows;
        }

        public int Columns { get { return columns; } }
        public int Rows { get { return rows; } }

        public T this[int c, int r]
        {
            get
            {
                return values[r][c];
            }
            set
            {
                values[r][c] = value;
            }
        }

        /// <summary>
        /// Returns the backing row arrays themselves, so writes through them change the matrix.
        /// </summary>
        public T[][] Array { get { return values; } }
    }
}

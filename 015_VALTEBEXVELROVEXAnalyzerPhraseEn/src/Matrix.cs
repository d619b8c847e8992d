/*
 * A grid of Cell objects stored as a list of row lists and sized by SetSize; the constructor
 * starts it with a single cell.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class Matrix
    {
        public uint Rows { get; set; }
        public uint Cols { get; set; }
        LazyLoadList<LazyLoadList<Cell>> matrixRows = new LazyLoadList<LazyLoadList<Cell>>();
        public Matrix()
        {
            Rows = 0;
            Cols = 0;

            // By default, have a matrix with just one cell. Initialize that cell.
            SetSize(1, 1);
        }
        /// <summary>
        /// Replaces every row with fresh cells and discards the earlier contents; Rows and Cols
        /// then record the new size.
        /// </summary>
        public void SetSize(uint iRows, uint iCols)
        {
            matrixRows = new LazyLoadList<LazyLoadList<Cell>>((int)iRows);
            for (int i = 0; i < iRows; i++)
            {
                LazyLoadList<Cell> matrixCols = new LazyLoadList<Cell>();
                matrixRows.Insert(i, matrixCols);
                for (int j = 0; j < iCols; j++)
                {
                    Cell newCell = new Cell();
                    matrixCols.Insert(j, newCell);
                }
            }
            Rows = iRows;
            Cols = iCols;
        }
        public Cell GetCell(uint rowValue, uint colValue)
        {
            // Returns null rather than throwing when either index lies past the stored rows or
            // columns.
            if (matrixRows.Count > rowValue)
            {
                LazyLoadList<Cell> entry = matrixRows[(int)rowValue];
                if (entry.Count > colValue)
                {
                    return entry[(int)colValue];
                }
            }
            return null;
        }
    }
}

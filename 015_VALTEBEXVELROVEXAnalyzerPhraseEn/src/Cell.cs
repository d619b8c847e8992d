/*
 * One edit-distance matrix entry: the operation chosen for the cell and its accumulated cost,
 * starting as EditNull at uint.MaxValue.
 */
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class Cell
    {
        public EditOperation Operation { get; set; }
        public uint Cost { get; set; }

        public Cell()
        {
            this.Operation = EditOperation.EditNull;
            this.Cost = uint.MaxValue;
        }
    }
}

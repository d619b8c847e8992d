namespace Minerex.West.FileConverter.FfcWom2003
{
	using System;
	using System.Collections;
	using Word;

	internal class TableElement : SEGM
	{
		TableElement m_Parent;
		ETableElemType m_Type;
		SortedList m_ChildTableElements;
		int m_nUniqueNo;

		internal static TableElement CreateTableContainer(Word.Range docRange)
		{
			int nCounter = 0; // counter of all tableelements
			return new TableElement(ETableElemType.eDoc,
				null,
				docRange,
				null,
				ref nCounter);
		}

		TableElement(ETableElemType type, object WomElement, Word.Range range, TableElement parent, ref int nCounter)
			: base(range)
		{
			this.m_Type = type;
			if (parent != null)
			{
				// An element outside its parent's range is marked invalid before it gets a number,
				// and Add then skips it.
				if (!IsIncludedIn(parent))
				{ // is not included in the parent story range
					m_bValid = false;
					return;
				}
			}
			// Numbers are taken from a shared counter in construction order. They are unique
			// across the whole tree, and the root gets 1.
			this.m_nUniqueNo = ++nCounter;
			this.m_Parent = parent;

			switch (type)
			{
				case ETableElemType.eTable: // don't know number of rows
					Word.Rows rows = ((Word.Table)WomElement).Rows;
					//get rid of the B3PT_L01.doc crash in MS WORD 20005 SP1
					//indices are wrong, if tables are inside other tables
					int lastRowIdx = rows.Count;
					bool bAllRowsAccessed = true;
					for (int i = 1; i <= lastRowIdx; i++)
					{
						try
						{
							Word.Row row = rows.Item(i);
							this.Add(new TableElement(ETableElemType.eRow, row, row.Range, this, ref nCounter));
						}
						catch (Exception)
						{ // COMException & IndexOutOfRangeException
							// if an exception is thrown -> this table should be handled as a table not as a collection of rows
							// because there are indices accessed which are not ok
							// so the container must be cleared
							bAllRowsAccessed = false;
							this.Children.Clear();
							// create new ones from cells
							foreach (Cell cell in range.Cells)
							{
								this.Add(new TableElement(ETableElemType.eCell, cell, cell.Range, this, ref nCounter));
							}
						}
						if (!bAllRowsAccessed)
						{ // exit loop
							break;
						}
					} // for
					break;
				case ETableElemType.eRow:
					foreach (Cell cell in ((Word.Row)WomElement).Cells)
					{
						Add(new TableElement(ETableElemType.eCell, cell, cell.Range, this, ref nCounter));
					}
					break;
				case ETableElemType.eDoc:
					foreach (Word.Table tb in range.Tables)
					{
						Add(new TableElement(ETableElemType.eTable, tb, tb.Range, this, ref nCounter));
					}
					break;
				case ETableElemType.eCell:
					// could be nested tables
					foreach (Word.Table table in ((Word.Cell)WomElement).Tables)
					{
						Add(new TableElement(ETableElemType.eTable, table, table.Range, this, ref nCounter));
					}
					break;
				default:
					break;
			}
		} // ~TableElement

		void Add(TableElement el)
		{
			if (el.m_bValid)
			{ // table element is valid
				// Each child is its own SortedList key, so the list's comparer orders them. The
				// indexer looks up a SEGM key, so it depends on that comparer matching an element
				// that contains the segment.
				Children.Add(el, el);
			}
		}

		SortedList Children
		{
			get
			{
				if (m_ChildTableElements == null)
				{
					m_ChildTableElements = new SortedList();
				}
				return m_ChildTableElements;
			}
		}

		/// <summary>
		/// Returns the inner cells id and the position within the table and row
		/// The id is unique for all table elements
		/// Indexer for table position in cell where key is the containing SEGM
		///</summary>
		internal TABLOC this[SEGM segm]
		{
			get
			{
				TABLOC tabloc = TABLOC.None;

				TableElement cell = null;
				if (m_ChildTableElements != null)
				{
					cell = (TableElement)m_ChildTableElements[segm];
				}
				if (cell != null)
				{ // containing SEGM is a cell in this table
					if (cell.m_Type == ETableElemType.eCell
						&& cell.m_ChildTableElements == null)
					{ // sometimes there are cells without rows
						// A cell with no nested tables is the innermost match.
						tabloc = GetTabLoc(cell);
					}
					else
					{
						// For nested tables, the search recurses into the inner structure. If
						// nothing is found, the position of the cell itself is used.
						tabloc = cell[segm];
						if (tabloc.IsNone && cell.m_Type == ETableElemType.eCell)
						{ // get information about position from the cell itself
							tabloc = GetTabLoc(cell);
						}
					}
				}
				return tabloc;
			}
		}



		private static TABLOC GetTabLoc(TableElement cell)
		{
			TABLOC tabloc = TABLOC.None;
			tabloc.CellId = cell.m_nUniqueNo;
			if (cell.m_Parent != null
				&& cell.m_Parent.m_Type == ETableElemType.eRow)
			{ // cell < row
				tabloc.RowId = cell.m_Parent.m_nUniqueNo;
				if (cell.m_Parent.m_Parent != null
					&& cell.m_Parent.m_Parent.m_Type == ETableElemType.eTable)
				{ // cell < row < table
					tabloc.TableId = cell.m_Parent.m_Parent.m_nUniqueNo;
				}
			}
			else if (cell.m_Parent != null
				&& cell.m_Parent.m_Type == ETableElemType.eTable)
			{ // cell < table
				// A RowId of -1 marks a cell that was mapped straight from a table whose rows
				// could not be read.
				tabloc.RowId = -1;
				tabloc.TableId = cell.m_Parent.m_nUniqueNo;
			}
			return tabloc;
		}


		private bool m_bValid = true;

	} // ~ class TableElement

	internal struct TABLOC
	{
		internal int TableId;
		internal int RowId;
		internal int CellId;
		internal static TABLOC None
		{
			get
			{
				TABLOC emptyTabloc;
				emptyTabloc.TableId = emptyTabloc.RowId = emptyTabloc.CellId = -1;
				return emptyTabloc;
			}
		}
		internal bool IsNone
		{
			get
			{
				// Only TableId is checked, so a cell without a table ancestor also counts as None
				// even when it has a CellId.
				return TableId == -1;
			}
		}
	};
}

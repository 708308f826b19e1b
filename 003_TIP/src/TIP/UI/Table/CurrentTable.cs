/*
 * Holds the editing state of one HTML table in an MSHTML editor and carries out table edits on the
 * document's DOM: building and pasting a new table, inserting, deleting, cutting, copying and
 * pasting rows, inserting and removing columns, and merging and splitting cells. The current
 * table, row, cell and their indexes are shared fields that every edit reads, so AssignRowAndCell
 * or a constructor must set them first. Each cell carries an id of the form "RowN ColM". Row and
 * column edits rewrite these ids, and merge, split and column inserts parse them back into
 * numbers. CtrlClicked and CtrlDrag build an ordered multi-cell selection that MergeTableCells and
 * tableCellProperties consume, and copy or cut must run before either paste method.
 */
using StringExt;

namespace TIP.UI.Table
{
	using mshtml;
	using System;
	using System.Collections.Generic;
	using Caldelin.UI;

	public class CurrentTable
	{
		#region < Properties >

		/// <summary>
		/// Kept in step with SelctedCellRowIndexArray: entry i of that list is the table row index
		/// of cell i here. Both lists are added to, removed from and cleared together.
		/// </summary>
		public List<IHTMLTableCell> SelectedCellList;
		public List<int> SelctedCellRowIndexArray;

		/// <summary>
		/// Both are -1 when no cell is current. colIndex holds the cell's position in its row's
		/// cells collection, not its logical column once colSpans are involved.
		/// </summary>
		public int rowIndex;
		public int colIndex;

		/// <summary>
		/// pasteTableRowAfter and splitMergedTableCells strip its first 17 characters, and the
		/// paste methods use it as the id of filler cells.
		/// </summary>
		public string TableName;

		public IHTMLTableCell Curcell;

		public IfacesEnumsStructsClasses.IHTMLTable curTable;
		public IfacesEnumsStructsClasses.IHTMLTableRow CurrentRow;

		private Editor browser;
		/// <summary>
		/// Set by the latest CtrlClicked or CtrlDrag call and read by MergeTableCells to pick a
		/// column merge or a row merge.
		/// </summary>
		private bool SelectedCellsHorizonal;
		/// <summary>
		/// Set to the source row by copy and cut, then replaced by the paste methods with row 0 of
		/// copiedTable.
		/// </summary>
		private IfacesEnumsStructsClasses.IHTMLTableRow copiedRow;
		/// <summary>
		/// A table made with createElement and never placed in the document; its single row holds
		/// the copy that later pastes draw on.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLTable copiedTable;
		/// <summary>
		/// One flag per table column, set where a cell in an earlier row spans down into the copied
		/// row; the paste methods put a filler cell at each flagged position.
		/// </summary>
		private bool[] cellsForCols;
		/// <summary>
		/// Makes sure the filler cells go into the stored copy only once, however many times it is
		/// pasted.
		/// </summary>
		private bool hasBeenPasted;

		/// <summary>
		/// Both are cleared and refilled by MergeTableCells with the row and column numbers parsed
		/// from the selected cells' ids.
		/// </summary>
		public List<int> intRowList = new List<int>(1);
		public List<int> intColList = new List<int>(1);

		#endregion

		#region < Init >

		/// <summary>
		/// Starts with no table, row or cell, so both indexes are -1 until AssignRowAndCell runs.
		/// </summary>
		public CurrentTable(Editor browser)
		{
			this.rowIndex = -1;
			this.colIndex = -1;
			this.curTable = null;
			this.CurrentRow = null;
			this.TableName = "Unassigned";
			this.browser = browser;
			this.SelectedCellList = new List<IHTMLTableCell>();
			this.SelctedCellRowIndexArray = new List<int>();
		}

		/// <summary>
		/// Takes its indexes from the given row and cell; for a table clicked outside its cells
		/// both are null and the indexes stay -1.
		/// </summary>
		public CurrentTable(string Name, IfacesEnumsStructsClasses.IHTMLTable table, IHTMLTableCell cell, IfacesEnumsStructsClasses.IHTMLTableRow row, Editor browser)
		{
			this.TableName = Name;
			this.curTable = table;
			this.Curcell = cell;
			this.CurrentRow = row;
			this.rowIndex = row == null ? -1 : row.rowIndex;
			this.colIndex = cell == null ? -1 : cell.cellIndex;
			this.browser = browser;
			this.SelectedCellList = new List<IHTMLTableCell>();
			this.SelctedCellRowIndexArray = new List<int>();
		}

		/// <summary>
		/// Wraps a table with no current cell; the indexes stay -1 and the name is empty.
		/// </summary>
		public CurrentTable(IfacesEnumsStructsClasses.IHTMLTable Table, Editor browser)
		{
			this.TableName = "";
			this.curTable = Table;
			this.Curcell = null;
			this.CurrentRow = null;
			this.rowIndex = -1;
			this.colIndex = -1;
			this.browser = browser;
			this.SelectedCellList = new List<IHTMLTableCell>();
			this.SelctedCellRowIndexArray = new List<int>();
		}

		#endregion

		#region < Methods >

		//Call this only when a new cell gets selected
		public void AssignRowAndCell(IHTMLTableCell cell, IfacesEnumsStructsClasses.IHTMLTableRow row)
		{
			// Both arguments are read without a null check, so neither may be null.
			this.Curcell = cell;
			this.CurrentRow = row;
			this.rowIndex = row.rowIndex;
			this.colIndex = cell.cellIndex;
		}

		// Builds a new table and pastes it at the selection.
		public IfacesEnumsStructsClasses.IHTMLTable AppendTable(int colnum, int rownum, int bordersize, string alignment, int cellpadding, int cellspacing, string widthpercentage, int widthpixel, string backcolor, string bordercolor, int id)
		{
			// The table is built detached from the document. Only its markup is pasted at the end,
			// so every attribute has to be set before that paste.
			IfacesEnumsStructsClasses.IHTMLElement insertTable = (IfacesEnumsStructsClasses.IHTMLElement)browser.Doc.createElement("table");
			// pasteTableRowAfter and splitMergedTableCells later strip this 17-character prefix
			// from TableName.
			insertTable.id = "CaldelinHTMLTable" + id;
			IfacesEnumsStructsClasses.IHTMLTable insertTablepointer = insertTable as IfacesEnumsStructsClasses.IHTMLTable;

			insertTablepointer.cols = colnum;
			insertTable.style.borderColor = bordercolor;
			insertTable.style.backgroundColor = backcolor;
			// A border size of 0 becomes a 1-wide dashed black border, and tableProperties reads a
			// dashed style back as size 0.
			if (bordersize != 0)
			{
				insertTablepointer.border = bordersize;
			}
			else
			{
				insertTable.style.borderStyle = "dashed";
				insertTable.style.borderColor = "black";
				insertTablepointer.border = 1;
			}
			if (!string.IsNullOrEmpty(alignment))
			{
				insertTablepointer.align = alignment;
			}
			insertTablepointer.cellPadding = cellpadding;
			insertTablepointer.cellSpacing = cellspacing;
			// A percentage string takes priority over a pixel width; with neither given, no width
			// is set.
			if (!string.IsNullOrEmpty(widthpercentage))
			{
				insertTablepointer.width = widthpercentage;
			}
			else if (widthpixel > 0)
			{
				insertTablepointer.width = widthpixel;
			}
			int maxcolnum = colnum - 1;
			int maxrownum = rownum - 1;

			// Fills m_cellwidth and m_lastcellwidth, which the cell loop below reads. colnum must
			// be above zero.
			CalculateCellWidths(colnum);
			for (int r = 0; r <= maxrownum; r++)
			{
                IfacesEnumsStructsClasses.IHTMLTableRow row = (IfacesEnumsStructsClasses.IHTMLTableRow)insertTablepointer.insertRow(-1);
				for (int c = 0; c <= maxcolnum; c++)
				{
					// insertCell(-1) appends the cell at the end of the row.
					IfacesEnumsStructsClasses.IHTMLElement cell = row.insertCell(-1) as IfacesEnumsStructsClasses.IHTMLElement;
					if (cell != null)
					{
						// This id is the "RowN ColM" scheme that the row and column methods later
						// parse and renumber.
						cell.id = "Row" + r.ToString() + " Col" + c.ToString();
						cell.style.borderColor = bordercolor;
						if (bordersize == 0)
						{
							cell.style.borderStyle = "dashed";
						}
						IfacesEnumsStructsClasses.IHTMLTableCell tablecell = cell as IfacesEnumsStructsClasses.IHTMLTableCell;

						if (tablecell != null)
						{
							// The last column gets the remainder of the percentage split, so the
							// widths add up to 100%.
							if (c == maxcolnum)
							{
								tablecell.width = this.m_lastcellwidth;
							}
							else
							{
								tablecell.width = this.m_cellwidth;
							}
						}
						IfacesEnumsStructsClasses.IHTMLElement2 cell2 = cell as IfacesEnumsStructsClasses.IHTMLElement2;
						// Cells are numbered row by row, so a row holds colnum of them.
						cell2.tabIndex = (short)(r * colnum + c + browser.TabIndex + 1);
					}
				}
			}
			// The document gets new nodes parsed from this markup, so changes made to insertTable
			// after this call do not reach it.
			PasteIntoSelection(insertTable.outerHTML, insertTable);
			return insertTablepointer;
		}


		/// <summary>
		/// Returns false when there is no document, selection or range. In a control selection
		/// (for example a selected image), the selected elements are removed first, and a new range
		/// is then taken at the place they left.
		/// </summary>
		public bool PasteIntoSelection(string s_Html, IfacesEnumsStructsClasses.IHTMLElement inputElement)
		{
			if (this.browser.Doc == null)
			{
				return false;
			}
			IfacesEnumsStructsClasses.IHTMLSelectionObject selection = browser.Doc.selection as IfacesEnumsStructsClasses.IHTMLSelectionObject;
			if (selection == null)
			{
				return false;
			}
			IfacesEnumsStructsClasses.IHTMLTxtRange range = selection.createRange() as IfacesEnumsStructsClasses.IHTMLTxtRange;
			// In a control selection the range cast gives null, so this test lets control
			// selections go on to the branch below while rejecting any other missing range.
			if (range == null && selection.EventType != "Control")
			{
				return false;
			}
			if (!string.IsNullOrEmpty(selection.EventType) && selection.EventType == "Control")
			{
				IfacesEnumsStructsClasses.IHTMLControlRange cRange = selection.createRange() as IfacesEnumsStructsClasses.IHTMLControlRange;
				if (cRange != null)
				{
					IfacesEnumsStructsClasses.IHTMLElement element = null;
					int length = cRange.length;
					// Each element of the control range is removed with its children, and a fresh
					// text range is taken at the spot they leave.
					for (int i = 0; i < length; i++)
					{
						element = cRange.item(i);
						if (element != null)
						{
							RemoveNode(element, true);
						}
					}
					range = null;
					range = selection.createRange() as IfacesEnumsStructsClasses.IHTMLTxtRange;
				}
			}
			if (range != null)
			{
				// After the paste, collapse(false) moves the range to its end so the caret sits
				// after the inserted HTML.
				range.pasteHTML(s_Html);
				range.collapse(false);
				range.select();
			}
			return true;
		}

		/// <summary>
		/// A non-breaking space entity; SplitMergedTableCells writes the same literal into the
		/// empty cells it creates.
		/// </summary>
		public string HtmlSpace = "&nbsp;";



		/// <summary>
		/// Written by CalculateCellWidths and read straight after it by the caller that sets the
		/// cell widths.
		/// </summary>
		private string m_cellwidth = string.Empty;
		private string m_lastcellwidth = string.Empty;

		/// <summary>
		/// Integer division gives each column the same share, and the last column also takes the
		/// remainder. For 3 columns: 100 / 3 = 33, so m_cellwidth is "33%" and m_lastcellwidth is
		/// 33 + 1 = "34%". Zero columns throws DivideByZeroException.
		/// </summary>
		private void CalculateCellWidths(int numberofcols)
		{
			int cellwidthsize = 100 / numberofcols;
			this.m_cellwidth = cellwidthsize.ToString() + "%";
			cellwidthsize += 100 % numberofcols;
			this.m_lastcellwidth = cellwidthsize.ToString() + "%";
		}

		/// <summary>
		/// If the row was the last one, the whole table element is removed. The rows below moved up
		/// one place, so RowNewID lowers their id row numbers, starting at the deleted index.
		/// </summary>
		public void DeleteRow(IfacesEnumsStructsClasses.IHTMLTable table, int rowindex)
		{
			table.deleteRow(rowindex);
			if (this.GetRowCount(table) == 0)
			{
				this.RemoveNode(table as IfacesEnumsStructsClasses.IHTMLElement, true);
			}
			RowNewID(table, rowindex, false);
		}

		/// <summary>
		/// Goes through the rows in order until GetRow gives no row. In each row it removes the
		/// cell at colindex, spreads the widths again over the cells that are left, and lowers the
		/// id column numbers of the cells after it.
		/// </summary>
		public void DeleteCol(IfacesEnumsStructsClasses.IHTMLTable table, int colindex)
		{
            for (int i = 0 ;; i++) {
                IfacesEnumsStructsClasses.IHTMLTableRow row = this.GetRow(table, i);
                if (row == null) {
                    return;
                }
                IfacesEnumsStructsClasses.IHTMLTableCell cell = this.Row_GetCell(row, colindex);
                if (cell != null) {
                    RemoveNode(cell as IfacesEnumsStructsClasses.IHTMLElement, true);
                    // A row left empty means the column was the table's only one, so the table is
                    // removed and the loop stops.
                    if (Row_GetCellCount(row) == 0) {
                        RemoveNode(table as IfacesEnumsStructsClasses.IHTMLElement, true);
                        break;
                    }
                    else {
                        IfacesEnumsStructsClasses.IHTMLElementCollection elements = row.cells;
                        CalculateCellWidths(elements.length);
                        object itemIndex;
                        for (int ci = 0; ci < elements.length; ci++) {
                            itemIndex = ci;
                            var elem = elements.item(itemIndex, itemIndex) as IfacesEnumsStructsClasses.IHTMLTableCell;
                            if (elem != null) {
                                if (ci + 1 == elements.length) {
                                    elem.width = this.m_lastcellwidth;
                                }
                                else {
                                    elem.width = this.m_cellwidth;
                                }

                                IfacesEnumsStructsClasses.IHTMLElement domelement = elem as IfacesEnumsStructsClasses.IHTMLElement;
                                // For an id like "Row2 Col5", the space is at index 4, and
                                // Substring(4 + 4) skips " Col" to leave "5".
                                string domstring = domelement.id;
                                int segIndex = domstring.IndexOf(" ");


                                string num = domstring.Substring(segIndex + 4);
                                int celIndex = Convert.ToInt32(num);
                                // This compares with the colIndex field, the position of the
                                // current cell. Cells past it have their column number lowered by
                                // one, and "Col" + old number is swapped for the new number plus a
                                // trailing space.
                                if (celIndex > colIndex) {
                                    celIndex -= 1;
                                    string colIndexString = "Col" + celIndex + " ";
                                    domstring = domstring.Replace("Col" + num, colIndexString);
                                    domelement.id = domstring;
                                }
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Gives 0 both for a null row and for a row whose cells collection is null.
		/// </summary>
		public int Row_GetCellCount(IfacesEnumsStructsClasses.IHTMLTableRow row)
		{
			if (row == null)
			{
				return 0;
			}
			IfacesEnumsStructsClasses.IHTMLElementCollection cells = row.cells;
			if (cells != null)
			{
				return cells.length;
			}
			return 0;
		}

		/// <summary>
		/// Walks the cells left to right, with n_CurrentIndex as the logical column where each cell
		/// starts. A plain cell at index is removed. A spanning cell that covers index loses one
		/// column of span instead. Example: cells with spans 1, 3, 1 start at columns 0, 1 and 4,
		/// so an index of 2 falls inside the middle cell and its colSpan goes from 3 to 2.
		/// </summary>
		public void Row_DeleteCol(IfacesEnumsStructsClasses.IHTMLTableRow row, int index)
		{
			int n_CurrentIndex = 0;
			int n_Span = 0;
			IfacesEnumsStructsClasses.IHTMLTableCell cell = Row_GetCell(row, 0);
			while (cell != null)
			{
				n_Span = cell.colSpan;
				if (n_Span == 1)
				{
					if (n_CurrentIndex == index)
					{
						RemoveNode(cell as IfacesEnumsStructsClasses.IHTMLElement, true);
						// If the removed cell was the row's last one, the parent table is removed.
						// If no parent table is found, the walk stops.
						if (Row_GetCellCount(row) == 0)
						{
							IfacesEnumsStructsClasses.IHTMLTable table = GetParentTable(row as IfacesEnumsStructsClasses.IHTMLElement);
							if (table == null)
							{
								break;
							}
							RemoveNode(table as IfacesEnumsStructsClasses.IHTMLElement, true);
							return;
						}
					}
				}
				else if (n_Span > 1)
				{
					if (index >= n_CurrentIndex && index < (n_CurrentIndex + n_Span))
					{
						cell.colSpan = n_Span - 1;
						return;
					}
				}
				// The next cell is the next sibling that is an element, so text nodes between
				// cells are passed over.
				n_CurrentIndex += n_Span;
				IfacesEnumsStructsClasses.IHTMLElement element = this.NextSibling(cell as IfacesEnumsStructsClasses.IHTMLDOMNode);
				if (element != null)
				{
					cell = element as IfacesEnumsStructsClasses.IHTMLTableCell;
				}
				else
				{
					cell = null;
				}
			}
		}

		/// <summary>
		/// Inserts a cell at the given position in the row's collection (-1 appends) and gives it
		/// the id when the insert returns an element.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLElement Row_InsertCell(IfacesEnumsStructsClasses.IHTMLTableRow row, int index, string id)
		{
			IfacesEnumsStructsClasses.IHTMLElement element = row.insertCell(index) as IfacesEnumsStructsClasses.IHTMLElement;
			if (element != null)
			{
				element.id = id;
			}
			return element;
		}

		/// <summary>
		/// Same as the overload above, but also sets the width when cellwidth is not empty.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLElement Row_InsertCell(IfacesEnumsStructsClasses.IHTMLTableRow row, int index, string cellwidth, string id)
		{
			IfacesEnumsStructsClasses.IHTMLElement element = row.insertCell(index) as IfacesEnumsStructsClasses.IHTMLElement;
			if (element != null)
			{
				element.id = id;
				if (!string.IsNullOrEmpty(cellwidth))
				{
					IfacesEnumsStructsClasses.IHTMLTableCell tablecell = element as IfacesEnumsStructsClasses.IHTMLTableCell;
					if (tablecell != null)
					{
						tablecell.width = cellwidth;
					}
				}

			}
			return element;
		}

		/// <summary>
		/// Walks the cells by collection position, with n_Spans as the logical column where the
		/// current cell starts. Example: three plain cells and index 1. The first cell starts at
		/// column 0 and does not match, so n_Spans becomes 1 and colCount becomes 1. The second
		/// cell starts at column 1, so a new cell "RowN Col1" goes in at position 1 and
		/// cellsVisited is 2. The renumbering loop then moves the old Col1 and Col2 cells, now at
		/// positions 2 and 3, to Col2 and Col3.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLElement Row_InsertCol(IfacesEnumsStructsClasses.IHTMLTableRow row, int index, int rowNum)
		{
			int n_Spans = 0;
			int n_Span;
            object itemIndex;
			IfacesEnumsStructsClasses.IHTMLElementCollection columns = row.cells;
			IfacesEnumsStructsClasses.IHTMLElement element = null;
			string id = "";
			int cellsVisited = 0;
			int colCount = 0;

            while (true) {
                id = "Row" + rowNum.ToString() + " Col" + index.ToString();

                itemIndex = colCount;
                var cell = columns.item(itemIndex, itemIndex) as IfacesEnumsStructsClasses.IHTMLTableCell;
                cellsVisited++;
                // Past the last cell, so the new cell is added at the end of the row.
                if (cell == null) {
                    element = Row_InsertCell(row, colCount, id);
                    break;
                }
                else {
                    n_Span = cell.colSpan;
                    // The index falls on the start of this cell, so the new cell goes in before
                    // it.
                    if (index == n_Spans) {
                        element = Row_InsertCell(row, colCount, id);
                        break;
                    }
                    else if (index > n_Spans && index < n_Spans + n_Span) {
                        cell.colSpan = n_Span + 1;
                        element = cell as IfacesEnumsStructsClasses.IHTMLElement;
                        element.id = id;
                        break;
                    }
                    else {
                        n_Spans += n_Span;
                        element = null;
                        colCount++;
                    }
                }
            }
			// Every cell in the row gets an even share of the width again, and the last cell takes
			// the remainder.
			CalculateCellWidths(columns.length);
			for (int i = 0; i < columns.length; i++)
			{
                itemIndex = i;
				IfacesEnumsStructsClasses.IHTMLTableCell cell = columns.item(itemIndex, itemIndex) as IfacesEnumsStructsClasses.IHTMLTableCell;
				if (cell != null)
				{
					if ((i + 1) == columns.length)
					{
						cell.width = this.m_lastcellwidth;
					}
					else
					{
						cell.width = this.m_cellwidth;
					}
				}
			}
			// Cells after the insert point move one column to the right, so their "Col" numbers
			// are raised by one. cellsVisited counts the cells visited, which puts the first cell
			// to renumber just after the insert point.
			for (int i = cellsVisited; i < row.cells.length; i++)
			{
				id = (this.Row_GetCell(row, i) as IfacesEnumsStructsClasses.IHTMLElement).id;
				int segIndex = id.IndexOf(" ");
				string num = id.Substring(segIndex + 4);
				int colIndex = Convert.ToInt32(num);
				colIndex++;
				string colIndexString = "Col" + colIndex + " ";
				id = id.Replace("Col" + num, colIndexString);
				(this.Row_GetCell(row, i) as IfacesEnumsStructsClasses.IHTMLElement).id = id;
			}
			return element;
		}

		/// <summary>
		/// Looks up a cell by its position in the row's cells collection, which ignores colSpan.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLTableCell Row_GetCell(IfacesEnumsStructsClasses.IHTMLTableRow row, int index)
		{
			IfacesEnumsStructsClasses.IHTMLElementCollection columns = row.cells;
			if (columns == null)
			{
				return null;
			}
            object itemIndex = index;
            return columns.item(itemIndex, itemIndex) as IfacesEnumsStructsClasses.IHTMLTableCell;
		}
		/// <summary>
		/// Climbs from the element's parent, not the element itself, to the nearest TR.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLTableRow GetParentRow(IfacesEnumsStructsClasses.IHTMLElement cellelem)
		{
			IfacesEnumsStructsClasses.IHTMLElement target = this.FindParent(cellelem, "TR");
			if (target != null)
			{
				return target as IfacesEnumsStructsClasses.IHTMLTableRow;
			}
			return null;
		}

		public IfacesEnumsStructsClasses.IHTMLTable GetParentTable(IfacesEnumsStructsClasses.IHTMLElement cellelem)
		{
			IfacesEnumsStructsClasses.IHTMLElement table = this.FindParent(cellelem, "TABLE");
			if (table != null)
			{
				return table as IfacesEnumsStructsClasses.IHTMLTable;
			}
			return null;
		}

		/// <summary>
		/// Gives the logical column of the cell by adding up the colSpan of every element sibling
		/// before it. Example: earlier cells with spans 2 and 1 give 3. A null cell gives 0.
		/// </summary>
		public int GetColIndex(IfacesEnumsStructsClasses.IHTMLTableCell cell)
		{
			if (cell == null)
			{
				return 0;
			}
			int index = 0;
			IfacesEnumsStructsClasses.IHTMLTableCell cell2 = cell;
			while (true)
			{
				IfacesEnumsStructsClasses.IHTMLDOMNode cellNode = cell2 as IfacesEnumsStructsClasses.IHTMLDOMNode;
				if (cellNode == null)
				{
					break;
				}
				IfacesEnumsStructsClasses.IHTMLElement cellSibiling = this.PreviousSibling(cellNode);
				if (cellSibiling == null)
				{
					break;
				}
				cell2 = cellSibiling as IfacesEnumsStructsClasses.IHTMLTableCell;
				if (cell2 == null)
				{
					break;
				}
				index += cell2.colSpan;
			}
			return index;
		}

		/// <summary>
		/// Gives 0 when no parent row is found, the same value as for the first row.
		/// </summary>
		public int GetRowIndex(IfacesEnumsStructsClasses.IHTMLElement cellelem)
		{
			IfacesEnumsStructsClasses.IHTMLTableRow row = this.GetParentRow(cellelem);
			if (row != null)
			{
				return row.rowIndex;
			}
			return 0;
		}

		/// <summary>
		/// DeleteCol and InsertCol stop their row loops when this gives no row.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLTableRow GetRow(IfacesEnumsStructsClasses.IHTMLTable table, int rowindex)
		{
			IfacesEnumsStructsClasses.IHTMLElementCollection rows = table.rows;
			if (rows == null)
			{
				return null;
			}
            object itemIndex = rowindex;
			return rows.item(itemIndex, itemIndex) as IfacesEnumsStructsClasses.IHTMLTableRow;
		}

		/// <summary>
		/// The search starts at the parent, and the tag name is compared exactly, so callers pass
		/// upper-case names such as "TR" and "TABLE".
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLElement FindParent(IfacesEnumsStructsClasses.IHTMLElement elem, string ParentTagName)
		{
			IfacesEnumsStructsClasses.IHTMLElement parent = elem.parentElement;
			while (parent != null && parent.tagName != ParentTagName)
			{
				parent = parent.parentElement;
			}
			return parent;
		}

		/// <summary>
		/// Gives null when the element is not a DOM node; otherwise gives the result of removeNode.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLDOMNode RemoveNode(IfacesEnumsStructsClasses.IHTMLElement elem, bool RemoveAllChildren)
		{
			IfacesEnumsStructsClasses.IHTMLDOMNode domnode = elem as IfacesEnumsStructsClasses.IHTMLDOMNode;
			if (domnode != null)
			{
				return domnode.removeNode(RemoveAllChildren);
			}
			return null;
		}

		/// <summary>
		/// Passes over sibling nodes that are not elements, such as text nodes, and gives null when
		/// no element follows. PreviousSibling does the same in the other direction.
		/// </summary>
		public IfacesEnumsStructsClasses.IHTMLElement NextSibling(IfacesEnumsStructsClasses.IHTMLDOMNode node)
		{
			IfacesEnumsStructsClasses.IHTMLDOMNode curnode;
			for (curnode = node; ; curnode = curnode.nextSibling)
			{
				IfacesEnumsStructsClasses.IHTMLDOMNode nextNode = curnode.nextSibling;
				if (nextNode == null)
				{
					break;
				}
				IfacesEnumsStructsClasses.IHTMLElement ele = nextNode as IfacesEnumsStructsClasses.IHTMLElement;
				if (ele != null)
				{
					return ele;
				}
			}
			return null;
		}

		public IfacesEnumsStructsClasses.IHTMLElement PreviousSibling(IfacesEnumsStructsClasses.IHTMLDOMNode node)
		{
			IfacesEnumsStructsClasses.IHTMLDOMNode curnode;
			for (curnode = node; ; curnode = curnode.previousSibling)
			{
				IfacesEnumsStructsClasses.IHTMLDOMNode nextNode = curnode.previousSibling;
				if (nextNode == null)
				{
					break;
				}
				IfacesEnumsStructsClasses.IHTMLElement ele = nextNode as IfacesEnumsStructsClasses.IHTMLElement;
				if (ele != null)
				{
					return ele;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives 0 when the rows collection is null.
		/// </summary>
		public int GetRowCount(IfacesEnumsStructsClasses.IHTMLTable table)
		{
			IfacesEnumsStructsClasses.IHTMLElementCollection rows = table.rows;
			if (rows != null)
			{
				return rows.length;
			}
			return 0;
		}


		/// <summary>
		/// Inserts a row of numberofcells new cells at index. AddRowSpan widens the rowSpan of
		/// cells above this point that span across it. The rows below have shifted down by one, so
		/// their id row numbers are raised by one.
		/// </summary>
		public void InsertRow(IfacesEnumsStructsClasses.IHTMLTable table, int index, int numberofcells)
		{
			IfacesEnumsStructsClasses.IHTMLTableRow row = table.insertRow(index) as IfacesEnumsStructsClasses.IHTMLTableRow;

			if (row != null)
			{
				// The new cells share the width evenly, as in AppendTable.
				this.CalculateCellWidths(numberofcells);
				for (int i = 0; i < numberofcells; i++)
				{
					string id = "Row" + index.ToString() + " Col" + i.ToString();
					if ((i + 1) == numberofcells)
					{
						this.Row_InsertCell(row, -1, this.m_lastcellwidth, id);
					}
					else
					{
						this.Row_InsertCell(row, -1, this.m_cellwidth, id);
					}
				}
				// The row spans are widened first. The ids are then renumbered from index + 1,
				// since the new row at index already has the right row number.
				AddRowSpan(index);
				RowNewID(table, index + 1, true);
			}
		}

		/// <summary>
		/// For each row from index to the end, parses every cell's row number and raises it
		/// (insert) or lowers it by one. Example: "Row12 Col3" has its space at index 5, and
		/// Substring(3, 3) gives "12 ". Convert.ToInt32 accepts the trailing space and returns 12.
		/// "Row12 " is then replaced with "Row13 ".
		/// </summary>
		public void RowNewID(IfacesEnumsStructsClasses.IHTMLTable table, int index, bool insert)
		{
			for (int i = index; i < table.rows.length; i++)
			{
				IfacesEnumsStructsClasses.IHTMLTableRow rows = GetRow(table, i);

				for (int j = 0; j < rows.cells.length; j++)
				{

					String id = (Row_GetCell(rows, j) as IfacesEnumsStructsClasses.IHTMLElement).id;
					int segIndex = id.IndexOf(" ");
					string num;

					// The length segIndex - 2 takes in the space after the number, and the Replace
					// below relies on that to match "RowN " exactly.
					num = id.Substring(3, segIndex - 2);

					int rowIndex = Convert.ToInt32(num);
					if (insert)
						rowIndex++;
					else
						rowIndex--;
					string rowIndexString = "Row" + rowIndex.ToString() + " ";

					id = id.Replace("Row" + num, rowIndexString);
					(Row_GetCell(rows, j) as IfacesEnumsStructsClasses.IHTMLElement).id = id;
				}
			}

		}
		/// <summary>
		/// Adds a new row at index in table and copies each source cell's content, colSpan and
		/// rowSpan into it. The widths are spread again, and the rows below have their ids raised
		/// by one.
		/// </summary>
		public void PasteRow(IfacesEnumsStructsClasses.IHTMLTable table, int index, IfacesEnumsStructsClasses.IHTMLTableRow row, string id)
		{
			IfacesEnumsStructsClasses.IHTMLTableRow trow = table.insertRow(index) as IfacesEnumsStructsClasses.IHTMLTableRow;

			if (row != null)
			{
				CalculateCellWidths(row.cells.length);
				for (int i = 0; i < row.cells.length; i++)
				{
					IfacesEnumsStructsClasses.IHTMLElement tableElement = trow.insertCell(-1) as IfacesEnumsStructsClasses.IHTMLElement;
					if (tableElement != null)
					{
						tableElement.id = "Row" + index.ToString() + " Col" + i.ToString();
						tableElement.innerHTML = (this.Row_GetCell(row, i) as IfacesEnumsStructsClasses.IHTMLElement).innerHTML;

						IfacesEnumsStructsClasses.IHTMLTableCell tablecell = tableElement as IfacesEnumsStructsClasses.IHTMLTableCell;
						if (tablecell != null)
						{
							if (i == (row.cells.length - 1))
							{
								tablecell.width = this.m_lastcellwidth;
							}
							else
							{
								tablecell.width = this.m_cellwidth;
							}
							// The spans are copied from the source cells, so a spanning cell keeps
							// its shape in the pasted row.
							tablecell.colSpan = Row_GetCell(row, i).colSpan;
							tablecell.rowSpan = Row_GetCell(row, i).rowSpan;
						}
					}
				}
				RowNewID(table, index + 1, true);
			}
		}

		/// <summary>
		/// Adds a column at index to every row, one row at a time, until there are no more rows or
		/// Row_InsertCol gives null.
		/// </summary>
		public void InsertCol(IfacesEnumsStructsClasses.IHTMLTable table, int index)
		{
			for (int i = 0; ; i++)
			{
				IfacesEnumsStructsClasses.IHTMLTableRow row = this.GetRow(table, i);
				if (row == null)
				{
					return;
				}
				if (this.Row_InsertCol(row, index, i) == null)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Merges the cells in SelectedCellList into the first one, which must have at least one
		/// entry. A horizontal merge needs one row, rowSpan 1 throughout and side-by-side columns.
		/// A vertical merge needs one column, the same colSpan throughout and touching rows. When a
		/// check fails it returns false with nothing changed. On success the first cell takes the
		/// added span and the others' content, the other cells are deleted, and the selection is
		/// cleared.
		/// </summary>
		public bool MergeTableCells()
		{
			int cellcount = 1;
			int colspan = 0;
			int rowspan = 0;
			string add = "";
			intRowList.Clear();
			intColList.Clear();

			IHTMLTableCell MasterCell = SelectedCellList[0];

			if (SelectedCellsHorizonal)
			{
				colspan = SelectedCellList[0].colSpan;
				if (SelectedCellList[0].rowSpan != 1)
					return false;
				string s = ((IfacesEnumsStructsClasses.IHTMLElement)MasterCell).id;
				int index = s.IndexOf(" ");

				// The row number is parsed from the id, as in RowNewID.
				int s_rowNum = Convert.ToInt32((((IfacesEnumsStructsClasses.IHTMLElement)MasterCell).id).Substring(3, index - 2));
				intRowList.Add(s_rowNum);
				for (int i = 1; i < SelectedCellList.Count; i++)
				{
					if (SelectedCellList[i].rowSpan != 1)
						return false;
					string cellId = ((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).id;
					int ssIndex = cellId.IndexOf(" ");

					int currentSelectedCellRowNumber = Convert.ToInt32((((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).id).Substring(3, index - 2));
					intRowList.Add(currentSelectedCellRowNumber);
					//check with all the stotred rows
					for (int loop = 0; loop < intRowList.Count; loop++)
					{
						if (currentSelectedCellRowNumber != intRowList[loop])
							return false;
					}
				}

				int s_colNum = Convert.ToInt32(s.Substring(index + 4));
				intColList.Add(s_colNum);
				for (int i = 1; i < SelectedCellList.Count; i++)
				{
					string ss = ((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).id;
					int sindex = ss.IndexOf(" ");
					int currentSelectedCellColNumber = Convert.ToInt32(ss.Substring(sindex + 4));
					intColList.Add(currentSelectedCellColNumber);

					// Each column must equal the one before it, or follow straight after it once
					// that cell's colSpan is counted. Example: after Col1 with colSpan 2, only
					// Col1 or Col3 is allowed.
					if ((intColList[i - 1] != currentSelectedCellColNumber) && ((SelectedCellList[i - 1].colSpan + intColList[i - 1]) != currentSelectedCellColNumber))
						return false;

					add = add + " " + (((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).innerHTML);

					colspan += SelectedCellList[i].colSpan;
					cellcount++;
				}

				// The master cell is found again through its stored row index and cellIndex. It
				// gets the total colSpan, loses its selection border colour, and has the other
				// cells' content appended.
				Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex).colSpan = colspan;
				Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex).borderColor = "";
				(Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex) as IfacesEnumsStructsClasses.IHTMLElement).innerHTML += add;

				IHTMLTableRow currentrow = null;

				int rw = 0;
				// The row at the master's index is found by counting through curTable.rows.
				foreach (IHTMLTableRow row in curTable.rows)
				{
					if (rw == SelctedCellRowIndexArray[0])
					{
						currentrow = row;
					}
					rw++;
				}

				// The cells merged in sit right after the master because CtrlClicked keeps them
				// ordered by cellIndex. Deleting at master + 1 again and again removes each one in
				// turn.
				for (int i = 0; i < cellcount - 1; i++)
				{
					currentrow.deleteCell(SelectedCellList[0].cellIndex + 1);
				}

				SelectedCellList.Clear();
				SelctedCellRowIndexArray.Clear();
				return true;

			}
			else
			{
				// The first nonzero colSpan sets the width that every other selected cell must
				// match.
				int nCurrentcol = 0;

				for (int i = 0; i < SelectedCellList.Count; i++)
				{
					if (nCurrentcol == 0)
					{
						nCurrentcol = SelectedCellList[i].colSpan;
					}
					else if (SelectedCellList[i].colSpan != nCurrentcol)
						return false;
				}
				cellcount = 1;
				rowspan = SelectedCellList[0].rowSpan;
				string s = ((IfacesEnumsStructsClasses.IHTMLElement)MasterCell).id;
				int index = s.IndexOf(" ");

				int s_rowNum = Convert.ToInt32(s.Substring(3, index - 2));
				intRowList.Add(s_rowNum);
				int s_colNum = Convert.ToInt32(s.Substring(index + 4));
				intColList.Add(s_colNum);
				for (int i = 1; i < SelectedCellList.Count; i++)
				{
					string ss = ((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).id;
					int sindex = ss.IndexOf(" ");
					int currentSelectedCellColNumber = Convert.ToInt32(ss.Substring(sindex + 4));
					intColList.Add(currentSelectedCellColNumber);
					if (intColList[i - 1] != currentSelectedCellColNumber)
						return false;

					add = add + " " + (((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).innerHTML);

					rowspan += SelectedCellList[i].rowSpan;
					cellcount++;
				}
				for (int i = 1; i < SelectedCellList.Count; i++)
				{
					string ss = ((IfacesEnumsStructsClasses.IHTMLElement)SelectedCellList[i]).id;
					int sindex = ss.IndexOf(" ");


					int currentSelectedCellRowNumber = Convert.ToInt32(ss.Substring(3, index - 2));
					intRowList.Add(currentSelectedCellRowNumber);
					// Rows must be the same or touch once the previous cell's rowSpan is counted.
					// Example: after Row2 with rowSpan 2, only Row2 or Row4 is allowed.
					if (intRowList[i - 1] != currentSelectedCellRowNumber && (SelectedCellList[i - 1].rowSpan + intRowList[i - 1]) != currentSelectedCellRowNumber)
						return false;
				}

				// The master gets the total rowSpan, keeps its own colSpan, and has the other
				// cells' content appended.
				Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex).rowSpan = rowspan;
				Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex).borderColor = "";
				Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex).colSpan = SelectedCellList[0].colSpan;
				(Row_GetCell(GetRow(curTable, SelctedCellRowIndexArray[0]), SelectedCellList[0].cellIndex) as IfacesEnumsStructsClasses.IHTMLElement).innerHTML += add;


				// Deletes each merged cell from the row its stored index names, using the cell's
				// own cellIndex. Stored row indexes of 0 are left alone.
				int r = 0;
				foreach (IHTMLTableRow row in curTable.rows)
				{
					for (int i = 1; i < SelctedCellRowIndexArray.Count; i++)
					{
						if (SelctedCellRowIndexArray[i] != 0)
						{
							if (r == SelctedCellRowIndexArray[i])
							{
								row.deleteCell(SelectedCellList[i].cellIndex);

							}
						}
					}
					r++;
				}

				SelectedCellList.Clear();
				SelctedCellRowIndexArray.Clear();
				return true;
			}
		}

		/// <summary>
		/// Works on the current cell at the rowIndex and colIndex fields. A cell with rowSpan over
		/// 1 is split downwards: each row it covered gets a new cell at its id column. Otherwise a
		/// cell with colSpan over 1 is split by rebuilding its whole row.
		/// </summary>
		public void SplitMergedTableCells(IfacesEnumsStructsClasses.IHTMLTable table)
		{
			IfacesEnumsStructsClasses.IHTMLTableRow row = GetRow(table, rowIndex);
			IfacesEnumsStructsClasses.IHTMLTableCell cell = Row_GetCell(row, colIndex);
			string s = (cell as IfacesEnumsStructsClasses.IHTMLElement).id;
			int index = s.IndexOf(" ");
			string substring = s.Substring(index + 4);
			int colId = Convert.ToInt32(substring);
            // The new cells take the column number parsed from the id, not the collection
            // position, and get ids for their own rows.
            if (cell.rowSpan > 1) {
                if (rowIndex != 0) {
                    // The cell covers rows rowIndex to rowIndex + rowSpan - 1.
                    for (int i = rowIndex + 1; i < (rowIndex + cell.rowSpan); i++) {
                        row = GetRow(table, i);
                        s = "Row" + i.ToString() + " Col" + colId.ToString();
                        Row_InsertCell(row, colId, s);
                    }
                }
                else {
                    for (int i = rowIndex + 1; i < cell.rowSpan; i++) {
                        row = GetRow(table, i);
                        s = "Row" + i.ToString() + " Col" + colId.ToString();
                        Row_InsertCell(row, colId, s);
                    }
                }
                // Once the rows below have their own cells again, the cell covers only its own
                // row.
                cell.rowSpan = 1;
            }
            else if (cell.colSpan > 1)
            {
                int span = cell.colSpan;
                IfacesEnumsStructsClasses.IHTMLTableRow newRow = table.insertRow(rowIndex) as IfacesEnumsStructsClasses.IHTMLTableRow;
                if (newRow == null)
                {
                    return;
                }
                // The new row holds one cell per column the split cell covered, plus the other
                // cells. Example: three cells with the middle one (colIndex 1) spanning 3 give 3 +
                // 3 - 1 = 5 cells. Positions 0 and 1 copy old cells 0 and 1, positions 2 and 3 are
                // empty, and position 4 copies old cell 4 - 2 = 2.
                int cellCount = span + row.cells.length - 1;
                CalculateCellWidths(cellCount);
                for (int k = 0; k < cellCount; k++)
                {
                    IfacesEnumsStructsClasses.IHTMLElement element = newRow.insertCell(-1) as IfacesEnumsStructsClasses.IHTMLElement;
                    if (element != null)
                    {
                        element.id = "Row" + rowIndex.ToString() + " Col" + k.ToString();
                        IfacesEnumsStructsClasses.IHTMLTableCell tableCell = element as IfacesEnumsStructsClasses.IHTMLTableCell;

                        // The split cell keeps its content in its first column, with both spans
                        // reset to 1.
                        if (k == colIndex)
                        {
                            element.innerHTML = (Row_GetCell(row, k) as IfacesEnumsStructsClasses.IHTMLElement).innerHTML;
                            tableCell.colSpan = 1;
                            tableCell.rowSpan = 1;
                        }
                        else if ((k > colIndex) && (k <= colIndex + (span - 1)))
                        {
                            element.innerHTML = "&nbsp;";
                            tableCell.colSpan = 1;
                            tableCell.rowSpan = 1;
                        }
                        else if (k < colIndex)
                        {
                            element.innerHTML = (Row_GetCell(row, k) as IfacesEnumsStructsClasses.IHTMLElement).innerHTML;
                            tableCell.colSpan = (Row_GetCell(row, k)).colSpan;
                            tableCell.rowSpan = (Row_GetCell(row, k)).rowSpan;
                        }
                        else if (k > colIndex)
                        {
                            // Cells to the right of the split are shifted by span - 1 positions, so
                            // each takes its content from the cell that was span - 1 places earlier
                            // in the old row.
                            element.innerHTML = (Row_GetCell(row, k - (span - 1)) as IfacesEnumsStructsClasses.IHTMLElement).innerHTML;

                            tableCell.colSpan = (Row_GetCell(row, k - (span - 1))).colSpan;
                            tableCell.rowSpan = (Row_GetCell(row, k - (span - 1))).rowSpan;

                        }
                    }
                }
                // The new row was inserted at rowIndex, which pushed the original row down to
                // rowIndex + 1. The new row takes its place, so the rows below keep their ids.
                table.deleteRow(rowIndex + 1);
            }
        }

		/// <summary>
		/// Gives each selected cell its default border colour back, finding the cell through the
		/// stored row index and its cellIndex, then empties both selection lists.
		/// </summary>
		public void ClearSelectedCells()
		{
			for (int i = 0; i < SelectedCellList.Count; i++)
			{
				IfacesEnumsStructsClasses.IHTMLTableRow rowWorking = GetRow(curTable, SelctedCellRowIndexArray[i]);
				IfacesEnumsStructsClasses.IHTMLTableCell cellWorking = Row_GetCell(rowWorking, SelectedCellList[i].cellIndex);
				cellWorking.borderColor = "";
			}
			SelectedCellList.Clear();
			SelctedCellRowIndexArray.Clear();
		}

		/// <summary>
		/// Adds one to the rowSpan of every spanning cell in the rows above rowNum that reaches
		/// rowNum, so that spans stay continuous across the row that was inserted there.
		/// </summary>
		public void AddRowSpan(int rowNum)
		{
			// Example: a cell in row 1 with rowSpan 2 covers rows 1 and 2. Inserting at rowNum 2
			// gives 1 + 2 > 2, so its rowSpan becomes 3. Inserting at rowNum 3 gives 1 + 2 > 3,
			// which is false, so it is left unchanged. Rows are counted in curTable.
			int r = 0;
            foreach (IfacesEnumsStructsClasses.IHTMLTableRow row in this.curTable.rows) {
                if (r >= rowNum) {
                    break;
                }
                else
                {
                    foreach (IfacesEnumsStructsClasses.IHTMLTableCell celitem in row.cells)
                        if (celitem.rowSpan > 1 && r + celitem.rowSpan > rowNum)
                            celitem.rowSpan = celitem.rowSpan + 1;
                    r++;
                }
            }
		}

		/// <summary>
		/// Moves the current cell one place forward, or back with shift, going across row ends. Tab
		/// in the last cell of the last row first adds a new row of curTable.cols cells. Afterwards
		/// the selection is moved onto the text of the new current cell.
		/// </summary>
		public void TabPressed(bool shift)
		{
			foreach (IfacesEnumsStructsClasses.IHTMLTableCell cellIterator in this.CurrentRow.cells)
			{
				// The current cell is found in its row by comparing object references, so Curcell
				// must be an object from CurrentRow.cells.
				if ((object)cellIterator == (object)this.Curcell)
				{
					if (shift == false)
					{
						if (this.Curcell.cellIndex == this.CurrentRow.cells.length - 1 && this.rowIndex == this.curTable.rows.length - 1)
						{
							// The new row goes in after the last row. The rowIndex field and
							// CurrentRow then move to it, and its first cell becomes current.
							InsertRow(this.curTable, this.rowIndex + 1, this.curTable.cols);
							this.CurrentRow = this.GetRow(this.curTable, this.CurrentRow.rowIndex + 1);
							this.rowIndex++;
							this.Curcell = this.Row_GetCell(this.CurrentRow, 0) as IHTMLTableCell;
							break;
						}
						// In the last cell of a row that is not the last, the cursor wraps to the
						// first cell of the next row.
						if (this.Curcell.cellIndex == this.CurrentRow.cells.length - 1)
						{
							this.CurrentRow = this.GetRow(this.curTable, this.CurrentRow.rowIndex + 1);
							this.rowIndex++;
							this.Curcell = this.Row_GetCell(this.CurrentRow, 0) as IHTMLTableCell;
							break;

						}

						//if we get to here just increment the col index, the row stays the same
						this.Curcell = this.Row_GetCell(this.CurrentRow, this.Curcell.cellIndex + 1) as IHTMLTableCell;
						break;
					}
					else //Shiift was pressed.
					{
						//First check if we are on the first column
						if (this.Curcell.cellIndex == 0)
						{
							//if we are also on the first row, then we do nothing
							if (this.CurrentRow.rowIndex == 0)
							{
								break;
							}
							else
							{
								//The col index becomes zero but the row index is decremented to the previout row
								this.rowIndex--;
								// The previous row is looked up from the DOM rowIndex of
								// CurrentRow, so it does not depend on the field lowered on the
								// line above. The cursor lands on that row's last cell.
								this.CurrentRow = this.GetRow(this.curTable, this.CurrentRow.rowIndex - 1);
								this.Curcell = this.Row_GetCell(this.CurrentRow, CurrentRow.cells.length - 1) as IHTMLTableCell;
								break;
							}
						}

						this.Curcell = this.Row_GetCell(this.CurrentRow, this.Curcell.cellIndex - 1) as IHTMLTableCell;
						break;
					}

				}
			}

			// Without a selection object the cursor fields still move, but the text selection
			// stays where it was.
			IfacesEnumsStructsClasses.IHTMLSelectionObject selection = browser.Doc.selection as IfacesEnumsStructsClasses.IHTMLSelectionObject;
			if (selection == null)
			{
				return;
			}

			IfacesEnumsStructsClasses.IHTMLTxtRange range = selection.createRange() as IfacesEnumsStructsClasses.IHTMLTxtRange;
			IfacesEnumsStructsClasses.IHTMLElement parent = range.parentElement();
			IfacesEnumsStructsClasses.IHTMLElement sel = this.Curcell as IfacesEnumsStructsClasses.IHTMLElement;
			// The range is moved to cover the new current cell's text and then selected.
			range.moveToElementText(sel);
			range.select();
		}



		/// <summary>
		/// Adds Curcell to the selection, or removes it when it is already there, keeping both
		/// lists in order. When the first selected cell is in the clicked row, the lists are
		/// ordered by cellIndex and the selection counts as horizontal. Otherwise they are ordered
		/// by row index and it counts as vertical.
		/// </summary>
		public void CtrlClicked()
		{
			bool inserted = false;
			bool deleted = false;
			if (SelectedCellList.Count == 0)//if no cells have been selected, just add it to the list
			{
				SelectedCellList.Add(this.Curcell);
				SelctedCellRowIndexArray.Add(rowIndex);
			}
			else //if first cell has a row index similar to the one currently clicked, user is going for a horizontal selection
				if (SelctedCellRowIndexArray[0] == rowIndex)
				{
					SelectedCellsHorizonal = true;
					for (int i = 0; i < SelectedCellList.Count; i++)
					{
						// The same cell in the same row is already selected, so it leaves both
						// lists and gets its default border colour back.
						if (SelectedCellList[i].cellIndex == Curcell.cellIndex && SelctedCellRowIndexArray[i] == rowIndex)
						{
							SelctedCellRowIndexArray.RemoveAt(i);
							SelectedCellList.RemoveAt(i);
							Curcell.borderColor = "";
							deleted = true;
							break;
						}
						else
							if (SelectedCellList[i].cellIndex > Curcell.cellIndex)
							{
								// Inserting before the first entry with a higher cellIndex keeps
								// the list in left-to-right order, which MergeTableCells needs
								// when it deletes the cells after the master.
								SelectedCellList.Insert(i, Curcell);
								inserted = true;
								SelctedCellRowIndexArray.Insert(i, rowIndex);  //rowindex is used rather than curcell.rowSpan because it will not change in the cell
								break;
							}
					}
					// Neither removed nor placed before another cell, so the cell goes at the end.
					if (inserted == false && deleted == false)
					{
						SelectedCellList.Add(Curcell);
						SelctedCellRowIndexArray.Add(rowIndex);
						return;
					}
				}
				else //if user is going for vertical selection
				{
					SelectedCellsHorizonal = false;
					for (int i = 0; i < SelectedCellList.Count; i++)
					{
						// In vertical mode the order is by row index, and MergeTableCells checks
						// that the rows touch in this order.
						if (SelectedCellList[i].cellIndex == Curcell.cellIndex && SelctedCellRowIndexArray[i] == rowIndex)
						{
							SelctedCellRowIndexArray.RemoveAt(i);
							SelectedCellList.RemoveAt(i);
							Curcell.borderColor = "";
							deleted = true;
							break;
						}
						else
							if (SelctedCellRowIndexArray[i] > rowIndex)
							{
								SelectedCellList.Insert(i, Curcell);
								SelctedCellRowIndexArray.Insert(i, rowIndex);
								inserted = true;
								break;
							}
					}
					if (inserted == false && deleted == false)
					{
						SelectedCellList.Add(Curcell);
						SelctedCellRowIndexArray.Add(rowIndex);
					}
				}
		}

		/// <summary>
		/// Works like CtrlClicked, but never removes a cell: each call adds Curcell at its sorted
		/// position.
		/// </summary>
		public void CtrlDrag()
		{
			bool inserted = false;
			if (SelectedCellList.Count == 0)//if no cells have been selected, just add it to the list
			{
				SelectedCellList.Add(Curcell);
				SelctedCellRowIndexArray.Add(rowIndex);
				return;
			}
			else
				//if first cell has a row index similar to the one currently clicked, user is going for a horizontal selection
				if (SelctedCellRowIndexArray[0] == rowIndex)
				{
					SelectedCellsHorizonal = true;
					for (int i = 0; i < SelectedCellList.Count; i++)
					{
						if (SelectedCellList[i].cellIndex > Curcell.cellIndex)
						{
							SelectedCellList.Insert(i, Curcell);
							inserted = true;
							SelctedCellRowIndexArray.Insert(i, rowIndex);  //rowindex is used rather than curcell.rowSpan because it will not change in the cell
							break;
						}
					}
					if (!inserted)
					{
						SelectedCellList.Add(Curcell);
						SelctedCellRowIndexArray.Add(rowIndex);
						return;
					}
				}
				else //if user is going for vertical selection
				{
					SelectedCellsHorizonal = false;
					for (int i = 0; i < SelectedCellList.Count; i++)
					{
						if (SelctedCellRowIndexArray[i] > rowIndex)
						{
							SelectedCellList.Insert(i, Curcell);
							inserted = true;
							SelctedCellRowIndexArray.Insert(i, rowIndex);
							break;
						}
					}
					if (!inserted)
					{
						SelectedCellList.Add(Curcell);
						SelctedCellRowIndexArray.Add(rowIndex);
					}
				}
		}

		public void insertRowBefore()
		{
			if (curTable != null)
			{
				// The new row gets as many cells as the current row has, not curTable.cols.
				// insertRowAfter does the same one row lower.
				int numberofcells = GetRow(curTable, rowIndex).cells.length;
				InsertRow(curTable, rowIndex, numberofcells);
			}
		}

		public void insertRowAfter()
		{
			if (curTable != null)
			{
				int numberofcells = GetRow(curTable, rowIndex).cells.length;
				InsertRow(curTable, rowIndex + 1, numberofcells);
			}
		}

		/// <summary>
		/// Does nothing when no table is current.
		/// </summary>
		public void deleteRow()
		{
			if (curTable != null)
			{
				DeleteRow(curTable, rowIndex);
			}
		}

		/// <summary>
		/// The logical column comes from the current cell's "ColM" id, and a new column is added
		/// there in every row. curTable.cols is raised so TabPressed and row copies see the new
		/// width.
		/// </summary>
		public void insertColumnBefore()
		{
			string num = ((IfacesEnumsStructsClasses.IHTMLElement)Curcell).id;
			int segIndex = num.IndexOf(" ");
			num = num.Substring(segIndex + 4);
			int celIndex = num.ToInteger();
			this.InsertCol(curTable, celIndex);
			curTable.cols++;
		}

		public void insertColumnAfter()
		{
			if (curTable != null)
			{
				if (Curcell != null)
				{
					string num = ((IfacesEnumsStructsClasses.IHTMLElement)Curcell).id;
					int segIndex = num.IndexOf(" ");
					num = num.Substring(segIndex + 4);
					int celIndex = StringExtensions.ToInteger(num);
					// The insert goes just past the last column the cell covers. Example: Col2
					// with colSpan 3 covers 2 to 4, so the new column goes in at 5.
					celIndex += Curcell.colSpan - 1;
					this.InsertCol(curTable, celIndex + 1);
					curTable.cols++;
				}
			}
		}

		public void removeColumn()
		{
			if (curTable != null)
			{
				DeleteCol(curTable, colIndex);
				// As the inserts count cols up; TabPressed and the row copies read it.
				curTable.cols--;
			}
		}

		/// <summary>
		/// Clears the selection highlights, then deletes rows from the top until none are left. The
		/// table element itself stays in the document.
		/// </summary>
		public void deleteTable()
		{
			if (curTable != null)
			{
				ClearSelectedCells();
				while (curTable.rows.length != 0)
				{
					curTable.deleteRow(0);
				}
			}
		}

		/// <summary>
		/// Opens the table dialog filled with the table's current settings and, on OK, writes the
		/// settings back to the table and to every cell.
		/// </summary>
		public void tableProperties()
		{
			var props = new frmTable();
			if (!string.IsNullOrEmpty(curTable.align))
			{
				props.m_Alignment = curTable.align;
			}
			if (!string.IsNullOrEmpty((string)((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.backgroundColor))
			{
                props.m_BackColor = (string)((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.backgroundColor;
			}
			if (!string.IsNullOrEmpty(((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.borderColor))
			{
				props.m_BorderColor = ((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.borderColor;
			}

			// A dashed style is how AppendTable shows a border size of 0, so it is reported to the
			// dialog as 0.
			if (((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.borderStyle == "dashed")
			{
				props.m_BorderSize = 0;
			}
			else
			{
                props.m_BorderSize = Convert.ToInt32(curTable.border);
			}
			props.m_CellPadding = Convert.ToInt32(curTable.cellPadding);
			props.m_CellSpacing = Convert.ToInt32(curTable.cellSpacing);
			props.m_Cols = Convert.ToInt32(curTable.cols);
			props.m_Rows = curTable.rows.length;

			// A width that is not empty is handed to the dialog in its percentage field.
			if (!string.IsNullOrEmpty((string)curTable.width))
			{
				props.m_WidthPercent = (string)curTable.width;
				props.radioChecked = true;
			}
			else if (string.IsNullOrEmpty((string)curTable.width))
			{
				props.radioChecked = false;
			}

			props.DisallowRowColChanges();
			props.Text = "Table Properties";
			props.ShowDialog();

			if (props.m_Result == System.Windows.Forms.DialogResult.OK)
			{
				curTable.cols = props.m_Cols;
				// Size 0 gets the same dashed black look as in AppendTable, on the table and on
				// every cell.
				if (props.m_BorderSize == 0)
				{
					((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.borderStyle = "dashed";
					curTable.border = 1;
					((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.borderColor = "black";
					foreach (IfacesEnumsStructsClasses.IHTMLTableRow row in curTable.rows)
					{
						foreach (IfacesEnumsStructsClasses.IHTMLTableCell cel in row.cells)
						{
							((IfacesEnumsStructsClasses.IHTMLElement)cel).style.borderStyle = "dashed";
							((IfacesEnumsStructsClasses.IHTMLElement)cel).style.borderColor = "black";
						}
					}
				}
				else
				{
					curTable.border = props.m_BorderSize;
				}

				if (!string.IsNullOrEmpty(props.m_Alignment))
				{
					curTable.align = props.m_Alignment;
				}
				curTable.cellPadding = props.m_CellPadding;
				curTable.cellSpacing = props.m_CellSpacing;

				if (!string.IsNullOrEmpty(props.m_WidthPercent))
				{
					curTable.width = props.m_WidthPercent;
				}
				else if (props.m_WidthPixels > 0)
				{
					curTable.width = props.m_WidthPixels;
				}

				if (!string.IsNullOrEmpty(props.m_BackColor))
				{
					((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.backgroundColor = props.m_BackColor;
				}
				if (!string.IsNullOrEmpty(props.m_BorderColor))
				{
					((IfacesEnumsStructsClasses.IHTMLElement)curTable).style.borderColor = props.m_BorderColor;
				}

				// The border and back colours from the dialog are also applied to each cell, which
				// carries its own style.
				foreach (IfacesEnumsStructsClasses.IHTMLTableRow row in curTable.rows)
				{
					foreach (IfacesEnumsStructsClasses.IHTMLTableCell cel in row.cells)
					{
						if (!string.IsNullOrEmpty(props.m_BorderColor))
						{
							((IfacesEnumsStructsClasses.IHTMLElement)cel).style.borderColor = props.m_BorderColor;
						}
						if (!string.IsNullOrEmpty(props.m_BackColor))
						{
							((IfacesEnumsStructsClasses.IHTMLElement)cel).style.backgroundColor = props.m_BackColor;
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the row dialog for the current row and, on OK, applies its alignments to that row
		/// or to every row, depending on props.curRow.
		/// </summary>
		public void tableRowProperties()
		{
			var props = new TableRowProperties();
			IfacesEnumsStructsClasses.IHTMLTableRow row = GetRow(curTable, rowIndex);

			if (row.align != null)
			{
				props.hAlign = row.align;
			}
			if (row.vAlign != null)
			{
				props.vAlign = row.vAlign;
			}

			props.ShowDialog();

			if (props.Okay == System.Windows.Forms.DialogResult.OK)
			{
				if (props.curRow == true)
				{
					IfacesEnumsStructsClasses.IHTMLTableRow curRow = GetRow(curTable, rowIndex);

					curRow.align = props.hAlign;
					curRow.vAlign = props.vAlign;
				}
				else
				{
					for (int i = 0; i < curTable.rows.length; i++)
					{
						IfacesEnumsStructsClasses.IHTMLTableRow curRow = GetRow(curTable, i);

						curRow.align = props.hAlign;
						curRow.vAlign = props.vAlign;
					}
				}
			}
			else if (props.Okay == System.Windows.Forms.DialogResult.Cancel)
			{
				props.Close();
			}
			props.Close();
		}

		/// <summary>
		/// Curcell only fills in the dialog's starting values. On OK the alignments go to every
		/// cell in SelectedCellList, so with an empty selection nothing changes.
		/// </summary>
		public void tableCellProperties()
		{
			var props = new TableCellProperties();
			IfacesEnumsStructsClasses.IHTMLTableRow row = GetRow(curTable, rowIndex);

			IHTMLTableCell cell = Curcell;
			if (cell.align != null)
			{
				props.hAlign = cell.align;
			}
			if (cell.vAlign != null)
			{
				props.vAlign = cell.vAlign;
			}

			props.ShowDialog();

			if (props.Okay == System.Windows.Forms.DialogResult.OK)
			{
				for (int i = 0; i < SelectedCellList.Count; i++)
				{
					SelectedCellList[i].align = props.hAlign;
					SelectedCellList[i].vAlign = props.vAlign;
				}
			}
			else if (props.Okay == System.Windows.Forms.DialogResult.Cancel)
			{
				props.Close();

			}
			props.Close();
		}

		/// <summary>
		/// Stores the current row as a copy in copiedTable, then deletes it from the table,
		/// renumbering the rows below. Cut and copy share the same spanned-column marking.
		/// </summary>
		public void cutTableRow()
		{
			this.copiedRow = this.GetRow(curTable, this.rowIndex);
			this.cellsForCols = new bool[curTable.cols];
			this.hasBeenPasted = false;

            // A row with fewer cells than curTable.cols has columns covered by cells from above.
            // Each such cell in an earlier row whose rowSpan reaches this row is flagged by its
            // position. Example: row 0, cell 1 with rowSpan 2, when copying row 1: 2 - 1 + 0 >= 1,
            // so cellsForCols[1] is set.
            if (this.copiedRow.cells.length < this.curTable.cols) {
                for (int r = 0; r < this.rowIndex; r++) {
                    IfacesEnumsStructsClasses.IHTMLTableRow irow = this.GetRow(curTable, r);
                    for (int c = 0; c < irow.cells.length; c++) {
                        IfacesEnumsStructsClasses.IHTMLTableCell icell = this.Row_GetCell(irow, c);
                        if (icell.rowSpan > 1) {
                            if (icell.rowSpan - 1 + r >= this.rowIndex) {
                                this.cellsForCols[c] = true;
                            }
                        }
                    }
                }
            }

			// PasteRow copies the content and spans into the detached table, so the copy still
			// exists after the source row is deleted.
			this.copiedTable = (IfacesEnumsStructsClasses.IHTMLTable)this.browser.Doc.createElement("table");
			this.PasteRow(this.copiedTable, 0, this.copiedRow, TableName);
			DeleteRow(this.curTable, this.rowIndex);
		}

		/// <summary>
		/// Same as cutTableRow but leaves the source row in place.
		/// </summary>
		public void copyTableRow()
		{
			this.copiedRow = this.GetRow(curTable, this.rowIndex);
			this.cellsForCols = new bool[curTable.cols];
			this.hasBeenPasted = false;

            if (this.copiedRow.cells.length < this.curTable.cols)
            {
                for (int r = 0; r < this.rowIndex; r++)
                {
                    IfacesEnumsStructsClasses.IHTMLTableRow irow = this.GetRow(curTable, r);
                    for (int c = 0; c < irow.cells.length; c++)
                    {
                        IfacesEnumsStructsClasses.IHTMLTableCell icell = this.Row_GetCell(irow, c);
                        if (icell.rowSpan > 1)
                        {
                            if (icell.rowSpan - 1 + r >= this.rowIndex)
                            {
                                this.cellsForCols[c] = true;
                            }
                        }
                    }
                }
            }

			this.copiedTable = (IfacesEnumsStructsClasses.IHTMLTable)this.browser.Doc.createElement("table");
			this.PasteRow(this.copiedTable, 0, this.copiedRow, TableName);
		}

		/// <summary>
		/// Inserts the stored copy at the current row, moving the current row down. On the first
		/// paste after a copy, a filler cell with id TableName is added at each flagged position.
		/// Each position is c plus the number of fillers already added. The fillers stay in the
		/// stored row for later pastes.
		/// </summary>
		public void pasteTableRowBefore()
		{
			this.copiedRow = this.GetRow(this.copiedTable, 0);
			int addIndex = 0;
			if (!this.hasBeenPasted)
			{
				for (int c = 0; c < this.cellsForCols.Length; c++)
				{
					this.hasBeenPasted = true;
					if (this.cellsForCols[c])
					{
						this.Row_InsertCell(this.copiedRow, c + addIndex, TableName);
						addIndex++;
					}
				}
			}
			this.PasteRow(this.curTable, this.rowIndex, this.copiedRow, TableName);
		}

		/// <summary>
		/// Same as pasteTableRowBefore, but the copy goes in below the current row.
		/// </summary>
		public void pasteTableRowAfter()
		{
			// Removes the 17-character "CaldelinHTMLTable" prefix that AppendTable gives table
			// ids. Remove throws when TableName is shorter than 17 characters.
			string s = TableName.Remove(0, 17);
			int tableNum = s.ToInteger();

			this.copiedRow = this.GetRow(this.copiedTable, 0);
			int addIndex = 0;
			if (!this.hasBeenPasted)
			{
				for (int c = 0; c < this.cellsForCols.Length; c++)
				{
					this.hasBeenPasted = true;
					if (this.cellsForCols[c])
					{
						this.Row_InsertCell(this.copiedRow, c + addIndex, TableName);
						addIndex++;
					}
				}
			}
			this.PasteRow(this.curTable, this.rowIndex + 1, this.copiedRow, TableName);
		}

		/// <summary>
		/// Splits the current cell of curTable through SplitMergedTableCells, after reading the
		/// number that follows the 17-character prefix in TableName.
		/// </summary>
		public void splitMergedTableCells()
		{
			//Split Cells
			string s = TableName.Remove(0, 17);
			int tableNum = s.ToInteger();
			SplitMergedTableCells(curTable);
		}
		#endregion
	}
}

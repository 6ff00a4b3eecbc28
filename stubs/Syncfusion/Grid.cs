// Stand-in for the grid vendor's paid Windows Forms grid (Syncfusion.Windows.Forms.Grid), which
// cannot be had here: only the members this product calls, the drawing handed on to Windows
// Forms' DataGridView.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
	public enum GridHorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	/// <summary>What a cell shows.</summary>
	public class GridStyleInfo
	{
		public string Text { get; set; }
	}

	/// <summary>Rows and columns are counted from 1; row 0 is the header.</summary>
	public class GridControl : DataGridView
	{
		public void ScrollCellInView(int rowIndex, int colIndex)
		{
			if (rowIndex >= 1 && rowIndex <= RowCount)
				FirstDisplayedScrollingRowIndex = rowIndex - 1;
			if (colIndex >= 1 && colIndex <= ColumnCount)
				FirstDisplayedScrollingColumnIndex = colIndex - 1;
		}
	}
}

/*
 * Shows the objects of an IList DataSource in a read-only grid built on DataGridView, one row
 * each, rebuilding its columns and rows on every Reload, which EndInit also runs. Each cell's text
 * comes from the column's MappingName through Conversao.Valor, and LoadCellStyle handlers can then
 * change it. Each row's Tag keeps the item's index in DataSource, so a row the user selects is
 * reported through LinhaSelecionada by that index even after sorting; ItensEditor listens to it to
 * start editing a copy of that item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace WK.Windows.Forms
{
	public class WKGridColumn
	{
		public WKGridColumn()
		{
			// Only the width has a default here; Text and MappingName stay null, and a null
			// MappingName gives empty cells in Reload.
			DefaultWidth = 100;
		}

		public WKGridColumn(string text, int width, string mappingName)
			: this(text, width, GridHorizontalAlignment.Left, mappingName)
		{
		}

		public WKGridColumn(string text, int width, GridHorizontalAlignment alignment, string mappingName)
		{
			Text = text;
			DefaultWidth = width;
			HorizontalAlignment = alignment;
			MappingName = mappingName;
		}

		public string Text { get; set; }
		public int DefaultWidth { get; set; }
		public GridHorizontalAlignment HorizontalAlignment { get; set; }
		/// <summary>Property path, from the row object, of what the cell shows.</summary>
		public string MappingName { get; set; }
	}

	public class WKGridColumnCollection : List<WKGridColumn>
	{
		public WKGridColumnCollection()
		{
		}

		public WKGridColumnCollection(WKGridColumn[] columns) : base(columns)
		{
		}
	}

	public class LoadCellStyleEventArgs : EventArgs
	{
		public LoadCellStyleEventArgs(object dataSource, WKGridColumn column, GridStyleInfo style)
		{
			DataSource = dataSource;
			Column = column;
			Style = style;
		}

		/// <summary>The row's object.</summary>
		public object DataSource { get; private set; }
		public WKGridColumn Column { get; private set; }
		public GridStyleInfo Style { get; private set; }
	}

	public delegate void LoadCellStyleEventHandler(object sender, LoadCellStyleEventArgs e);

	/// <summary>
	/// A read-only grid that lists the objects of DataSource, one row each, in the given columns.
	/// </summary>
	public class WKGrid : UserControl, ISupportInitialize
	{
		private GridControl gridControl = new GridControl();
		/// <summary>
		/// Set only while Reload runs, so the selection changes caused by clearing and adding rows
		/// do not reach LinhaSelecionada.
		/// </summary>
		private bool recarregando;

		public event LoadCellStyleEventHandler LoadCellStyle;
		/// <summary>The user selected the row of the object at this index of DataSource.</summary>
		internal event Action<int> LinhaSelecionada;

		public WKGrid()
		{
			Columns = new WKGridColumnCollection();
			CanSort = true;
			gridControl.Dock = DockStyle.Fill;
			gridControl.ReadOnly = true;
			gridControl.AllowUserToAddRows = false;
			gridControl.AllowUserToDeleteRows = false;
			gridControl.MultiSelect = false;
			gridControl.RowHeadersVisible = false;
			gridControl.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gridControl.SelectionChanged += new EventHandler(gridControl_SelectionChanged);
			gridControl.HandleCreated += new EventHandler(gridControl_HandleCreated);
			Controls.Add(gridControl);
		}

		public WKGridColumnCollection Columns { get; private set; }
		public bool CanSort { get; set; }
		public object DataSource { get; set; }

		public GridControl GridControl
		{
			get { return gridControl; }
		}

		public int RowCount
		{
			get { return gridControl.RowCount; }
		}

		/// <summary>Shows DataSource again.</summary>
		public void Reload()
		{
			recarregando = true;
			try
			{
				// Columns are rebuilt from Columns each time, so changes to Columns, CanSort or
				// widths only show after the next Reload.
				gridControl.Rows.Clear();
				gridControl.Columns.Clear();
				foreach (WKGridColumn column in Columns)
				{
					DataGridViewTextBoxColumn coluna = new DataGridViewTextBoxColumn();
					coluna.HeaderText = column.Text;
					coluna.Width = column.DefaultWidth;
					coluna.SortMode = CanSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
					coluna.DefaultCellStyle.Alignment = Alinhamento(column.HorizontalAlignment);
					gridControl.Columns.Add(coluna);
				}
				// A DataSource that is null or not an IList leaves the grid with columns and no
				// rows.
				IList itens = DataSource as IList;
				for (int i = 0; itens != null && i < itens.Count; i++)
				{
					object[] textos = new object[Columns.Count];
					for (int c = 0; c < Columns.Count; c++)
					{
						GridStyleInfo style = new GridStyleInfo();
						// The text is set before LoadCellStyle runs, so a handler can read the
						// default text and replace it; only Text is carried into the cell.
						style.Text = string.IsNullOrEmpty(Columns[c].MappingName) ? "" : Convert.ToString(Conversao.Valor(itens[i], Columns[c].MappingName));
						if (LoadCellStyle != null)
							LoadCellStyle(this, new LoadCellStyleEventArgs(itens[i], Columns[c], style));
						textos[c] = style.Text;
					}
					// Tag keeps the row's index in DataSource: sorting reorders the rows, so row
					// position and item index can differ, and gridControl_SelectionChanged reads
					// the Tag, not the position.
					gridControl.Rows[gridControl.Rows.Add(textos)].Tag = i;
				}
				gridControl.ClearSelection();
			}
			finally
			{
				recarregando = false;
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			Reload();
		}

		private void gridControl_HandleCreated(object sender, EventArgs e)
		{
			// Windows Forms selects the first row while it shows the grid: once it is shown, no
			// row is selected until the user picks one
			gridControl.BeginInvoke(new MethodInvoker(gridControl.ClearSelection));
		}

		private void gridControl_SelectionChanged(object sender, EventArgs e)
		{
			// Raised only for the user's own selection: not during Reload, and not while the grid
			// lacks focus, so selecting a row from code does nothing here unless the grid was
			// focused first.
			if (!recarregando && gridControl.Focused && gridControl.SelectedRows.Count > 0 && LinhaSelecionada != null)
				LinhaSelecionada((int)gridControl.SelectedRows[0].Tag);
		}

		/// <summary>
		/// Left, and any value not listed, map to MiddleLeft; for example Right gives MiddleRight.
		/// </summary>
		private static DataGridViewContentAlignment Alinhamento(GridHorizontalAlignment alinhamento)
		{
			switch (alinhamento)
			{
				case GridHorizontalAlignment.Center: return DataGridViewContentAlignment.MiddleCenter;
				case GridHorizontalAlignment.Right: return DataGridViewContentAlignment.MiddleRight;
			}
			return DataGridViewContentAlignment.MiddleLeft;
		}
	}
}

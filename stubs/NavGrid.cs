// Stand-in for the Torrimex Navsuite framework (the maker's, not to be had): only what the Help application calls.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
	public enum ScrollDirection
	{
		Up,
		Down
	}

	public delegate void GridRowClickedEventHandler(object sender, GridRowSelectedEventArgs e);

	public class GridRowSelectedEventArgs : EventArgs
	{
		public GridRowSelectedEventArgs(int numRowsSelected, int selectedRowIndex, string selectedRowCode)
		{
			this.NumRowsSelected = numRowsSelected;
			this.SelectedRowIndex = selectedRowIndex;
			this.SelectedRowCode = selectedRowCode;
		}

		public int NumRowsSelected { get; private set; }

		public int SelectedRowIndex { get; private set; }

		public string SelectedRowCode { get; private set; }
	}

	/// <summary>
	/// A row of the grid: its code and its cells.
	/// </summary>
	public class NavGridRow
	{
		public NavGridRow(string code, string[] cells)
		{
			this.Code = code;
			this.Cells = cells;
		}

		public string Code { get; private set; }

		public string[] Cells { get; private set; }

		public bool Selected { get; set; }
	}

	/// <summary>
	/// A grid of rows of equal height, one row selected at a time, scrolled by whole rows.
	/// </summary>
	public class NavGrid : Control
	{
		private ArrayList _rows = new ArrayList();
		private int _columns = 1;
		private int _rowHeight = 20;
		private int _topRow;
		private Color _selectedBackColor = SystemColors.Highlight;
		private Color _selectedForeColor = SystemColors.HighlightText;

		public event GridRowClickedEventHandler RowSelected;

		public NavGrid()
		{
			this.BackColor = Color.White;
			this.DoubleBuffered = true;
		}

		public ArrayList Rows
		{
			get { return this._rows; }
		}

		public int RowCount
		{
			get { return this._rows.Count; }
		}

		public Theme CurrentTheme
		{
			set
			{
				this._selectedBackColor = value.GetColor("PageTitleBackColor");
				this._selectedForeColor = value.GetColor("PageTitleForeColor");
				this.Invalidate();
			}
		}

		private int VisibleRowCount
		{
			get { return Math.Max(1, this.Height / this._rowHeight); }
		}

		public void Initialise(int columns, int rowHeight)
		{
			this._columns = columns;
			this._rowHeight = rowHeight;
		}

		public void AddRow(string code, params string[] cells)
		{
			this._rows.Add(new NavGridRow(code, cells));
			this.Invalidate();
		}

		public void DeleteAllRows()
		{
			this._rows.Clear();
			this._topRow = 0;
			this.Invalidate();
		}

		public string GetCellText(int row, int column)
		{
			return ((NavGridRow)this._rows[row]).Cells[column];
		}

		public bool GridIsScrollable()
		{
			return this.RowCount > this.VisibleRowCount;
		}

		/// <summary>
		/// Puts the row at the top, as far as the rows below it fill the grid.
		/// </summary>
		public void ScrollToRowIndex(int index)
		{
			this._topRow = Math.Max(0, Math.Min(index, this.RowCount - this.VisibleRowCount));
			this.Invalidate();
		}

		public void ScrollToTop()
		{
			this.ScrollToRowIndex(0);
		}

		public void ScrollToBottom()
		{
			this.ScrollToRowIndex(this.RowCount);
		}

		public void Scroll(ScrollDirection direction, int rows)
		{
			this.ScrollToRowIndex(this._topRow + (direction == ScrollDirection.Up ? -rows : rows));
		}

		public void ScrollPage(ScrollDirection direction)
		{
			this.Scroll(direction, this.VisibleRowCount);
		}

		public string[] SelectedRowCodes()
		{
			ArrayList codes = new ArrayList();
			foreach (NavGridRow row in this._rows)
			{
				if (row.Selected)
					codes.Add(row.Code);
			}
			return (string[])codes.ToArray(typeof(string));
		}

		/// <summary>
		/// Selects the row (and no other) or clears it, raising RowSelected when asked.
		/// </summary>
		public void SetRowSelected(int index, bool selected, bool raiseEvent)
		{
			NavGridRow selectedRow = (NavGridRow)this._rows[index];
			if (selected)
			{
				foreach (NavGridRow row in this._rows)
					row.Selected = false;
			}
			selectedRow.Selected = selected;
			this.Invalidate();
			if (raiseEvent && this.RowSelected != null)
				this.RowSelected(this, new GridRowSelectedEventArgs(selected ? 1 : 0, index, selectedRow.Code));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int index = this._topRow + e.Y / this._rowHeight;
			if (index < this.RowCount)
				this.SetRowSelected(index, true, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			StringFormat format = new StringFormat();
			format.SetTabStops(0, new float[] { 60 });
			int columnWidth = this.Width / this._columns;
			for (int i = this._topRow; i < this.RowCount; i++)
			{
				NavGridRow row = (NavGridRow)this._rows[i];
				Rectangle bounds = new Rectangle(0, (i - this._topRow) * this._rowHeight, this.Width, this._rowHeight);
				if (row.Selected)
				{
					using (Brush back = new SolidBrush(this._selectedBackColor))
						e.Graphics.FillRectangle(back, bounds);
				}
				using (Brush fore = new SolidBrush(row.Selected ? this._selectedForeColor : this.ForeColor))
				{
					// the last column holds the cells that the columns leave over
					for (int column = 0; column < this._columns && column < row.Cells.Length; column++)
					{
						string text = column < this._columns - 1 ? row.Cells[column] : string.Join("\t", row.Cells, column, row.Cells.Length - column);
						e.Graphics.DrawString(text, this.Font, fore, new RectangleF(column * columnWidth, bounds.Y, columnWidth, bounds.Height), format);
					}
				}
				e.Graphics.DrawLine(Pens.Gray, 0, bounds.Bottom - 1, this.Width, bounds.Bottom - 1);
			}
		}
	}
}

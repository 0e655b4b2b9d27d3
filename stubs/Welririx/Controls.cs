// Stands in for the vendor's Welririx platform: the web controls the views declare, and the grid
// state behind a grid.
namespace Welririx.UI.Web.Controls {
	using System.Collections.Generic;
	using System.Web.UI.WebControls;

	using Welririx.UI.Web.Bindings;

	/// <summary>
	/// A control whose value can be typed and bound to a component property.
	/// </summary>
	internal interface IBoundControl {
		string BindName { get; }
		bool Required { get; }
		string Value { get; set; }
	}

	public class EditBox : TextBox, IBoundControl {
		public string BindName { get; set; }
		public bool Required { get; set; }
		string IBoundControl.Value { get { return Text; } set { Text = value; } }
	}

	public class DropDownItem {
		public DropDownItem(string p_sText, string p_sValue, string p_sDescription) {
			Text = p_sText;
			Value = p_sValue;
		}

		public string Text { get; private set; }
		public string Value { get; private set; }
	}

	public class DropDownBox : WebControl, IBoundControl {
		private List<DropDownItem> m_Items = new List<DropDownItem>();

		public string BindName { get; set; }
		public bool Required { get; set; }
		public List<DropDownItem> Items { get { return m_Items; } }
		/// <summary>
		/// The value of the chosen item.
		/// </summary>
		public string Value { get; set; }
	}

	public class Grid : WebControl {
		public string SelectCommand { get; set; }
		public string OnDoubleClickRuleId { get; set; }
		public string OnEditRuleId { get; set; }
		public string OnDeleteRuleId { get; set; }
		/// <summary>
		/// The rows shown, filled by the search.
		/// </summary>
		public GridState State { get; set; }
	}

	public class NavigationBar : WebControl {
	}

	public class Button : System.Web.UI.WebControls.Button {
		/// <summary>
		/// Name of the applet method the button runs.
		/// </summary>
		public string RuleId { get; set; }
	}
}

namespace Welririx.UI.Web.Bindings {
	using System;
	using System.Collections.Generic;
	using System.Data;

	using Welririx.Core;

	/// <summary>
	/// The rows of a grid, which are ticked, and which were deleted.
	/// </summary>
	public class GridState {
		private List<GridRow> m_Rows = new List<GridRow>();
		private List<GridRow> m_SelectedRows = new List<GridRow>();
		private List<object> m_DeletedKeys = new List<object>();
		internal Func<Result> m_Reload;

		public List<GridRow> Rows { get { return m_Rows; } }
		public List<GridRow> SelectedRows { get { return m_SelectedRows; } }
		public List<object> DeletedKeys { get { return m_DeletedKeys; } }

		/// <summary>
		/// Shows the database rows again.
		/// </summary>
		public void Refresh(bool p_bReload) {
			m_Reload();
		}

		/// <summary>
		/// Each table row becomes a grid row; column 0 is its key.
		/// </summary>
		internal void Load(DataTable p_dt) {
			m_Rows.Clear();
			m_SelectedRows.Clear();
			foreach (DataRow dr in p_dt.Rows) {
				GridRow row = new GridRow(dr[0]);
				foreach (DataColumn column in p_dt.Columns) {
					row.Cells.Add(new GridCell(column.ColumnName, dr[column]));
				}
				m_Rows.Add(row);
			}
		}

		public class GridRow {
			private GridCellCollection m_Cells = new GridCellCollection();

			internal GridRow(object p_objKey) {
				Key = p_objKey;
			}

			public object Key { get; private set; }
			public GridCellCollection Cells { get { return m_Cells; } }

			public override string ToString() {
				return string.Join(" | ", m_Cells.ConvertAll(delegate(GridCell cell) { return cell.BindName + "=" + cell.Value; }).ToArray());
			}
		}
	}

	public class GridCell {
		internal GridCell(string p_sBindName, object p_objValue) {
			BindName = p_sBindName;
			Value = p_objValue;
		}

		/// <summary>
		/// The cell's column name.
		/// </summary>
		public string BindName { get; private set; }
		public object Value { get; private set; }
	}

	public class GridCellCollection : List<GridCell> {
		public GridCell GetByBindName(Predicate<string> p_Match) {
			return Find(delegate(GridCell cell) { return p_Match(cell.BindName); });
		}
	}
}

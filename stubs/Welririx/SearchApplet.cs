// Stands in for the vendor's Welririx platform: the search applet, a window with search boxes and
// a grid filled from the grid's SelectCommand.
namespace Welririx.Search {
	using System.IO;
	using System.Web.UI;

	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;
	using Welririx.UI.Web.Controls;

	public abstract class SearchApplet : ChildVisualApplet {
		private DBOperativeCollection m_FixedCriteria = new DBOperativeCollection();
		internal bool m_bSearchOnLoad;

		public virtual Result InitView() {
			return InitView(true, PageUrl);
		}

		protected Result InitView(bool p_bSearchOnLoad, string p_sPageUrl) {
			return InitView(p_bSearchOnLoad, false, p_sPageUrl);
		}

		/// <summary>
		/// Opens the search window; p_FixedCriteria hold in every search.
		/// </summary>
		protected Result InitView(bool p_bSearchOnLoad, bool p_bIsChild, string p_sPageUrl, DBOperativeCollection p_FixedCriteria = null) {
			m_bSearchOnLoad = p_bSearchOnLoad;
			m_FixedCriteria = p_FixedCriteria ?? m_FixedCriteria;
			return OpenModalWindow(p_sPageUrl, 0, 0, Path.GetFileNameWithoutExtension(p_sPageUrl).Trim());
		}

		/// <summary>
		/// Runs the grid's SelectCommand with the fixed criteria and, for each filled SearchEdit_
		/// box with a BindName, "ends with" its text; then loads the grid.
		/// </summary>
		public Result PerformSearch() {
			Result r = Result.Success;
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.AddRange(m_FixedCriteria);
			foreach (Control control in AllControls) {
				EditBox searchEdit = control as EditBox;
				if (searchEdit != null && searchEdit.ID.StartsWith("SearchEdit_") && !string.IsNullOrEmpty(searchEdit.BindName) && searchEdit.Text != string.Empty) {
					criteria.Add(new IDOperativeByCommonID(string.Empty, searchEdit.BindName, ComparisonOperator.EndsWith, searchEdit.Text));
				}
			}
			Grid grid = Grid;
			DataTablePager dtRows = new DataTablePager();
			DataAccess.Fill(dtRows, grid.SelectCommand, criteria);
			if (grid.State == null) {
				grid.State = new GridState();
				grid.State.m_Reload = PerformSearch;
			}
			r += LoadGridData(dtRows, grid.State);
			return r;
		}

		/// <summary>
		/// The rows become the grid's rows.
		/// </summary>
		protected virtual Result LoadGridData(DataTablePager p_dtRows, GridState p_GridState) {
			p_GridState.Load(p_dtRows);
			return Result.Success;
		}

		/// <summary>
		/// Hands the grid state with the ticked row to the caller.
		/// </summary>
		public Result OnSelect() {
			GridState state = Grid.State;
			if (state == null || state.SelectedRows.Count == 0) {
				return new Result(this, 0, ResultSeverity.Error, "No row is ticked.");
			}
			return CloseModalView(state);
		}
	}
}

namespace Welririx.Billing {
	using System.Data;

	using Welririx.Core;
	using Welririx.Core.Data;

	/// <summary>
	/// The collections export setups that meet some criteria.
	/// </summary>
	public interface ICollectionsExportSetupCollection {
		Result Load(DBOperativeCollection p_dbOpComponents);
	}

	public class CollectionsExportSetupCollection : ICollectionsExportSetupCollection {
		/// <summary>
		/// Loads the setups that meet the criteria; none gives "no data found".
		/// </summary>
		public Result Load(DBOperativeCollection p_dbOpComponents) {
			Result r = Result.Success;
			DataTable dtSetups = new DataTable();
			DataAccess.Fill(dtSetups, "SELECT CollectionsExportSetupKey FROM CollectionsExportSetup", p_dbOpComponents);
			if (dtSetups.Rows.Count == 0) {
				r += new Result(this, 0, ResultSeverity.NoDataFound, "No collections export setup meets the criteria.");
			}
			return r;
		}
	}
}

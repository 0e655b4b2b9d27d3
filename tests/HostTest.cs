/*
 * Shared base of the screen tests: each instance points DataAccess at its own database file, and
 * static helpers store setups directly with SQL and read back control values, grid rows, cells and
 * stored columns of the top window.
 */
namespace Welririx.Billing.Tests {
	using System;
	using System.Collections.Generic;
	using System.IO;

	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;

	/// <summary>
	/// Each test gets a new database and drives the screens through the host's actions.
	/// </summary>
	public abstract class HostTest {
		/// <summary>
		/// Full type name, which NewComponent resolves by searching the loaded assemblies.
		/// </summary>
		protected const string m_LOOKUPApplet = "Welririx.Billing.CollectionsExportSetupLookupApplet";

		protected HostTest() {
			// xUnit builds a new instance for each test, so a fresh GUID file name keeps tests
			// from seeing each other's rows.
			DataAccess.DatabaseFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
		}

		/// <summary>
		/// Stores a setup with agency p_iAgency (1 is "Acme Recovery", 2 "Northern Collections").
		/// </summary>
		protected static void StoreSetup(string p_sCode, int p_iAgency, string p_sTemplateFile) {
			// Description and directory are fixed; only code, agency key and template file vary,
			// bound as @p0 to @p2 in that order.
			DataAccess.Query("INSERT INTO CollectionsExportSetup (Code, Description, CollectionsAgencyIdentityKey, ExportDirectoryPath, ExportTemplateFile)"
				+ " VALUES (@p0, 'stored', @p1, '/exports/', @p2)", p_sCode, p_iAgency, p_sTemplateFile);
		}

		protected static string Text(string p_sID) {
			return Converter.CastToString(ServerApplication.Current.GetControlValueContaining(p_sID));
		}

		protected static List<GridState.GridRow> Rows(string p_sGrid) {
			return ((GridState)ServerApplication.Current.GetControlValueContaining(p_sGrid)).Rows;
		}

		protected static string Cell(GridState.GridRow p_Row, string p_sColumn) {
			return Converter.CastToString(p_Row.Cells.GetByBindName(delegate(string s) { return s == p_sColumn; }).Value);
		}

		protected static List<string> Codes() {
			return Rows("gdCollectionsExportSetupCode").ConvertAll(delegate(GridState.GridRow row) { return Cell(row, "Code"); });
		}

		protected static object Stored(string p_sColumn, string p_sCode) {
			// The column name is spliced into the SQL while the code is bound; the value comes
			// from the first matching row.
			return DataAccess.Query("SELECT " + p_sColumn + " FROM CollectionsExportSetup WHERE Code = @p0", p_sCode).Rows[0][0];
		}

		protected static long Count() {
			// The unboxing cast only works if the count comes back as a long.
			return (long)DataAccess.Query("SELECT COUNT(*) FROM CollectionsExportSetup").Rows[0][0];
		}

		/// <summary>
		/// Fills the definition popup with a complete setup.
		/// </summary>
		protected static void Fill(string p_sCode, string p_sAgency) {
			ServerApplication.Set("ebCollectionsExportSetupCode", p_sCode);
			ServerApplication.Set("ebCollectionAgency", p_sAgency);
			ServerApplication.Set("ebExportDirectoryPath", "/exports/");
			// Picked by its text; Set stores the item's value.
			ServerApplication.Set("ddExportFileTemplate", "Standard");
		}
	}
}

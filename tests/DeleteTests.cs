/*
 * Deletes setups from the lookup grid with ServerApplication.Delete, which drops the row, passes
 * its key in DeletedKeys and runs the grid's delete rule, then checks the grid and the stored
 * rows, including the rule's failure paths.
 */
namespace Welririx.Billing.Tests {
	using System.Collections.Generic;

	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;
	using Xunit;

	public class DeleteTests : HostTest {
		[Fact]
		public void DeleteRemovesTheSetup() {
			StoreSetup("A01", 1, "StandardExport.xsl");
			StoreSetup("B02", 1, "StandardExport.xsl");
			ServerApplication.Start(m_LOOKUPApplet);

			Assert.True(ServerApplication.Delete(1).IsSuccess);
			Assert.Equal(new List<string> { "B02" }, Codes());
			Assert.Equal(1, Count());
		}

		[Fact]
		public void DeleteErrorPaths() {
			StoreSetup("A01", 1, "StandardExport.xsl");
			StoreSetup("B02", 1, "StandardExport.xsl");
			ServerApplication.Start(m_LOOKUPApplet);
			CollectionsExportSetupLookupApplet lookup = (CollectionsExportSetupLookupApplet)ServerApplication.Current;

			// No deleted key.
			((GridState)lookup.GetControlValueContaining("gdCollectionsExportSetupCode")).DeletedKeys.Clear();
			Assert.True(lookup.OnDeleteCollectionExportSetupCode().HasFailed);

			// The record is already gone.
			DataAccess.Query("DELETE FROM CollectionsExportSetup WHERE Code = 'A01'");
			Assert.Equal("Record doesn't exist for the Code key.", ServerApplication.Delete(1).Message);

			// The database refuses: "CodeInUse" is shown and the row comes back.
			DataAccess.Query("CREATE TABLE ExportRun (CollectionsExportSetupKey INTEGER REFERENCES CollectionsExportSetup);"
				+ " INSERT INTO ExportRun SELECT CollectionsExportSetupKey FROM CollectionsExportSetup");
			ServerApplication.Start(m_LOOKUPApplet);
			Assert.True(ServerApplication.Delete(1).IsSuccess);
			Assert.Equal("ERROR: This collections export setup is in use and cannot be deleted.", ServerApplication.Messages[0]);
			Assert.Equal(new List<string> { "B02" }, Codes());
			Assert.Equal(1, Count());
		}
	}
}

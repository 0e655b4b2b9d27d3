/*
 * Checks the lookup applet both as the main screen and as a pick list started with a filter
 * argument: the grid's columns, searching by code suffix, and what a double click returns.
 */
namespace Welririx.Billing.Tests {
	using System.Collections.Generic;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;
	using Xunit;

	public class LookupTests : HostTest {
		[Fact]
		public void MainScreenListsSetupsWithAgencyNameAndTemplateId() {
			StoreSetup("A01", 1, "DetailedExport.xsl");
			// This file is not in the template list, so the grid shows the file name instead of a
			// template text.
			StoreSetup("B02", 2, "Unlisted.xsl");

			Assert.True(ServerApplication.Start(m_LOOKUPApplet).IsSuccess);
			List<GridState.GridRow> rows = Rows("gdCollectionsExportSetupCode");
			Assert.Equal(2, rows.Count);
			Assert.Equal("Acme Recovery", Cell(rows[0], "FullName"));
			Assert.Equal("Detailed", Cell(rows[0], "ExportTemplateFile"));
			Assert.Equal("Unlisted.xsl", Cell(rows[1], "ExportTemplateFile"));
			// On the main screen the select button cannot be used, and a double click neither
			// closes the lookup nor returns anything.
			Assert.True(ServerApplication.Click("SearchSelectButton").HasFailed);
			ServerApplication.DoubleClick(1);
			Assert.Equal(m_LOOKUPApplet, ServerApplication.Current.GetType().FullName);
			Assert.Null(ServerApplication.Returned);
		}

		[Fact]
		public void SearchListsCodesEndingWithTheTypedText() {
			StoreSetup("A01", 1, "StandardExport.xsl");
			StoreSetup("B02", 1, "StandardExport.xsl");
			StoreSetup("XA01", 2, "StandardExport.xsl");
			ServerApplication.Start(m_LOOKUPApplet);

			ServerApplication.Set("SearchEdit_ebCollectionsExportSetupCode", "01");
			// The typed "01" matches A01 and XA01 but not B02.
			ServerApplication.Click("SearchButton");
			Assert.Equal(new List<string> { "A01", "XA01" }, Codes());
		}

		[Fact]
		public void PickListStartsFilteredAndReturnsTheChosenRow() {
			StoreSetup("A01", 1, "StandardExport.xsl");
			StoreSetup("B02", 1, "StandardExport.xsl");
			// One argument picks the one-parameter InitView; an empty filter lists every setup.
			ServerApplication.Start(m_LOOKUPApplet, "");
			Assert.Equal(2, Codes().Count);

			ServerApplication.Start(m_LOOKUPApplet, "01");
			Assert.Equal(new List<string> { "A01" }, Codes());
			Assert.Equal("01", Text("SearchEdit_ebCollectionsExportSetupCode"));
			// With no caller, the closed pick list leaves its grid state in Returned, whose
			// selected row is the one clicked.
			Assert.True(ServerApplication.DoubleClick(1).IsSuccess);
			Assert.Null(ServerApplication.Current);
			GridState returned = (GridState)ServerApplication.Returned[0];
			Assert.Equal("A01", Cell(returned.SelectedRows[0], "Code"));
		}
	}
}

/*
 * Checks the two popups the definition screen opens: the agency lookup, which fills key and name
 * back on select, and the folder picker for the export directory.
 */
namespace Welririx.Billing.Tests {
	using Welririx.UI.Web;
	using Xunit;

	public class PopupTests : HostTest {
		[Fact]
		public void AgencyPopupSetsKeyAndNameOrChangesNothingWhenClosed() {
			ServerApplication.Start(m_LOOKUPApplet);
			ServerApplication.Click("AddButton");
			ServerApplication.Click("btnCollectionsAgency");
			Assert.Equal(3, Rows("gdCollectionsAgency").Count);

			ServerApplication.Select(2);
			// Selecting row 2 and clicking Select closes the agency list and copies its key and
			// name into the definition popup, now on top again.
			Assert.True(ServerApplication.Click("SearchSelectButton").IsSuccess);
			Assert.Equal("2", Text("ebCollectionAgency"));
			Assert.Equal("Northern Collections", Text("ebCollectionAgencyFullName"));

			ServerApplication.Click("btnCollectionsAgency");
			// Close notifies the caller through SystemPopupClosed without a result, so the agency
			// values stay as they were.
			Assert.True(ServerApplication.Close().IsSuccess);
			Assert.Equal("2", Text("ebCollectionAgency"));
			Assert.Equal("Northern Collections", Text("ebCollectionAgencyFullName"));
		}

		[Fact]
		public void FolderPickerSetsThePathEndingWithASeparator() {
			ServerApplication.Start(m_LOOKUPApplet);
			ServerApplication.Click("AddButton");
			ServerApplication.Click("btnExportDirectoryPath");
			Assert.Equal(@"C:\", Text("ebFolderPath"));
			ServerApplication.Set("ebFolderPath", @"D:\out");
			ServerApplication.Click("btnSelectFolder");
			// A separator is appended to a path without one; "/srv/out/" below already ends with
			// one and is kept as typed.
			Assert.Equal(@"D:\out\", Text("ebExportDirectoryPath"));

			ServerApplication.Click("btnExportDirectoryPath");
			Assert.Equal(@"D:\out\", Text("ebFolderPath"));
			ServerApplication.Set("ebFolderPath", "/srv/out/");
			ServerApplication.Click("btnSelectFolder");
			Assert.Equal("/srv/out/", Text("ebExportDirectoryPath"));
		}
	}
}

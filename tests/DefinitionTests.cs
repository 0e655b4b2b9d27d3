/*
 * Checks the setup definition popup that the lookup's Add button or a row's edit opens: adding,
 * editing, the save checks and the template drop-down. Each test starts the lookup, types with Set
 * and clicks buttons, then checks the controls, ServerApplication.Messages and the rows stored in
 * the database.
 */
namespace Welririx.Billing.Tests {
	using System.IO;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Xunit;

	public class DefinitionTests : HostTest {
		private const string m_DEFINITIONTitle = "Collections Export Setup Definition";

		[Fact]
		public void AddStoresTheSetupAndSearchesAgain() {
			ServerApplication.Start(m_LOOKUPApplet);
			ServerApplication.Click("AddButton");
			Assert.Equal(m_DEFINITIONTitle, ServerApplication.Current.Title);
			Fill("A01", "2");
			ServerApplication.Set("ebCollectionsExportSetupDescription", "new");

			Assert.True(ServerApplication.Click("btnSave").IsSuccess);
			Assert.Equal("new", Stored("Description", "A01"));
			// Fill chose the drop-down item by its text "Standard"; Set stores the item's value,
			// which is what gets saved.
			Assert.Equal("StandardExport.xsl", Stored("ExportTemplateFile", "A01"));
			// Codes reads the grid of whichever window is on top, so this needs the popup closed
			// and the lookup list searched again with the new row.
			Assert.Equal("A01", Codes()[0]);
		}

		[Fact]
		public void EditLoadsTheSetupLocksTheCodeAndUpdates() {
			StoreSetup("A01", 1, "DetailedExport.xsl");
			ServerApplication.Start(m_LOOKUPApplet);
			ServerApplication.Edit(1);
			Assert.Equal("Acme  Recovery", Text("ebCollectionAgencyFullName"));
			Assert.Equal("DetailedExport.xsl", Text("ddExportFileTemplate"));
			// In UPDATE mode the code box is disabled, and Set refuses any control that is not
			// enabled, so the code cannot be changed.
			Assert.False(((EditBox)ServerApplication.Current.FindControl("ebCollectionsExportSetupCode")).Enabled);
			Assert.True(ServerApplication.Set("ebCollectionsExportSetupCode", "Z99").HasFailed);

			ServerApplication.Set("ebCollectionsExportSetupDescription", "changed");
			Assert.True(ServerApplication.Click("btnSave").IsSuccess);
			Assert.Equal("changed", Stored("Description", "A01"));
			Assert.Equal("changed", Cell(Rows("gdCollectionsExportSetupCode")[0], "Description"));
			Assert.True(((CollectionsExportSetupLookupApplet)ServerApplication.Current).UpdateCollectionExportSetupCode(NullDefault.IntDefault).HasFailed);
		}

		[Fact]
		public void SaveRules() {
			StoreSetup("A01", 1, "StandardExport.xsl");
			ServerApplication.Start(m_LOOKUPApplet);

			// An empty required field names itself and saves nothing.
			ServerApplication.Click("AddButton");
			ServerApplication.Set("ebCollectionsExportSetupCode", "B02");
			ServerApplication.Click("btnSave");
			// Show is never called here, so Messages keeps growing from Start and each new warning
			// lands at the next index.
			Assert.Equal("WARNING: ebCollectionAgency is required.", ServerApplication.Messages[0]);
			Assert.Equal(1, Count());

			// The same code under the same agency is a duplicate; the popup stays.
			Fill("A01", "1");
			ServerApplication.Click("btnSave");
			Assert.Equal("WARNING: This code is already used with this collections agency.", ServerApplication.Messages[1]);
			Assert.Equal(m_DEFINITIONTitle, ServerApplication.Current.Title);
			Assert.Equal(1, Count());

			// Under another agency the code is free.
			ServerApplication.Set("ebCollectionAgency", "2");
			Assert.True(ServerApplication.Click("btnSave").IsSuccess);
			Assert.Equal(2, Count());

			// In UPDATE mode the record itself is no duplicate, but moving it onto a used pair is.
			ServerApplication.Edit(1);
			Assert.True(ServerApplication.Click("btnSave").IsSuccess);
			// No new message means this save raised no warning.
			Assert.Equal(2, ServerApplication.Messages.Count);
			ServerApplication.Edit(1);
			ServerApplication.Set("ebCollectionAgency", "2");
			ServerApplication.Click("btnSave");
			Assert.Equal(3, ServerApplication.Messages.Count);
			// Stored reads the first A01 row the query returns; its agency is still 1, so the
			// refused move changed nothing.
			Assert.Equal(1L, Stored("CollectionsAgencyIdentityKey", "A01"));
		}

		[Fact]
		public void TemplateDropDownIsFilledFromTheListOrWarnsWhenItIsMissing() {
			ServerApplication.Start(m_LOOKUPApplet);
			ServerApplication.Click("AddButton");
			DropDownBox templates = (DropDownBox)ServerApplication.Current.FindControl("ddExportFileTemplate");
			// The three choices come from CollectionsExportTemplates.xml beside the host; each
			// shows a text and carries the file name as its value.
			Assert.Equal(3, templates.Items.Count);
			Assert.Equal("Standard", templates.Items[0].Text);
			Assert.Equal("StandardExport.xsl", templates.Items[0].Value);

			string sList = Path.Combine(ServerApplication.PagePath, "CollectionsExportTemplates.xml");
			// The list file is moved rather than deleted and is moved back in finally, so later
			// tests still find it even if an assertion here throws.
			File.Move(sList, sList + ".away");
			try {
				ServerApplication.Start(m_LOOKUPApplet);
				ServerApplication.Click("AddButton");
				Assert.Contains("WARNING: The collections export template list could not be found.", ServerApplication.Messages);
				Assert.Empty(((DropDownBox)ServerApplication.Current.FindControl("ddExportFileTemplate")).Items);
			}
			finally {
				File.Move(sList + ".away", sList);
			}
		}
	}
}

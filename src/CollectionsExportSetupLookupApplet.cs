namespace Welririx.Billing {
	using System;
	using System.Data;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.Search;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Search applet that lists and maintains the collections export setup codes.
	/// </summary>
	/// <remarks>
	/// The grid data are fetched through the customized LoadGridData method, which
	/// fills in the collections agency name and the export template for each row.
	/// </remarks>
	public class CollectionsExportSetupLookupApplet : SearchApplet {
		//*************************************************
		//CONSTANT
		//*************************************************

		private const string m_PRODUCTFAMILY = "Billing";
		/// <summary>
		/// The file name holds a space before ".ascx", and PageUrl uses it as written, so the
		/// control file on disk must match it exactly.
		/// </summary>
		private const string m_PAGE = "CollectionsExportSetupLookup .ascx";

		/// <summary>
		/// The first four codes are mutable static fields, while the last two are constants; only
		/// NULLComponent, FAILEDOperation, NULLGridState and NOTFOUNDControl are used in this
		/// applet.
		/// </summary>
		public struct AppletResultCodes {
			public static long NULLComponent = 0x00;
			public static long FAILEDOperation = 0x01;
			public static long NULLGridState = 0x02;
			public static long NOTFOUNDControl = 0x03;
			public const long NOTreeState = 4;
			public const long NOTAResultFailure = 100;
		}

		private const string m_COLLECTIONEXPORTSETUPGrid = "gdCollectionsExportSetupCode";
		private const string m_SVCOLLECTIONEXPORTSETUPKEY = "COLLECTIONEXPORTSETUPKEY";
		private const string m_SVIsChildApplet = "IsChildApplet";

		private const string m_COLLECTIONEXPORTSETUPMoniker = "Welririx.Billing.CollectionsExportSetup";
		private const string m_COLLECTIONEXPORTSETUPDEFINITIONApplet = "Welririx.Billing.CollectionsExportSetupDefinitionApplet";

		/// <summary>
		/// Returns the relative path of the associated user control (*.ascx).
		/// </summary>
		protected override string PageUrl {
			get {
				// Unlike the definition applet, a "/" separator is inserted here because m_PAGE
				// carries no leading slash.
				return PagePath + "/" + m_PAGE;
			}
		}

		/// <summary>
		/// Called from the constructors only, allows for applet variable initialization.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues() {
			Result r = Result.Success;

			r += base.SetDefaultValues();

			return r;
		}

		/// <summary>
		/// The base implementation does nothing! Override to clean up any browser statevalue used by
		/// the applet
		/// </summary>
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();

			// Both keys must be cleared here because InitView writes them on every entry, and a
			// leftover child flag would change how InitialLoad sets up the screen.
			ClearStateValue(m_SVIsChildApplet);
			ClearStateValue(m_SVCOLLECTIONEXPORTSETUPKEY);
		}

		/// <summary>
		/// Initiate and load applet data.
		/// </summary>
		/// <returns>Result</returns>
		public override Result InitView() {
			Result r = Result.Success;

			r += base.InitView(true, PageUrl);
			// Opened as a main screen: InitialLoad reads this flag to hide the Select button and
			// turn off grid double-click.
			SaveStateValue(m_SVIsChildApplet, false);
			// The key is stored even when empty, since InitialLoad casts the state value to string
			// and compares it with the empty default.
			SaveStateValue(m_SVCOLLECTIONEXPORTSETUPKEY, NullDefault.StringDefault);

			return r;
		}

		/// <summary>
		/// Initiate and load applet data.
		/// </summary>
		/// <param name="p_sCollectionExportSetupCode"></param>
		/// <returns></returns>
		public Result InitView(string p_sCollectionExportSetupCode) {
			Result r = Result.Success;
			
			// An empty code means no filter, so the child search shows every setup.
			if (p_sCollectionExportSetupCode != NullDefault.StringDefault) {
				DBOperativeCollection dbOpComponents = new DBOperativeCollection();
				// EndsWith matching means a code such as "01" also finds "A01" and "XB01", not
				// only an exact match.
				dbOpComponents.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY,
					"CollectionsExportSetup.Code",
					ComparisonOperator.EndsWith, p_sCollectionExportSetupCode));
				r += base.InitView(true, true, PageUrl, dbOpComponents);
			}
			else {
				r += base.InitView(true, true, PageUrl);
				}

			// Marks the applet as opened by another screen, so InitialLoad keeps the Select button
			// and copies the code into the search box.
			SaveStateValue(m_SVIsChildApplet, true);
			SaveStateValue(m_SVCOLLECTIONEXPORTSETUPKEY, p_sCollectionExportSetupCode);

			return r;
		}

		/// <summary>
		/// This method is called the first time the applet is initialized.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad() {
			Result r = Result.Success;

			r += base.InitialLoad();

			if (r.IsSuccess) {
				// Direct casts: InitialLoad depends on one of the InitView overloads having run
				// first, or these casts fail on a missing value.
				bool bIsChildApplet = (bool)GetStateValue(m_SVIsChildApplet);
				string sCollectionExportSetupCode = (string)GetStateValue(m_SVCOLLECTIONEXPORTSETUPKEY);
				if (!bIsChildApplet) {
					if (r.IsSuccess) {
						r += SetNavigationBarButtons();
						r += DisableGridDoubleClick();
					}
				}
				else {
					// Copying the code into the search box keeps the visible criteria in step with
					// the filter passed to the base InitView.
					if (sCollectionExportSetupCode != NullDefault.StringDefault) {
						r += SetControlValueContaining("SearchEdit_ebCollectionsExportSetupCode", sCollectionExportSetupCode);
					}
				}
			}
			return r;
		}

		/// <summary>
		/// Override this methods to fetch data and populate grid.
		/// </summary>
		/// <param name="dtCollectionsExportSetup"></param>
		/// <param name="gsCollectionsExportGrid"></param>
		/// <returns>Result</returns>
		protected override Result LoadGridData(DataTablePager dtCollectionsExportSetup, GridState gsCollectionsExportGrid) {
			Result r = Result.Success;

			// One component is reused for every row; each LoadByKey overwrites the previous row's
			// values before they are read.
			ICollectionsExportSetup objCollectionsExportSetup = NewComponent(m_COLLECTIONEXPORTSETUPMoniker, CurrentUser) as ICollectionsExportSetup;
			if (objCollectionsExportSetup != null) {
				DataTable dtTemplateList = new DataTable();
				// The template list is loaded once per grid fill and then searched per row, rather
				// than reloaded for each row.
				r += objCollectionsExportSetup.LoadCollectionsExportTemplateList(ref dtTemplateList);
				if (r.IsSuccess) {
					foreach (DataRow drCollectionsExportSetup in dtCollectionsExportSetup.Rows) {
						// Column 0 of each result row is taken as the setup key.
						objCollectionsExportSetup.CollectionsExportSetupKey = Converter.CastToInt(drCollectionsExportSetup[0]);
						r += objCollectionsExportSetup.LoadByKey();
						// A row whose setup fails to load keeps its raw values, but the failure is
						// added to r and later stops the base grid load.
						if (r.IsSuccess) {
							drCollectionsExportSetup["FullName"] = objCollectionsExportSetup.CollectionsAgency.FirstName + " "
															+ objCollectionsExportSetup.CollectionsAgency.LastName;
							// Single quotes are doubled so a template file name containing an
							// apostrophe does not break the DataTable filter expression.
							DataRow[] drSelectRows = dtTemplateList.Select("value='" + Convert.ToString(drCollectionsExportSetup["ExportTemplateFile"]).Replace("'", "''") + "'");
							// A file name with no matching template keeps its stored value in the
							// grid cell.
							if (drSelectRows.Length > 0) {
								// The row shows the template id found for the stored file name,
								// not the file name itself.
								drCollectionsExportSetup["ExportTemplateFile"] = drSelectRows[0]["id"];
							}
						}
					}
					// Accepting changes stops the display-only edits to FullName and
					// ExportTemplateFile from being seen as pending row changes.
					dtCollectionsExportSetup.AcceptChanges();
				}
			}

			if (r.IsSuccess) {
				// The grid is bound only if every row was enriched; one failure leaves the grid
				// unfilled.
				r += base.LoadGridData(dtCollectionsExportSetup, gsCollectionsExportGrid);
			}			
			return r;
		}

		/// <summary>
		/// This method calls the add CollectionsScheme code popup.
		/// </summary>
		/// <returns></returns>
		public Result OnClickAddCollectioExportSetupCode() {
			Result r = Result.Success;
			
			r += CallChildApplet(m_COLLECTIONEXPORTSETUPDEFINITIONApplet,
									new EventDelegate(OnCloseCollectionExportSetupDefinition),
									NullDefault.IntDefault);
			return r;
		}

		/// <summary>
		/// This calls the Invocation method to delete the collection export setup code
		/// </summary>
		/// <returns></returns>
		public Result OnDeleteCollectionExportSetupCode() {
			Result r = Result.Success;
			GridState objGridState = GetControlValueContaining(m_COLLECTIONEXPORTSETUPGrid) as GridState;
			
			if (objGridState != null) {
				if (objGridState.DeletedKeys.Count > 0) {
					ICollectionsExportSetup objCollectionsExportSetup = ServerApplication.NewComponent(m_COLLECTIONEXPORTSETUPMoniker, CurrentUser) as ICollectionsExportSetup;
					if (objCollectionsExportSetup != null) {
						// Only the first deleted key is handled; any others chosen in the same
						// action are ignored.
						objCollectionsExportSetup.CollectionsExportSetupKey = Converter.CastToInt(objGridState.DeletedKeys[0]);
						r += objCollectionsExportSetup.LoadByKey();
						if (r.IsSuccess) {
							// A load can succeed yet find no row, so that case is checked apart
							// from a load failure.
							if (!r.IsNoDataFound) {
								r += objCollectionsExportSetup.Delete();
								// A failed delete is taken to mean the code is still referenced
								// elsewhere.
								if (r.HasFailed) {
									//can't delete, References exit and deletion
									//will violate a reference integrity rule.
									this.DisplayMessage("CodeInUse", CmdShowMessageBox.MessageBoxType.ERROR);
									// Refreshing restores the row the grid had already dropped, so
									// the screen matches the database.
									objGridState.Refresh(true);
									// The failure is replaced with success once the user has been
									// shown the "CodeInUse" message, so no second error appears.
									r = Result.Success;
								}
							}
							else {
								r += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error,
									"Record doesn't exist for the Code key.");
							}
						}
						else {	
							r += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error,
									"Object could not be loaded.");
						}
					}
					else {
						r += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
							"Error in method OnDeleteCollectionExportSetupCode()");
					}
				}
				else {
					r += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error,
							"Error in method OnDeleteCollectionExportSetupCode()");
				}
			} 
			else {
				r += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error,
				 "GridState could not be found.");
			}
			return r;
		}

		/// <summary>
		/// This method calls the update popup.
		/// </summary>
		/// <param name="p_objParamKey"></param>
		/// <returns></returns>
		public Result UpdateCollectionExportSetupCode(params object[] p_objParamKey) {
			Result r = Result.Success;
			
			// Called with no arguments, the method does nothing and returns success.
			if (p_objParamKey.Length > 0) {
				int iCollectionExportSetupKey = Converter.CastToInt(p_objParamKey[0]); 
				if (iCollectionExportSetupKey != NullDefault.IntDefault) {
					r += CallChildApplet(m_COLLECTIONEXPORTSETUPDEFINITIONApplet, 
						new EventDelegate(this.OnCloseCollectionExportSetupDefinition), iCollectionExportSetupKey);
				}
				else {
					r += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error,
									"Error in method UpdateCollectionExportSetupCode()");
				}
			}
			return r;
		}

		/// <summary>
		/// Performs the search again when the definition popup is closed
		/// </summary>
		/// <param name="p_objKey"></param>
		/// <returns></returns>
		public Result OnCloseCollectionExportSetupDefinition(params object[] p_objKey) {
			Result r = Result.Success;
			// Re-runs the search whatever the popup returns, so adds and edits show up in the
			// grid.
			r += this.PerformSearch();
			return r;
		}

		/// <summary>
		/// Support method to display a message on screen.
		/// </summary>
		/// <param name="p_sMsgID">Message ID to be displayed.</param>
		/// <param name="p_msgType">CmdShowMessageBox.MessageBoxType msg type to display.</param>
		/// <returns></returns>
		private Result DisplayMessage(string p_sMsgID, CmdShowMessageBox.MessageBoxType p_msgType) {
			Result r = Result.Success;
			string msg = p_sMsgID;

			// Without a string table the message id itself is shown as the text.
			if (ServerApplication.Strings != null) {
				r += base.LoadLocalString(ref msg, p_sMsgID);
			}

			// Open Message Box
			if (r.IsSuccess && msg != null && msg.Length > 0) {
				// Fixed 500 x 200 box; the same call and size appear in the definition applet.
				r += this.OpenMessageBox(msg, p_msgType, 500, 200, true, "", "");
			}

			return r;
		}

		/// <summary>
		/// This method disables the DoubleClick for the Grid
		/// </summary>
		/// <returns></returns>
		private Result DisableGridDoubleClick() {
			Result r = Result.Success;

			Grid objGrid = base.FindControl(m_COLLECTIONEXPORTSETUPGrid) as Grid;
			if (objGrid != null) {
				// An empty rule id leaves double-click with no action, so the main screen cannot
				// pick a row.
				objGrid.OnDoubleClickRuleId = NullDefault.StringDefault;
			}
			return r;
		}

		/// <summary>
		/// This method used to hide the SelectButton on Main Screen.
		/// </summary>
		/// <returns></returns>
		private Result SetNavigationBarButtons() {
			Result r = Result.Success;

			// disable all the buttons in the default navigation Bar
			NavigationBar objNavBar = FindControl("SearchDefaultNavBar") as NavigationBar;
			if (objNavBar != null) {
				// Every control in the bar is cast to Button; a control of any other type would
				// throw here.
				foreach (Button button in objNavBar.Controls) {
					if (button.ID.Equals("SearchSelectButton")) {
						button.Visible = false;
					}
				}
			}
			else {
				r += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
					"Navigation Bar control [SearchDefaultNavBar] could not be referenced in SetNavigationBarButtons().");
			}
			return r;
		}
	}
}

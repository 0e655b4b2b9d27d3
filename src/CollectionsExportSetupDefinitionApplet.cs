namespace Welririx.Billing
{
	using System;
	using System.Data;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Resources;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// This class contains the definition of the Collections Export Setup Definition Applet.
	/// </summary>
	public class CollectionsExportSetupDefinitionApplet : ChildVisualApplet
	{
		#region constants
		/// <summary>
		/// Holds "ADD" or "UPDATE"; OnSaveCollectionsExportSetupCode reads it to pick Add or
		/// Update.
		/// </summary>
		private const string m_SVADDUPDATEMODENAME = "Mode";
		/// <summary>
		/// Set only in update mode; CheckForUniqueCode uses whether it exists to tell the edited
		/// record from a new one.
		/// </summary>
		private const string m_SVCOLLECTIONAGENCYIDENTITYKEY = "CollectionsAgencyIdentityKey";
		
		private const string m_CollectionsExportSetup = "CollectionsExportSetup";
		private const string m_FileDirectoryApplet = "Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet";
		private const string m_CollectionsScheme = "CollectionsScheme";

		private const string m_CollectionsExportSetupMoniker = "Welririx.Billing.CollectionsExportSetup";
		private const string m_CollectionsExportSetupsMoniker = "Welririx.Billing.CollectionsExportSetupCollection";

		private const string m_COLLECTIONSAGENCYPOPUPAPPLET_Moniker = "Welririx.Billing.IdentityLookupCollectionsAgencyPopupApplet";
		private const string m_COLLECTIONSSCHEMEMoniker = "Welririx.Billing.DelinquencyScheme";
		private const string m_ContactIdentityMoniker = "Welririx.Resources.ContactIdentity";
		
		private const string m_EBCode = "ebCollectionsExportSetupCode";
		private const string m_EBDescription = "ebCollectionsExportSetupDescription";
		private const string m_DDExportFileTemplate = "ddExportFileTemplate";
		
		private const string m_EBCollectionAgencyFullName = "ebCollectionAgencyFullName";
		/// <summary>
		/// Start folder for the directory picker when the setup has no export path yet.
		/// </summary>
		private const string m_DEFAULTDIRECTORY = @"C:\";

		private const string m_ADDMode = "ADD";
		private const string m_UPDATEMode = "UPDATE";
		/// <summary>
		/// Here the leading slash is part of the constant, so PageUrl adds no separator.
		/// </summary>
		private const string m_PAGE = @"/CollectionsExportSetupDefinition.aspx";
						
		#endregion constants

		#region Enums
		/// <summary>
		/// This struct provides the different error codes thrown by this Applet.
		/// </summary>
		public struct ResultCodesApplet {
			/// <summary>
			/// Object referenced is null (code = 0)
			/// </summary>
			public const long NULLComponent					= 0;
			/// <summary>
			/// Object from this component collection not found (code = 1)
			/// </summary>
			public const long NOTFOUNDControl				= 1;
			/// <summary>
			/// Null Reason Code During Save Component(code = 2)
			/// </summary>
			public const long NULLCODE						= 2;
			/// <summary>
			/// Failed To Load Component
			/// </summary>
			public const long FAILEDLoad					= 3;
			public const long NULLSAVESTATE					= 4;
			public const long FAILEDOperation				= 5;
		}
		#endregion

		#region SetDefaultValues
		/// <summary>
		/// Advanced Initialization method.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues() {
			Result r = Result.Success;

			r += base.SetDefaultValues();

			ICollectionsExportSetup objCollectionsExportSetup = this.NewComponent(m_CollectionsExportSetupMoniker, CurrentUser) as ICollectionsExportSetup;
			if (objCollectionsExportSetup != null) {
				// Components are added only when creation succeeds; later lookups by id check for
				// null to match.
				CompList.Add(objCollectionsExportSetup, m_CollectionsExportSetup);
			}

			// A direct cast: a component of the wrong type throws here instead of giving null as
			// the "as" cast above does.
			IDelinquencyScheme objDelinquencyScheme = (IDelinquencyScheme)NewComponent(m_COLLECTIONSSCHEMEMoniker, CurrentUser);
			if (objDelinquencyScheme != null) {
				CompList.Add(objDelinquencyScheme, m_CollectionsScheme);
			}
			return r;
		}
		#endregion SetDefaultValues

		/// <summary>
		/// This method clears the state values used by the applet.
		/// </summary>
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
			this.ClearStateValue(m_SVADDUPDATEMODENAME);
			this.ClearStateValue(m_SVCOLLECTIONAGENCYIDENTITYKEY);
		}

		/// <summary>
		/// Returns the relative path of the associated user control (*.ascx).
		/// </summary>
		protected override string PageUrl {
			get {
				return PagePath + m_PAGE;
			}
		}

		#region SystemPopupClosed
		/// <summary>
		/// This function is called when a popup launched by this server is 
		/// closed.
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public override Result SystemPopupClosed(params object[] info) {
			Result r = Result.Success;

			// Every popup close is sent to the agency handler, including the directory picker;
			// that handler ignores results with no GridState first.
			r+= OnCollectionsAgencyPopUpClosed(info);

			return r;
		}
		#endregion SystemPopupClosed

		#region InitView
		/// <summary>
		/// This method is used to initialize the applet.
		/// </summary>
		/// <param name="p_iCollectionExportSetupKey">Collections export setup key</param>
		/// <returns>Result</returns>
		public Result InitView(int p_iCollectionExportSetupKey) {
			Result r = Result.Success;

			if (r.IsSuccess) {
				// The modal window is opened before the mode is chosen; the mode state is saved
				// afterwards in the same call.
				r += this.OpenModalWindow(PageUrl, 725, 336, ServerApplication.Strings.LoadLocalString("CESDefinition",this));
				if (r.IsSuccess) {
					if (r.IsSuccess) {
						
						ICollectionsExportSetup objCollectionsExportSetup = CompList.GetByID(m_CollectionsExportSetup) as ICollectionsExportSetup;
						if (objCollectionsExportSetup != null) {
							//To identify the mode (Add or Update)
							if (p_iCollectionExportSetupKey != NullDefault.IntDefault) {
								// A non-empty key puts the component in update mode; InitialLoad
								// then loads the record by this key.
								objCollectionsExportSetup.CollectionsExportSetupKey = p_iCollectionExportSetupKey;
								SaveStateValue(m_SVADDUPDATEMODENAME, m_UPDATEMode);
							}
							else {
								SaveStateValue(m_SVADDUPDATEMODENAME, m_ADDMode);
							}
						}
						else {
							r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
											"Null Component objNSFReturnReasonCode in InitView.");
						}
					}
				}
			}
			return r;
		}
		#endregion InitView

		#region InitialLoad
		/// <summary>
		/// This method is called only the first time the applet is initialized.
		/// </summary>
		/// <returns>Rsult</returns>
		protected override Result InitialLoad() {
			Result r = Result.Success;
	
			r += base.InitialLoad();
			
			if (r.IsSuccess) {
				//Check if the CollectionExportSetup Component's key has a valid value 
				//(i.e; for update mode) and initialize the component
				
				ICollectionsExportSetup objCollectionsExportSetup = this.CompList.GetByID(m_CollectionsExportSetup) as ICollectionsExportSetup;
				// In ADD mode the key is still the empty default, so nothing is loaded and the
				// code field stays enabled.
				if (objCollectionsExportSetup != null && objCollectionsExportSetup.CollectionsExportSetupKey != NullDefault.IntDefault) {
					r += objCollectionsExportSetup.LoadByKey();

					if (r.IsSuccess) {

						//Store the collections agency identity key in the state for later use 
						//within the applet i.e; for uniqueness check
						this.SaveStateValue(m_SVCOLLECTIONAGENCYIDENTITYKEY, 
												objCollectionsExportSetup.CollectionsAgency.IdentityKey);
						//Display the collections agency name
						EditBox ebCollectionAgencyFullName = this.FindControl(m_EBCollectionAgencyFullName) as EditBox;
						if (ebCollectionAgencyFullName != null) {
							// Two spaces join the names here, while the lookup grid uses one.
							ebCollectionAgencyFullName.Text = (objCollectionsExportSetup.CollectionsAgency.FirstName + "  " + 
															objCollectionsExportSetup.CollectionsAgency.LastName);
						}
						// disable code for update mode
						r += DisableControls();
					}
				}
			}
			// Runs in both modes and even after a failed load, so the template list is always
			// filled.
			r += PopulateExportTemplateDropDownBox();
			return r;
		}

		#endregion InitialLoad

		#region event handling

		/// <summary>
		/// This method saves the CollectionsExportSetup Definition object to the DB.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnSaveCollectionsExportSetupCode() {
			Result r = Result.Success;

			if (ValidatePageControls()) {
				ICollectionsExportSetup objCollectionsExportSetup = CompList.GetByID(m_CollectionsExportSetup) as ICollectionsExportSetup;

				if (objCollectionsExportSetup != null) {
					bool bCodeExists;
					// The check uses the values already bound to the component, so it reflects
					// what the user typed.
					r += CheckForUniqueCode(out bCodeExists, objCollectionsExportSetup.Code,
											objCollectionsExportSetup.CollectionsAgency.IdentityKey);

					// The return value of the check is not tested; after a failed lookup
					// bCodeExists is still its default value.
					if (bCodeExists == false) {
						object state = this.GetStateValue(m_SVADDUPDATEMODENAME);
						if (state != null) {
							if (Converter.CastToString(state) == m_ADDMode) {
								r += objCollectionsExportSetup.Add();
								if (r.IsSuccess) {
									r += this.CloseModalView();
								}
							}
							else if (Converter.CastToString(state) == m_UPDATEMode) { //update mode

								r += objCollectionsExportSetup.Update();
								if (r.IsSuccess) {
									r += this.CloseModalView();
								}
							}
						}
						else {
							r += new Result(this, ResultCodesApplet.NULLSAVESTATE, ResultSeverity.Error, 
										"Null SAVE STATE in OnSaveNSFReturnReasonCode()");
						}
					}
					else {
						// A duplicate replaces the result with the warning's result, and the
						// window stays open for correction.
						r = this.DisplayMessage("DuplicateCode", CmdShowMessageBox.MessageBoxType.WARNING);
					}
				}
				else {
					r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
									"Null NSFReturnReasonCode Object in complist in OnSaveNSFReturnReasonCode()");
				}
			}
			return r;
		}

		/// <summary>
		/// This method calls up the directory path popup applet.
		/// </summary>
		/// <returns></returns>
		public Result OnExportFilePathPop() {
			Result r = Result.Success;

			ICollectionsExportSetup objCollectionsExportSetup = CompList.GetByID(m_CollectionsExportSetup) 
																as ICollectionsExportSetup;
			if (objCollectionsExportSetup != null) {
				// Opens the picker at the current path, or at the default folder when none is set.
				if (objCollectionsExportSetup.ExportDirectoryPath != NullDefault.StringDefault) {
					r += this.CallChildApplet(m_FileDirectoryApplet, 
						new EventDelegate(this.OnCloseExportDirectoryPath), objCollectionsExportSetup.ExportDirectoryPath);
				}
				else {
					r += this.CallChildApplet(m_FileDirectoryApplet, 
						new EventDelegate(this.OnCloseExportDirectoryPath), m_DEFAULTDIRECTORY);
				}
			}
			return r;
		}

		/// <summary>
		/// This method gets executed when the directory path popup is closed.
		/// </summary>
		/// <param name="p_objFileInfo"></param>
		/// <returns></returns>
		public Result OnCloseExportDirectoryPath(params object[] p_objFileInfo) {
			Result r = Result.Success;

			// This compares the length with the empty int default, not with zero.
			if (p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault) {
				string sFilePath = Converter.CastToString(p_objFileInfo[0]);
				// An empty path string would make Substring throw here.
				string sLastChar = sFilePath.Substring(sFilePath.Length - 1);

				// A trailing separator is added so file names can be appended directly; for
				// example "D:\out" becomes "D:\out\".
				if (sLastChar != @"\" && sLastChar != @"/") {
					sFilePath = sFilePath + @"\";
				}

				// set the export directory field
				ICollectionsExportSetup objCollectionsExportSetup = CompList.GetByID(m_CollectionsExportSetup) 
																	as ICollectionsExportSetup;
				if (objCollectionsExportSetup != null) {
					objCollectionsExportSetup.ExportDirectoryPath = sFilePath;
				}
				r += this.SetControlValueContaining("ebExportDirectoryPath", sFilePath);
			}
			return r;
		}
		#endregion event handling

		#region OnCollectionsAgencyPopOpen
		/// <summary>
		/// This method lunches the collection agency popup
		/// </summary>
		/// <returns></returns>
		public Result OnCollectionsAgencyPopOpen() {
			Result r = Result.Success;
			IDelinquencyScheme objDelinquencyScheme = CompList.GetByID(m_CollectionsScheme) as IDelinquencyScheme;
			if (objDelinquencyScheme != null) {
				r += CallChildApplet(m_COLLECTIONSAGENCYPOPUPAPPLET_Moniker, 
										new EventDelegate(this.OnCollectionsAgencyPopUpClosed),
										objDelinquencyScheme.CollectionsAgency.IdentityKey);
			}
			else {
				r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
								LoadLocalString("OnClickCollectionsAgencyPopupNullComponent"));
			}
			return r;
		}
		#endregion OnCollectionsAgencyPopOpen

		#region OnCollectionsAgencyPopUpClosed
		/// <summary>
		/// Record received event from Popup applet
		/// </summary>
		/// <param name="p_Return"></param>
		/// <returns>Result</returns>
		public Result OnCollectionsAgencyPopUpClosed(params object[] p_Return) {
			Result r = Result.Success;
			if (p_Return != null) {
				if (p_Return.Length > 0 && p_Return[0] is GridState) {

					GridState objGridState = (GridState) p_Return[0];  
					// It takes the first selected row; a GridState with no selected row throws
					// here.
					GridState.GridRow gr = objGridState.SelectedRows[0];
					// The result of this "as" cast is used without a null check.
					IContactIdentity objContactIdentity = this.NewComponent(m_ContactIdentityMoniker, CurrentUser) as IContactIdentity;
					objContactIdentity.IdentityKey = Converter.CastToInt(
						(gr.Cells.GetByBindName(delegate(string s) { return s.EndsWith("IdentityKey"); })).Value);

					// Only a key above the empty default is applied; otherwise the fields keep
					// their old values.
					if (objContactIdentity.IdentityKey > NullDefault.IntDefault) {
						r += this.SetControlValueContaining("ebCollectionAgency", objContactIdentity.IdentityKey);
						if (r.IsSuccess) {
							r += objContactIdentity.LoadByKey();
							if (r.IsSuccess) {
								r += this.SetControlValueContaining(m_EBCollectionAgencyFullName, objContactIdentity.FullName);
							}
						}
					}
				}
				// Set whenever a result array comes back, even one with no GridState.
				PerformToWindow = true;
			}
			return r;
		}
		#endregion OnCollectionsAgencyPopUpClosed

		#region CheckForUniqueCode
		/// <summary>
		/// Private method to check if unique combination of code and collections agency 
		/// is present in db.
		/// </summary>
		/// <param name="p_bCodeExists"></param>
		/// <param name="p_sCollectionsExportSetupCode"></param>
		/// <param name="p_iCollectionsAgencyIdentityKey"></param>
		/// <returns></returns>
		private Result CheckForUniqueCode(out bool p_bCodeExists, string p_sCollectionsExportSetupCode,
											int p_iCollectionsAgencyIdentityKey) {
			Result r = Result.Success;
			// Starts as the default, which stays in place when the lookup fails.
			p_bCodeExists = NullDefault.BoolDefault;

			ICollectionsExportSetupCollection objCollectionsExportSetupCollection = NewComponent(m_CollectionsExportSetupsMoniker, CurrentUser) 
																					as ICollectionsExportSetupCollection;
			if (objCollectionsExportSetupCollection != null) {

				DBOperativeCollection dbOpsComponents = new DBOperativeCollection();
				dbOpsComponents.Add(new IDOperativeByCommonID("Billing", "CollectionsExportSetup.Code", 
								ComparisonOperator.EqualTo, p_sCollectionsExportSetupCode));
				dbOpsComponents.Add(new IDOperativeByCommonID("Billing", "CollectionsExportSetup.CollectionsAgency.IdentityKey", 
								ComparisonOperator.EqualTo, p_iCollectionsAgencyIdentityKey));
				r += objCollectionsExportSetupCollection.Load(dbOpsComponents);
				if (r.IsSuccess) {
					object state = this.GetStateValue(m_SVCOLLECTIONAGENCYIDENTITYKEY);

					if (state != null) {
						// In update mode a match counts as a duplicate only when the agency
						// differs from the stored one; a match under the same agency is treated as
						// the record itself.
						if (Converter.CastToInt(state) != p_iCollectionsAgencyIdentityKey && r.IsNoDataFound == false) {
							p_bCodeExists = true;
						}
					}
					else {
						// In ADD mode any matching row for this code and agency is a duplicate.
						if (r.IsNoDataFound == false) {
							p_bCodeExists = true;
						}
					}
				}
				else {
					r += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
						 "Fail To Load NSFReturnReasonCode Component in CheckForUniqueCode( )");
				}	 
			}
			else {
				r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
					 "NSFReturnReasonCode Component is Null in CheckForUniqueCode( )");
			}		
			return r;
		}
		#endregion

		#region DisableControls
		/// <summary>
		/// Method to disable the controls from UI for update mode
		/// </summary>

		private Result DisableControls() {
			Result r = Result.Success;
			// The code is locked on update because it, together with the agency, is the uniqueness
			// key.
			r += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EBCode), "enabled", false));   
			return r;
		}
		#endregion DisableControls
	
		#region DisplayMessage
		/// <summary>
		/// Public method to invoke a message window using the specified Data Error.
		/// </summary>
		/// <param name="p_sMsgID"></param>
		/// <param name="p_msgType"></param>
		/// <returns>Result</returns>
		private Result DisplayMessage(string p_sMsgID, CmdShowMessageBox.MessageBoxType p_msgType) {
			Result r = Result.Success;
			string msg = p_sMsgID;

			if (ServerApplication.Strings != null) {
				r += LoadLocalString(ref msg, p_sMsgID);
			}

			// Open Message Box
			if (r.IsSuccess && msg != null && msg.Length > 0) {
				r += OpenMessageBox(msg, p_msgType, 500, 200, true, "", "");
			}
			return r;
		}
		#endregion DisplayMessage

		#region PopulateExportTemplateDropDownBox
		/// <summary>
		/// This method populate all export templates.
		/// </summary>
		/// <returns></returns>
		private Result PopulateExportTemplateDropDownBox() {
			Result r = Result.Success;

			//populate the export template drop down
			if (r.IsSuccess) {
				DropDownBox ddTemplateNameCode = (DropDownBox)FindControl(m_DDExportFileTemplate);
				ICollectionsExportSetup objCollectionsExportSetup = CompList.GetByID(m_CollectionsExportSetup) 
																	as ICollectionsExportSetup;
				if (objCollectionsExportSetup != null) {
					DataTable dtTemplateList = new DataTable();
					r += objCollectionsExportSetup.LoadCollectionsExportTemplateList(ref dtTemplateList);
					if (r.IsSuccess) {
						foreach (DataRow drCollectionsTemplateLists in dtTemplateList.Rows) {
							// Each item takes the template id as its first argument and the file
							// value as its second, the pair the lookup grid maps between.
							ddTemplateNameCode.Items.Add(new DropDownItem(Converter.CastToString(drCollectionsTemplateLists["id"]), 
								Converter.CastToString(drCollectionsTemplateLists["value"]), string.Empty));
						}
					}
					else {
						// The missing-template-list code is the only result code that triggers the
						// "FILENOTFOUND" warning.
						if (r.Code == CollectionsExportSetup.ResultCodes.NOTFOUNDTemplateList) {
							r = this.DisplayMessage("FILENOTFOUND", CmdShowMessageBox.MessageBoxType.WARNING);
						}
						else {
							r += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
								"General Error to Populate CollectionsExportTemplate in PopulateCollectionsExportTemplateDropDownBox().");
						}
					}
				}
			}
			return r;
		}
		#endregion PopulateExportTemplateDropDownBox	
	}
}

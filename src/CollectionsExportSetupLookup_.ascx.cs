/*
 * Declares a web user control whose Page_Load handler is empty, so loading it runs no code of its
 * own beyond the base UserControl behaviour.
 */
namespace Welririx.Billing {
	using System;

	using Welririx.Search;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Bindings;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.Data;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// Summary description for CollectionsExportSetupLookup .
	/// </summary>
	public class CollectionsExportSetupLookup : System.Web.UI.UserControl {

		/// <summary>
		/// Each page load passes through here without reading or changing any control or state.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e) {
		}
	}
}

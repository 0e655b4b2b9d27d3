namespace Welririx.Billing
{
	using System;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for Definition.
	/// </summary>
	public class CollectionsExportSetupDefinition : Page
	{
		/// <summary>
		/// Page for the definition popup; the applet drives its behaviour, so the load handler
		/// stays empty.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e) {
		}
	}
}

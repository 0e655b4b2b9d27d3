namespace Welririx.Billing {
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;

	/// <summary>
	/// Popup that lists the collections agencies to pick one from.
	/// </summary>
	public class IdentityLookupCollectionsAgencyPopupApplet : SearchApplet {
		private const string m_PRODUCTFAMILY = "Billing";
		private const string m_PAGE = "/IdentityLookupCollectionsAgencyPopup.ascx";

		protected override string PageUrl {
			get {
				return PagePath + m_PAGE;
			}
		}

		/// <summary>
		/// Lists the identity with that key, or every one when the key is empty.
		/// </summary>
		/// <param name="p_iIdentityKey">Collections agency identity key</param>
		/// <returns>Result</returns>
		public Result InitView(int p_iIdentityKey) {
			Result r = Result.Success;
			DBOperativeCollection dbOpComponents = new DBOperativeCollection();
			if (p_iIdentityKey != NullDefault.IntDefault) {
				dbOpComponents.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "ContactIdentity.IdentityKey",
					ComparisonOperator.EqualTo, p_iIdentityKey));
			}
			r += base.InitView(true, true, PageUrl, dbOpComponents);
			return r;
		}
	}
}

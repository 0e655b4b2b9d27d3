// Stands in for the vendor's Welririx platform: the contact identities (here the collection
// agencies) of the Resources module, over the ContactIdentity table.
namespace Welririx.Resources {
	using System.Data;

	using Welririx.Core;
	using Welririx.Core.Data;

	public interface IContactIdentity {
		int IdentityKey { get; set; }
		string FirstName { get; }
		string LastName { get; }
		string FullName { get; }
		Result LoadByKey();
	}

	public class ContactIdentity : IContactIdentity {
		private int m_iIdentityKey = NullDefault.IntDefault;
		private string m_sFirstName = NullDefault.StringDefault;
		private string m_sLastName = NullDefault.StringDefault;

		public int IdentityKey { get { return m_iIdentityKey; } set { m_iIdentityKey = value; } }
		public string FirstName { get { return m_sFirstName; } }
		public string LastName { get { return m_sLastName; } }
		public string FullName { get { return m_sFirstName + " " + m_sLastName; } }

		/// <summary>
		/// Loads the names of the identity with IdentityKey; no row gives "no data found".
		/// </summary>
		public Result LoadByKey() {
			Result r = Result.Success;
			DataTable dt = DataAccess.Query("SELECT FirstName, LastName FROM ContactIdentity WHERE IdentityKey = @p0", m_iIdentityKey);
			if (dt.Rows.Count > 0) {
				m_sFirstName = Converter.CastToString(dt.Rows[0]["FirstName"]);
				m_sLastName = Converter.CastToString(dt.Rows[0]["LastName"]);
			}
			else {
				r += new Result(this, 0, ResultSeverity.NoDataFound, "No contact identity " + m_iIdentityKey + ".");
			}
			return r;
		}
	}
}

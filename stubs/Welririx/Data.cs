// Stands in for the vendor's Welririx platform: search criteria, the paged result table and the
// SQLite database every component reads and writes.
namespace Welririx.Core.Data {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using Mono.Data.Sqlite;

	public enum ComparisonOperator {
		EqualTo,
		EndsWith
	}

	/// <summary>
	/// One criterion on a property path: "Table.A.B" stands for column AB of table Table.
	/// </summary>
	public class IDOperativeByCommonID {
		private string m_sPath;
		private ComparisonOperator m_Operator;
		private object m_objValue;

		public IDOperativeByCommonID(string p_sProductFamily, string p_sPath, ComparisonOperator p_Operator, object p_objValue) {
			m_sPath = p_sPath;
			m_Operator = p_Operator;
			m_objValue = p_objValue;
		}

		internal string ToCondition(List<object> p_Values) {
			string[] sParts = m_sPath.Split('.');
			string sColumn = sParts[0] + "." + string.Join(string.Empty, sParts, 1, sParts.Length - 1);
			string sParameter = "@p" + p_Values.Count;
			p_Values.Add(m_objValue);
			return sColumn + (m_Operator == ComparisonOperator.EndsWith ? " LIKE '%' || " : " = ") + sParameter;
		}
	}

	/// <summary>
	/// Criteria that all must hold.
	/// </summary>
	public class DBOperativeCollection : List<IDOperativeByCommonID> {
		internal string ToWhereClause(List<object> p_Values) {
			List<string> conditions = new List<string>();
			foreach (IDOperativeByCommonID operative in this) {
				conditions.Add(operative.ToCondition(p_Values));
			}
			return (conditions.Count > 0) ? " WHERE " + string.Join(" AND ", conditions.ToArray()) : string.Empty;
		}
	}

	/// <summary>
	/// The database: a SQLite file named by the WELRIRIX_DB setting. A new, empty file gets every
	/// *.sql file beside the host run into it, in name order.
	/// </summary>
	public class DataAccess {
		public static string DatabaseFile = Environment.GetEnvironmentVariable("WELRIRIX_DB") ?? "welririx.db";

		private static SqliteConnection Open() {
			bool bNew = !File.Exists(DatabaseFile) || new FileInfo(DatabaseFile).Length == 0;
			SqliteConnection conn = new SqliteConnection("Data Source=" + DatabaseFile);
			conn.Open();
			List<string> scripts = new List<string>();
			scripts.Add("PRAGMA foreign_keys = ON");
			if (bNew) {
				string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.sql");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) {
					scripts.Add(File.ReadAllText(file));
				}
			}
			foreach (string script in scripts) {
				using (SqliteCommand cmd = new SqliteCommand(script, conn)) {
					cmd.ExecuteNonQuery();
				}
			}
			return conn;
		}

		/// <summary>
		/// Runs SQL whose values are the parameters @p0, @p1, ... and fills the table with its rows.
		/// </summary>
		public static void Fill(DataTable p_dt, string p_sSql, params object[] p_Values) {
			using (SqliteConnection conn = Open()) {
				using (SqliteCommand cmd = new SqliteCommand(p_sSql, conn)) {
					for (int i = 0; i < p_Values.Length; i++) {
						cmd.Parameters.AddWithValue("@p" + i, p_Values[i]);
					}
					new SqliteDataAdapter(cmd).Fill(p_dt);
				}
			}
		}

		/// <summary>
		/// Runs a SELECT with the criteria as its WHERE clause.
		/// </summary>
		public static void Fill(DataTable p_dt, string p_sSelect, DBOperativeCollection p_Criteria) {
			List<object> values = new List<object>();
			string sWhere = p_Criteria.ToWhereClause(values);
			Fill(p_dt, p_sSelect + sWhere, values.ToArray());
		}

		public static DataTable Query(string p_sSql, params object[] p_Values) {
			DataTable dt = new DataTable();
			Fill(dt, p_sSql, p_Values);
			return dt;
		}
	}
}

namespace Welririx.Core.Data.Paging {
	using System.Data;

	/// <summary>
	/// The rows a search returned.
	/// </summary>
	public class DataTablePager : DataTable {
	}
}

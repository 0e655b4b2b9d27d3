/*
 * Reads and writes one row of the CollectionsExportSetup table through DataAccess and reports
 * every outcome as a Result, where adding two results keeps the more severe one. LoadByKey reads
 * the row for CollectionsExportSetupKey, then loads the agency identity by the stored agency key.
 * Add and Update both go through Store, which hands the same six field values to Run. Run copies
 * the first column of any returned row into the key, which is how an insert's last_insert_rowid
 * becomes the new key.
 */
namespace Welririx.Billing {
	using System;
	using System.Data;
	using System.IO;

	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Resources;

	/// <summary>
	/// A collections export setup: where and with which template the accounts handed to a
	/// collections agency are exported.
	/// </summary>
	public interface ICollectionsExportSetup {
		int CollectionsExportSetupKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		IContactIdentity CollectionsAgency { get; }
		string ExportDirectoryPath { get; set; }
		string ExportTemplateFile { get; set; }
		Result LoadByKey();
		Result Add();
		Result Update();
		Result Delete();
		Result LoadCollectionsExportTemplateList(ref DataTable p_dtTemplateList);
	}

	/// <summary>
	/// A collections export setup stored in the CollectionsExportSetup table.
	/// </summary>
	public class CollectionsExportSetup : ICollectionsExportSetup {
		#region constants
		/// <summary>
		/// Resolved against the host's base directory when the list is loaded.
		/// </summary>
		private const string m_TEMPLATELISTFile = "CollectionsExportTemplates.xml";
		private const string m_SELECTColumns = "SELECT Code, Description, CollectionsAgencyIdentityKey, ExportDirectoryPath, ExportTemplateFile FROM CollectionsExportSetup";

		public struct ResultCodes {
			public const long NOTFOUNDRecord = 0;
			public const long FAILEDOperation = 1;
			public const long NOTFOUNDTemplateList = 47000;
		}
		#endregion constants

		/// <summary>
		/// int.MinValue marks a setup that has no key yet; Add replaces it through Run.
		/// </summary>
		private int m_iCollectionsExportSetupKey = NullDefault.IntDefault;
		private IContactIdentity m_CollectionsAgency = new ContactIdentity();

		public int CollectionsExportSetupKey {
			get { return m_iCollectionsExportSetupKey; }
			set { m_iCollectionsExportSetupKey = value; }
		}
		public string Code { get; set; } = NullDefault.StringDefault;
		public string Description { get; set; } = NullDefault.StringDefault;
		public IContactIdentity CollectionsAgency { get { return m_CollectionsAgency; } }
		public string ExportDirectoryPath { get; set; } = NullDefault.StringDefault;
		public string ExportTemplateFile { get; set; } = NullDefault.StringDefault;

		/// <summary>
		/// Loads the setup with CollectionsExportSetupKey and its agency; no row gives "no data found".
		/// </summary>
		public Result LoadByKey() {
			Result r = Result.Success;
			DataTable dt = DataAccess.Query(m_SELECTColumns + " WHERE CollectionsExportSetupKey = @p0", m_iCollectionsExportSetupKey);
			if (dt.Rows.Count > 0) {
				DataRow dr = dt.Rows[0];
				Code = Converter.CastToString(dr["Code"]);
				Description = Converter.CastToString(dr["Description"]);
				ExportDirectoryPath = Converter.CastToString(dr["ExportDirectoryPath"]);
				ExportTemplateFile = Converter.CastToString(dr["ExportTemplateFile"]);
				// A fresh identity keeps a previous agency's names from surviving when the new
				// agency key has no row.
				m_CollectionsAgency = new ContactIdentity();
				m_CollectionsAgency.IdentityKey = Converter.CastToInt(dr["CollectionsAgencyIdentityKey"]);
				// A missing agency row only adds "no data found", which still counts as a success.
				r += m_CollectionsAgency.LoadByKey();
			}
			else {
				r += new Result(this, ResultCodes.NOTFOUNDRecord, ResultSeverity.NoDataFound,
					"No collections export setup " + m_iCollectionsExportSetupKey + ".");
			}
			return r;
		}

		/// <summary>
		/// Stores a new setup and sets its key.
		/// </summary>
		public Result Add() {
			return Store("INSERT INTO CollectionsExportSetup (Code, Description, CollectionsAgencyIdentityKey, ExportDirectoryPath, ExportTemplateFile)"
				+ " VALUES (@p0, @p1, @p2, @p3, @p4); SELECT last_insert_rowid()");
		}

		public Result Update() {
			// Store passes the key as @p5, so only the row with the current key changes; the
			// insert in Add never uses @p5.
			return Store("UPDATE CollectionsExportSetup SET Code = @p0, Description = @p1, CollectionsAgencyIdentityKey = @p2,"
				+ " ExportDirectoryPath = @p3, ExportTemplateFile = @p4 WHERE CollectionsExportSetupKey = @p5");
		}

		/// <summary>
		/// Deletes the setup; a refusal by the database is a failed result.
		/// </summary>
		public Result Delete() {
			return Run("DELETE FROM CollectionsExportSetup WHERE CollectionsExportSetupKey = @p0", m_iCollectionsExportSetupKey);
		}

		private Result Store(string p_sSql) {
			// The order of these values fixes which field each @p parameter receives.
			return Run(p_sSql, Code, Description, m_CollectionsAgency.IdentityKey, ExportDirectoryPath, ExportTemplateFile, m_iCollectionsExportSetupKey);
		}

		private Result Run(string p_sSql, params object[] p_Values) {
			Result r = Result.Success;
			try {
				DataTable dt = DataAccess.Query(p_sSql, p_Values);
				// Only the insert returns a row; if it returns 42, the key becomes 42. Update and
				// Delete return no rows, so the key stays unchanged.
				if (dt.Rows.Count > 0) {
					m_iCollectionsExportSetupKey = Converter.CastToInt(dt.Rows[0][0]);
				}
			}
			catch (Exception e) {
				// Any exception from the query, such as the database refusing the statement,
				// becomes an Error result instead of propagating.
				r += new Result(this, ResultCodes.FAILEDOperation, ResultSeverity.Error, e.Message);
			}
			return r;
		}

		/// <summary>
		/// Reads the export templates (columns id and value) from the template list beside the host.
		/// </summary>
		public Result LoadCollectionsExportTemplateList(ref DataTable p_dtTemplateList) {
			Result r = Result.Success;
			string sFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_TEMPLATELISTFile);
			if (File.Exists(sFile)) {
				DataSet dsTemplates = new DataSet();
				dsTemplates.ReadXml(sFile);
				// DataSet.ReadXml infers the tables, and only the first one is taken. The caller's
				// table is replaced only when the file exists.
				p_dtTemplateList = dsTemplates.Tables[0];
			}
			else {
				r += new Result(this, ResultCodes.NOTFOUNDTemplateList, ResultSeverity.Error,
					"The template list " + m_TEMPLATELISTFile + " could not be found.");
			}
			return r;
		}
	}
}

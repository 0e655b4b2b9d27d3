// Stands in for the vendor's Welririx platform: results, empty-value defaults, conversions and the
// component list behind an applet's CompList.
namespace Welririx.Core {
	using System;

	/// <summary>
	/// How severe a result is; a higher value is more severe.
	/// </summary>
	public enum ResultSeverity {
		Success,
		NoDataFound,
		Error
	}

	/// <summary>
	/// Outcome of an operation; adding two results keeps the more severe one.
	/// </summary>
	public class Result {
		private object m_objSource;
		private long m_lCode;
		private ResultSeverity m_Severity;
		private string m_sMessage;

		public Result(object source, long code, ResultSeverity severity, string message) {
			m_objSource = source;
			m_lCode = code;
			m_Severity = severity;
			m_sMessage = message;
		}

		public static Result Success {
			get { return new Result(null, 0, ResultSeverity.Success, string.Empty); }
		}

		public long Code { get { return m_lCode; } }
		public string Message { get { return m_sMessage; } }
		/// <summary>
		/// "No data found" counts as a success.
		/// </summary>
		public bool IsSuccess { get { return m_Severity != ResultSeverity.Error; } }
		public bool HasFailed { get { return !IsSuccess; } }
		public bool IsNoDataFound { get { return m_Severity == ResultSeverity.NoDataFound; } }

		public static Result operator +(Result a, Result b) {
			return (b.m_Severity > a.m_Severity) ? b : a;
		}

		public override string ToString() {
			return m_Severity + " " + m_lCode + " (" + (m_objSource == null ? "" : m_objSource.GetType().Name) + "): " + m_sMessage;
		}
	}

	/// <summary>
	/// The values that stand for "empty".
	/// </summary>
	public class NullDefault {
		public const int IntDefault = int.MinValue;
		public const string StringDefault = "";
		public const bool BoolDefault = false;
	}

	/// <summary>
	/// Casts that turn null, DBNull and "" into the empty defaults.
	/// </summary>
	public class Converter {
		private static bool IsEmpty(object p_objValue) {
			return p_objValue == null || p_objValue is DBNull || (p_objValue is string && (string)p_objValue == string.Empty);
		}

		public static string CastToString(object p_objValue) {
			return IsEmpty(p_objValue) ? NullDefault.StringDefault : Convert.ToString(p_objValue);
		}

		public static int CastToInt(object p_objValue) {
			return IsEmpty(p_objValue) ? NullDefault.IntDefault : Convert.ToInt32(p_objValue);
		}
	}
}

namespace Welririx.Core.Business {
	using System.Collections.Generic;

	/// <summary>
	/// The components an applet works on, each under an id that view bindings name.
	/// </summary>
	public class ComponentList {
		private Dictionary<string, object> m_Components = new Dictionary<string, object>();

		public void Add(object p_objComponent, string p_sID) {
			m_Components[p_sID] = p_objComponent;
		}

		public object GetByID(string p_sID) {
			object objComponent;
			m_Components.TryGetValue(p_sID, out objComponent);
			return objComponent;
		}
	}
}

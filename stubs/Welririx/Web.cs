// Stands in for the vendor's Welririx platform: the page a view is read into, the commands a page
// runs, the string table and the event delegate.
namespace Welririx.UI.Web {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using System.Web.UI;

	using Welririx.Core;

	/// <summary>
	/// A view's page: the controls of its .aspx, or of an .ascx placed in a new page.
	/// </summary>
	public class Page : System.Web.UI.Page {
		public Result AddCommand(PageCommand p_Command) {
			return p_Command.Execute(this);
		}

		/// <summary>
		/// Every control below p_Parent, depth first.
		/// </summary>
		internal static List<Control> Descendants(Control p_Parent) {
			List<Control> controls = new List<Control>();
			foreach (Control control in p_Parent.Controls) {
				controls.Add(control);
				controls.AddRange(Descendants(control));
			}
			return controls;
		}

		/// <summary>
		/// Reads a view file: creates its Inherits class, a control for each server tag with its
		/// attributes as properties, then runs Page_Load.
		/// </summary>
		internal static Page Read(string p_sPath) {
			string sView = File.ReadAllText(p_sPath);
			string sInherits = Regex.Match(sView, @"<%@\s*(?:Page|Control)\b[^%]*\bInherits=""([^""]+)""").Groups[1].Value;
			Control view = (Control)Activator.CreateInstance(ServerApplication.FindType(sInherits));
			Page page = view as Page;
			if (page == null) {
				page = new Page();
				page.Controls.Add(view);
			}
			Stack<Control> parents = new Stack<Control>();
			parents.Push(view);
			foreach (Match tag in Regex.Matches(sView, @"<(/?)\w+:(\w+)([^>]*?)(/?)>")) {
				if (tag.Groups[1].Value == "/") {
					parents.Pop();
					continue;
				}
				Control control = (Control)Activator.CreateInstance(typeof(Page).Assembly.GetType("Welririx.UI.Web.Controls." + tag.Groups[2].Value, true));
				foreach (Match attribute in Regex.Matches(tag.Groups[3].Value, @"(\w+)=""([^""]*)""")) {
					PropertyInfo property = control.GetType().GetProperty(attribute.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (property != null) {
						property.SetValue(control, Convert.ChangeType(attribute.Groups[2].Value, property.PropertyType), null);
					}
				}
				parents.Peek().Controls.Add(control);
				if (tag.Groups[4].Value != "/") {
					parents.Push(control);
				}
			}
			MethodInfo pageLoad = view.GetType().GetMethod("Page_Load", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (pageLoad != null) {
				pageLoad.Invoke(view, new object[] { view, EventArgs.Empty });
			}
			return page;
		}
	}

	/// <summary>
	/// Something a page is told to do.
	/// </summary>
	public abstract class PageCommand {
		internal abstract Result Execute(Page p_Page);
	}

	/// <summary>
	/// Sets a property (such as "enabled") of the control with that decorated name.
	/// </summary>
	public class CmdSetControlAttribute : PageCommand {
		private string m_sDecoratedName;
		private string m_sAttribute;
		private object m_objValue;

		public CmdSetControlAttribute(string p_sDecoratedName, string p_sAttribute, object p_objValue) {
			m_sDecoratedName = p_sDecoratedName;
			m_sAttribute = p_sAttribute;
			m_objValue = p_objValue;
		}

		internal override Result Execute(Page p_Page) {
			Result r = Result.Success;
			Control control = Page.Descendants(p_Page).Find(delegate(Control c) { return c.UniqueID == m_sDecoratedName; });
			PropertyInfo property = (control == null) ? null : control.GetType().GetProperty(m_sAttribute, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (property != null) {
				property.SetValue(control, m_objValue, null);
			}
			else {
				r += new Result(this, 1, ResultSeverity.Error, "No attribute " + m_sAttribute + " on " + m_sDecoratedName + ".");
			}
			return r;
		}
	}

	/// <summary>
	/// Raises a message box.
	/// </summary>
	public class CmdShowMessageBox : PageCommand {
		public enum MessageBoxType {
			WARNING,
			ERROR
		}

		private string m_sMessage;
		private MessageBoxType m_Type;

		public CmdShowMessageBox(string p_sMessage, MessageBoxType p_Type) {
			m_sMessage = p_sMessage;
			m_Type = p_Type;
		}

		internal override Result Execute(Page p_Page) {
			ServerApplication.Messages.Add(m_Type + ": " + m_sMessage);
			return Result.Success;
		}
	}

	/// <summary>
	/// The key=value strings of Strings.txt.
	/// </summary>
	public class StringTable {
		private Dictionary<string, string> m_Strings = new Dictionary<string, string>();

		internal StringTable(string p_sFile) {
			foreach (string sLine in File.ReadAllLines(p_sFile)) {
				int iEquals = sLine.IndexOf('=');
				if (iEquals > 0) {
					m_Strings[sLine.Substring(0, iEquals).Trim()] = sLine.Substring(iEquals + 1).Trim();
				}
			}
		}

		/// <summary>
		/// The string under that key, or the key itself when there is none.
		/// </summary>
		public string LoadLocalString(string p_sKey, object p_objSource) {
			string sValue;
			return m_Strings.TryGetValue(p_sKey, out sValue) ? sValue : p_sKey;
		}
	}
}

namespace Welririx.UI.Web.Events {
	using Welririx.Core;

	public delegate Result EventDelegate(params object[] p_Values);
}

// Stands in for the vendor's Welririx platform: the server application, here a console host that
// opens an applet as the main window and reads typed commands from standard input.
namespace Welririx.UI.Web {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Web.UI;

	using Welririx.Core;
	using Welririx.Search;
	using Welririx.UI.Web.Bindings;
	using Welririx.UI.Web.Controls;

	public class ServerApplication {
		/// <summary>
		/// The open windows; the last one is on top.
		/// </summary>
		internal static List<ChildVisualApplet> Windows = new List<ChildVisualApplet>();
		/// <summary>
		/// Message boxes raised since the last print.
		/// </summary>
		public static List<string> Messages = new List<string>();
		/// <summary>
		/// What a window with no caller returned on closing.
		/// </summary>
		public static object[] Returned;

		public static string PagePath {
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
		}

		/// <summary>
		/// The strings of Strings.txt beside the host; null when it is absent.
		/// </summary>
		public static StringTable Strings {
			get {
				string sFile = Path.Combine(PagePath, "Strings.txt");
				return File.Exists(sFile) ? new StringTable(sFile) : null;
			}
		}

		public static ChildVisualApplet Current {
			get { return (Windows.Count > 0) ? Windows[Windows.Count - 1] : null; }
		}

		/// <summary>
		/// Creates the component whose full type name is the moniker; null when there is none.
		/// </summary>
		public static object NewComponent(string p_sMoniker, object p_objUser) {
			Type type = FindType(p_sMoniker);
			return (type == null) ? null : Activator.CreateInstance(type);
		}

		internal static Type FindType(string p_sName) {
			foreach (string sFile in Directory.GetFiles(PagePath, "Welririx*.dll")) {
				Assembly.Load(Path.GetFileNameWithoutExtension(sFile));
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type type = assembly.GetType(p_sName);
				if (type != null) {
					return type;
				}
			}
			return null;
		}

		#region opening and closing
		/// <summary>
		/// Runs the InitView that fits the arguments; when it opened a window, runs InitialLoad,
		/// shows the component values and, for a search applet, searches.
		/// </summary>
		internal static Result Open(ChildVisualApplet p_Applet, object[] p_Args) {
			Result r = Result.Success;
			foreach (MethodInfo method in p_Applet.GetType().GetMethods()) {
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name == "InitView" && parameters.Length == p_Args.Length) {
					object[] args = new object[p_Args.Length];
					for (int i = 0; i < args.Length; i++) {
						args[i] = parameters[i].ParameterType.IsInstanceOfType(p_Args[i]) ? p_Args[i] : Convert.ChangeType(p_Args[i], parameters[i].ParameterType);
					}
					r += (Result)method.Invoke(p_Applet, args);
					if (Windows.Contains(p_Applet)) {
						r += p_Applet.InitialLoad();
						p_Applet.CopyBindings(true);
						SearchApplet search = p_Applet as SearchApplet;
						if (search != null && search.m_bSearchOnLoad) {
							r += search.PerformSearch();
						}
					}
					return r;
				}
			}
			return Refuse("No InitView of " + p_Applet.GetType().Name + " takes " + p_Args.Length + " arguments.");
		}

		internal static void CloseWindow(ChildVisualApplet p_Applet) {
			Windows.Remove(p_Applet);
			p_Applet.CleanUpStateSettings();
		}

		private static Result Refuse(string p_sMessage) {
			return new Result(null, 0, ResultSeverity.Error, p_sMessage);
		}
		#endregion opening and closing

		#region host actions
		/// <summary>
		/// Opens the applet as the main window.
		/// </summary>
		public static Result Start(string p_sMoniker, params object[] p_Args) {
			Windows.Clear();
			Messages.Clear();
			Returned = null;
			return Open((ChildVisualApplet)NewComponent(p_sMoniker, null), p_Args);
		}

		/// <summary>
		/// Copies the bound values into the components, then runs the applet method named.
		/// </summary>
		private static Result RunRule(ChildVisualApplet p_Applet, string p_sRuleId, params object[] p_Args) {
			if (string.IsNullOrEmpty(p_sRuleId)) {
				return Result.Success;
			}
			p_Applet.CopyBindings(false);
			MethodInfo rule = p_Applet.GetType().GetMethod(p_sRuleId);
			return (Result)rule.Invoke(p_Applet, (rule.GetParameters().Length > 0) ? new object[] { p_Args } : null);
		}

		public static Result Set(string p_sID, string p_sText) {
			Control control = Current.FindControl(p_sID);
			DropDownBox dropDown = control as DropDownBox;
			if (!(control is IBoundControl) || !((System.Web.UI.WebControls.WebControl)control).Enabled) {
				return Refuse(p_sID + " is no enabled edit box or drop-down.");
			}
			if (dropDown != null) {
				DropDownItem item = dropDown.Items.Find(delegate(DropDownItem i) { return i.Value == p_sText || i.Text == p_sText; });
				if (item == null) {
					return Refuse(p_sText + " is not a choice of " + p_sID + ".");
				}
				p_sText = item.Value;
			}
			((IBoundControl)control).Value = p_sText;
			return Result.Success;
		}

		public static Result Click(string p_sID) {
			Button button = Current.FindControl(p_sID) as Button;
			if (button == null || !button.Visible || !button.Enabled) {
				return Refuse(p_sID + " is no visible, enabled button.");
			}
			return RunRule(Current, button.RuleId);
		}

		/// <summary>
		/// Ticks grid row p_iRow (1-based).
		/// </summary>
		public static Result Select(int p_iRow) {
			GridState state = Current.Grid.State;
			state.SelectedRows.Clear();
			state.SelectedRows.Add(state.Rows[p_iRow - 1]);
			return Result.Success;
		}

		public static Result DoubleClick(int p_iRow) {
			Select(p_iRow);
			return RunRule(Current, Current.Grid.OnDoubleClickRuleId);
		}

		public static Result Edit(int p_iRow) {
			return RunRule(Current, Current.Grid.OnEditRuleId, Current.Grid.State.Rows[p_iRow - 1].Key);
		}

		/// <summary>
		/// Drops the row, puts its key into DeletedKeys and runs the grid's delete rule.
		/// </summary>
		public static Result Delete(int p_iRow) {
			GridState state = Current.Grid.State;
			GridState.GridRow row = state.Rows[p_iRow - 1];
			state.Rows.Remove(row);
			state.SelectedRows.Remove(row);
			state.DeletedKeys.Clear();
			state.DeletedKeys.Add(row.Key);
			return RunRule(Current, Current.Grid.OnDeleteRuleId);
		}

		/// <summary>
		/// Closes the top window without a result.
		/// </summary>
		public static Result Close() {
			ChildVisualApplet applet = Current;
			CloseWindow(applet);
			return (applet.m_Caller == null) ? Result.Success : applet.m_Caller.SystemPopupClosed();
		}
		#endregion host actions

		#region console
		/// <summary>
		/// The top window, the message boxes raised and the values returned since the last print.
		/// </summary>
		public static string Show() {
			StringBuilder sb = new StringBuilder();
			if (Current != null) {
				sb.AppendLine("== " + Current.Title + " ==");
				foreach (Control control in Current.AllControls) {
					System.Web.UI.WebControls.WebControl webControl = control as System.Web.UI.WebControls.WebControl;
					if (webControl == null) {
						continue;
					}
					string sFlags = (webControl.Visible ? "" : " [hidden]") + (webControl.Enabled ? "" : " [disabled]");
					if (control is Button) {
						sb.AppendLine("  [" + control.ID + "] " + ((Button)control).Text + sFlags);
					}
					else if (control is IBoundControl) {
						sb.AppendLine("  " + control.ID + ": " + ((IBoundControl)control).Value + sFlags);
						if (control is DropDownBox) {
							foreach (DropDownItem item in ((DropDownBox)control).Items) {
								sb.AppendLine("      choice " + item.Text + " = " + item.Value);
							}
						}
					}
					else if (control is Grid && ((Grid)control).State != null) {
						GridState state = ((Grid)control).State;
						sb.AppendLine("  " + control.ID + ": " + state.Rows.Count + " rows");
						for (int i = 0; i < state.Rows.Count; i++) {
							sb.AppendLine("    " + (state.SelectedRows.Contains(state.Rows[i]) ? "*" : " ") + (i + 1) + ". " + state.Rows[i]);
						}
					}
				}
			}
			if (Returned != null) {
				foreach (object objValue in Returned) {
					GridState state = objValue as GridState;
					sb.AppendLine("returned: " + ((state == null) ? objValue : string.Join("; ", state.SelectedRows.ConvertAll(Convert.ToString).ToArray())));
				}
				Returned = null;
			}
			foreach (string sMessage in Messages) {
				sb.AppendLine("! " + sMessage);
			}
			Messages.Clear();
			return sb.ToString();
		}

		private static Result Run(string p_sLine) {
			string[] sWords = p_sLine.Trim().Split(new char[] { ' ' }, 3);
			switch (sWords[0]) {
				case "show": return Result.Success;
				case "set": return Set(sWords[1], (sWords.Length > 2) ? sWords[2] : string.Empty);
				case "click": return Click(sWords[1]);
				case "select": return Select(int.Parse(sWords[1]));
				case "dblclick": return DoubleClick(int.Parse(sWords[1]));
				case "edit": return Edit(int.Parse(sWords[1]));
				case "delete": return Delete(int.Parse(sWords[1]));
				case "close": return Close();
				default: return Refuse("Commands: show, set <id> <text>, click <id>, select|dblclick|edit|delete <row>, close.");
			}
		}

		private static void Print(Func<Result> p_Action) {
			Result r;
			try {
				r = p_Action();
			}
			catch (Exception e) {
				r = Refuse(((e is TargetInvocationException) ? e.InnerException : e).Message);
			}
			Console.Write(Show());
			if (r.HasFailed) {
				Console.WriteLine("failed: " + r);
			}
		}

		/// <summary>
		/// Welririx.exe &lt;applet moniker&gt; [InitView arguments]
		/// </summary>
		public static void Main(string[] args) {
			string[] sArgs = new string[args.Length - 1];
			Array.Copy(args, 1, sArgs, 0, sArgs.Length);
			Print(delegate() { return Start(args[0], sArgs); });
			string sLine;
			while (Current != null && (sLine = Console.ReadLine()) != null) {
				Print(delegate() { return Run(sLine); });
			}
		}
		#endregion console
	}
}

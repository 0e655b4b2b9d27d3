// Stands in for the vendor's Welririx platform: the applet base that both visual and search
// applets build on.
namespace Welririx.UI.Web {
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// An applet: its components, its state values and the window it shows.
	/// </summary>
	public abstract class ChildVisualApplet {
		private ComponentList m_CompList = new ComponentList();
		private Dictionary<string, object> m_StateValues = new Dictionary<string, object>();
		internal ChildVisualApplet m_Caller;
		internal EventDelegate m_OnClose;

		protected ChildVisualApplet() {
			SetDefaultValues();
		}

		protected abstract string PageUrl { get; }
		protected string PagePath { get { return ServerApplication.PagePath; } }
		protected string CurrentUser { get { return Environment.UserName; } }
		protected ComponentList CompList { get { return m_CompList; } }
		public Page Page { get; private set; }
		public string Title { get; private set; }
		public bool PerformToWindow { get; set; }

		/// <summary>
		/// Every control of the window.
		/// </summary>
		internal List<Control> AllControls {
			get { return Page.Descendants(Page); }
		}

		/// <summary>
		/// The window's grid.
		/// </summary>
		internal Grid Grid {
			get { return (Grid)AllControls.Find(delegate(Control c) { return c is Grid; }); }
		}

		protected virtual Result SetDefaultValues() {
			return Result.Success;
		}

		/// <summary>
		/// Runs once, after InitView has opened the window.
		/// </summary>
		protected internal virtual Result InitialLoad() {
			return Result.Success;
		}

		/// <summary>
		/// Runs when the window closes.
		/// </summary>
		protected internal virtual void CleanUpStateSettings() {
		}

		/// <summary>
		/// Called when a popup this applet opened is closed without a result.
		/// </summary>
		public virtual Result SystemPopupClosed(params object[] info) {
			return Result.Success;
		}

		protected object NewComponent(string p_sMoniker, object p_objUser) {
			return ServerApplication.NewComponent(p_sMoniker, p_objUser);
		}

		#region state values
		protected void SaveStateValue(string p_sKey, object p_objValue) {
			m_StateValues[p_sKey] = p_objValue;
		}

		protected object GetStateValue(string p_sKey) {
			object objValue;
			m_StateValues.TryGetValue(p_sKey, out objValue);
			return objValue;
		}

		protected void ClearStateValue(string p_sKey) {
			m_StateValues.Remove(p_sKey);
		}
		#endregion state values

		#region controls
		public Control FindControl(string p_sID) {
			return AllControls.Find(delegate(Control c) { return c.ID == p_sID; });
		}

		/// <summary>
		/// The control with that id, else the first whose id contains it.
		/// </summary>
		private Control FindControlContaining(string p_sID) {
			return FindControl(p_sID) ?? AllControls.Find(delegate(Control c) { return c.ID != null && c.ID.Contains(p_sID); });
		}

		protected string GetDecoratedName(string p_sID) {
			return FindControl(p_sID).UniqueID;
		}

		public Result SetControlValueContaining(string p_sID, object p_objValue) {
			Result r = Result.Success;
			IBoundControl control = FindControlContaining(p_sID) as IBoundControl;
			if (control != null) {
				control.Value = Converter.CastToString(p_objValue);
			}
			else {
				r += new Result(this, 1, ResultSeverity.Error, "Control " + p_sID + " could not be found.");
			}
			return r;
		}

		/// <summary>
		/// A box's text, a drop-down's value or a grid's GridState.
		/// </summary>
		public object GetControlValueContaining(string p_sID) {
			Control control = FindControlContaining(p_sID);
			return (control is Grid) ? (object)((Grid)control).State : (control is IBoundControl) ? ((IBoundControl)control).Value : null;
		}

		/// <summary>
		/// A required control must not be empty; the first empty one is named in a message box.
		/// </summary>
		protected bool ValidatePageControls() {
			foreach (Control control in AllControls) {
				IBoundControl bound = control as IBoundControl;
				if (bound != null && bound.Required && string.IsNullOrEmpty(bound.Value)) {
					OpenMessageBox(control.ID + " is required.", CmdShowMessageBox.MessageBoxType.WARNING, 500, 200, true, "", "");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Resolves a bind name "CompId.Prop.Sub" to the object and property it names.
		/// </summary>
		private PropertyInfo ResolveBinding(string p_sBindName, out object p_objTarget) {
			string[] sParts = p_sBindName.Split('.');
			p_objTarget = CompList.GetByID(sParts[0]);
			PropertyInfo property = null;
			for (int i = 1; p_objTarget != null && i < sParts.Length; i++) {
				property = p_objTarget.GetType().GetProperty(sParts[i]);
				if (property == null || i == sParts.Length - 1) {
					break;
				}
				p_objTarget = property.GetValue(p_objTarget, null);
			}
			return (p_objTarget == null) ? null : property;
		}

		/// <summary>
		/// Copies component values into the bound controls (an empty default shows as empty), or
		/// the bound controls' values into the components.
		/// </summary>
		internal void CopyBindings(bool p_bToControls) {
			foreach (Control control in AllControls) {
				IBoundControl bound = control as IBoundControl;
				object objTarget = null;
				PropertyInfo property = (bound == null || bound.BindName == null) ? null : ResolveBinding(bound.BindName, out objTarget);
				if (property != null && p_bToControls) {
					object objValue = property.GetValue(objTarget, null);
					bound.Value = (NullDefault.IntDefault.Equals(objValue)) ? string.Empty : Converter.CastToString(objValue);
				}
				else if (property != null && property.CanWrite) {
					property.SetValue(objTarget, (property.PropertyType == typeof(int))
						? (object)Converter.CastToInt(bound.Value) : Convert.ChangeType(bound.Value ?? string.Empty, property.PropertyType), null);
				}
			}
		}
		#endregion controls

		#region strings and messages
		protected Result LoadLocalString(ref string p_sMessage, string p_sID) {
			p_sMessage = LoadLocalString(p_sID);
			return Result.Success;
		}

		protected string LoadLocalString(string p_sID) {
			StringTable strings = ServerApplication.Strings;
			return (strings == null) ? p_sID : strings.LoadLocalString(p_sID, this);
		}

		protected Result OpenMessageBox(string p_sMessage, CmdShowMessageBox.MessageBoxType p_Type, int p_iWidth, int p_iHeight,
										bool p_bModal, string p_sOnOkRuleId, string p_sOnCancelRuleId) {
			return Page.AddCommand(new CmdShowMessageBox(p_sMessage, p_Type));
		}
		#endregion strings and messages

		#region windows
		/// <summary>
		/// Reads the view at the url and shows it as the top window.
		/// </summary>
		protected Result OpenModalWindow(string p_sPageUrl, int p_iWidth, int p_iHeight, string p_sTitle) {
			Page = Page.Read(p_sPageUrl);
			Title = p_sTitle;
			ServerApplication.Windows.Add(this);
			return Result.Success;
		}

		/// <summary>
		/// Opens another applet as a popup; its result goes to p_OnClose.
		/// </summary>
		protected Result CallChildApplet(string p_sMoniker, EventDelegate p_OnClose, params object[] p_Args) {
			ChildVisualApplet child = (ChildVisualApplet)NewComponent(p_sMoniker, CurrentUser);
			child.m_Caller = this;
			child.m_OnClose = p_OnClose;
			return ServerApplication.Open(child, p_Args);
		}

		/// <summary>
		/// Closes the window and hands the values to the caller's delegate.
		/// </summary>
		protected Result CloseModalView(params object[] p_Values) {
			Result r = Result.Success;
			ServerApplication.CloseWindow(this);
			if (m_OnClose != null) {
				r += m_OnClose(p_Values);
			}
			else {
				ServerApplication.Returned = p_Values;
			}
			return r;
		}
		#endregion windows
	}
}

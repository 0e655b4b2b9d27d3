// Stands in for the vendor's Welririx platform: the folder picker popup of the DataOutput module,
// here a box to type the folder into.
namespace Welririx.Core.DataOutput {
	using Welririx.Core;
	using Welririx.UI.Web;

	public class DirectoryFolderPathSearchApplet : ChildVisualApplet {
		private const string m_EBFolderPath = "ebFolderPath";

		protected override string PageUrl {
			get { return PagePath + "/DirectoryFolderPathSearch.ascx"; }
		}

		/// <summary>
		/// Opens the picker showing the start folder.
		/// </summary>
		public Result InitView(string p_sStartFolder) {
			Result r = Result.Success;
			r += OpenModalWindow(PageUrl, 400, 120, "Export folder");
			r += SetControlValueContaining(m_EBFolderPath, p_sStartFolder);
			return r;
		}

		/// <summary>
		/// Returns the typed folder; an empty one is refused.
		/// </summary>
		public Result OnSelectFolder() {
			Result r = Result.Success;
			string sFolder = Converter.CastToString(GetControlValueContaining(m_EBFolderPath));
			if (sFolder != NullDefault.StringDefault) {
				r += CloseModalView(sFolder);
			}
			else {
				r += new Result(this, 0, ResultSeverity.Error, "Type a folder.");
			}
			return r;
		}
	}
}

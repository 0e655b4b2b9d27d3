<%-- Stands in for the vendor's folder picker view. --%>
<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebFolderPath" runat="server" />
<wx:Button id="btnSelectFolder" runat="server" Text="Select" RuleId="OnSelectFolder" />

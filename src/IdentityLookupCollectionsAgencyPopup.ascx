<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="SearchDefaultNavBar" runat="server">
	<wx:Button id="SearchSelectButton" runat="server" Text="Select" RuleId="OnSelect" />
</wx:NavigationBar>
<wx:Grid id="gdCollectionsAgency" runat="server" OnDoubleClickRuleId="OnSelect"
	SelectCommand="SELECT IdentityKey, FirstName, LastName FROM ContactIdentity" />

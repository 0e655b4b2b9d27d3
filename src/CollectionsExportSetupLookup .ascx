<%@ Control Language="c#" Inherits="Welririx.Billing.CollectionsExportSetupLookup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="SearchEdit_ebCollectionsExportSetupCode" runat="server" BindName="CollectionsExportSetup.Code" />
<wx:NavigationBar id="SearchDefaultNavBar" runat="server">
	<wx:Button id="SearchButton" runat="server" Text="Search" RuleId="PerformSearch" />
	<wx:Button id="SearchSelectButton" runat="server" Text="Select" RuleId="OnSelect" />
	<wx:Button id="AddButton" runat="server" Text="Add" RuleId="OnClickAddCollectioExportSetupCode" />
</wx:NavigationBar>
<wx:Grid id="gdCollectionsExportSetupCode" runat="server" OnDoubleClickRuleId="OnSelect"
	OnEditRuleId="UpdateCollectionExportSetupCode" OnDeleteRuleId="OnDeleteCollectionExportSetupCode"
	SelectCommand="SELECT CollectionsExportSetupKey, Code, Description, '' AS FullName, ExportTemplateFile FROM CollectionsExportSetup" />

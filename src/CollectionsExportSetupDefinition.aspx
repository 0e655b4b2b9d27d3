<%@ Page Language="c#" Inherits="Welririx.Billing.CollectionsExportSetupDefinition" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebCollectionsExportSetupCode" runat="server" BindName="CollectionsExportSetup.Code" Required="true" />
<wx:EditBox id="ebCollectionsExportSetupDescription" runat="server" BindName="CollectionsExportSetup.Description" />
<wx:EditBox id="ebCollectionAgency" runat="server" BindName="CollectionsExportSetup.CollectionsAgency.IdentityKey" Required="true" />
<wx:EditBox id="ebCollectionAgencyFullName" runat="server" Enabled="false" />
<wx:Button id="btnCollectionsAgency" runat="server" Text="Agency..." RuleId="OnCollectionsAgencyPopOpen" />
<wx:EditBox id="ebExportDirectoryPath" runat="server" BindName="CollectionsExportSetup.ExportDirectoryPath" Required="true" />
<wx:Button id="btnExportDirectoryPath" runat="server" Text="Folder..." RuleId="OnExportFilePathPop" />
<wx:DropDownBox id="ddExportFileTemplate" runat="server" BindName="CollectionsExportSetup.ExportTemplateFile" Required="true" />
<wx:NavigationBar id="DefinitionNavBar" runat="server">
	<wx:Button id="btnSave" runat="server" Text="Save" RuleId="OnSaveCollectionsExportSetupCode" />
</wx:NavigationBar>

<%@ Page Language="C#" MasterPageFile="~/MasterPages/Transactions.master" AutoEventWireup="true" CodeBehind="frmSIPTransaction.aspx.cs" Inherits="MF_frmSIPTransaction" %>
<%@ Register TagPrefix="uc" TagName="SysOEGrid" Src="~/UserControls/SysOEGrid.ascx" %>
<asp:Content ContentPlaceHolderID="cphMain" runat="server">
<uc:SysOEGrid ID="SysOEGridUC" runat="server" />
<asp:HiddenField ID="hidSchemeCode" runat="server" />
<asp:HiddenField ID="hidAMCCode" runat="server" />
<asp:HiddenField ID="hidBackMenuId" runat="server" />
<asp:HiddenField ID="hidTransactionMode" runat="server" />
<asp:HiddenField ID="hidTransactionNo" runat="server" />
<asp:HiddenField ID="hidOrderTime" runat="server" />
<asp:HiddenField ID="hidAmount" runat="server" />
<asp:HiddenField ID="hidLoginThruOdin" runat="server" />
<asp:HiddenField ID="hidRMSFunds" runat="server" />
<asp:CheckBox ID="chkTC" runat="server" Text="I accept the terms and conditions" />
<div id="divSubmit" runat="server">
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</div>
<div id="divConfirm" runat="server" class="hidden">
<asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</div>
</asp:Content>

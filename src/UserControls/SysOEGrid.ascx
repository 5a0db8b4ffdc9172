<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SysOEGrid.ascx.cs" Inherits="MF_UserControls_SysOEGrid" %>
<asp:GridView ID="gvSIP" runat="server" AutoGenerateColumns="false" EnableViewState="false">
<Columns>
<asp:BoundField DataField="Frequency" HeaderText="Frequency" />
<asp:BoundField DataField="MinAmount" HeaderText="Min. Amount" />
<asp:BoundField DataField="MinInstallments" HeaderText="Min. Installments" />
<asp:TemplateField HeaderText="Amount, Installments, Start Date"><ItemTemplate>
<asp:TextBox ID="txtAmount" runat="server" Text='<%# Eval("Amount") %>' />
<asp:TextBox ID="txtNoOfInstallment" runat="server" Text='<%# Eval("NoOfInstallment") %>' />
<asp:TextBox ID="txtStartingDate" runat="server" Text='<%# Eval("StartingDate") %>' />
</ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>

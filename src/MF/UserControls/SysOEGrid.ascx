<%@ Control Language="C#" AutoEventWireup="true" CodeFile="SysOEGrid.ascx.cs" Inherits="MF_UserControls_SysOEGrid" %>
<asp:GridView ID="gvSysOE" runat="server" AutoGenerateColumns="false" DataKeyNames="frequency">
    <Columns>
        <asp:TemplateField><ItemTemplate><asp:Literal ID="litSelect" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="frequency" HeaderText="Frequency" />
        <asp:BoundField DataField="min_amount" HeaderText="Minimum Amount" />
        <asp:BoundField DataField="min_installments" HeaderText="Minimum Installments" />
        <asp:TemplateField HeaderText="Amount"><ItemTemplate><asp:TextBox ID="txtAmount" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Installments"><ItemTemplate><asp:TextBox ID="txtNoOfInstallment" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Start Date"><ItemTemplate><asp:TextBox ID="txtStartingDate" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>

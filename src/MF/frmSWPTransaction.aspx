<%@ Page Language="C#" MasterPageFile="~/MF/MasterPages/Transactions.master" AutoEventWireup="true" CodeFile="frmSWPTransaction.aspx.cs" Inherits="MF_frmSWPTransaction" %>
<%@ Register Src="~/MF/UserControls/SysOEGrid.ascx" TagName="SysOEGrid" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="cphTransaction" runat="server">
<asp:HiddenField ID="hidSchemeCode" runat="server" />
<asp:HiddenField ID="hidAMCCode" runat="server" />
<asp:HiddenField ID="hidBackMenuId" runat="server" />
<asp:HiddenField ID="hidTransactionMode" runat="server" />
<asp:HiddenField ID="hidTransactionNo" runat="server" />
<asp:HiddenField ID="hidOrderTime" runat="server" />
<uc:SysOEGrid ID="SysOEGridUC" runat="server" />
<asp:RadioButtonList ID="rblSWPOptions" runat="server">
    <asp:ListItem Value="F" Text="Fixed amount" />
    <asp:ListItem Value="A" Text="Capital appreciation" />
</asp:RadioButtonList>
<asp:CheckBox ID="chkTC" runat="server" Text="I accept the terms and conditions" />
<div id="divSubmit" runat="server">
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</div>
<div id="divConfirm" runat="server" style="display:none">
    <asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</div>
</asp:Content>

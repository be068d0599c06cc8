<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.FeedBack_Edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改订单</title></head>
<body>
<form id="form1" runat="server">
<asp:Repeater ID="Repeater1" runat="server" ClientIDMode="AutoID" OnItemDataBound="Repeater1_ItemDataBound">
  <HeaderTemplate><table cellpadding="4"></HeaderTemplate>
  <ItemTemplate><tr>
    <td><asp:Label ID="LabelName" runat="server" Text='<%# Eval("Label") %>' /><asp:HiddenField ID="HField" runat="server" Value='<%# Eval("Type") %>' /></td>
    <td><asp:TextBox ID="txt" runat="server" Visible="false" /><asp:RadioButtonList ID="rbl" runat="server" Visible="false" /><asp:CheckBoxList ID="cbl" runat="server" Visible="false" /><asp:DropDownList ID="ddl" runat="server" Visible="false" /></td>
  </tr></ItemTemplate>
  <FooterTemplate><tr><td>订单状态</td><td><asp:TextBox ID="TB_goodstate" runat="server" /></td></tr></table></FooterTemplate>
</asp:Repeater>
<p><asp:Button ID="Bt_Edit" runat="server" Text="修改" OnClick="Bt_Edit_Click" /></p>
</form>
</body>
</html>

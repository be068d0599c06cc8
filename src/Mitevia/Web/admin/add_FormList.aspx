<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.Add_FormList" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>字段选项</title></head>
<body>
<form id="Form1" runat="server">
<h3>字段选项</h3>
<table>
  <tr><td>文本：</td><td><asp:TextBox ID="txtLabel" runat="server" /></td></tr>
  <tr><td>值：</td><td><asp:TextBox ID="txtValue" runat="server" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSub" runat="server" Text="添加选项" OnClick="btnSub_Click" />
    <asp:LinkButton ID="LinkButton1" runat="server" Text="返回字段列表" OnClick="LinkButton1_Click" /></td></tr>
</table>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" CellPadding="4" OnRowCommand="GridView1_RowCommand">
  <Columns>
    <asp:BoundField DataField="Label" HeaderText="文本" />
    <asp:BoundField DataField="Value" HeaderText="值" />
    <asp:TemplateField HeaderText="操作">
      <ItemTemplate><asp:LinkButton ID="lbDel" runat="server" CommandName="del" CommandArgument='<%# Eval("id") %>' Text="删除" OnClientClick="return confirm('是否确认删除?')" /></ItemTemplate>
    </asp:TemplateField>
  </Columns>
</asp:GridView>
</form>
</body>
</html>

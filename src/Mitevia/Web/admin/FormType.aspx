<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.FormType" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单分类</title></head>
<body>
<form id="Form1" runat="server">
<h3>订单分类</h3>
<p><a href="Add_FormType.aspx">添加分类</a></p>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" CellPadding="4" OnRowCommand="GridView1_RowCommand">
  <Columns>
    <asp:BoundField DataField="id" HeaderText="编号" />
    <asp:BoundField DataField="name" HeaderText="名称" />
    <asp:TemplateField HeaderText="操作">
      <ItemTemplate>
        <a href='Add_FormType.aspx?id=<%# Eval("id") %>'>编辑</a>
        <a href='form.aspx?id=<%# Eval("id") %>&amp;name=<%# Server.UrlEncode(Eval("name").ToString()) %>'>字段</a>
        <a href='feedback.aspx?bid=<%# Eval("id") %>'>订单</a>
        <asp:LinkButton ID="lbDel" runat="server" CommandName="del" CommandArgument='<%# Eval("id") %>' Text="删除" OnClientClick="return confirm('是否确认删除?')" />
      </ItemTemplate>
    </asp:TemplateField>
  </Columns>
</asp:GridView>
</form>
</body>
</html>

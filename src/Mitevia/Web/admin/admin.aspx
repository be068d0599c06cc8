<%@ Page Language="C#" AutoEventWireup="true" Inherits="Mitevia.Web.admin.admin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员</title></head>
<body>
<form id="f" runat="server">
<h3>管理员列表 <a href="add_admin.aspx" style="font-size:14px">添加管理员</a></h3>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" CellPadding="4"
  OnRowCommand="GridView1_RowCommand" OnPageIndexChanging="GridView1_PageIndexChanging">
  <Columns>
    <asp:BoundField DataField="id" HeaderText="编号" />
    <asp:BoundField DataField="admin" HeaderText="用户名" />
    <asp:BoundField DataField="Visits" HeaderText="权限" />
    <asp:TemplateField HeaderText="操作">
      <ItemTemplate>
        <asp:LinkButton ID="lbtnEdit" runat="server" CommandName="updateing" CommandArgument='<%# Eval("id") %>' Text="修改" />
        <asp:LinkButton ID="lbtnDel" runat="server" CommandName="deleteing" CommandArgument='<%# Eval("admin") %>' Text="删除" OnClientClick="return confirm('确定删除?')" />
      </ItemTemplate>
    </asp:TemplateField>
  </Columns>
</asp:GridView>
</form>
</body>
</html>

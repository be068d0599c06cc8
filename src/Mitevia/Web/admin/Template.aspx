<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.Template" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模板管理</title></head>
<body>
<form id="Form1" runat="server">
<h3>模板管理</h3>
<p><a href="AddTemplate.aspx">添加模板</a></p>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" CellPadding="4"
    OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" OnPageIndexChanging="GridView1_PageIndexChanging">
  <Columns>
    <asp:BoundField DataField="name" HeaderText="名称" />
    <asp:BoundField DataField="folder" HeaderText="文件夹" />
    <asp:TemplateField HeaderText="默认">
      <ItemTemplate><asp:Image ID="image1" runat="server" Visible="false" ImageUrl="images/sel.svg" AlternateText="默认" /></ItemTemplate>
    </asp:TemplateField>
    <asp:TemplateField HeaderText="操作">
      <ItemTemplate>
        <asp:LinkButton ID="lbSelect" runat="server" CommandName="select" CommandArgument='<%# Eval("id") %>' Text="设为默认" />
        <asp:LinkButton ID="lbDel" runat="server" CommandName="del" CommandArgument='<%# Eval("id") %>' Text="删除" OnClientClick="return confirm('是否确认删除?')" />
      </ItemTemplate>
    </asp:TemplateField>
  </Columns>
</asp:GridView>
</form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.Form" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表单字段</title>
<script type="text/javascript">
function typeChange() {
  var t = document.getElementById('ddlType').value;
  document.getElementById('textRows').style.display = (t == 'r' || t == 'c' || t == 'l') ? 'none' : '';
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<h3>表单字段：<asp:Label ID="Label1" runat="server" /></h3>
<p><a href="FormType.aspx">分类列表</a></p>
<table>
  <tr><td>标签：</td><td><asp:TextBox ID="txtLabel" runat="server" /><asp:TextBox ID="txtFieldName" runat="server" /></td></tr>
  <tr><td>类型：</td><td><asp:DropDownList ID="ddlType" runat="server">
    <asp:ListItem Value="t">单行文本</asp:ListItem><asp:ListItem Value="m">多行文本</asp:ListItem>
    <asp:ListItem Value="r">单选</asp:ListItem><asp:ListItem Value="c">多选</asp:ListItem>
    <asp:ListItem Value="l">下拉列表</asp:ListItem><asp:ListItem Value="shortTime">日期</asp:ListItem>
  </asp:DropDownList></td></tr>
  <tr><td>必填：</td><td><asp:DropDownList ID="ddlRequired" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>说明：</td><td><asp:TextBox ID="txtLabe2" runat="server" /></td></tr>
  <tbody id="textRows">
  <tr><td>高度(行)：</td><td><asp:TextBox ID="txtheight" runat="server" Text="3" Columns="4" /></td></tr>
  <tr><td>宽度(字)：</td><td><asp:TextBox ID="txtwidth" runat="server" Text="30" Columns="4" /></td></tr>
  <tr><td>最大长度：</td><td><asp:TextBox ID="txttmaxlength" runat="server" Columns="4" /> (空为 20)</td></tr>
  <tr><td>验证：</td><td><asp:DropDownList ID="ddlgaoji" runat="server">
    <asp:ListItem Value="0">无</asp:ListItem><asp:ListItem Value="1">数字</asp:ListItem><asp:ListItem Value="2">Email</asp:ListItem>
    <asp:ListItem Value="3">身份证</asp:ListItem><asp:ListItem Value="4">日期</asp:ListItem>
  </asp:DropDownList></td></tr>
  <tr><td>支付页显示：</td><td><asp:RadioButtonList ID="ddlkq" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">姓名</asp:ListItem><asp:ListItem Value="2">商品</asp:ListItem>
  </asp:RadioButtonList></td></tr>
  </tbody>
  <tr><td></td><td><asp:Button ID="btnSub" runat="server" Text="添加字段" OnClick="btnSub_Click" /></td></tr>
</table>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" CellPadding="4"
    OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSelectedIndexChanged="GridView1_SelectedIndexChanged">
  <Columns>
    <asp:TemplateField HeaderText="排序">
      <ItemTemplate><input name="px_value" value='<%# Eval("px") %>' size="3" /><input type="hidden" name="id_value" value='<%# Eval("id") %>' /></ItemTemplate>
    </asp:TemplateField>
    <asp:BoundField DataField="Label" HeaderText="标签" />
    <asp:TemplateField HeaderText="预览"><ItemTemplate></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="Type" HeaderText="类型" />
    <asp:BoundField DataField="Required" HeaderText="必填" />
    <asp:TemplateField HeaderText="操作">
      <ItemTemplate>
        <asp:LinkButton ID="lbUpd" runat="server" CommandName="upd" CommandArgument='<%# Eval("id") %>' Text="修改" />
        <asp:LinkButton ID="lbDel" runat="server" CommandName="del" CommandArgument='<%# Eval("id") %>' Text="删除" OnClientClick="return confirm('是否确认删除?')" />
        <asp:HyperLink ID="hlList" runat="server" Text="选项" Visible='<%# "|r|c|l|".Contains("|" + Eval("Type") + "|") %>'
          NavigateUrl='<%# "add_FormList.aspx?id=" + Eval("id") + "&fid=" + ViewState["id"] + "&FieldName=" + Server.UrlEncode(Eval("FieldName").ToString()) + "&typeName=" + Server.UrlEncode(ViewState["name"].ToString()) %>' />
      </ItemTemplate>
    </asp:TemplateField>
  </Columns>
</asp:GridView>
<asp:Button ID="Button1" runat="server" Text="保存排序" OnClick="Button1_Click" />
</form>
</body>
</html>

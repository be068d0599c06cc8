<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.FeedBack" %>
<%@ Register Assembly="mitevia.web" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单管理</title></head>
<body>
<form id="Form1" runat="server">
<p>列表显示：<asp:HyperLink ID="HyperLink1" runat="server" Text="订单号" />&nbsp;&nbsp;&nbsp;<asp:Label ID="lbForm" runat="server" /></p>
<p>搜索：<asp:DropDownList ID="DDL_FormList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDL_FormList_SelectedIndexChanged" />
  <asp:TextBox ID="TB_KeyWord" runat="server" /> <asp:Button ID="Bt_Search" runat="server" Text="搜索" OnClick="Bt_Search_Click" /></p>
<p><asp:RadioButton ID="rbtnSelect" runat="server" GroupName="time" Checked="true" Text="从" />
  <asp:TextBox ID="txtBegin" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEnd" runat="server" Columns="10" />
  <asp:RadioButton ID="rbtnTime" runat="server" GroupName="time" Text="最近" />
  <asp:DropDownList ID="ddlTime" runat="server"><asp:ListItem Value="week" Text="一周" /><asp:ListItem Value="mm" Text="一个月" /></asp:DropDownList>
  <asp:Button ID="Button1" runat="server" Text="查询" OnClick="Button1_Click" /></p>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" CellPadding="4" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand">
  <Columns>
    <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="i_value" value='<%# Server.HtmlEncode(Eval("name").ToString()) %>' /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="订单号" />
    <asp:BoundField DataField="riqi" HeaderText="提交时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateField HeaderText="支付"><ItemTemplate><%# setzhuangtai(Eval("v_result"), Eval("jk")) %></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="goodState" HeaderText="订单状态" />
    <asp:TemplateField>
      <HeaderTemplate><asp:LinkButton ID="lbtIP" runat="server" CommandName="IP" Text="IP" /></HeaderTemplate>
      <ItemTemplate><asp:Label ID="lb_ip" runat="server" /><asp:LinkButton ID="linkbut" runat="server" CommandName="OnlyIP" CommandArgument='<%# GetCount() %>' Text="IP" /></ItemTemplate>
    </asp:TemplateField>
    <asp:TemplateField HeaderText="操作">
      <ItemTemplate><asp:HyperLink ID="hlkView" runat="server" Text="查看" />
        <a href='<%# "FeedBack_Edit.aspx?name=" + Server.UrlEncode(Eval("name").ToString()) + "&amp;bid=" + Eval("bid") %>'>修改</a>
        <a href='<%# "feedBackState.aspx?name=" + Server.UrlEncode(Eval("name").ToString()) + "&amp;bid=" + Eval("bid") %>'>状态</a></ItemTemplate>
    </asp:TemplateField>
  </Columns>
</asp:GridView>
<webdiyer:AspNetPager ID="AspInfoList" runat="server" PageSize="10" OnPageChanged="AspInfoList_PageChanged" />
<p><asp:Button ID="btnDelete" runat="server" Text="删除所选" OnClick="btnDelete_Click" /></p>
</form>
</body>
</html>

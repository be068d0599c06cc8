<%@ Page Language="C#" AutoEventWireup="false" Inherits="mitevia.web.Template.index" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%=title%></title>
<link href="<%=CSS_Template%>" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// The payment list calls mychange() and date fields call WdatePicker(); neither needs more here.
function mychange() {}
if (!window.WdatePicker) window.WdatePicker = function () {};
</script>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<div class="nav"><asp:Label ID="lbAllTypeName" runat="server" /></div>
<h1><asp:Label ID="lbName" runat="server" /></h1>
<%-- AutoID: Mono reads a CheckBoxList's posted boxes by its ClientID, which must match its UniqueID. --%>
<asp:DataGrid ID="DataGrid1" runat="server" ClientIDMode="AutoID" AutoGenerateColumns="false" ShowHeader="false" CssClass="form" GridLines="None">
  <Columns>
    <asp:BoundColumn DataField="id" Visible="false" />
    <asp:BoundColumn DataField="Type" Visible="false" />
    <asp:BoundColumn DataField="width" Visible="false" />
    <asp:BoundColumn DataField="FieldName" Visible="false" />
    <asp:BoundColumn DataField="height" Visible="false" />
    <asp:BoundColumn DataField="Label" />
    <asp:TemplateColumn>
      <ItemTemplate>
        <asp:TextBox ID="txt" runat="server" Visible="false" />
        <asp:RadioButtonList ID="rbl" runat="server" Visible="false" />
        <asp:CheckBoxList ID="cbl" runat="server" Visible="false" />
        <asp:DropDownList ID="ddl" runat="server" Visible="false" />
      </ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="Required" />
    <asp:BoundColumn DataField="Labe2" />
    <asp:BoundColumn DataField="gaoji" Visible="false" />
    <asp:BoundColumn DataField="tmaxlength" Visible="false" />
    <asp:BoundColumn DataField="bid" Visible="false" />
    <asp:BoundColumn DataField="kq" Visible="false" />
  </Columns>
</asp:DataGrid>
<asp:Panel ID="plUpload" runat="server" Visible="false" CssClass="upload">附件：<input id="myfile" type="file" runat="server" /></asp:Panel>
<asp:Panel ID="plzf" runat="server" Visible="false" CssClass="pay">
  金额：<asp:TextBox ID="txtPg" runat="server" Columns="10" />
  支付方式：<asp:DropDownList ID="ddlJk" runat="server" />
</asp:Panel>
<div class="buttons"><asp:Button ID="tbnSub" runat="server" Text="提交" /> <asp:Button ID="btnRest" runat="server" Text="重填" /></div>
<div class="body"><asp:Label ID="lbBody" runat="server" /></div>
</form>
</body>
</html>

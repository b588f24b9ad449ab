<%@ Page Language="C#" %>
<script runat="server">
    void WebControlsTree_AjaxPostBack(object sender, EventArgs e)
    {
        AjaxResult.Text = "Lorbelio.WebControls " + WebControlsTree.AjaxPostBackEventArgs;
    }

    void ControlsTree_AjaxPostBack(object sender, EventArgs e)
    {
        AjaxResult.Text = "Lorbelio.Controls " + ControlsTree.AjaxPostBackEventArgs;
    }
</script>
<html>
<head><title>Lorbelio example</title></head>
<body>
    <form id="form1" runat="server">
        <div id="DocxToWeb"><dw:DocxToWeb runat="server" DocxDocument="/docs/sample.docx" DocxTrans="/docs/docx.xslt" /></div>
        <div id="WebControls"><lw:DocxToWeb runat="server" DocxDocument="/docs/sample.docx" DocxTrans="/docs/docx.xslt" /></div>
        <div id="Controls"><lc:DocxToWeb runat="server" DocxDocument="/docs/sample.docx" DocxTrans="/docs/docx.xslt" /></div>
        <div id="NoDocument"><lc:DocxToWeb runat="server" DocxTrans="/docs/docx.xslt" /></div>
        <lw:Pager ID="WebControlsPager" runat="server" PageIndex="12" PageCount="30" NavigatorStringFormat="/Default.aspx?page={0}" />
        <lc:Pager ID="ControlsPager" runat="server" PageIndex="12" PageCount="30" NavigatorStringFormat="/Default.aspx?page={0}" />
        <lw:Pager ID="OnePagePager" runat="server" PageIndex="1" PageCount="1" NavigatorStringFormat="/Default.aspx?page={0}" />
        <lw:treeView ID="WebControlsTree" runat="server" OnOnAjaxPostBack="WebControlsTree_AjaxPostBack">
            <Nodes><asp:TreeNode Text="WebControls node" /></Nodes>
        </lw:treeView>
        <lc:treeView ID="ControlsTree" runat="server" OnOnAjaxPostBack="ControlsTree_AjaxPostBack">
            <Nodes><asp:TreeNode Text="Controls node" /></Nodes>
        </lc:treeView>
        <p id="AjaxPostBack"><asp:Literal ID="AjaxResult" runat="server" /></p>
    </form>
</body>
</html>

<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Mvc" %>
<%@ Import Namespace="System.Web.Routing" %>
<script runat="server">
    void Application_Start()
    {
        // Only /Home/... goes to MVC, so /DocxToWeb/DocxToWeb.aspx stays with its handler.
        RouteTable.Routes.MapRoute("Home", "Home/{action}", new { controller = "Home", action = "Index" });
    }
</script>

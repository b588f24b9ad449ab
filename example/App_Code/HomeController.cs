/*
 * Serves the Index view, passing its title and keywords through ViewData.
 */
using System.Web.Mvc;

public class HomeController : Controller
{
    public ActionResult Index()
    {
        ViewData["Title"] = "Lorbelio MVC";
        ViewData["KeyWords"] = "Lorbelio,MVC";
        return View();
    }
}

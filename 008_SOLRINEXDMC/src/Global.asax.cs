using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace SOLRINEX.DMC
{
	// Note: For instructions on enabling IIS6 or IIS7 classic mode, 
	// visit http://go.microsoft.com/?LinkId=9394801

	public class MvcApplication : System.Web.HttpApplication
	{
		public static void RegisterGlobalFilters(GlobalFilterCollection filters)
		{
			// Unhandled action exceptions are rendered through the Error view.
			filters.Add(new HandleErrorAttribute());
		}

		public static void RegisterRoutes(RouteCollection routes)
		{
			// Keeps .axd handler requests out of MVC routing, so they are not mapped to
			// controllers.
			routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

			// Routes are tried in order. Because id is optional, this route also matches
			// two-segment URLs.
			routes.MapRoute(
					"Default", // Route name
					"{controller}/{action}/{id}", // URL with parameters
					new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
			);

         // Two-segment route that defaults to Home/Units.
         routes.MapRoute("Units", // Route name
               "{controller}/{action}",
               new { controller = "Home", action = "Units" }
            );

		}


		protected void Application_Start()
		{
			// Areas are registered before the global routes so their more specific routes are
			// matched first.
			AreaRegistration.RegisterAllAreas();

			RegisterGlobalFilters(GlobalFilters.Filters);
			RegisterRoutes(RouteTable.Routes);
		}
	}
}

/*
 * Base for ActivitiesController and ProfileMatchingController; adds nothing to Controller.
 */
using System.Web.Mvc;

namespace SOLRINEX.DMC.Controllers
{
   public class BaseController : Controller
   {
      public BaseController()
      {

      }
   }
}

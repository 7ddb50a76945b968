/*
 * Renders the Index view for profile matching; the controller defines no other actions.
 */
using System;
using System.Web;
using System.Web.Mvc;
using SOLRINEX.DMC.Models;


namespace SOLRINEX.DMC.Controllers
{
   public class ProfileMatchingController : BaseController
   {
      //
      // GET: /ProfileMatching/

      public ActionResult Index()
      {
         return View();          
      }

    


   }
}

/*
 * Page actions here only render their views. Two POST autocomplete actions answer with JSON. They
 * use a CommonRequests or EMOU object that is cached in session state under the same keys
 * ActivitiesController uses, so both controllers share one instance per user. _UnitsAutoComplete
 * returns the IDs of matched devices that have a software version. _OUAutoComplete returns
 * organizational units as Id/OUPath select items, with each path's '>' separators turned into
 * spaces.
 */
using System.Linq;
using System.Web.Mvc;
using MelnoLia;
using MelnoLia.Common.Entities;
using System.Collections.Generic;
using SOLRINEX.EntitiesManagment.Services;
using SOLRINEX.EntitiesManagment.Common.Entities;
using System;

namespace SOLRINEX.DMC.Controllers
{
	public class HomeController : Controller
	{
		private CommonRequests cr;                         
		private EMOU emou;

		public ActionResult Index()
		{
			return View();
		}
      public ActionResult UplinkTasks()
      {
         return View();
      }

		public ActionResult UplinkExceptions()
		{
			return View();
		}

		public ActionResult Units()
		{
			return View();
		}

		public ActionResult UnitParameters()
		{
			return View();
		}

		public ActionResult Accounts()
		{
			return View();
		}

		public ActionResult SignOut()
		{
			return View();
		}


      [HttpPost]
      public ActionResult _UnitsAutoComplete(string text)
      {
         CreateCommonRequestsInterface();
         var deviceList = cr.GetDeviceList(text).Where(d=>d.SoftwareVersion.HasValue);
         // Fills ViewData with select items grouped by version; the response itself holds only
         // device IDs.
         ViewData.Model=new SelectList(deviceList.GroupBy(device => device.SoftwareVersion).ToList(),"SoftwareVersion" ).ToList<SelectListItem>();
         return new JsonResult { Data = deviceList.Select(d=>d.ID) };
      }

      [HttpPost]
      public ActionResult _OUAutoComplete(string text)
      {
         CreateEMOUInterface();
         List<OrganizationalUnit> parameters = emou.GetOrganizationalUnit(text, EMOU.Filter.StartsWith);
         try
         {
            // Edits the returned units in place, so "A>B" becomes "A B" in the display text.
            foreach (var item in parameters)
            {
               item.OUPath = item.OUPath.Replace(">", " ");
            }
         }
         catch (Exception ex)
         {
            // A failure here, such as a null OUPath, surfaces as a plain Exception that carries
            // only the original message.
            throw new Exception(ex.Message);
         }
         
         // OUPath becomes the visible text and Id the value of each item.
         List<SelectListItem> _parameters = new SelectList(parameters, "Id", "OUPath").ToList<SelectListItem>();
         JsonResult result = new JsonResult
         {
            Data = _parameters
         };
         return result;
      }


      private void CreateCommonRequestsInterface()
      {
         // Created on first use in a session and stored, so later requests reuse it.
         cr = (CommonRequests)Session["CommonRequests"];
         if (cr == null)
         {
            cr = new CommonRequests();
            Session.Add("CommonRequests", cr);
         }
      }

      private void CreateEMOUInterface()
      {
         emou = (EMOU)Session["EMOU"];
         if (emou == null)
         {
            emou = new EMOU();
            Session.Add("EMOU", emou);
         }
      }

	}
}

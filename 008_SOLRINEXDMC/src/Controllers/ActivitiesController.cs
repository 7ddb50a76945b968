/*
 * Serves a Telerik grid of devices. Index renders the first page with a total, and the grid's Ajax
 * action _ParametersGrid reruns the same query for each GridCommand. GetData fetches devices from
 * CommonRequests, keeps those with a software version, copies them into dDevice objects, then
 * filters, sorts and pages them. Service objects are cached per user in session state. Two POST
 * autocomplete actions return JSON.
 */
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Telerik.Web.Mvc;
using MelnoLia;
using MelnoLia.Common.Entities;
using SOLRINEX.EntitiesManagment.Services;
using SOLRINEX.EntitiesManagment.Common.Entities;
using System.Collections.Generic;
using SOLRINEX.DMC.Controllers.Extensions;



namespace SOLRINEX.DMC.Controllers
{

   public class ActivitiesController : BaseController
   {
      CommonRequests cr;
      EMOU emou;


      /// <summary>
      /// Number of rows left after filtering and before paging, overwritten by each GetData call.
      /// </summary>
      int count;

      public ActionResult Index()
      {
         var parameters = GetData(new GridCommand());
         // GetCount makes its own service call and counts the unfiltered list.
         ViewData["total"] = GetCount();
         return View(parameters);
      }

      public ActionResult AjaxLoading()
      {
         return View("_ParametersGrid");
      }

      public ActionResult _ParametersGrid(GridCommand command)
      {
         CreateCommonRequestsInterface();
         var parameters = GetData(command);
         return View(parameters);
      }

      private IEnumerable GetData(GridCommand command)
      {
         CreateCommonRequestsInterface();

         var deviceList = cr.GetDeviceList("300").Where(d => d.SoftwareVersion.HasValue);
         var totalDevices = deviceList.Count();
         dDevice[] dDeviceArray = new dDevice[totalDevices];
         for (int i = 0; i < totalDevices; i++)
         {
            var device = deviceList.ElementAt(i);
            dDeviceArray[i] = new dDevice(device);
         }
         // Wrapping the array lets the extension methods filter, sort and page in memory.
         IQueryable<dDevice> _dDeviceList = dDeviceArray.AsQueryable<dDevice>();

         _dDeviceList = _dDeviceList.ApplyFiltering(command.FilterDescriptors);
         // Counted before paging so it covers every matching row. With 45 matches and a page size
         // of 10, count is 45 while the list holds 10.
         count = _dDeviceList.Count();
         _dDeviceList = _dDeviceList.ApplySorting(command.GroupDescriptors, command.SortDescriptors);
         _dDeviceList = _dDeviceList.ApplyPaging(command.Page, command.PageSize);
         return _dDeviceList.ToList();
      }

      private int GetCount()
      {
         CreateCommonRequestsInterface();
         var deviceList = cr.GetDeviceList("300").Where(d => d.SoftwareVersion.HasValue);
         return deviceList.Count();
      }

      [HttpPost]
      public ActionResult _UnitsAutoComplete(string text)
      {
         CreateCommonRequestsInterface();
         var deviceList = cr.GetDeviceList(text).Where(d => d.SoftwareVersion.HasValue);
         // Puts select items grouped by software version into ViewData; the JSON body carries only
         // the device IDs.
         ViewData.Model = new SelectList(deviceList.GroupBy(device => device.SoftwareVersion).ToList(), "SoftwareVersion").ToList<SelectListItem>();
         return new JsonResult { Data = deviceList.Select(d => d.ID) };
      }

      [HttpPost]
      public ActionResult _OUAutoComplete(string text)
      {
         CreateEMOUInterface();
         // Matches units whose value starts with the typed text.
         List<OrganizationalUnit> parameters = emou.GetOrganizationalUnit(text, EMOU.Filter.StartsWith);        
         List<SelectListItem> _parameters = new SelectList(parameters, "Id", "Name").ToList<SelectListItem>();
         JsonResult result = new JsonResult
         {
            Data = _parameters
         };
         return result;
      }


      private void CreateCommonRequestsInterface()
      {
         // The first call in a session creates the instance and stores it, so later requests reuse
         // the same object.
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

/*
 * Flat copy of a Device's four grid columns, the element type the grid's filtering, sorting and
 * paging run on.
 */
using MelnoLia.Common.Entities;

namespace SOLRINEX.DMC.Controllers
{
   public class dDevice
   {

      public string ID { get; set; }
      public int? SoftwareVersion { get; set; }
      public string IMEI { get; set; }
      public System.DateTime? RegistrationTime { get; set; }
      public dDevice(Device d)
      {
         ID = d.ID;
         SoftwareVersion = d.SoftwareVersion;
         IMEI = d.IMEI;
         RegistrationTime = d.RegistrationTime;

      }

   }
}

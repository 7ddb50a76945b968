/*
 * Looks up organizational units by name, passing the chosen matching mode to the business layer as
 * a byte. Any failure is logged and then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using SOLRINEX.EntitiesManagment.Common.Entities;
using SOLRINEX.EntitiesManagmentBL;
using SOLRINEX.Framework.Logging;


namespace SOLRINEX.EntitiesManagment.Services
{
    public class EMOU:IEMOU
    {
        public  List<OrganizationalUnit> GetOrganizationalUnit(string name, Filter filter)
        {
            try
            {
                // The filter's numeric value is what reaches the business layer, so StartsWith
                // arrives as 1, and renumbering the enum would change the matching.
                return OUBL.GetOrganizationalUnit(name, Convert.ToByte(filter));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }

        public enum Filter
        {
            Contains = 0,
            StartsWith = 1,
            EndsWith = 2
        }
    }
}

/*
 * Passes organizational-unit lookups, by name and an optional byte filter, straight to OUDAL and
 * returns its list with no checks of its own.
 */
using System;
using System.Collections.Generic;
using SOLRINEX.EntitiesManagmentDAL;
using SOLRINEX.EntitiesManagment.Common;
using SOLRINEX.EntitiesManagment.Common.Entities;
using SOLRINEX.Common.Base;


namespace SOLRINEX.EntitiesManagmentBL
{
    public class OUBL
    {
        public static List<OrganizationalUnit> GetOrganizationalUnit(string name, Byte? filter)
        {
            return OUDAL.GetOrganizationalUnit(name, filter);
        }
    }
}

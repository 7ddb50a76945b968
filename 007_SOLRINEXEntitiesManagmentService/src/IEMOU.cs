/*
 * WCF service contract with one operation that returns organizational units for a name and an
 * EMOU.Filter.
 */
using System.Collections.Generic;
using System.ServiceModel;
using SOLRINEX.EntitiesManagment.Common.Entities;

namespace SOLRINEX.EntitiesManagment.Services
{
    [ServiceContract]
    public interface IEMOU
    {
        [OperationContract]
        List<OrganizationalUnit> GetOrganizationalUnit(string name, EMOU.Filter filter);
    }
}

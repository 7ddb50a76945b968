/*
 * Reads organizational-unit paths from the database through a LINQ to SQL data context. The
 * context is built from the Enterprise Library database entry "SC2". GetOrganizationalUnit creates
 * a fresh context for each call, runs the stored procedure and reads every row before the context
 * is disposed.
 */
namespace SOLRINEX.EntitiesManagmentDAL
{
    #region using directives

    using System.Collections.Generic;
    using System.Linq;
    using System.Configuration;

    using SOLRINEX.EntitiesManagment.Common.Entities;
    using SOLRINEX.Common.Base;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System.Data.SqlClient;
    using System.Data.Linq;
    using System.Diagnostics;
    using global::EntitiesManagmentDAL.Properties;

    #endregion

    public class OUDAL
    {

        #region Properties

        private static string ConnectionString
        {
            // The ConnectionStrings indexer returns null when no entry has this name, so this
            // getter then throws NullReferenceException.
            get { return System.Configuration.ConfigurationManager.ConnectionStrings["EntitiesManagmentDAL.Properties.SettingsDAL.MainConnectionString"].ConnectionString; }
        }

        #endregion

        #region Context Implementation

        private static OUDataContext GetOUDC()
        {
            // Takes its connection string from the Enterprise Library entry "SC2", not from the
            // ConnectionString property above.
            OUDataContext ret = new OUDataContext(DatabaseFactory.CreateDatabase("SC2").ConnectionString);
            return ret;
        }

        #endregion
        #region Queries Implementation

        public static List<OrganizationalUnit> GetOrganizationalUnit(string name, byte? filter)
        {
            using (OUDataContext context = GetOUDC())
            {
                try
                {
                    // ToList runs the procedure now, because the rows must be read before the
                    // using block disposes the context.
                    var ouList = context.spEMGetOUPath(name, filter).ToList<OrganizationalUnit>();
                    return ouList;
                }
                catch (SqlException sqe)
                {
                    // Only SqlException is wrapped, with 0 as the second argument; any other
                    // exception passes through unchanged.
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }

            }
        }


        #endregion


    } // end of class
} // end of namespace

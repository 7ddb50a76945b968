/*
 * Connects to the database through LINQ to SQL, exposing OrganizationalUnit rows both as a
 * queryable table and as the rows returned by the stored procedure dbo.spEMGetOUPath. The
 * parameterless constructor takes its connection string from application settings. The others take
 * a connection string or an open connection, and all but the last two share one static
 * attribute-based mapping source.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Reflection;


namespace SOLRINEX.EntitiesManagment.Common.Entities
{
    [Database(Name = "SafetyCenter2")]
    public class OUDataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// Shared by every instance built without an explicit mapping source, so the
        /// attribute-derived model is built once rather than once per context.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        #region Constructors

        //constructor OUDataContext
        public OUDataContext()
            : base(Common.Properties.Settings.Default.SafetyCenter2ConnectionString, mappingSource)
        {
        }

        //constructor OUDataContext
        public OUDataContext(string connection)
            : base(connection, mappingSource)
        {
        }

        //constructor OUDataContext
        public OUDataContext(System.Data.IDbConnection connection)
            : base(connection, mappingSource)
        {
        }

        //constructor OUDataContext
        public OUDataContext(string connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        //constructor OUDataContext
        public OUDataContext(System.Data.IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        #endregion

        #region Table Properties

        public Table<OrganizationalUnit> OrganizationalUnits
        {
            get
            {
                return this.GetTable<OrganizationalUnit>();
            }
        }
        #endregion

        #region store procedures

        /// <summary>
        /// The Function and Parameter attributes tie this method to the stored procedure and give
        /// each argument its SQL name and type.
        /// </summary>
        [Function(Name = "dbo.spEMGetOUPath")]
        public ISingleResult<OrganizationalUnit> spEMGetOUPath([Parameter(Name = "OUName", DbType = "NVarChar(50)")] string oUName, [Parameter(Name = "Filter", DbType = "TinyInt")] System.Nullable<byte> filter)
        {
            // ExecuteMethodCall reads this very method's attributes through reflection, so the
            // arguments passed here must stay in the same order as the method's parameters.
            IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), oUName, filter);
            return ((ISingleResult<OrganizationalUnit>)(result.ReturnValue));
        }
        #endregion
    }
}

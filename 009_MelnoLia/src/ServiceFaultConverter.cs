/*
 * Chooses a fault type in two steps: first by the exception's exact class name in a fixed table,
 * then, for a SqlException, by its error number. Any other exception keeps only its message.
 * Several exception classes share one fault type, so callers cannot tell them apart by type alone.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SOLRINEX.ServiceModel.Dispatcher;

namespace MelnoLia
{
    /// <summary>
    /// Turns an exception of the services into the ServiceFault their callers receive: its message, and the
    /// ServiceFaultType its exception class stands for (SOLRINEXException for the rest).
    /// </summary>
    public class ServiceFaultConverter : IExceptionToFaultConverter
    {
        /// <summary>
        /// Keys are simple type names compared exactly. A subclass of a listed exception is matched
        /// only if its own name is listed, and a same-named class from any namespace matches.
        /// </summary>
        private static readonly Dictionary<string, ServiceFaultType> FaultTypes = new Dictionary<string, ServiceFaultType>
        {
            { "NoSuchUnitIDException", ServiceFaultType.NoSuchUnitID },
            { "NonexistentDeviceException", ServiceFaultType.NoSuchUnitID },
            { "NoSuchTaskIdException", ServiceFaultType.NoSuchTask },
            { "NoSuchTaskTypeException", ServiceFaultType.NoSuchTask },
            { "NoSuchProfileException", ServiceFaultType.NoSuchProfile },
            { "NoSuchFWVersionException", ServiceFaultType.NoSuchVersion },
            { "NonexistentPackageVersionException", ServiceFaultType.NoSuchVersion },
            { "NonexistentDeviceVersionIDException", ServiceFaultType.NoSuchVersion },
            { "ParameterDoesNotExistOrNotWriteableException", ServiceFaultType.NoSuchParameter },
            { "EmptyParameterValueException", ServiceFaultType.NoSuchParameter },
            { "IMEIAlreadyRegisteredException", ServiceFaultType.IMEIAlreadyExist },
            { "NoSuchAdaptorException", ServiceFaultType.NoRecordExists },
            { "NonExistingIMEIException", ServiceFaultType.NoRecordExists },
            { "CertificateException", ServiceFaultType.CertificateError },
            { "ProfileAlreadyExistException", ServiceFaultType.UniqueKeyViolation },
            { "PackageAlreadyExistsException", ServiceFaultType.UniqueKeyViolation },
            { "UnitAdaptorConnectionExistsException", ServiceFaultType.UniqueKeyViolation }
        };

        public IFaultDetail ConvertExceptionToFaultDetail(Exception exception)
        {
            ServiceFaultType faultType;
            if (FaultTypes.TryGetValue(exception.GetType().Name, out faultType))
                return new ServiceFault(exception.Message, faultType);

            var sqlException = exception as SqlException;
            // Only numbers 2627 and 2601 are mapped here: 2627 gives PrimaryKeyViolation and 2601
            // gives UniqueKeyViolation. A SqlException with any other number falls through.
            if (sqlException != null && (sqlException.Number == 2627 || sqlException.Number == 2601))
                return new ServiceFault(exception.Message, sqlException.Number == 2627 ? ServiceFaultType.PrimaryKeyViolation : ServiceFaultType.UniqueKeyViolation);

            // The message-only ServiceFault covers everything unmatched above, e.g. an
            // ArgumentException or a SqlException with another number.
            return new ServiceFault(exception.Message);
        }
    }
}

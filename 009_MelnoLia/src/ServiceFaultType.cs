/// <summary>
/// Declared outside any namespace. Values are implicit from 0 in declaration order, so inserting a
/// member renumbers all the ones after it.
/// </summary>
public enum ServiceFaultType
{
    /// <summary>
    /// Value 0, which is also the default for an unset field.
    /// </summary>
    UnhandledException,

    // eNet packets
    NoSuchUnitID,
    UnitNotPermitted,
    RequestNotPermitted,
    IMEIAlreadyExist,
    UnitIDAlreadyExists,
    NoSuchTask,

    // Params
    NoSuchParameter,
        
    // Profiles
    NoSuchProfile,
        
    // FW Versions
    NoSuchVersion,

    // Server errors
    OtherTaskAlreadyInProgress,

    // Transactions errors
    GeneralServiceError,

    // Authentication errors
    CertificateError,

    // Database errors
    PrimaryKeyViolation,
    InvalidUserCredentials,
    UniqueKeyViolation,
    NoRecordExists,
    SOLRINEXException

}

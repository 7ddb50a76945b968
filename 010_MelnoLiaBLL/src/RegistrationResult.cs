/*
 * Six outcome codes, with Success first and so having value 0.
 */
namespace MelnoLia.BLL
{
    public enum RegistrationResult
    {
        Success,
        InvalidUnit,
        InvalidAdaptor,
        ConnectionExists,
        ConnectionDoesNotExist,
        EmptyRecordset
    }
}

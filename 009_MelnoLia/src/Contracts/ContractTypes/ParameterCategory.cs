/*
 * Parameter categories with fixed numeric values starting at zero.
 */
namespace MelnoLia.Contracts.ContractTypes
{
    public enum ParameterCategory
    {
        App = 0,
        System = 1,
        SystemProtected = 2,
    }
}

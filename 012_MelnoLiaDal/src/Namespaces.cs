// Namespaces the Dal's files import though nothing is used from them.
namespace MelnoLia.Common.Contracts.Clr
{
}

namespace MelnoLia.Common.Contracts.FaultContracts
{
}

namespace MelnoLia.Common.Utils
{
}

// A namespace ParameterRequests imports though nothing is used from it.
namespace MelnoLia.Entities
{
}

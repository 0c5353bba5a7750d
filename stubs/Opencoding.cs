// Stand-in for the Opencoding debug console: src/ only names its two namespaces.
namespace Opencoding.Console
{
}

namespace Opencoding.CommandHandlers
{
}

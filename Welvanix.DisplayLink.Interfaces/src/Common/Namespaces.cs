// Namespaces the programs import and from which they use nothing today. A namespace exists in
// an assembly only through a type, hence one empty marker class in each.
namespace Welvanix.DisplayLink.Interfaces
{
    internal static class NamespaceMarker { }
}

namespace Welvanix.DisplayLink.Interfaces.DataOutput
{
    internal static class NamespaceMarker { }
}

namespace Welvanix.DisplayLink.Interfaces.Lights
{
    internal static class NamespaceMarker { }
}

namespace Welvanix.DisplayLink.Interfaces.Common
{
    internal static class NamespaceMarker { }
}

namespace Welvanix.DisplayLink.Interfaces.Common.Extensions
{
    internal static class NamespaceMarker { }
}

// Stands in for CommunityToolkit.Maui namespaces the app imports without using anything from them
// (Media, Views, Extensions, Core.Extensions, Core.Primitives), so those using directives resolve.
namespace CommunityToolkit.Maui.Media { internal static class Namespace { } }
namespace CommunityToolkit.Maui.Views { internal static class Namespace { } }
namespace CommunityToolkit.Maui.Extensions { internal static class Namespace { } }
namespace CommunityToolkit.Maui.Core.Extensions { internal static class Namespace { } }
namespace CommunityToolkit.Maui.Core.Primitives { internal static class Namespace { } }

// Placeholders for plug-ins whose namespaces src/ imports but takes nothing from (pooling, localisation, stores,
// ad mediation, utilities, data editor, animation, serialization). A referenced assembly only makes a namespace known through a
// type in it, hence one internal marker type each.
namespace PathologicalGames { internal static class NamespacePlaceholder { } }
namespace I2.Loc { internal static class NamespacePlaceholder { } }
namespace Stores { internal static class NamespacePlaceholder { } }
namespace QUABETO.Ads { internal static class NamespacePlaceholder { } }
namespace Supyrb { internal static class NamespacePlaceholder { } }
namespace UsefulTypes { internal static class NamespacePlaceholder { } }
namespace GameDataEditor { internal static class NamespacePlaceholder { } }
namespace TNAnimation { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Serialization { internal static class NamespacePlaceholder { } }

/*
 * Namespaces that files import but from which they use no type. A using of a namespace that holds
 * no type does not compile, and an empty namespace declaration leaves nothing behind, so each one
 * holds a small internal marker class that nothing uses.
 */
namespace SelbeRio.Organizer { internal class NamespaceMarker { } }
namespace SelbeRio.Animation { internal class NamespaceMarker { } }
namespace SelbeRio.Reflection { internal class NamespaceMarker { } }
namespace SelbeRio.Interface.UI.DRM { internal class NamespaceMarker { } }
namespace SelbeRio.Video { internal class NamespaceMarker { } }
namespace SelbeRio.Story { internal class NamespaceMarker { } }
namespace SelbeRio.Localization { internal class NamespaceMarker { } }
namespace SelbeRio.Dialogs { internal class NamespaceMarker { } }
namespace Scripts.Model { internal class NamespaceMarker { } }

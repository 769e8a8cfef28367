// Stand-ins for the small plug-ins: the _2dxFX_Lightning sprite shader effect (enabled only), the
// Reorderable inspector attribute, and the namespaces the scripts name in usings but use nothing of.
using System;
using UnityEngine;

public class _2dxFX_Lightning : Behaviour { }

namespace SubjectNerd.Utilities
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReorderableAttribute : Attribute { }
}

namespace DigitalRuby.SoundManagerNamespace { internal static class NamespaceMarker { } }
namespace DigitalRuby.FlareSuite { internal static class NamespaceMarker { } }
namespace DigitalRuby.LightningBolt { internal static class NamespaceMarker { } }
namespace MoreMountains.NiceVibrations { internal static class NamespaceMarker { } }
namespace Stores { internal static class NamespaceMarker { } }
namespace Stores.common { internal static class NamespaceMarker { } }
namespace Nornerel.IO { internal static class NamespaceMarker { } }

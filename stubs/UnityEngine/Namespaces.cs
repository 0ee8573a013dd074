// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
// Sub-namespaces the game imports without using any of their types: each holds one internal
// placeholder so that the using directives are valid.

namespace UnityEngine.Assertions
{
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.UI
{
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Events
{
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Analytics
{
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Networking
{
	internal static class NamespacePlaceholder { }
}

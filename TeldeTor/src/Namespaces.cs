// Namespaces that files import without using anything from them. Another assembly sees a namespace
// only when it holds a type, so TeldeTor.Serialize, imported by the plug-in, holds an empty one.
namespace TeldeTor.IO { }
namespace TeldeTor.Transport { }
namespace TeldeTor.Serialize { internal static class NamespaceMarker { } }

// Namespaces that files import without using anything from them.
namespace TeldeTor.IO { }
namespace TeldeTor.Transport { }
namespace TeldeTor.Serialize { }

// Stand-ins for the DoozyUI and TextMesh Pro plug-ins and for UnityEngine.Networking: the scripts only
// name these namespaces in `using`, and a namespace exists for them only while it holds a type.
namespace DoozyUI { internal class Placeholder { } }
namespace TMPro { internal class Placeholder { } }
namespace UnityEngine.Networking { internal class Placeholder { } }

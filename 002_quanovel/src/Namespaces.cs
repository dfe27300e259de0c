// Namespaces that the library's files import and use nothing from (the engine's SceneManagement
// among them, which the Unity stand-in may not hold yet).
namespace IndependentStream { }
namespace quanovel.OPERATION { }
namespace quanovel.STREAM.BINARY { }
namespace UnityEngine.SceneManagement { }

// Namespaces that the library's files import and use nothing from.
namespace IndependentStream { }
namespace quanovel.OPERATION { }
namespace quanovel.STREAM.BINARY { }

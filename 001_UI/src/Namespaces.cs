// Namespaces that files of the game import without using anything from them.
namespace EUtility { }
namespace RCCWrapper { }
namespace Entity { }
namespace MobileStaffRoll { }
namespace MysteryTourStage { }
namespace Sprites { }
namespace WrittenVariableData { }

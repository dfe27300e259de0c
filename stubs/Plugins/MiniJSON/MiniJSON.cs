// Stand-in for the MiniJSON namespace (a third-party JSON helper): two game files import it and use nothing from
// it; a namespace exists for them only while it holds a type.
namespace MiniJSON
{
	internal static class Json
	{
	}
}

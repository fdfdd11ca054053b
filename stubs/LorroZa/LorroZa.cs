// Stand-in for the LorroZa library's custom iterators: the game's files only name its namespace
// (LorroZa.CustomIters) in a using directive.
namespace LorroZa.CustomIters
{
	public static class CustomItersNamespace { }
}

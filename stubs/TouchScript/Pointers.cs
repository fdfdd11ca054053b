// Stand-in for TouchScript's pointers (TouchScript.Pointers): the game's files only name the
// namespace in a using directive.
namespace TouchScript.Pointers
{
	public static class PointersNamespace { }
}

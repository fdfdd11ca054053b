// Stand-in for the Lean plug-in: the game's files only name its namespace in a using directive.
namespace Lean
{
	public static class LeanNamespace { }
}

// Stand-in for the TransitionData library: the game's files only name its namespace in a using directive.
namespace TransitionData
{
	public static class TransitionDataNamespace { }
}

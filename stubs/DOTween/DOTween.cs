// Stand-in for the DOTween plug-in: the game's files only name its namespace in a using directive.
namespace DG.Tweening
{
	public static class DOTweenNamespace { }
}

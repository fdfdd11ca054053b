// Stand-in for the StrangeIoC framework: the game's files only name strange.extensions.mediation.impl in a using directive.
namespace strange.extensions.mediation.impl
{
	public static class MediationNamespace { }
}

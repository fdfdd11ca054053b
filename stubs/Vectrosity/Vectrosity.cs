// Stand-in for the Vectrosity line-drawing plug-in: the game's files only name its namespace in a using
// directive.
namespace Vectrosity
{
	public static class VectrosityNamespace { }
}

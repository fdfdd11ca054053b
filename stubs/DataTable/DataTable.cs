// Stand-in for the DataTable library: the game's files only name its namespace in a using directive.
namespace DataTable
{
	public static class DataTableNamespace { }
}

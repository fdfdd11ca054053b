namespace DataTable
{
    /// <summary>
    /// The namespace of the game's data tables; the built files only import it.
    /// </summary>
    public static class DataTableNamespace
    {
    }
}

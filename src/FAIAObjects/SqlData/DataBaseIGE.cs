namespace FAIAObjects.SqlData
{
    /// <summary>
    /// Type of the accounting databases: a data folder read through OLE DB, or SQL Server 2005.
    /// </summary>
    public enum DataBaseIGE
    {
        None,
        AccessOleDB,
        SqlServer2005
    }
}

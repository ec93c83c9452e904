public class Helper2
{
    /// <summary>
    /// 分页SQL：one page of a query that carries "row_number() over (...) as rowindex"
    /// </summary>
    public static string PrepareSql(string sql, int currentPage, int pageSize, ref int n)
    {
        n = (currentPage - 1) * pageSize;
        return " select * from (" + sql + ") as paged where rowindex > " + n + " and rowindex <= " + (n + pageSize) + " order by rowindex ";
    }
}

namespace DNHelper
{
}

/*
 * Finds the signed-in user's row in users_users by identity name and exposes its uid, display
 * name, login name and roles. The row is read once per request and cached in HttpContext.Items, so
 * later properties reuse it. For an anonymous request or an unknown name the row is null, and the
 * properties fall back to 0, null, "Anonymous" or an empty role string.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>
/// 当前用户：the signed-in identity (Forms sign-in by login name) and its row in users_users
/// </summary>
public class UserHelper
{
    private static DataRow User
    {
        get
        {
            HttpContext context = HttpContext.Current;
            if (context.User == null || !context.User.Identity.IsAuthenticated) return null;
            // This tests Contains rather than null, because a name with no row caches null and
            // must not be queried again within the same request.
            if (!context.Items.Contains("users_users"))
            {
                DataTable dt = DBHelper.Instance.ExeDataSet("select uid, username, displayname, roles from users_users where username=@username",
                    new SqlParameter[] { new SqlParameter("@username", context.User.Identity.Name) }).Tables[0];
                context.Items["users_users"] = dt.Rows.Count > 0 ? dt.Rows[0] : null;
            }
            return context.Items["users_users"] as DataRow;
        }
    }

    public static bool IsAuth
    {
        get { return User != null; }
    }

    public static int GetUserId
    {
        get { return User == null ? 0 : int.Parse(User["uid"].ToString()); }
    }

    public static string GetUserName
    {
        get { return User == null ? null : User["displayname"].ToString(); }
    }

    public static string GetLoginName
    {
        get { return User == null ? "Anonymous" : User["username"].ToString(); }
    }

    /// <summary>
    /// 角色，以;分隔
    /// </summary>
    public static string Role
    {
        get { return User == null ? "" : User["roles"].ToString(); }
    }

    public static bool IsInRole(string role)
    {
        // Roles are lowercased and trimmed before comparing, and empty entries never match. For
        // example, with roles "Admin; editor", IsInRole(" EDITOR") is true.
        foreach (string r in Role.ToLower().Split(';'))
        {
            if (r.Trim() != "" && r.Trim() == role.ToLower().Trim()) return true;
        }
        return false;
    }

    public static bool IsInAnyRoles(string roles)
    {
        // Either ';' or ',' may separate the names, and one match is enough. For example, "a,b"
        // against roles "b" gives true.
        foreach (string role in roles.Split(';', ','))
        {
            if (IsInRole(role)) return true;
        }
        return false;
    }
}

using System.Web;

public class EdocHelper
{
    /// <summary>
    /// 编辑模式：Session["edit"], set by op.aspx?op=1 and cleared by op.aspx?op=0
    /// </summary>
    public static bool isedit
    {
        get { return HttpContext.Current.Session != null && (HttpContext.Current.Session["edit"] as string) == "1"; }
    }
}

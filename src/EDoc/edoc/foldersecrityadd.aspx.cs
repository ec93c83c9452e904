/*
 * Grants a right on a folder to each name typed in txt_user. The folder, role type and security
 * type come from the query string, and the right level comes from the radio list. One SQL batch is
 * built with an if-exists block per name and run in a single call. The parent page is then
 * reloaded.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
namespace edoc.edoc
{
    public partial class foldersecrityadd : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }


        protected void Add_Click(object sender, EventArgs e)
        {
            string sql = "";
            string treeid = Request.QueryString["treeid"];
            string roletype = Request.QueryString["roletype"];
            string sectype = Request.QueryString["sectype"] ?? "";
            // A radio option must be selected; SelectedItem is null otherwise.
            string attribute = rpt_roletype.SelectedItem.Value;
            // Semicolons are treated as commas: "a;b,,c" splits into "a", "b", "" and "c", and the
            // empty entry is skipped below.
            string[] username = txt_user.Text.Replace(";",",").Split(',');
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@treeid", treeid ?? ""));
            parameters.Add(new SqlParameter("@roletype", roletype ?? ""));
            parameters.Add(new SqlParameter("@attribute", attribute));
            parameters.Add(new SqlParameter("@sectype", sectype));
            // Counts only non-empty names, so the parameters run @name0, @name1 and so on without
            // gaps.
            int index = 0;
            foreach (string name in username)
            {
                if (name != "")
                {
                    string nameParam = "@name" + index;
                    parameters.Add(new SqlParameter(nameParam, name));
                    index++;
                    // The existence check matches all five columns, so the same name with another
                    // right level gets its own row.
                    sql = sql + "  if(not exists(select * from edoc_foldersecurity where (treeid=@treeid and attribute=@attribute and name=" + nameParam + " and roletype=@roletype and sectype=@sectype ))) ";
                    sql = sql + " begin";
                    sql = sql + "  insert into edoc_foldersecurity(treeid,roletype,name,attribute,sectype) values (@treeid , @roletype," + nameParam + " , @attribute,@sectype ) ";
                    sql = sql + " end";
                    sql = sql + " else";
                    sql = sql + " begin";
                    // The update writes back the values it matched on, so an existing row keeps
                    // its content.
                    sql = sql + "  update edoc_foldersecurity set  roletype=@roletype, name=" + nameParam + ",attribute=@attribute where (treeid=@treeid and roletype=@roletype and name=" + nameParam + " and attribute=@attribute and sectype=@sectype )  ";
                    sql = sql + " end; ";
                }
            }


            // When every name is empty, nothing runs and no reload script is sent.
            if (sql != "")
            {
                DBHelper.Instance.ExeNonquery(sql, parameters.ToArray());
                this.Page.RegisterClientScriptBlock("abc", "<script>parent.location.reload();layer.closeAll();</script>");
            }
            // The permission cache is cleared whether or not anything was written.
            Cache.Remove("edoc_foldersecurity");
        }
    }
}

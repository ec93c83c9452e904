/*
 * A picker dialog that lists roles or users, per the "type" query value, in the left list of a
 * mover control. Page_Load fills the unfiltered list once, and Search_Click refills it with a
 * filter. btn_add_Click joins the values moved to the right side and passes them to parent.SetUser
 * before closing the layer dialog. The right list is the only state carried from picking to
 * returning.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.DirectoryServices;
namespace Portal.Portals
{
    public partial class Popup : System.Web.UI.Page
    {
        public bool ismulti = true;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BhMover1.LeftItems.Clear();
              

                SearchAD(string.Empty, Request.QueryString["type"]  );
              

            }
        }
        protected void btn_add_Click(object sender, EventArgs e)
        {
            // Only the left list is cleared; the right list is read below.
            BhMover1.LeftItems.Clear();
            string strRightItems = "";
            foreach (ListItem li in BhMover1.RightItems)
            {
                // Each value is followed by "#": picks "u1" and "u2" give "u1#u2#".
                strRightItems = strRightItems + li.Value + "#";
            }
            string js = "";
            // JavaScriptStringEncode escapes quotes so the joined values fit inside the quoted
            // script argument.
            js = "<script>parent.SetUser('" + HttpUtility.JavaScriptStringEncode(strRightItems) + "'); var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index);</script>";
            Page.RegisterStartupScript("returnvalue", js);

        }

        protected void Search_Click(object sender, EventArgs e)
        {
            BhMover1.LeftItems.Clear();
            SearchAD(txtAD.Text ,Request.QueryString["type"] );
        }


        /// <summary>
        /// The branches test the query-string type directly. Any value other than "group" or "user"
        /// leaves both lists empty.
        /// </summary>
        private void SearchAD(string searchkey,string  type)
        {
            string text = "";
            string value = "";
            BhMover1.LeftItems.Clear();
            // The right list is cleared too, so a new search drops earlier picks.
            BhMover1.RightItems.Clear();

            // The search key is capped at 30 characters.
            if (searchkey.Length > 30) searchkey = searchkey.Substring(0, 30);

            if (Request.QueryString["type"] == "group")
            {

                DataSet ds = new DataSet();
                if (searchkey == "")
                {
                    ds = DBHelper.Instance.ExeDataSet(" select rolename as name from users_roles order by rolename asc ");
                }
                else
                {
                    // Quotes are doubled, and the key may match anywhere in the role name.
                    ds = DBHelper.Instance.ExeDataSet(" select rolename as name from users_roles where rolename like '%" + searchkey.Replace("'", "''") + "%'  order by rolename asc");
                }



                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    text = dr["name"].ToString();
                    value = dr["name"].ToString();
                  

                    BhMover1.LeftItems.Add(new ListItem(text, value));
                }

                
            }

            if (Request.QueryString["type"] == "user")
            {
                DataSet ds = new DataSet();
                if (searchkey == "")
                {
                    ds = DBHelper.Instance.ExeDataSet(" select username,displayname,Department,tel,email,staffcode,uid from users_users order by displayname asc ");
                }
                else
                {
                    // The key is matched against username and displayname joined together: "abc" +
                    // "Def" gives "abcDef", so "cD" also matches.
                    ds = DBHelper.Instance.ExeDataSet(" select username,displayname,Department,tel,email,staffcode,uid  from users_users where username+displayname like '%" + searchkey.Replace("'", "''") + "%' order by displayname asc  ");
                }



                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // The label joins display name, user name and department in full-width
                    // brackets, and the returned value is the user name alone.
                    text = dr["DisplayName"].ToString()  + dr["username"].ToString()  + "（"+dr["Department"] +"）";
                    value = dr["username"].ToString(); 
                 

                    BhMover1.LeftItems.Add(new ListItem(text, value));
                }

            }

          
        }
    }
}

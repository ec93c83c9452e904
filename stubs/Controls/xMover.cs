// Stand-in for the third-party Dotnetcms.Controls.xMover server control (not available here):
// two lists, LeftItems and RightItems; the browser moves items between them and keeps the right list
// in a hidden field, from which RightItems is read back on postback.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dotnetcms.Controls
{
    /// <summary>
    /// Renders LeftItems and RightItems as two multi-select lists; the button script moves selected
    /// options and writes one text-tab-value line per right-hand option into a hidden field, from
    /// which LoadPostData rebuilds RightItems on postback, skipping lines whose tab is missing or
    /// first.
    /// </summary>
    public class xMover : WebControl, IPostBackDataHandler
    {
        public ListItemCollection LeftItems = new ListItemCollection();
        public ListItemCollection RightItems = new ListItemCollection();

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            RightItems.Clear();
            foreach (string item in (postCollection[UniqueID] ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int tab = item.IndexOf('\t');
                if (tab > 0) RightItems.Add(new ListItem(item.Substring(0, tab), item.Substring(tab + 1)));
            }
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter writer)
        {
            string id = ClientID, state = "";
            foreach (ListItem li in RightItems) state += li.Text + "\t" + li.Value + "\n";
            writer.Write("<table><tr><td>" + List(id + "_left", LeftItems) + "</td><td>");
            writer.Write("<input type=\"button\" value=\"&gt;&gt;\" onclick=\"xMoverMove('" + id + "','left','right')\" /><br/>");
            writer.Write("<input type=\"button\" value=\"&lt;&lt;\" onclick=\"xMoverMove('" + id + "','right','left')\" />");
            writer.Write("</td><td>" + List(id + "_right", RightItems) + "</td></tr></table>");
            writer.Write("<input type=\"hidden\" id=\"" + id + "\" name=\"" + UniqueID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(state) + "\" />");
            writer.Write("<script>function xMoverMove(id, from, to) { var f = document.getElementById(id + '_' + from), t = document.getElementById(id + '_' + to), s = '';"
                + " for (var i = f.options.length - 1; i >= 0; i--) if (f.options[i].selected) t.appendChild(f.options[i]);"
                + " var r = document.getElementById(id + '_right'); for (var j = 0; j < r.options.length; j++) s += r.options[j].text + '\\t' + r.options[j].value + '\\n';"
                + " document.getElementById(id).value = s; }</script>");
        }

        private static string List(string id, ListItemCollection items)
        {
            string html = "<select multiple=\"multiple\" size=\"15\" style=\"width:260px\" id=\"" + id + "\">";
            foreach (ListItem li in items)
                html += "<option value=\"" + HttpUtility.HtmlAttributeEncode(li.Value) + "\">" + HttpUtility.HtmlEncode(li.Text) + "</option>";
            return html + "</select>";
        }
    }
}

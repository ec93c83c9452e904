/*
 * Seeds a PostgreSQL database with users, a folder tree, folder rights and documents, and drives
 * the site over HTTP the way a signed-in browser would. Site is the shared fixture of the "site"
 * collection. Its constructor writes every row through Scalar, and Id maps each login, folder name
 * and document file name to the id that its insert returned. Browser keeps cookies and never
 * follows redirects, so a test sees each 302 itself. A test loads a page with Html, and Send then
 * rebuilds that page's Web Forms fields from the markup, overrides some of them and posts them
 * back.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EDoc.Tests;

/// <summary>
/// Tests in this collection share one Site instance, so the seeding in its constructor runs once
/// for the whole collection.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>
/// The running site (test.sh): the real web root on 8080 and, on 8081, the tests' copy whose
/// edoc.master pages name basic.master. Seeds PostgreSQL before the first request, since the site caches
/// folders and rights.
/// </summary>
public class Site
{
    public const string Real = "http://127.0.0.1:8080", Copy = "http://127.0.0.1:8081";
    private const string Pg = "Host=127.0.0.1;Port=5433;Username=postgres;Database=edoc";
    /// <summary>
    /// Logins, folder names and document file names all share this one map, so Doc and Right can
    /// only find the right id when these names are distinct.
    /// </summary>
    public readonly Dictionary<string, int> Id = new();

    public Site()
    {
        Exec("insert into users_roles(rolename) values ('editors')");
        foreach (var (login, name, dept, roles) in new[] { ("alice", "Alice", "Sales", ""), ("bob", "Bob", "Dev", "editors"),
                     ("carol", "Carol Wang", "HR", ""), ("power", "Power", "IT", "powerusers") })
            Id[login] = (int)Scalar("insert into users_users(username,displayname,department,roles) values($1,$2,$3,$4) returning uid", login, name, dept, roles);
        // The admin user is not inserted here but read back, so the database must already contain
        // it before the constructor runs.
        Id["admin"] = (int)Scalar("select uid from users_users where username='admin'");
        // Parent 0 marks a root folder. Each call records the new id under the folder's name, so
        // the next line can look up the parent it just created.
        Folder("Projects", 0, "项目文档说明");
        Folder("Alpha", Id["Projects"]);
        Folder("Beta", Id["Alpha"]);
        Folder("Gamma", Id["Projects"]);
        Folder("Pictures", 0);
        Folder("Pics2021", Id["Pictures"]);
        Folder("Secured", 0);
        // Roletype -1 writes no right row (see the guard below). Every secured folder still gets
        // an admin-owned file, e.g. ByRole gets secret-ByRole.txt containing "secret ByRole".
        foreach (var (folder, roletype, name, attribute) in new[] { ("ByUser", 0, "alice", "user"), ("ByRole", 0, "editors", "group"),
                     ("Everyone", 0, "everyone", "group"), ("Authenticated", 0, "authenticated", "group"), ("Nobody", -1, "", ""),
                     ("Designed", 2, "bob", "user"), ("Written", 1, "bob", "user"), ("Revoked", 0, "alice", "user") })
        {
            Folder(folder, Id["Secured"]);
            if (roletype >= 0) Right(Id[folder], roletype, name, attribute);
            Doc(folder, "admin", "secret-" + folder + ".txt", Bytes("secret " + folder));
        }
        // The "00" format pads the number: i=3 gives doc03.txt with the content "doc3".
        for (int i = 1; i <= 12; i++) Doc("Alpha", "alice", $"doc{i:00}.txt", Bytes("doc" + i));
        // Only these documents get preview bytes; every other Doc call leaves the preview null.
        foreach (var name in new[] { "pic1.jpg", "pic2.jpg", "pic3.jpg" }) Doc("Pictures", "alice", name, Bytes(name), Bytes("preview " + name));
    }

    public static byte[] Bytes(string text) => System.Text.Encoding.UTF8.GetBytes(text);

    /// <summary>
    /// Inserts a folder and then stores its path, which includes its own id: a root folder with id
    /// 5 gets ".5.", and a child with id 7 under it gets ".5.7.".
    /// </summary>
    public int Folder(string name, int parent, string note = "")
    {
        int id = (int)Scalar("insert into edoc_folder(foldername,parentid,note) values($1,$2,$3) returning id", name, parent, note);
        // The parent's path must already be set, so parents have to be created before their
        // children.
        string parentPath = parent == 0 ? "." : (string)Scalar("select path from edoc_folder where id=$1", parent);
        Exec("update edoc_folder set path=$1 where id=$2", parentPath + id + ".", id);
        return Id[name] = id;
    }

    public void Right(int treeid, int roletype, string name, string attribute) =>
        Exec("insert into edoc_foldersecurity(treeid,roletype,name,attribute,sectype) values($1,$2,$3,$4,'')", treeid, roletype, name, attribute);

    /// <summary>A document in the named folder, owned by the named user; its id is kept under its file name.</summary>
    public int Doc(string folder, string owner, string filename, byte[] bytes, byte[] preview = null, string note = "")
    {
        // The extension is stored without its dot: "pic1.jpg" gives "jpg", and a name with no
        // extension gives an empty string.
        string ext = Path.GetExtension(filename).TrimStart('.');
        // Content type, size and guid are fixed values. A null preview is passed as DBNull.Value,
        // so it is written as SQL NULL.
        return Id[filename] = (int)Scalar(@"insert into edoc_docs(treeid,uid,username,filename,ext,length,contenttype,docs,previewdocs,size,guid,note)
            values($1,$2,$3,$4,$5,$6,'text/plain',$7,$8,1,'g',$9) returning id",
            Id[folder], Id[owner], owner, filename, ext, bytes.Length, bytes, (object)preview ?? DBNull.Value, note);
    }

    /// <summary>
    /// Opens a fresh connection for each call. The args bind in order to $1, $2 and so on, and the
    /// result is the first column of the first row. Exec simply discards that result.
    /// </summary>
    public static object Scalar(string sql, params object[] args)
    {
        using var pg = new NpgsqlConnection(Pg);
        pg.Open();
        using var cmd = new NpgsqlCommand(sql, pg);
        foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a });
        return cmd.ExecuteScalar();
    }

    public static void Exec(string sql, params object[] args) => Scalar(sql, args);
}

/// <summary>A browser of the site: keeps its cookies, follows no redirect, posts Web Forms back.</summary>
public class Browser
{
    private readonly HttpClient _http;
    public string Last;

    public Browser(string site = Site.Copy)
    {
        // The cookie container keeps the session cookie set at login. With redirects off, a
        // successful post returns its 302 instead of the page it points to.
        _http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(site) };
    }

    /// <summary>
    /// Loads the login page first so that its hidden state fields go back with the post; a 302
    /// Found is taken as a successful sign-in.
    /// </summary>
    public static Browser SignedIn(string login, string site = Site.Copy)
    {
        var b = new Browser(site);
        var r = b.Post("/login.aspx", b.Html("/login.aspx"), ("txt_login", login), ("btn_login", "x"));
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        return b;
    }

    public HttpResponseMessage Get(string url, string referer = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        // A relative referer is resolved against the site's base address.
        if (referer != null) request.Headers.Referrer = new Uri(_http.BaseAddress, referer);
        return _http.Send(request);
    }

    public byte[] Bytes(string url) => Get(url).Content.ReadAsByteArrayAsync().Result;

    public string Html(string url)
    {
        var r = Get(url);
        // The body is stored before the assertion, so a failed status message can include the
        // page.
        Last = r.Content.ReadAsStringAsync().Result;
        Assert.True(r.StatusCode == HttpStatusCode.OK, url + " answered " + r.StatusCode + "\n" + Last);
        return Last;
    }

    /// <summary>Posts the page's form back: its hidden, text, checked, textarea and selected values, then the given fields (named by control ID).</summary>
    public HttpResponseMessage Post(string url, string page, params (string Id, string Value)[] fields) => Send(url, page, null, fields);

    /// <summary>
    /// Gathers values in a fixed order: inputs, then textareas, then selects, then the given
    /// fields, which replace any value with the same name. If a file is given, the form is sent as
    /// multipart; otherwise it is URL-encoded.
    /// </summary>
    public HttpResponseMessage Send(string url, string page, (string Id, string Name, byte[] Bytes)? file, params (string Id, string Value)[] fields)
    {
        var values = new List<KeyValuePair<string, string>>();
        foreach (Match m in Regex.Matches(page, "<input[^>]*>"))
        {
            string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
            // An input counts as checked if any checked= attribute appears anywhere in the tag.
            bool isChecked = m.Value.Contains("checked=");
            if (name != null && (type == "hidden" || type == "text" || ((type == "radio" || type == "checkbox") && isChecked)))
                values.Add(new(name, Attr(m.Value, "value") ?? ""));
        }
        foreach (Match m in Regex.Matches(page, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            values.Add(new(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'))));
        foreach (Match m in Regex.Matches(page, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            // Only an option written exactly as selected="selected" before value counts; a select
            // with no such option contributes nothing.
            var selected = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (selected.Success) values.Add(new(m.Groups[1].Value, WebUtility.HtmlDecode(selected.Groups[1].Value)));
        }
        foreach (var (id, value) in fields)
        {
            string name = NameOf(page, id);
            // Removing the old entry makes the field replace the page's value instead of being
            // sent twice.
            values.RemoveAll(v => v.Key == name);
            values.Add(new(name, value));
        }
        HttpContent content;
        if (file == null) content = new FormUrlEncodedContent(values);
        else
        {
            var multipart = new MultipartFormDataContent();
            foreach (var v in values) multipart.Add(new StringContent(v.Value), v.Key);
            var bytes = new ByteArrayContent(file.Value.Bytes);
            bytes.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            bytes.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = $"\"{NameOf(page, file.Value.Id)}\"", FileName = $"\"{file.Value.Name}\"" };
            multipart.Add(bytes);
            content = multipart;
        }
        var r = _http.PostAsync(url, content).Result;
        Last = r.Content.ReadAsStringAsync().Result;
        return r;
    }

    /// <summary>
    /// Ids starting with "__" are used as they are. Otherwise it takes the first name attribute
    /// that is either the id or ends in "$" plus the id: on a page with
    /// name="ctl00$main$btn_login", "btn_login" gives "ctl00$main$btn_login". If no name matches,
    /// it falls back to the id.
    /// </summary>
    private static string NameOf(string page, string id)
    {
        if (id.StartsWith("__")) return id;
        var m = Regex.Match(page, "name=\"([^\"]*\\$)?" + Regex.Escape(id) + "\"");
        return m.Success ? m.Groups[1].Value + id : id;
    }

    private static string Attr(string tag, string name)
    {
        // Only matches double-quoted values preceded by whitespace; a missing attribute returns
        // null.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}

/*
 * Exercises the access rules and failure paths of the running site, using Browser sessions for the
 * pages and Site.Scalar or Site.Exec for direct reads and writes to the database. Tests check both
 * what a page returns and what ended up in the tables, so a page that looks right but writes the
 * wrong row still fails. The class shares the Site fixture of the "site" collection with
 * ScreenTests, and rows added here are not removed afterwards. Id turns a seeded name into its id,
 * and As gives an anonymous browser for a null login.
 */
using System.Net;
using Xunit;

namespace EDoc.Tests;

/// <summary>The rules, branches and error paths that the screens rest on.</summary>
[Collection("site")]
public class RuleTests
{
    /// <summary>
    /// xUnit hands the same instance to every class in the "site" collection.
    /// </summary>
    private readonly Site _site;
    public RuleTests(Site site) { _site = site; }
    /// <summary>
    /// The fixture's Id map holds folders, documents and users alike, for example "Beta",
    /// "secret-Revoked.txt" and "alice".
    /// </summary>
    private int Id(string name) => _site.Id[name];
    /// <summary>
    /// A null login in the theory data stands for an anonymous visitor, so no sign-in is made.
    /// </summary>
    private static Browser As(string login) => login == null ? new Browser() : Browser.SignedIn(login);

    /// <summary>
    /// Each seeded folder holds a file secret-&lt;folder&gt;.txt whose bytes are "secret
    /// &lt;folder&gt;". Each row pairs a login with a folder and says whether that login may read
    /// it: carol may read Everyone but not Nobody, while power may read even Nobody.
    /// </summary>
    [Theory]
    [InlineData("alice", "ByUser", true)]
    [InlineData("bob", "ByRole", true)]
    [InlineData("bob", "Written", true)]
    [InlineData("bob", "Designed", true)]
    [InlineData("carol", "Everyone", true)]
    [InlineData("carol", "Authenticated", true)]
    [InlineData("power", "Nobody", true)]
    [InlineData("carol", "Nobody", false)]
    [InlineData(null, "Everyone", true)]
    [InlineData(null, "Authenticated", false)]
    public void Binn_ServesBytesOnlyToWhoMayReadTheFolder(string login, string folder, bool allowed)
    {
        var r = As(login).Get($"/edoc/binn.ashx?id={Id("secret-" + folder + ".txt")}&guid=g");
        byte[] body = r.Content.ReadAsByteArrayAsync().Result;
        // The body and the status must both agree with the expected outcome, so a denial served
        // with status 200 still fails, and so does a 200 that returns other bytes.
        Assert.Equal(allowed, body.SequenceEqual(Site.Bytes("secret " + folder)));
        Assert.Equal(allowed, r.StatusCode == HttpStatusCode.OK);
    }

    /// <summary>
    /// bob may design Designed but only write Written, and carol has no right on Nobody. Only the
    /// designer case may change a document that admin owns.
    /// </summary>
    [Theory]
    [InlineData("bob", "Designed", true)]
    [InlineData("bob", "Written", false)]
    [InlineData("carol", "Nobody", false)]
    public void UpdateRenameAndDelete_NeedTheOwnerOrADesignerOfTheFolder(string login, string folder, bool allowed)
    {
        string name = $"guarded-{login}-{folder}.txt";
        // admin owns the document, so the login is never its owner and only a folder right can
        // allow the change. The name includes the case so each case gets its own row.
        int doc = _site.Doc(folder, "admin", name, Site.Bytes("g"));
        var b = Browser.SignedIn(login);
        // When the user may not update, the form's controls are rendered disabled.
        string page = b.Html($"/edoc/UpdateDoc.aspx?id={doc}");
        Assert.Equal(allowed, !page.Contains("disabled=\"disabled\""));
        // This form comes from a document the user owns, so its controls are enabled. Posting it
        // to the guarded document tests the check on the server rather than the disabled markup.
        string own = b.Html($"/edoc/UpdateDoc.aspx?id={_site.Doc("Gamma", login, "own-" + name, Site.Bytes("o"))}");
        b.Send($"/edoc/UpdateDoc.aspx?id={doc}", own, ("f1", "v2.txt", Site.Bytes("v2")), ("Button1", "x"));
        Assert.Equal(allowed ? "v2.txt" : name, Site.Scalar("select filename from edoc_docs where id=$1", doc));
        // A refused rename must leave the filename as it was after the update step.
        b.Get($"/edoc/ajax/doc_op.aspx?id={doc}&t=rename&newname=renamed.txt");
        Assert.Equal(allowed ? "renamed.txt" : name, Site.Scalar("select filename from edoc_docs where id=$1", doc));
        // Delete is tried by POST and then by GET. An allowed user ends at isdelete 1 if either
        // call succeeds, and a refused user stays at 0 only if both are turned down.
        b.Post($"/edoc/ajax/doc_op.aspx?id={doc}&t=del", "", ("__EVENTTARGET", ""));
        b.Get($"/edoc/ajax/doc_op.aspx?id={doc}&t=del");
        Assert.Equal(allowed ? 1 : 0, Site.Scalar("select isdelete from edoc_docs where id=$1", doc));
    }

    [Fact]
    public void UpdateDoc_RefusesATypeOutsideTheAllowListAndAnEmptyUpload()
    {
        int doc = _site.Doc("Gamma", "alice", "keep.txt", Site.Bytes("keep"));
        var b = Browser.SignedIn("alice");
        string url = $"/edoc/UpdateDoc.aspx?id={doc}";
        // The allow-list rejects .exe with a message that names the extension.
        b.Send(url, b.Html(url), ("f1", "virus.exe", Site.Bytes("MZ")), ("Button1", "x"));
        Assert.Contains("禁止上传.exe类型的文件", b.Last);
        // An empty filename with no bytes counts as no file chosen.
        b.Send(url, b.Html(url), ("f1", "", new byte[0]), ("Button1", "x"));
        Assert.Contains("请选择文件", b.Last);
        // Neither refusal may rename the document or write a docs_logs row; a successful update
        // writes the old version to docs_logs.
        Assert.Equal("keep.txt", Site.Scalar("select filename from edoc_docs where id=$1", doc));
        Assert.Equal(0L, Site.Scalar("select count(*) from docs_logs where docid=$1", doc));
    }

    [Fact]
    public void NewPage_AddsATopFolderEditsAndDeletes()
    {
        var b = Browser.SignedIn("admin");
        string add = "/edoc/NewPage.aspx?action=add&treeid=0";
        b.Post(add, b.Html(add), ("txt_foldername", "Omega"), ("btn_Submit", "x"));
        int id = (int)Site.Scalar("select id from edoc_folder where foldername='Omega'");
        // A folder added under treeid 0 becomes a top folder whose path is its own id wrapped in
        // dots; id 41 gives ".41.".
        Assert.Equal($".{id}.", Site.Scalar("select path from edoc_folder where id=$1", id));
        string edit = $"/edoc/NewPage.aspx?action=edit&treeid={id}";
        b.Post(edit, b.Html(edit), ("txt_newfoldername2", "Omega2"), ("txt_note2", "renamed"), ("btn_edit", "x"));
        Assert.Equal("renamed", Site.Scalar("select note from edoc_folder where id=$1 and foldername='Omega2'", id));
        string del = $"/edoc/NewPage.aspx?action=del&treeid={id}";
        b.Post(del, b.Html(del), ("btn_del", "x"));
        // Deleting only sets isdelete, and the flagged folder then disappears from docs.aspx.
        Assert.Equal(1, Site.Scalar("select isdelete from edoc_folder where id=$1", id));
        Assert.DoesNotContain(">Omega2<", b.Html("/edoc/docs.aspx"));
    }

    [Fact]
    public void NewPage_MoveRewritesThePathsBelowAndRefusesAMoveIntoItselfOrBelow()
    {
        // Beta is seeded under Alpha, and Zeta is created below Beta. Moving Beta onto itself or
        // onto Zeta must both be refused.
        int child = _site.Folder("Zeta", Id("Beta"));
        var b = Browser.SignedIn("admin");
        string move = $"/edoc/NewPage.aspx?action=move&treeid={Id("Beta")}";
        foreach (int target in new[] { Id("Beta"), child })
        {
            b.Post(move, b.Html(move), ("ddl_parentname", target.ToString()), ("btn_move", "x"));
            Assert.Contains("无法将自己类移动到自己类中", b.Last);
            // After each refusal, Beta must still sit under Alpha.
            Assert.Equal(Id("Alpha"), Site.Scalar("select parentid from edoc_folder where id=$1", Id("Beta")));
        }
        // Gamma sits under Projects. The allowed move rewrites the paths of Beta and of every
        // folder below it. With Projects 1, Gamma 3, Beta 5 and Zeta 9, Beta becomes ".1.3.5." and
        // Zeta becomes ".1.3.5.9.".
        b.Post(move, b.Html(move), ("ddl_parentname", Id("Gamma").ToString()), ("btn_move", "x"));
        string gamma = $".{Id("Projects")}.{Id("Gamma")}.";
        Assert.Equal(Id("Gamma"), Site.Scalar("select parentid from edoc_folder where id=$1", Id("Beta")));
        Assert.Equal($"{gamma}{Id("Beta")}.", Site.Scalar("select path from edoc_folder where id=$1", Id("Beta")));
        Assert.Equal($"{gamma}{Id("Beta")}.{child}.", Site.Scalar("select path from edoc_folder where id=$1", child));
    }

    [Fact]
    public void Docs_PagesPastTheFirstPageAndShowsANonEmptyNote()
    {
        var b = Browser.SignedIn("alice");
        // Alpha holds doc01 to doc12, listed newest first and ten to a page. Page 2 therefore
        // holds doc02 followed by doc01, and doc03 stays on page 1.
        string second = b.Html($"/edoc/docs.aspx?treeid={Id("Alpha")}&currentpage=2");
        Assert.True(second.IndexOf(">doc02<") < second.IndexOf(">doc01<"));
        Assert.DoesNotContain(">doc03<", second);
        Assert.Contains("<span class=current>2</span>", second);
        // Projects has a non-empty folder note, and docs.aspx shows that note.
        Assert.Contains("项目文档说明", b.Html($"/edoc/docs.aspx?treeid={Id("Projects")}"));
    }

    [Fact]
    public void NonNumberTreeid_ShowsTheTop()
    {
        var b = Browser.SignedIn("alice");
        // The treeid is the URL-encoded "1 or 1=1". A value that is not a number falls back to the
        // top level, which shows only the root breadcrumb and no document rows.
        string docs = b.Html("/edoc/docs.aspx?treeid=1%20or%201=1");
        Assert.Contains("<a href=docs.aspx>总公司文档</a>", docs);
        Assert.DoesNotContain("class=\"doc\"", docs);
        // picgallery.aspx falls back to its own root in the same way.
        Assert.Contains("<a href=picgallery.aspx>公司图片库</a>", b.Html("/edoc/picgallery.aspx?treeid=x"));
    }

    [Fact]
    public void FolderSecurity_ARevokedRightNoLongerOpensTheDocument()
    {
        string doc = $"/edoc/binn.ashx?id={Id("secret-Revoked.txt")}&guid=g";
        var alice = Browser.SignedIn("alice");
        // alice can read the document before the right is revoked.
        Assert.Equal(HttpStatusCode.OK, alice.Get(doc).StatusCode);
        var admin = Browser.SignedIn("admin");
        string url = $"/edoc/foldersecurity.aspx?treeid={Id("Revoked")}&roletype=0";
        // The postback names the GridView by its full naming-container id, and Delete$0 fires the
        // delete command of the first row. Revoked has exactly one right row, so the count must
        // drop to zero.
        admin.Post(url, admin.Html(url), ("__EVENTTARGET", "ctl00$ContentPlaceHolder1$GridView1"), ("__EVENTARGUMENT", "Delete$0"));
        Assert.Equal(0L, Site.Scalar("select count(*) from edoc_foldersecurity where treeid=$1", Id("Revoked")));
        // The same alice session is refused at once, so the right is checked on every request.
        Assert.NotEqual(HttpStatusCode.OK, alice.Get(doc).StatusCode);
    }

    [Fact]
    public void FolderSecurity_OffersNoAddLinkForTheTopOrWithoutARoleType()
    {
        var b = Browser.SignedIn("admin");
        // No add link appears for the top folder, treeid 0, or when roletype is missing from the
        // query.
        Assert.DoesNotContain("foldersecrityadd.aspx", b.Html("/edoc/foldersecurity.aspx?treeid=0&roletype=0"));
        Assert.DoesNotContain("foldersecrityadd.aspx", b.Html($"/edoc/foldersecurity.aspx?treeid={Id("Written")}"));
    }

    [Fact]
    public void DeleteComment_AdministratorsAnyOthersTheirOwn()
    {
        // Inserts a comment on Gamma for the given user straight into folder_comm and returns its
        // new id.
        int Comment(string user) => (int)Site.Scalar("insert into folder_comm(treeid,uid,username,point,comments) values($1,$2,$3,1,'c') returning id", Id("Gamma"), Id(user), user);
        int bobs = Comment("bob"), alices = Comment("alice"), bobs2 = Comment("bob");
        var alice = Browser.SignedIn("alice");
        alice.Get($"/edoc/ajax/doc_op.aspx?id={bobs}&t=delcomm");
        alice.Get($"/edoc/ajax/doc_op.aspx?id={alices}&t=delcomm");
        Browser.SignedIn("admin").Get($"/edoc/ajax/doc_op.aspx?id={bobs2}&t=delcomm");
        // alice may delete only her own comment and admin may delete any, so of the three comments
        // only bobs remains.
        Assert.Equal(1L, Site.Scalar("select count(*) from folder_comm where id in ($1,$2,$3)", bobs, alices, bobs2));
        Assert.Equal(1L, Site.Scalar("select count(*) from folder_comm where id=$1", bobs));
    }

    [Theory]
    [InlineData("nobody")]
    [InlineData("")]
    public void Login_RefusesAnUnknownOrEmptyName(string login)
    {
        var b = new Browser(Site.Real);
        var r = b.Post("/login.aspx", b.Html("/login.aspx"), ("txt_login", login), ("btn_login", "x"));
        // The refusal renders the login page again with status 200 and a not-found message instead
        // of redirecting. The session stays signed out, so an edoc page still redirects to login.
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        Assert.Contains("用户不存在", b.Last);
        Assert.EndsWith("/login.aspx", b.Get("/edoc/default.aspx").Headers.Location.OriginalString);
    }
}

/*
 * Visits each page and handler of the site once and checks the rendered HTML, the redirect
 * targets, the served bytes, and the rows written or read through Site.Scalar and Site.Exec. Tests
 * seed the documents and folders they need through _site.Doc and _site.Folder, or with direct SQL,
 * and look up seeded ids through Id. The class shares the Site fixture of the "site" collection
 * with RuleTests, and rows added here stay in place for the other tests. Some tests target
 * Site.Real instead of the default browser target; the redirects and the expiry check differ
 * between the two.
 */
using System.Net;
using Xunit;

namespace EDoc.Tests;

/// <summary>One test for each screen and handler of the site, from its URL on the running site.</summary>
[Collection("site")]
public class ScreenTests
{
    private readonly Site _site;
    public ScreenTests(Site site) { _site = site; }
    private int Id(string name) => _site.Id[name];

    [Fact]
    public void RootRedirectsToEdocAndOnToTheSignInOfTheSameSite()
    {
        var b = new Browser(Site.Real);
        var r = b.Get("/");
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        // The root answers 302 with the relative location "/edoc".
        Assert.Equal("/edoc", r.Headers.Location.OriginalString);
        var url = new Uri(new Uri(Site.Real), r.Headers.Location);
        // Follows at most five further Location headers, resolving each against the current URL,
        // and stops at /login.aspx. If login is never reached, the last URL fails the host and
        // path check below.
        for (int hops = 0; hops < 5 && url.AbsolutePath != "/login.aspx"; hops++)
            url = new Uri(url, b.Get(url.AbsoluteUri).Headers.Location);
        Assert.Equal(Site.Real + "/login.aspx", url.GetLeftPart(UriPartial.Path));
    }

    [Fact]
    public void EdocScreensSendToLoginWhichSignsInAKnownName()
    {
        var b = new Browser(Site.Real);
        Assert.EndsWith("/login.aspx", b.Get("/edoc/docs.aspx").Headers.Location.OriginalString);
        // The ReturnUrl is URL-encoded, so a successful sign-in must redirect to its decoded form,
        // /edoc/MyDoc.aspx, and set the .EDOCAUTH cookie.
        var r = b.Post("/login.aspx?ReturnUrl=%2fedoc%2fMyDoc.aspx", b.Html("/login.aspx"), ("txt_login", "alice"), ("btn_login", "x"));
        Assert.Equal("/edoc/MyDoc.aspx", r.Headers.Location.OriginalString);
        Assert.Contains(r.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".EDOCAUTH="));
    }

    [Fact]
    public void DefaultListsTopFoldersWithTheirSubfolders()
    {
        string html = Browser.SignedIn("alice").Html("/edoc/default.aspx");
        Assert.Contains($"docs.aspx?treeid={Id("Projects")}\">Projects</a>", html);
        Assert.Contains($"docs.aspx?treeid={Id("Alpha")}\">Alpha</a>", html);
        Assert.Contains($"docs.aspx?treeid={Id("Pics2021")}\">Pics2021</a>", html);
        // default.aspx shows top folders and one level below them: Alpha under Projects and
        // Pics2021 under Pictures. Beta, which sits deeper, is not shown.
        Assert.DoesNotContain(">Beta<", html);
        var b = new Browser();
        // An anonymous browser adds a top folder through rootdoc.aspx, and the next load of
        // default.aspx must already list it.
        b.Post("/edoc/rootdoc.aspx", b.Html("/edoc/rootdoc.aspx"), ("txt_foldername", "TopLater"), ("btn_add", "x"));
        Assert.Contains(">TopLater</a>", Browser.SignedIn("alice").Html("/edoc/default.aspx"));
    }

    [Fact]
    public void DocsShowsTreeBreadcrumbAndNewestDocumentsPaged()
    {
        string html = Browser.SignedIn("alice").Html($"/edoc/docs.aspx?treeid={Id("Alpha")}");
        // The breadcrumb links Projects and then Alpha. The tree marks Alpha's node as selected
        // and expands Projects, which is why its Collapse image appears.
        Assert.Contains($"<a href=docs.aspx?treeid={Id("Projects")}>Projects</a>", html);
        Assert.Contains($"<a href=docs.aspx?treeid={Id("Alpha")}>Alpha</a>", html);
        Assert.Matches($" selected [^\"]*\" href=\"docs.aspx\\?treeid={Id("Alpha")}\"", html);
        Assert.Contains("alt=\"Collapse Projects\"", html);
        // Documents run newest first, ten to a page: doc12 down to doc03 on page 1, with a link to
        // page 2.
        Assert.True(html.IndexOf(">doc12<") < html.IndexOf(">doc03<"));
        Assert.DoesNotContain(">doc02<", html);
        Assert.Contains($"?treeid={Id("Alpha")}&currentpage=2", html);
        // Alpha has no note, and edit mode is off, so neither the note block nor the add-subfolder
        // link is rendered.
        Assert.DoesNotContain("class=\"note\"", html);
        Assert.DoesNotContain("NewPage.aspx?action=add", html);
        // A folder name holding <, > and & must come out HTML-encoded in the breadcrumb.
        int budget = _site.Folder("Budget <2024> & more", Id("Gamma"));
        Assert.Contains($"<a href=docs.aspx?treeid={budget}>Budget &lt;2024&gt; &amp; more</a>", Browser.SignedIn("alice").Html($"/edoc/docs.aspx?treeid={budget}"));
    }

    [Fact]
    public void MyDocListsTheUsersDocumentsOfAType()
    {
        _site.Doc("Gamma", "alice", "plan.pdf", Site.Bytes("p"));
        _site.Doc("Gamma", "alice", "draw.dwg", Site.Bytes("d"));
        _site.Doc("Gamma", "bob", "other.pdf", Site.Bytes("o"));
        var alice = Browser.SignedIn("alice");
        // MyDoc lists only the signed-in user's documents whose extension matches t, showing the
        // name as a link and the extension after it.
        string pdf = alice.Html("/edoc/MyDoc.aspx?t=pdf");
        Assert.Contains(">plan</a>.pdf", pdf);
        Assert.DoesNotContain(">draw<", pdf);
        Assert.DoesNotContain(">other<", pdf);
        Assert.Contains(">draw</a>.dwg", alice.Html("/edoc/MyDoc.aspx?t=dwg"));
    }

    [Fact]
    public void PictureGalleryShowsSubfoldersAndPreviews()
    {
        string html = Browser.SignedIn("alice").Html($"/edoc/picgallery.aspx?treeid={Id("Pictures")}");
        Assert.Contains("公司图片库", html);
        Assert.Contains($"<a href=picgallery.aspx?treeid={Id("Pictures")}>Pictures</a>", html);
        Assert.Contains($"picgallery.aspx?treeid={Id("Pics2021")}\">Pics2021</a>", html);
        // Each picture links to preview.aspx with its own id and folder, and embeds its thumbnail
        // from previewimg.ashx.
        Assert.Contains($"<a class=\"pic\" href=\"preview.aspx?id={Id("pic1.jpg")}&treeid={Id("Pictures")}\"><img src=\"previewimg.ashx?id={Id("pic1.jpg")}\"", html);
        int trips = _site.Folder("Trips <2024> & more", Id("Pics2021"));
        // The name of a nested picture folder must be HTML-encoded in the breadcrumb.
        Assert.Contains($"<a href=picgallery.aspx?treeid={trips}>Trips &lt;2024&gt; &amp; more</a>", Browser.SignedIn("alice").Html($"/edoc/picgallery.aspx?treeid={trips}"));
    }

    [Fact]
    public void EdocMasterSendsSignedInUsersToTheVendorOnceExpired()
    {
        // A signed-in request to Site.Real does not render the page but answers 302 to the vendor
        // address.
        var r = Browser.SignedIn("admin", Site.Real).Get($"/edoc/docs.aspx?treeid={Id("Projects")}");
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        Assert.StartsWith("http://www.vendor.example", r.Headers.Location.OriginalString);
    }

    [Fact]
    public void OpSwitchesEditModeAndGoesBack()
    {
        var b = Browser.SignedIn("admin");
        string docs = $"/edoc/docs.aspx?treeid={Id("Gamma")}";
        // The second argument is the page op.aspx returns to. op=1 turns edit mode on and
        // redirects back to that page under Site.Copy.
        var r = b.Get("/edoc/op.aspx?op=1", docs);
        Assert.Equal(Site.Copy + docs, r.Headers.Location.OriginalString);
        // With edit mode on, docs.aspx offers the add-subfolder link for the open folder; op=0
        // takes it away again.
        Assert.Contains($"NewPage.aspx?action=add&treeid={Id("Gamma")}", b.Html(docs));
        b.Get("/edoc/op.aspx?op=0", docs);
        Assert.DoesNotContain("NewPage.aspx?action=add", b.Html(docs));
    }

    [Fact]
    public void NewPageAddsASubfolderUnderItsParentsPath()
    {
        var b = Browser.SignedIn("admin");
        string url = $"/edoc/NewPage.aspx?action=add&treeid={Id("Gamma")}";
        b.Post(url, b.Html(url), ("txt_foldername", "Delta"), ("txt_note", "about delta"), ("btn_Submit", "x"));
        int id = (int)Site.Scalar("select id from edoc_folder where foldername='Delta'");
        // A subfolder's path is its parent's path with its own id appended. With Projects 1 and
        // Gamma 3, a new Delta with id 12 gets ".1.3.12.".
        Assert.Equal($".{Id("Projects")}.{Id("Gamma")}.{id}.", Site.Scalar("select path from edoc_folder where id=$1", id));
        Assert.Equal("about delta", Site.Scalar("select note from edoc_folder where id=$1", id));
    }

    [Fact]
    public void RootDocAddsAndDeletesTopFolders()
    {
        var b = new Browser();
        var r = b.Post("/edoc/rootdoc.aspx", b.Html("/edoc/rootdoc.aspx"), ("txt_foldername", "TopNew"), ("btn_add", "x"));
        int id = (int)Site.Scalar("select id from edoc_folder where foldername='TopNew'");
        Assert.Equal($".{id}.", Site.Scalar("select path from edoc_folder where id=$1", id));
        // The add response already lists the folders, so it is reused as the form for the delete
        // postback.
        string list = b.Last;
        Assert.Contains(">TopNew<", list);
        // The postback deletes by row index. Each row before TopNew renders one Delete$ command,
        // so counting the commands that come before TopNew's name gives its zero-based index.
        int row = System.Text.RegularExpressions.Regex.Matches(list.Substring(0, list.IndexOf(">TopNew<")), "Delete\\$").Count;
        b.Post("/edoc/rootdoc.aspx", list, ("__EVENTTARGET", "gv_list"), ("__EVENTARGUMENT", "Delete$" + row));
        // Deleting from the list only sets isdelete; the row stays in the table.
        Assert.Equal(1, Site.Scalar("select isdelete from edoc_folder where id=$1", id));
    }

    [Fact]
    public void UpdateDocKeepsTheOldVersionAndStoresTheNewFile()
    {
        int doc = _site.Doc("Gamma", "alice", "report.txt", Site.Bytes("version one"));
        var b = Browser.SignedIn("alice");
        string url = $"/edoc/UpdateDoc.aspx?id={doc}";
        b.Send(url, b.Html(url), ("f1", "report-v2.pdf", Site.Bytes("v2")), ("txt_comm", "second"), ("Button1", "x"));
        // The update copies the old filename into docs_logs and takes the new file's extension, so
        // txt becomes pdf. binn.ashx then serves the new bytes.
        Assert.Equal("report.txt", Site.Scalar("select filename from docs_logs where docid=$1", doc));
        Assert.Equal("pdf", Site.Scalar("select ext from edoc_docs where id=$1", doc));
        Assert.Equal("v2", System.Text.Encoding.UTF8.GetString(Browser.SignedIn("admin").Bytes($"/edoc/binn.ashx?id={doc}")));
    }

    [Fact]
    public void ViewLogListsEarlierVersionsNewestFirstAndOpensThem()
    {
        int doc = _site.Doc("ByUser", "alice", "history.txt", Site.Bytes("now"));
        // Writes two earlier versions straight into docs_logs with fixed high ids, "older" after
        // "oldest".
        foreach (var (id, text) in new[] { (900001, "oldest"), (900002, "older") })
            Site.Exec("insert into docs_logs(id,docid,username,filename,ext,length,contenttype,docs,size) values($1,$2,'alice',$3,'txt',1,'text/plain',$4,1)",
                id, doc, text + ".txt", Site.Bytes(text));
        var b = Browser.SignedIn("alice");
        string html = b.Html($"/edoc/Doc_viewlog.aspx?id={doc}");
        // The version inserted later, "older", is listed above "oldest". Each version links to
        // binn.ashx with table=docs_logs, which serves it from the log table.
        Assert.True(html.IndexOf(">older<") < html.IndexOf(">oldest<"));
        Assert.Contains("binn.ashx?id=900002&table=docs_logs", html);
        Assert.Equal("older", System.Text.Encoding.UTF8.GetString(b.Bytes("/edoc/binn.ashx?id=900002&table=docs_logs")));
        // Another user, carol, must not receive the bytes of alice's logged version.
        Assert.NotEqual(Site.Bytes("older"), Browser.SignedIn("carol").Bytes("/edoc/binn.ashx?id=900002&table=docs_logs"));
    }

    [Fact]
    public void ViewNoteShowsAndSavesTheNote()
    {
        int doc = _site.Doc("Gamma", "alice", "noted.txt", Site.Bytes("n"), note: "first note");
        var b = Browser.SignedIn("alice");
        string url = $"/edoc/Doc_ViewNote.aspx?id={doc}";
        string page = b.Html(url);
        Assert.Contains("first note", page);
        // The new note contains an apostrophe, which must reach the database unchanged.
        b.Post(url, page, ("txt_note", "it's changed"), ("btnsave", "x"));
        Assert.Equal("it's changed", Site.Scalar("select note from edoc_docs where id=$1", doc));
    }

    [Fact]
    public void DocOpDeletesAndRenamesADocumentAndDeletesACommentFromTheCommentList()
    {
        int doc = _site.Doc("Gamma", "alice", "old-name.txt", Site.Bytes("x"));
        var alice = Browser.SignedIn("alice");
        // The new name contains a space, so it is sent URL-escaped and must be stored decoded.
        alice.Get($"/edoc/ajax/doc_op.aspx?id={doc}&t=rename&newname={Uri.EscapeDataString("new name.txt")}");
        Assert.Equal("new name.txt", Site.Scalar("select filename from edoc_docs where id=$1", doc));
        alice.Get($"/edoc/ajax/doc_op.aspx?id={doc}&t=del");
        Assert.Equal(1, Site.Scalar("select isdelete from edoc_docs where id=$1", doc));
        // Deleting sets isdelete and records "Alice" as the deleting user, not the login "alice".
        Assert.Equal("Alice", Site.Scalar("select deleteuser from edoc_docs where id=$1", doc));
        int comm = (int)Site.Scalar("insert into folder_comm(treeid,uid,username,point,comments) values($1,$2,'Alice',1,'mistaken') returning id", Id("Gamma"), Id("alice"));
        string comments = $"/edoc/folder_more_comm.aspx?treeid={Id("Gamma")}";
        // The comment list renders a delComm call for each comment. Calling delcomm through doc_op
        // with that id removes the comment from the list.
        Assert.Contains($"onclick=\"delComm({comm}); return false;\"", alice.Html(comments));
        alice.Get($"/edoc/ajax/doc_op.aspx?id={comm}&t=delcomm");
        Assert.DoesNotContain("mistaken", alice.Html(comments));
    }

    [Fact]
    public void FolderCommAddsACommentWithAScore()
    {
        var b = Browser.SignedIn("bob");
        string url = $"/edoc/folder_comm.aspx?treeid={Id("Beta")}";
        b.Post(url, b.Html(url), ("txt_comms", "useful"), ("txt_score", "4"), ("btn_comm", "x"));
        // The score, posted as the text "4", is stored in point, and the username column holds
        // "Bob" rather than the login.
        Assert.Equal(4, Site.Scalar("select point from folder_comm where treeid=$1 and comments='useful' and username='Bob'", Id("Beta")));
    }

    [Fact]
    public void MoreCommentsListsNewestFirstPaged()
    {
        // Inserts comment01 through comment12 in that order on Pics2021.
        for (int i = 1; i <= 12; i++)
            Site.Exec("insert into folder_comm(treeid,uid,username,adddate,point,comments) values($1,$2,'Alice',now(),3,$3)", Id("Pics2021"), Id("alice"), $"comment{i:00}");
        var b = Browser.SignedIn("alice");
        string first = b.Html($"/edoc/folder_more_comm.aspx?treeid={Id("Pics2021")}");
        // The list runs newest first, ten to a page: comment12 down to comment03 on page 1, and
        // comment01 on page 2.
        Assert.True(first.IndexOf("comment12") < first.IndexOf("comment03"));
        Assert.DoesNotContain("comment02", first);
        Assert.Contains("comment01", b.Html($"/edoc/folder_more_comm.aspx?treeid={Id("Pics2021")}&page=2"));
    }

    [Fact]
    public void FolderSecurityListsRightsAndOffersToAddOne()
    {
        string html = Browser.SignedIn("admin").Html($"/edoc/foldersecurity.aspx?treeid={Id("Written")}&roletype=1");
        // Each right is a row of name, attribute and access text. Tabs and newlines are removed so
        // the cells can be matched as one string.
        Assert.Matches("<td>bob</td><td>user</td><td>读写Write</td>", html.Replace("\n", "").Replace("\t", ""));
        // The add link opens foldersecrityadd.aspx in a popup with the folder's treeid and
        // roletype, HTML-encoded inside the onclick attribute.
        Assert.Contains($"openPop(&#39;foldersecrityadd.aspx?treeid={Id("Written")}&amp;roletype=1&#39;)", html);
    }

    [Fact]
    public void FolderSecurityAddGrantsEachNameOnce()
    {
        var b = Browser.SignedIn("admin");
        string url = $"/edoc/foldersecrityadd.aspx?treeid={Id("Beta")}&roletype=1";
        // Names may be separated by ";" or ",", and a repeated name is granted once, so
        // "alice;bob,alice" yields two user rows with alice counted once.
        b.Post(url, b.Html(url), ("txt_user", "alice;bob,alice"), ("__EVENTTARGET", "Add"));
        Assert.Equal(2L, Site.Scalar("select count(*) from edoc_foldersecurity where treeid=$1 and roletype=1 and attribute='user'", Id("Beta")));
        Assert.Equal(1L, Site.Scalar("select count(*) from edoc_foldersecurity where treeid=$1 and name='alice'", Id("Beta")));
    }

    [Fact]
    public void PopupSearchesUsersAndHandsTheChosenToTheOpener()
    {
        var b = Browser.SignedIn("admin");
        string page = b.Html("/edoc/popup.aspx?type=user");
        // Each user option shows name, login and department.
        Assert.Contains("<option value=\"alice\">Alicealice（Sales）</option>", page);
        // Searching for "wang" keeps carol and drops alice.
        b.Post("/edoc/popup.aspx?type=user", page, ("txtAD", "wang"), ("Search", "x"));
        Assert.Contains("value=\"carol\"", b.Last);
        Assert.DoesNotContain("value=\"alice\"", b.Last);
        b.Post("/edoc/popup.aspx?type=user", b.Last, ("BhMover1", "Carol Wang\tcarol\r\nPat O'Neil\to'neil\r\n"), ("btn_add", "x"));
        Assert.Contains("parent.SetUser('carol#o\\u0027neil#')", b.Last);
    }

    [Fact]
    public void PreviewShowsThePictureWithPreviousAndNextLinks()
    {
        var b = Browser.SignedIn("alice");
        string middle = b.Html($"/edoc/preview.aspx?id={Id("pic2.jpg")}&treeid={Id("Pictures")}");
        Assert.Contains($"src=binn.ashx?id={Id("pic2.jpg")}&guid=g", middle);
        Assert.Contains("pic2.jpg", middle);
        // The middle picture links to both neighbours, and the first picture shows a notice where
        // its previous link would be.
        Assert.Contains($"preview.aspx?id={Id("pic1.jpg")}&amp;treeid={Id("Pictures")}", middle);
        Assert.Contains($"preview.aspx?id={Id("pic3.jpg")}&amp;treeid={Id("Pictures")}", middle);
        Assert.Contains("没有了", b.Html($"/edoc/preview.aspx?id={Id("pic1.jpg")}&treeid={Id("Pictures")}"));
        // The name and the note of this picture both hold <, > and &, and both must be shown
        // HTML-encoded.
        int odd = _site.Doc("Pics2021", "alice", "R&D <2024>.jpg", Site.Bytes("r"), Site.Bytes("p"), "size < 5 MB & more");
        string named = b.Html($"/edoc/preview.aspx?id={odd}&treeid={Id("Pics2021")}");
        Assert.Contains("R&amp;D &lt;2024&gt;.jpg", named);
        Assert.Contains("size &lt; 5 MB &amp; more", named);
    }

    [Fact]
    public void PreviewImgServesThePreviewBytes()
    {
        // Requested anonymously, previewimg.ashx returns the seeded preview bytes, "preview
        // <name>".
        Assert.Equal(Site.Bytes("preview pic3.jpg"), new Browser().Bytes($"/edoc/previewimg.ashx?id={Id("pic3.jpg")}"));
    }

    [Fact]
    public void BinnServesTheDocumentAndCountsTheClick()
    {
        int doc = Id("doc01.txt");
        var r = Browser.SignedIn("admin").Get($"/edoc/binn.ashx?id={doc}&guid=g");
        // The document is served with its stored bytes, its content type and its filename in
        // Content-Disposition.
        Assert.Equal(Site.Bytes("doc1"), r.Content.ReadAsByteArrayAsync().Result);
        Assert.Equal("text/plain", r.Content.Headers.ContentType.MediaType);
        Assert.Equal("doc01.txt", r.Content.Headers.ContentDisposition.FileName);
        // After this single download the click count must read 1.
        Assert.Equal(1, Site.Scalar("select click from edoc_docs where id=$1", doc));
    }

    [Fact]
    public void DenyPageOpens()
    {
        Assert.Contains("Access denied", new Browser(Site.Real).Html("/deny.aspx"));
    }

    [Fact]
    public void MoreListsTheSharedFolder()
    {
        // more.aspx lists the files of the folder given by path, each linked under that path.
        Assert.Contains("href=\"/qs/readme.txt\">readme.txt</a>", new Browser(Site.Real).Html("/more.aspx?path=/qs"));
    }

    [Fact]
    public void AdminPageOpens()
    {
        Assert.Contains("EDoc 管理", new Browser(Site.Real).Html("/admin/_default.aspx"));
    }
}

/*
 * Lists the immediate entries of a virtual folder as ScanFileInfo items for data binding.
 * GetSubFolder maps the folder to disk, fills one ScanFileInfo per file or folder into a
 * ScanFileCollection, and records each folder's count of direct subfolders. OrderCompare can sort
 * such a collection by entry name. Each ScanFileInfo stamps its creation time as OrderId unless
 * the seven-argument constructor supplies one.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

public class OrderCompare : System.Collections.IComparer
{
    public int Compare(Object x, Object y)
    {
        // Both arguments must be ScanFileInfo objects or the cast throws; names are compared with
        // culture-sensitive string comparison.
        return ((ScanFileInfo)x).FolderName.CompareTo(((ScanFileInfo)y).FolderName);
    }
}
/// <summary>
/// Summary description for ScanFileInfo
/// </summary>

public class ScanFileInfo
{
    private string _foldername;
    private string _phypath;
    private string _virtualpath;
    private int _subfoldercount;
    private string _ext;
    private bool _isFolder;


    public DateTime OrderId
    {
        get { return _orderId; }
        set { _orderId = value; }
    }
    public string Ext
    {
        get
        {
            return _ext;
        }
        set
        {
            _ext = value;
        }
    }
    public bool IsFolder
    {
        get
        {
            return _isFolder;
        }
        set
        {
            _isFolder = value;
        }
    }
    public int SubFolderCount
    {
        get
        {
            return _subfoldercount;
        }
        set
        {
            _subfoldercount = value;
        }
    }
    public string FolderName
    {
        get
        {
            return _foldername;
        }
        set
        {
            _foldername = value;
        }
    }
    public string VirtualPath
    {
        get
        {
            return _virtualpath;
        }
        set
        {
            _virtualpath = value;
        }
    }
    public string PhyPath
    {
        get
        {
            return _phypath;
        }
        set
        {
            _phypath = value;
        }
    }
    /// <summary>
    /// This initializer runs before every constructor body, so only the seven-argument constructor
    /// replaces the creation time.
    /// </summary>
    DateTime _orderId = DateTime.Now;

    public ScanFileInfo()
    { }

    public ScanFileInfo(string foldername, string phypath, string virtualpath, int subfoldercount, string ext, bool isfolder)
    {
        _foldername = foldername;
        _phypath = phypath;
        _virtualpath = virtualpath;
        _subfoldercount = subfoldercount;
        _ext = ext;
        _isFolder = isfolder;
    }

    public ScanFileInfo(string foldername, string phypath, string virtualpath, int subfoldercount, string ext, bool isfolder, DateTime orderid)
    {
        _foldername = foldername;
        _phypath = phypath;
        _virtualpath = virtualpath;
        _subfoldercount = subfoldercount;
        _ext = ext;
        _isFolder = isfolder;
        _orderId = orderid;
    }

}
/// <summary>
/// Summary description for ScanFileCollection
/// </summary>
public class ScanFileCollection : ArrayList
{
    public ScanFileCollection()
    { }


}

public class ScanFile
{
    public static ScanFileCollection GetSubFolder(string virFolder)
    {
        int i = 0;
        // Only a leading slash is ensured; a trailing slash on virFolder leads to a double slash
        // in the child virtual paths.
        if (!(virFolder.StartsWith("/")))
        {
            virFolder = "/" + virFolder;
        }
        string phyFolder = HttpContext.Current.Server.MapPath(virFolder);
        ScanFileCollection FolderInfo = new ScanFileCollection();
        DirectoryInfo directory = new DirectoryInfo(phyFolder);
        FileSystemInfo[] phyFsInfo = directory.GetFileSystemInfos();


        foreach (FileSystemInfo entry in phyFsInfo)
        {
            try
            {

                ScanFileInfo fileInfo = new ScanFileInfo();
                string phyName = "";
                if (entry is DirectoryInfo)
                {
                    fileInfo.FolderName = phyName = entry.Name;
                    // Counts only direct subfolders of the child, not files or deeper levels.
                    string[] subdir = Directory.GetDirectories(phyFolder + "\\" + phyName);

                    i = subdir.Length;
                    fileInfo.VirtualPath = virFolder + "/" + phyName;
                    fileInfo.PhyPath = entry.FullName;
                    fileInfo.SubFolderCount = i;
                    fileInfo.IsFolder = true;
                    // Folders get a fixed "elfolder" marker in Ext so they can be told apart from
                    // file extensions.
                    fileInfo.Ext = "elfolder" ;
                }
                else
                {
                    fileInfo.FolderName = phyName = entry.Name;
                    i = 0;
                    fileInfo.VirtualPath = virFolder + "/" + phyName;
                    fileInfo.PhyPath = entry.FullName;
                    fileInfo.SubFolderCount = i;
                    fileInfo.IsFolder = false;
                    if (string.IsNullOrEmpty(entry.Extension))
                    {
                        fileInfo.Ext = string.Empty;
                    }
                    else
                    {
                        // Extension keeps its leading dot, for example ".pdf".
                        fileInfo.Ext = entry.Extension;
                    }
                }
                FolderInfo.Add(fileInfo);

            }
            catch { }

        }

        // Entries come in the order the file system returns them, not sorted.
        return FolderInfo;

    }
    public void PopulateNode(Object source, System.Web.UI.WebControls.TreeNodeEventArgs e)
    {
    }
}

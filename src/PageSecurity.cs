/*
 * Works out what the current user may do in one folder. The constructor reads the user's roles
 * from UserHelper.Role, lower-cased and split on ';', together with the login name. TreeSecurity
 * then loads the folder's lists through FolderSecHelper.Right and sets the flags. The checks run
 * from strongest to weakest and stop at the first grant: administrators, powerusers, design by
 * user, design by role, write by role, write by user, read by user and read by role. A design
 * grant also grants write and read, and a write grant also grants read.
 */
using System;
using System.Web;
using DNHelper;

public class PageSecurity
{
    /// <summary>
    /// These defaults hold before TreeSecurity runs. An anonymous user keeps MayDesignTree false,
    /// and any authenticated path that reaches the last check overwrites read, write and design.
    /// </summary>
    public bool IsAdministrator = false;
    public bool MayReadTree = true;
    public bool MayWriteTree = true;
    public bool MayDesignTree = false;
    public bool IsAuthenticated = true;
    public  string  Username = "Anonymous";
    public PageSecurity(int treeid)
    {


        string[] myroles = UserHelper.Role.ToLower().Split(';');
       
         Username = UserHelper.GetLoginName;

        TreeSecurity(treeid, Username, myroles);

    }

    public void TreeSecurity(int id, string username,string[] myroles)
    {

        this.IsAuthenticated = UserHelper.IsAuth;

        // Get the folder
        FolderSecHelper fs = new FolderSecHelper() ;
        fs.Right  (id);
        string[] readRoles = fs._readRoles;
        string[] writeRoles = fs._writeRoles;
        string[] designRoles = fs._designRoles;


        string[] readUsers = fs._readUsers;
        string[] writeUsers = fs._writeUsers;
        string[] designUsers = fs._designUsers ;


        // An anonymous user may read only when the folder's read roles contain "everyone"; the
        // user lists and the write and design roles are not consulted.
        if (this.IsAuthenticated == false)
        {
            //not authenticated so only readRoles works
            this.MayReadTree = Array.IndexOf(readRoles, "everyone") != -1;
            this.MayWriteTree = false;


            return;

        }
        else
        {

            if (UserHelper.IsInAnyRoles("administrators"))
            {
                this.MayReadTree = true;
                this.MayWriteTree = true;
                this.MayDesignTree = true;
                this.IsAdministrator = true;
                return;
            }


            if (UserHelper.IsInAnyRoles("powerusers"))
            {

                this.MayReadTree = true;
                this.MayWriteTree = true;
                this.MayDesignTree = true;
                return;

            }

            // check for designers

            // Authenticated
            this.MayDesignTree = IsUserInPageUserList(designUsers, username);

            if (this.MayDesignTree == true )
            {
                this.MayWriteTree = true;
                this.MayReadTree = true;
                return;
            }


            this.MayDesignTree = CheckAuthenticatedPermission(designRoles, myroles);

            if (this.MayDesignTree == true)
            {
                this.MayWriteTree  = true;
                this.MayReadTree = true;
                return;
            }

            //check for edit

            this.MayWriteTree = CheckAuthenticatedPermission(writeRoles , myroles);
            if (this.MayWriteTree)
            {
                this.MayReadTree = true;
                return;
            }

            // Authenticated
            this.MayWriteTree = IsUserInPageUserList(writeUsers, username);

            if (this.MayWriteTree == true)
            {

                this.MayReadTree = true;
                return;
            }

            // Authenticated
            this.MayReadTree = IsUserInPageUserList(readUsers, username);

            if (this.MayReadTree == true)
            {
                return;
            }


            // check for read
           this.MayReadTree = CheckAuthenticatedPermission(readRoles, myroles);

        }
    }


    /// <summary>
    /// Returns true when the folder lists "everyone" or "authenticated", or when any non-empty user
    /// role equals a folder role exactly. Both sides are lower-cased by the time they meet.
    /// Example: user roles "staff;editors" with folder roles ["editors"] give true. An empty role
    /// string splits into one empty entry, which is skipped.
    /// </summary>
    private bool CheckAuthenticatedPermission(string[] PageRoles, string[] myroles)
    {
        //every one
        if (  Array.IndexOf(PageRoles, "everyone") != -1)
            return true;


        // authenticated
        if (Array.IndexOf(PageRoles, "authenticated") != -1)
            return true;



        foreach (string role in myroles)
        {
            if (!string.IsNullOrEmpty(role))
            {
                foreach (string folderRole in PageRoles)
                {
                    if (role == folderRole)
                    {
                        return true;

                    }
                }
            }
        }

        return false;
    }



    /// <summary>
    /// An empty list is rejected at once. Otherwise each entry is trimmed and lower-cased in the
    /// same way as the login name, so a stored " Editor1 " matches the login "editor1".
    /// </summary>
    private bool IsUserInPageUserList(string[] UserList, string myloginname)
    {
        if (UserList.Length == 0)
            return false;

        //  login names are compared without case and surrounding spaces
        myloginname = myloginname.ToLower().Trim();

        foreach (string user in UserList)
        {
            if (user.ToLower().Trim() == myloginname)
                return true;
        }

        return false;
    }

}

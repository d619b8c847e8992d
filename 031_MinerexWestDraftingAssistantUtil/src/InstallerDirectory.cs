using System;
using System.Collections;
using System.IO;
using System.Management;


namespace Minerex.West.DraftingAssistant.Utilities
{
    /// <summary>
    /// Wraps one folder path. It creates and deletes the folder, manages a Win32_Share on it
    /// through WMI, and adds access entries to the folder's or a share's security descriptor.
    /// </summary>
    public class InstallerDirectory
    {
        /// <summary>
        /// Configurable setting to display debug trace on console.
        /// </summary>
        private bool CONSOLE_TRACE = false;
        private string _path;

        /// <summary>
        /// public constructor
        /// </summary>
        /// <param name="path"></param>
        public InstallerDirectory(string path)
        {
            // Stored exactly as given. All share lookups compare against this string, lower-cased.
            _path = path;
        }

        public string Path
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        /// Creates the folder if missing, then the share, unless CheckShare finds the same name
        /// already on this path. It throws if the path or the name is already taken by a different
        /// share, or if Create returns a nonzero code.
        /// </summary>
        public void CreateShare(string shareName)
        {
            // if folder does not exist, create it
            if (!System.IO.Directory.Exists(Path))
                System.IO.Directory.CreateDirectory(Path);

            // check if path already shared
            ManagementObject shareObj = CheckShare(shareName);
        
            // if shareObj is null then we didn't find an existing share on the given
            // path so create the new share
            if (shareObj == null)
            {
                // get an instance of class Win32_Share so we can execute the Create
                // method and create the new share
                ManagementClass mcShare = new ManagementClass("Win32_Share");

                // Obtain in-parameters for the method
                ManagementBaseObject inParams = mcShare.GetMethodParameters("Create");

                // Add the input parameters.
                // set the path to the folder
                inParams["Path"] = Path;

                // set the share name
                inParams["Name"] = shareName;

                // set the share Type (any special types?? ie. for IPC$ type
                // should be 2147483651)
                inParams["Type"] = 0x0; // disktree

                // set the share description
                inParams["Description"] = shareName;

                // invoke the Create method on the Win32_Share class
                ManagementBaseObject outParms =
                    mcShare.InvokeMethod("Create", inParams, null);

                // check if it executed OK
                uint nReturnVal = (uint)outParms.Properties["ReturnValue"].Value;
                // Win32_Share.Create returns 0 on success. Any other code is turned into text by
                // GetShareErrMsg.
                if (nReturnVal != 0)
                {
                    string errMsg = "Unable to create share " + shareName + " at " +
                        Path + ". {0}";

                    throw new Exception(String.Format(errMsg, GetShareErrMsg(nReturnVal)));
                }
            }
        }

        /// <summary>
        /// Creates a share on the logical folder $path with the name $sharename.
        /// </summary>
        /// <param name="shareName">Name of the share</param>
        /// <param name="user">Name of the user</param>
        /// <param name="domain">User domain</param>
        /// <param name="accessMask">Specifies the access you want to grant.</param>
        /// <param name="aceFlags">specifies how child containers prevent the ACE being propagated to them.
        /// Ref. http://www.microsoft.com/en-us/download/details.aspx?id=6466 </param>
        /// <returns></returns>
        public bool CreateShareWithPermissions(string shareName, string user, string domain, uint accessMask, uint aceFlags, out string errMsg)
        {
            // Everyone is always granted this full mask and these flags, whatever accessMask and
            // aceFlags say. Those two arguments apply only to the second entry.
            uint accessToShare = 0x1F01FF;     //FILE_ALL_ACCESS
            uint ACE_FLAGS = 0x3;

            string defaultUser = "Everyone";

            errMsg = "";
            // if folder does not exist, create it
            if (!System.IO.Directory.Exists(Path))
                System.IO.Directory.CreateDirectory(Path);

            // check if path already shared
            ManagementObject shareObj = CheckShare(shareName);

            // if shareObj is null then we didn't find an existing share on the given
            // path so create the new share
            if (shareObj == null)
            {
                ManagementClass securityDescriptor = new ManagementClass("Win32_SecurityDescriptor");
                ManagementObject sd = securityDescriptor.CreateInstance();

                // Create ACE for Everyone
                ManagementBaseObject[] ACEs = new ManagementBaseObject[2];


                ManagementObject sharer = Win32_Object.Win32_Trustee(defaultUser, System.Environment.MachineName);
                // The type argument 0x0 is the same value SetAccessAllowed treats as an
                // access-allowed entry.
                ManagementObject share = Win32_Object.Win32_Ace(sharer, accessToShare, 0x0, ACE_FLAGS);
                ACEs[0] = share;

                // A null result is treated as an unknown user or domain.
                sharer = Win32_Object.Win32_Trustee(user, domain);

                // if entered user or domain does not exist, return
                if (sharer == null)
                {
                    // Path is passed as argument 0 but is not referenced, so the placeholders
                    // start at 1.
                    errMsg = String.Format("User:{1} and/or domain:{2} does not exist.", Path, user, domain);
                    // The folder may already have been created at this point, and it stays in
                    // place after this return.
                    return false;
                } 

                share= Win32_Object.Win32_Ace(sharer, accessMask, 0x0, aceFlags);
                ACEs[1] = share;
                sd.Properties["Dacl"].Value = ACEs;


                // get an instance of class Win32_Share so we can execute the Create
                // method and create the new share
                ManagementClass mcShare = new ManagementClass("Win32_Share");

                // Obtain in-parameters for the method
                ManagementBaseObject inParams = mcShare.GetMethodParameters("Create");

                // Add the input parameters.
                // set the path to the folder
                inParams["Path"] = Path;

                // set the share name
                inParams["Name"] = shareName;

                // set the share Type (any special types?? ie. for IPC$ type
                // should be 2147483651)
                inParams["Type"] = 0x0; // disktree

                // set the share description
                inParams["Description"] = shareName;

                // The descriptor becomes the share permissions. These are separate from the
                // folder's file system permissions.
                inParams["Access"] = sd;

                // invoke the Create method on the Win32_Share class
                ManagementBaseObject outParms =
                    mcShare.InvokeMethod("Create", inParams, null);

                // check if it executed OK
                uint nReturnVal = (uint)outParms.Properties["ReturnValue"].Value;
                // Only an unknown trustee is reported through the false return. A failure from
                // Create arrives as an exception, with errMsg filled in first.
                if (nReturnVal != 0)
                {
                    string errorMsg = "Unable to create share " + shareName + " at " +
                        Path + ". {0}";

                    errMsg = String.Format(errorMsg, GetShareErrMsg(nReturnVal));
                    throw new Exception(errMsg);
                }
            }

            // Also returns true when a share with this name already existed on this folder. In
            // that case no permissions are applied to it.
            return true;
        }

        /// <summary>
        /// delete a share
        /// </summary>
        /// <param name="shareName"></param>
        public void DeleteShare(string shareName)
        {
            // check if path already shared
            ManagementObject shareObj = GetShareForShareName(shareName);

            if (shareObj != null)
            {
                ManagementBaseObject inParams = null;

                // invoke the Delete method on the share
                ManagementBaseObject outParms =
                    shareObj.InvokeMethod("Delete", inParams, null);

                // check if it executed OK
                uint nReturnVal = (uint)outParms.Properties["ReturnValue"].Value;
                if (nReturnVal != 0)
                {
                    string errMsg = "Unable to delete share " + shareName + " at " +
                        Path + ". {0}";

                    throw new Exception(String.Format(errMsg, GetShareErrMsg(nReturnVal)));
                }

            }
        }

        /// <summary>
        /// returns ManagementObject based on the sharename, given to the constructtor
        /// </summary>
        /// <param name="shareName"></param>
        /// <returns></returns>
        private ManagementObject GetShareForShareName(string shareName)
        {
            ManagementObject retval = null;
            ManagementClass mcShare = new ManagementClass("Win32_Share");
            ManagementObjectCollection shares = mcShare.GetInstances();

            foreach (ManagementObject share in shares)
            {
                // Name comparison ignores case, and the first matching share is taken.
                if (shareName.ToLower().Equals(share["Name"].ToString().ToLower()))
                {
                    retval = share;
                    break;
                }
            }

            return retval;
        }

        /// <summary>
        /// returns ManagementObject based on the path, given to the constructor
        /// </summary>
        /// <returns></returns>
        private ManagementObject GetShareForLocalPath()
        {
            ManagementObject retval = null;
            ManagementClass mcShare = new ManagementClass("Win32_Share");
            ManagementObjectCollection shares = mcShare.GetInstances();

            foreach (ManagementObject share in shares)
            {
                // Comparison ignores case but is otherwise an exact string match, so a trailing
                // backslash or a relative path in Path will not match the stored share path.
                if (Path.ToLower().Equals(share["Path"].ToString().ToLower()))
                {
                    retval = share;
                    break;
                }
            }

            return retval;
        }

        /// <summary>
        /// Throws if the folder is already shared under a different name, or if the name is already
        /// used for a different folder. Returns the existing share only when name and path both
        /// match, and null when neither is shared. Callers then skip creation.
        /// </summary>
        private ManagementObject CheckShare(string shareName)
        {
            ManagementObject shareObj = null;

            // check if path already shared
            shareObj = GetShareForLocalPath();

            // if an array entry was returned we found a manageObject
            // representing our sharename already so return because
            // we're done
            if (shareObj != null)
            {
                // sanity test
                if (!shareName.ToLower().Equals((string)shareObj["Name"].ToString().ToLower()))
                {
                    string errMsg = "Share (" +
                        shareObj["Name"].ToString() +
                        ") already exists on folder (" +
                        Path + ") instead of entered share name (" +
                        shareName + ")";

                    throw new Exception(errMsg);
                }
                else
                    return shareObj;
            }

            // Either our folder is not shared currently, or one or more shares exist on the folder
            // Make sure our sharename is not already used on a different folder
            shareObj = GetShareForShareName(shareName);

            // Reached only when the folder has no share, so any share found by this name must
            // point elsewhere.
            if (shareObj != null)
            {
                // sanity test
                if (!Path.ToLower().Equals(shareObj["Path"].ToString().ToLower()))
                {
                    string errMsg = "Share (" + shareName + ") already exists on folder (" +
                        shareObj["Path"].ToString() +
                        ") instead of entered folder (" + Path + ")";

                    throw new Exception(errMsg);
                }
                else
                    return shareObj;
            }

            return null;
        }

        /// <summary>
        /// Maps Win32_Share return codes to text. Codes not listed are reported by number.
        /// </summary>
        private string GetShareErrMsg(uint errorCode)
        {
            string retval = "";
            switch (errorCode)
            {
                case 2:
                    retval = "The user does not have access to the requested information.";
                    break;

                case 8:
                    retval = "Unknown failure.";
                    break;

                case 9:
                    retval = "The character or file system name is invalid.";
                    break;

                case 10:
                    retval = "The value specified for the level parameter is invalid.";
                    break;

                case 21:
                    retval = "The specified parameter is invalid.";
                    break;

                case 22:
                    retval = "The share name is already in use on this server.";
                    break;

                case 23:
                    retval = "The operation is invalid for a redirected resource. The specified device name is assigned to a shared resource.";
                    break;

                case 24:
                    retval = "The device or directory does not exist.";
                    break;

                case 25:
                    retval = "The share name does not exist.";
                    break;

                default:
                    retval = "Win32 error code " + errorCode.ToString();
                    break;
            }

            return retval;
        }


        /// <summary>
        /// create a directory
        /// </summary>
        public void CreateDirectory()
        {
            if (!System.IO.Directory.Exists(Path))
                System.IO.Directory.CreateDirectory(Path);
        }


        /// <summary>
        /// Deletes recursively and returns false if the folder is absent. Read-only files make the
        /// recursive delete throw; the overload with evenReadOnly clears that attribute first.
        /// </summary>
        public bool DeleteDirectory()
        {
            // if folder exists, delete it
            if (!System.IO.Directory.Exists(Path))
                return false;

            System.IO.Directory.Delete(Path, true);
            return true;
        }

        /// <summary>
        /// move a directory
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="destFolder"></param>
        public bool MoveDirectory(string sourceFolder, string destFolder)
        {
            // Empty arguments or a missing source give false instead of an exception. This method
            // does not use Path.
            if (String.IsNullOrEmpty(sourceFolder) || String.IsNullOrEmpty(destFolder))
                return false;

            if (!Directory.Exists(sourceFolder))
                return false;

            System.IO.Directory.Move(sourceFolder, destFolder);
            return true;
        }


        /// <summary>
        /// delete a directory, optionally recursive but even READONLY
        /// </summary>
        /// <param name="evenReadOnly"></param>
        public bool DeleteDirectory(bool evenReadOnly)
        {
            // if not trying to remove even READONLY then just call regular delete
            if (!evenReadOnly)
                return DeleteDirectory();

            // if folder exists, delete it
            if (!System.IO.Directory.Exists(Path))
                return false;

            DirectoryInfo diRoot = new DirectoryInfo(Path);

            // Must run before the delete. Only file attributes are cleared, not those of the
            // directories themselves.
            MakeWritable(diRoot);

            diRoot.Delete(true);

            return true;
        }

        /// <summary>
        /// Walks the tree depth-first, clearing the read-only flag on every file below di.
        /// </summary>
        private void MakeWritable(DirectoryInfo di)
        {
            foreach (FileInfo fi in di.GetFiles())
                fi.IsReadOnly = false;

            foreach (DirectoryInfo dirInfo in di.GetDirectories())
                MakeWritable(dirInfo);
        }


        /// <summary>
        /// sets access to specified domain$user
        /// domain - domain name or local machine name
        /// user - user name or group name
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="user"></param>
        /// <param name="accessMask"></param>
        /// <param name="aceFlags"></param>
        public bool SetShareAccessAllowed(string shareName, string user, string domain, uint accessMask, uint aceFlags, out string errMsg)
        {
            ManagementPath p = new ManagementPath();
            // "." addresses the local machine.
            p.Server = ".";
            p.NamespacePath = "root\\cimv2";
            // The share name is placed inside single quotes as given, so it must not itself
            // contain a quote.
            p.RelativePath = "Win32_LogicalShareSecuritySetting.Name='" + shareName + "'";
            // Even for a share, the shared overload below still requires the folder at Path to
            // exist.
            ManagementObject pathObject = new ManagementObject(p);

            // set specified par access
            return SetAccessAllowed(pathObject, user, domain, accessMask, aceFlags, out errMsg);
        }

        /// <summary>
        /// Addresses the folder's file security setting by Path. The path is placed inside single
        /// quotes as given.
        /// </summary>
        public bool SetAccessAllowed(string user, string domain, uint accessMask, uint aceFlags, out string errMsg)
        {
            // setup the object path to get a handle on the file
            ManagementPath p = new ManagementPath();
            p.Server = ".";
            p.NamespacePath = "root\\cimv2";
            p.RelativePath = "Win32_LogicalFileSecuritySetting.Path='" + Path + "'";
            ManagementObject pathObject = new ManagementObject(p);

            // set specified par access
            return SetAccessAllowed(pathObject, user, domain, accessMask, aceFlags, out errMsg);
        }

        /// <summary>
        /// sets access at the configured path to the indicated user and domain
        /// </summary>
        /// <param name="domain">windows machine or domain name</param>
        /// <param name="user">user or group name</param>
        /// <param name="accessMask">See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/secauthz/security/authorization_constants.asp</param>
        /// <param name="aceFlags"></param>
        /// <returns></returns>
        /// <param name="errMsg"></param>
        public bool SetAccessAllowed(ManagementObject obj, string user, string domain, uint accessMask, uint aceFlags, out string errMsg)
        {
            // Cleared here, but later overwritten by GetSecurityDescriptor and
            // SetSecurityDescriptor.
            errMsg = "";
            // check to see if folder exists
            if (!System.IO.Directory.Exists(Path))
            {
                errMsg = "Could not set Access on folder " + Path + ". Folder does not exist.";
                return false;
            }              

            // get a trustee that we can assign Access to 
            ManagementObject trusteeObject = Win32_Object.Win32_Trustee(user, domain);

            // if user or domain is invalid, return
            if (trusteeObject == null)
            {
                errMsg = string.Format("Could not set Access on folder {0}. User:{1} and/or domain:{2} does not exist.", Path, user, domain);
                return false;
            }
            if (CONSOLE_TRACE)
            {
                Console.WriteLine("Trustee Properties:-");
                DumpPropertyData(trusteeObject.Properties);
            }

            // get the existing security descriptor so we can add to it
            ManagementBaseObject SD = GetSecurityDescriptor(obj, out errMsg);
            // errMsg already holds the reason set by GetSecurityDescriptor.
            if (SD == null)
                return false;
            // update the DACL with a new ACE

            ManagementBaseObject[] dacl = (ManagementBaseObject[])SD.Properties["Dacl"].Value;
            // make sure the requested user and acl are not already set
            if (CONSOLE_TRACE)
            {
                Console.WriteLine("****************\nACE list from DACL:-\n****************");
            }

            bool allowed = false;
            
            foreach (ManagementBaseObject currentACE in dacl)
            {
                ManagementBaseObject trustee = (ManagementBaseObject)currentACE["Trustee"];
                // Entries without a trustee are skipped. Trustees are matched by SID string, not
                // by name.
                if (trustee != null)
                {
                    string sid = trustee.Properties["SIDString"].Value.ToString();
                    string selectedSid = trusteeObject.Properties["SIDString"].Value.ToString();
                    if (sid == selectedSid)
                    {
                        if (CONSOLE_TRACE)
                        {
                            Console.WriteLine("ACE Properties:-");
                            DumpPropertyData(currentACE.Properties);
                            Console.WriteLine("ACE Trustee Properties:-");
                            DumpPropertyData(trustee.Properties);
                            Console.WriteLine("____________________________");
                        }

                        uint currentAccessMask = (uint)currentACE.Properties["AccessMask"].Value;
                        uint currentAceFlags = (uint)currentACE.Properties["AceFlags"].Value;
                        uint currentAceType = (uint)currentACE.Properties["AceType"].Value;

                        // The mask must match exactly, but the existing flags only need to contain
                        // the requested ones. For example, requested flags 0x3 match existing 0x13
                        // but not existing 0x1. An existing mask of 0x1F01FF does not match a
                        // request for 0x1200A9, so a second entry is appended even though the
                        // first already covers it.
                        bool accessMaskVal = currentAccessMask == accessMask;
                        bool aceFlagsVal = (currentAceFlags & aceFlags) == aceFlags;
                        bool aceTypeVal = currentAceType == 0; // ACCESS ALLOWED 

                        if (accessMaskVal && aceFlagsVal && aceTypeVal)
                        {
                            allowed = true;
                            // errMsg is non-empty here even though the method returns true, so
                            // callers cannot treat a non-empty message as failure.
                            errMsg = string.Format("User or group '{0}\\{1}' already has permission to '{2}' folder.", domain, user, Path);
                            break;
                        }
                    }
                }
            }
            
            // if already allowed. different acl will work as well. but not sure if need to worry about ACL
            // for now, no mods
            if (!allowed)
            {

                // create an ACE Object  
                ManagementObject dacl1 = Win32_Object.Win32_Ace(trusteeObject, accessMask, 0x0, aceFlags);
                if (CONSOLE_TRACE)
                {
                    Console.WriteLine("New ACE:-");
                    DumpPropertyData(dacl1.Properties);
                    DumpPropertyData(trusteeObject.Properties);
                }
                // need to resize the dynamically allocated array to store this extra ACE
                Array.Resize(ref dacl, dacl.Length + 1);

                dacl[dacl.Length - 1] = dacl1;
                SD.Properties["Dacl"].Value = dacl;

                // update the security settings
            
                bool status = SetSecurityDescriptor(obj, SD, out errMsg);
                if (!status)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null on any nonzero code, with errMsg naming the folder and the mapped reason.
        /// </summary>
        private ManagementBaseObject GetSecurityDescriptor(ManagementObject obj, out string errMsg)
        {
            errMsg = "";
            // ok now call the GetSecurityDescriptor(); under the folder object
            ManagementBaseObject outParams = obj.InvokeMethod("GetSecurityDescriptor", null, null);
            // check if GetSecurityDescriptor succeeded
            if ((uint)outParams.Properties["ReturnValue"].Value == 0)
            {
                ManagementBaseObject SD = (ManagementBaseObject)outParams.Properties["Descriptor"].Value;
                return SD;
            }
            else
            {
                errMsg = String.Format("Could not set Access on folder {0}. Following error occurred while getting the SecurityDescriptor.\n", Path);
                switch ((uint)outParams.Properties["ReturnValue"].Value)
                {
                    case 2:
                        errMsg = errMsg + "Access denied.";
                        break;
                    case 8:
                        errMsg = errMsg + "Unknown failure.";
                        break;
                    case 9:
                        errMsg = errMsg + "Privilege missing.";
                        break;
                    case 21:
                        errMsg = errMsg + "Invalid parameter.";
                        break;
                    default:
                        errMsg = errMsg + "Unknown error.";
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false with errMsg filled in on any nonzero return code.
        /// </summary>
        private bool SetSecurityDescriptor(ManagementObject obj, ManagementBaseObject descriptor, out string errMsg)
        {
            errMsg = "";
            // GetMethodParameters() method creates in-parameters for the specified method
            ManagementBaseObject setSDparams = obj.GetMethodParameters("SetSecurityDescriptor");

            setSDparams["Descriptor"] = descriptor;

            // The InvokeMethod() method calls a method of a Management Object.
            ManagementBaseObject outSetFileSD = obj.InvokeMethod("SetSecurityDescriptor", setSDparams, null);
            if ((uint)outSetFileSD.Properties["ReturnValue"].Value == 0)
            {
                return true;
            }
            else
            {
                errMsg = String.Format("Could not set Access to folder {0}. Following error occurred while setting the SecurityDescriptor. ", Path);
                switch ((uint)outSetFileSD.Properties["ReturnValue"].Value)
                {
                    case 2:
                        errMsg = errMsg + "Access denied.";
                        break;
                    case 8:
                        errMsg = errMsg + "Unknown failure.";
                        break;
                    case 9:
                        errMsg = errMsg + "Privilege missing.";
                        break;
                    case 21:
                        errMsg = errMsg + "Invalid parameter.";
                        break;
                    default:
                        errMsg = errMsg + "Unknown error.";
                        break;
                }
                return false;
            }
        }
        private void DumpPropertyData(PropertyDataCollection props)
        {
            foreach (PropertyData propData in props)
            {
                Console.WriteLine("Name:{0}\t\tValue:{1}", propData.Name, propData.Value);
            }
        }

        /// <summary>
        /// Writes to the console only. A failing GetSecurityDescriptor prints nothing more after
        /// the related objects.
        /// </summary>
        public void DumpSecuritySetting()
        {
            // setup the object path to get a handle on the file
            ManagementPath p = new ManagementPath();
            p.Server = ".";
            p.NamespacePath = "root\\cimv2";
            p.RelativePath = "Win32_LogicalFileSecuritySetting.Path='" + Path + "'";
            ManagementObject pathObject = new ManagementObject(p);

            // get related objects
            foreach (ManagementBaseObject CIM_SecuritySetting in pathObject.GetRelated())
            {
                Console.WriteLine("Base Object: {0}\n_______________________", CIM_SecuritySetting.ToString());
                DumpPropertyData(CIM_SecuritySetting.Properties);
            }

            // ok now call the GetSecurityDescriptor(); under the folder object
            ManagementBaseObject outParams = pathObject.InvokeMethod("GetSecurityDescriptor", null, null);

            // check if GetSecurityDescriptor succeeded
            if ((uint)outParams.Properties["ReturnValue"].Value == 0)
            {
                ManagementBaseObject SD = (ManagementBaseObject)outParams.Properties["Descriptor"].Value;

                ManagementBaseObject[] dacl;
                dacl = (ManagementBaseObject[])SD.Properties["Dacl"].Value;
                DumpAce(dacl);

                ManagementBaseObject owner = (ManagementBaseObject)SD.Properties["Owner"].Value;

                Console.WriteLine("=============== Owner Properties ========================");
                Console.WriteLine();
                DumpPropertyData(owner.Properties);
            }
        }

        private static void DumpAce(ManagementBaseObject[] dacl)
        {
            // Holds one entry per bit position, bit 0 first, and must stay at 32 entries to match
            // the 32 bits enumerated below. Blank entries are bits without a name here. For
            // example, mask 0x1F01FF prints bits 0 to 8 and 16 to 20.
            string[] AceConstants = new string[32]{
				"FILE_READ_DATA",
                "FILE_WRITE_DATA",
                "FILE_APPEND_DATA",
                "FILE_READ_EA",
                "FILE_WRITE_EA",
                "FILE_EXECUTE",
                "FILE_DELETE_CHILD",
                "FILE_READ_ATTRIBUTES",
                "FILE_WRITE_ATTRIBUTES",
				" ",
                " ",
                " ",
                " ",
                " ",
                " ",
                " ",
                "DELETE ",
                "READ_CONTROL",
                "WRITE_DAC",
                "WRITE_OWNER",
                "SYNCHRONIZE ",
                " ",
                " ",
                " ",
                "ACCESS_SYSTEM_SECURITY",
                "MAXIMUM_ALLOWED",
                " ",
                " ",
                "GENERIC_ALL",
                "GENERIC_EXECUTE",
                "GENERIC_WRITE",
                "GENERIC_READ"
			};

            foreach (ManagementBaseObject ACE in dacl)
            {
                Console.WriteLine("-------------------------------------------------");
                Console.WriteLine("mask: {0:X} - aceflags: {1} - acetype: {2}", ACE["AccessMask"], ACE["AceFlags"], ACE["AceType"]);
                // Only type 1 is printed as denied. Every other type, not only 0, is printed as
                // allowed.
                if (ACE["AceType"].ToString() == "1")
                {
                    Console.WriteLine("DENIED ACE TYPE");
                }
                else
                {
                    Console.WriteLine("ALLOWED ACE TYPE");
                }
                ManagementBaseObject trustee = (ManagementBaseObject)ACE["Trustee"];
                Console.WriteLine("Name: {0} - Domain: {1} - SID {2}\n", trustee.Properties["Name"].Value,
                    trustee.Properties["Domain"].Value, trustee.Properties["SIDString"].Value);

                // Map a BitArrayEnumerator object over the AccessMask ACE bitmask
                uint accessMask = (uint)ACE["AccessMask"];
                // BitArray takes int[], so the uint is cast with the default unchecked conversion.
                // A mask with bit 31 set becomes a negative int but keeps the same bits. Bits are
                // enumerated least significant first, so i is the bit position.
                int[] thisAccessMask = { (int)accessMask };
                BitArray bit = new BitArray(thisAccessMask);
                int i = 0;
                IEnumerator bitEnumerator = bit.GetEnumerator();

                // Loop through the AccessMask bitmask and grab the names of 
                // each bit operator and write each on its own line. 
                while (bitEnumerator.MoveNext())
                {
                    if ((bool)bitEnumerator.Current)
                    {
                        Console.WriteLine("\t[{0}]", AceConstants[i]);
                    }
                    i++;
                }
            }
        }
    }

}

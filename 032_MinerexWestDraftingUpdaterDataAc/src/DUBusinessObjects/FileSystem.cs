/*
 * Deletes and renames document files and folders on disk. Each method checks its arguments first
 * and throws a plain Exception whose message names the missing one. DeleteDoc and DeleteFolder
 * join their path to DUConfig's LocalFileRoot, which loads the configuration on first use.
 * DeleteAllDocsInFolder and RenameDoc use the path as given, so those two need a full path.
 */
using System;
using System.IO;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal sealed class FileSystem
    {
        internal static void DeleteDoc(String name, String path)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Cannot delete document.  Name not provided");
            }

            if (String.IsNullOrEmpty(path))
            {
                throw new Exception("Cannot delete document.  Path not provided");
            }

            // Path.Combine drops the earlier parts when a later part is rooted, so a rooted path
            // or name takes the place of the file root. A file that does not exist is not an
            // error, and the method simply returns.
            String fullPath = Path.Combine(DUConfig.Instance.LocalFileRoot, path, name);
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }

        internal static void DeleteAllDocsInFolder(String path)
        {
            if (String.IsNullOrEmpty(path))
            {
                throw new Exception("Cannot delete documents.  Path not provided");
            }

            // Only files directly inside the folder are deleted; subfolders and their files
            // remain. If the directory does not exist, Directory.GetFiles throws
            // DirectoryNotFoundException.
            string[] files = Directory.GetFiles(path);

            foreach (String s in files)
            {
                File.Delete(s);
            }
        }

        internal static void RenameDoc(String oldName, String newName, String path)
        {
            if (String.IsNullOrEmpty(oldName))
            {
                throw new Exception("Cannot rename document.  Original name not provided");
            }

            if (String.IsNullOrEmpty(newName))
            {
                throw new Exception("Cannot rename document.  New name not provided");
            }

            if (String.IsNullOrEmpty(path))
            {
                throw new Exception("Cannot rename document.  Path not provided");
            }

            String oldFullPath = Path.Combine(path, oldName);
            String newFullPath = Path.Combine(path, newName);

            // A file that already exists under the new name is deleted first, because File.Move
            // fails when its target exists.
            if (File.Exists(oldFullPath))
            {
                if (File.Exists(newFullPath))
                {
                    File.Delete(newFullPath);
                }

                File.Move(oldFullPath, newFullPath);
            }
            else
            {
                throw new Exception("Could not update file name.  File could not be found.");
            }
        }

        internal static void DeleteFolder(String path)
        {
            if (String.IsNullOrEmpty(path))
            {
                throw new Exception("Cannot delete folder.  Path not provided");
            }

            path = Path.Combine(DUConfig.Instance.LocalFileRoot, path);
            //Check if it's a valid folder
            if (Directory.Exists(path))
            {
                // Passing true deletes all contents recursively. A folder that does not exist is
                // skipped without error.
                Directory.Delete(path, true);
            }
        }

    }//end: class - FileSystem

}//end: namespace

// Stand-in for the Windows shell's COM namespace objects (Shell32: Shell.NameSpace, Folder, FolderItems,
// FolderItem, ShellLinkObject) over the file system: the desktop with its system folders, the drives
// under My Computer (typed "Local Disk", "Network Drive", ... as the shell names them), My Documents,
// and the network places kept as symbolic links in ~/NetHood.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Shell32
{
    public class Shell
    {
        const string MyComputerPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
        const string NetworkPath = "::{208D2C60-3AEA-1069-A2D7-08002B30309D}";
        static string Home => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        // vDir is a CSIDL value (an int or an enum of them).
        public Folder NameSpace(object vDir)
        {
            switch (Convert.ToInt32(vDir))
            {
                case 0x00:
                    var desktop = Path.Combine(Home, "Desktop");
                    return new Folder("Desktop", desktop, new[]
                    {
                        new FolderItem("My Documents", Home, "System Folder", true),
                        new FolderItem("My Computer", MyComputerPath, "System Folder", true),
                        new FolderItem("My Network Places", NetworkPath, "System Folder", true),
                        new FolderItem("Recycle Bin", "::{645FF040-5081-101B-9F08-00AA002F954E}", "System Folder", true)
                    });
                case 0x05: return new Folder("My Documents", Home, null);
                case 0x11:
                    return new Folder("My Computer", null, DriveInfo.GetDrives().Select(d =>
                    {
                        // "/" is the system disk, also where Mono can't type its file system (an overlay root).
                        var type = d.Name == "/" ? "Local Disk" : DriveTypeName(d.DriveType);
                        // A drive's path ends in a backslash, as the shell gives it ("C:\"): "/.\" for "/", so that
                        // the callers' "\name" joins stay paths that MONO_IOMAP=all reads.
                        return new FolderItem(type + " (" + d.Name + ")", Path.Combine(d.Name, ".") + "\\", type, true);
                    }));
                case 0x12: return new Folder("My Network Places", null, null);
                case 0x13: return new Folder("NetHood", Path.Combine(Home, "NetHood"), null);
                default: throw new ArgumentException("Unknown special folder " + vDir);
            }
        }

        /// <summary>The type name SHGetFileInfo gives a file or folder (stands in for shell32.dll's call).</summary>
        public static string TypeName(string path)
        {
            return FolderItem.FromFileSystem(Directory.Exists(path) ? new DirectoryInfo(path) : (FileSystemInfo)new FileInfo(path)).Type;
        }

        static string DriveTypeName(DriveType type)
        {
            switch (type)
            {
                case DriveType.Fixed: return "Local Disk";
                case DriveType.Network: return "Network Drive";
                case DriveType.CDRom: return "CD Drive";
                case DriveType.Removable: return "Removable Disk";
                default: return type.ToString();
            }
        }
    }

    public class Folder
    {
        readonly string _dir;
        readonly IEnumerable<FolderItem> _fixed;

        internal Folder(string title, string dir, IEnumerable<FolderItem> fixedItems)
        {
            Title = title;
            _dir = dir;
            _fixed = fixedItems ?? Enumerable.Empty<FolderItem>();
        }

        public string Title { get; }

        // The folder's own items, then the entries of its directory (if it has one on disk).
        public FolderItems Items()
        {
            var entries = _dir != null && Directory.Exists(_dir)
                ? new DirectoryInfo(_dir).GetFileSystemInfos().OrderBy(i => i.Name).Select(FolderItem.FromFileSystem)
                : Enumerable.Empty<FolderItem>();
            return new FolderItems(_fixed.Concat(entries).ToList());
        }
    }

    public class FolderItems : IEnumerable
    {
        readonly List<FolderItem> _items;
        internal FolderItems(List<FolderItem> items) { _items = items; }
        public int Count => _items.Count;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class FolderItem
    {
        internal FolderItem(string name, string path, string type, bool isFolder, bool isLink = false)
        {
            Name = name;
            Path = path;
            Type = type;
            IsFolder = isFolder;
            IsLink = isLink;
        }

        public string Name { get; }
        public string Path { get; }
        public string Type { get; }
        public bool IsFolder { get; }
        public bool IsLink { get; }
        public object GetLink => IsLink ? new ShellLinkObject(ReadLink(Path)) : null;

        internal static FolderItem FromFileSystem(FileSystemInfo info)
        {
            if ((info.Attributes & FileAttributes.ReparsePoint) != 0)
            {
                return new FolderItem(info.Name, info.FullName, "Shortcut", false, true);
            }
            var isDir = info is DirectoryInfo;
            return new FolderItem(info.Name, info.FullName,
                isDir ? "File Folder" : info.Extension.TrimStart('.').ToUpperInvariant() + " File", isDir);
        }

        [DllImport("libc", SetLastError = true)]
        static extern int readlink(string path, byte[] buffer, int size);

        static string ReadLink(string path)
        {
            var buffer = new byte[4096];
            var n = readlink(path, buffer, buffer.Length);
            return n > 0 ? Encoding.UTF8.GetString(buffer, 0, n) : "";
        }
    }

    public class ShellLinkObject
    {
        internal ShellLinkObject(string path) { Path = path; }
        public string Path { get; }
    }
}

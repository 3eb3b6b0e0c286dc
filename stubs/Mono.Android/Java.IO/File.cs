// Plain stand-in for Mono.Android's Java.IO.File (no Android): a path on the host's file system.
using Android.Runtime;

namespace Java.IO
{
    [Register ("java/io/File", DoNotGenerateAcw = true)]
    public class File : Java.Lang.Object
    {
        public File (string pathname)
        {
            Path = pathname;
        }

        public File (File? parent, string child)
        {
            Path = parent == null ? child : System.IO.Path.Combine (parent.Path, child);
        }

        public string Path { get; }

        public bool Exists () => System.IO.File.Exists (Path) || System.IO.Directory.Exists (Path);

        public long Length () => System.IO.File.Exists (Path) ? new System.IO.FileInfo (Path).Length : 0;

        public bool Mkdirs ()
        {
            if (Exists ())
                return false;
            // A directory that cannot be made throws an exception here, unlike Java's mkdirs,
            // which returns false.
            System.IO.Directory.CreateDirectory (Path);
            return true;
        }

        public bool Delete ()
        {
            if (System.IO.File.Exists (Path))
                System.IO.File.Delete (Path);
            else if (System.IO.Directory.Exists (Path) && System.IO.Directory.GetFileSystemEntries (Path).Length == 0)
                System.IO.Directory.Delete (Path);
            else
                return false;
            return true;
        }
    }
}

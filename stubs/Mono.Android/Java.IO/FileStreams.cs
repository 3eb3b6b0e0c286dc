// Plain stand-ins for Mono.Android's Java.IO.FileInputStream and FileOutputStream (no Android): byte
// streams over a file of the host's file system.
using System.IO;
using System.Threading.Tasks;
using Android.Runtime;

namespace Java.IO
{
    [Register ("java/io/FileInputStream", DoNotGenerateAcw = true)]
    public class FileInputStream : Java.Lang.Object
    {
        readonly FileStream stream;

        public FileInputStream (File file) => stream = new FileStream (file.Path, FileMode.Open, FileAccess.Read);

        /// <summary>
        /// At end of file this gives 0, as .NET streams do, not the -1 of Java's read.
        /// </summary>
        public Task<int> ReadAsync (byte [] b) => stream.ReadAsync (b, 0, b.Length);

        public void Close () => stream.Dispose ();

        protected override void Dispose (bool disposing) => stream.Dispose ();
    }

    [Register ("java/io/FileOutputStream", DoNotGenerateAcw = true)]
    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;

        public FileOutputStream (File file) => stream = new FileStream (file.Path, FileMode.Create, FileAccess.Write);

        public Task WriteAsync (byte [] buffer) => stream.WriteAsync (buffer, 0, buffer.Length);

        public void Flush () => stream.Flush ();

        public void Close () => stream.Dispose ();

        protected override void Dispose (bool disposing) => stream.Dispose ();
    }
}

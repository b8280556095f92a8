// Stand-in for the Android framework: Java.IO files and streams over System.IO.
using System.IO;
using Java.Nio.Channels;

namespace Java.IO
{
    /// <summary>A path on the device's file system.</summary>
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public File(File parent, string child)
        {
            Path = parent == null ? child : System.IO.Path.Combine(parent.Path, child);
        }

        public virtual string Path { get; }

        /// <summary>Creates an empty file named prefix + unique part + suffix (".tmp" when null) in the directory (the temp folder when null).</summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            string folder = directory != null ? directory.Path : System.IO.Path.GetTempPath();
            string path;
            do
            {
                path = System.IO.Path.Combine(folder, prefix + System.Random.Shared.NextInt64(long.MaxValue) + (suffix ?? ".tmp"));
            }
            while (System.IO.File.Exists(path));
            using (new FileStream(path, FileMode.CreateNew))
            {
            }
            return new File(path);
        }

        public virtual bool CanWrite()
        {
            return Directory.Exists(Path) || (System.IO.File.Exists(Path) && !new FileInfo(Path).IsReadOnly);
        }

        public virtual bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
                if (Directory.Exists(Path))
                {
                    Directory.Delete(Path);
                    return true;
                }
            }
            catch (IOException)
            {
            }
            catch (System.UnauthorizedAccessException)
            {
            }
            return false;
        }

        public virtual bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        /// <summary>The size of the file in bytes; 0 when it does not exist.</summary>
        public virtual long Length()
        {
            return System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;
        }

        public override string ToString()
        {
            return Path;
        }
    }

    /// <summary>An open file; the stand-in keeps the stream it reads from.</summary>
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; }
    }

    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(File file)
        {
            Channel = new FileChannel(new FileStream(file.Path, FileMode.Open, FileAccess.Read));
        }

        public virtual FileChannel Channel { get; }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        public FileOutputStream(File file)
        {
            Channel = new FileChannel(new FileStream(file.Path, FileMode.Create, FileAccess.Write));
        }

        public virtual FileChannel Channel { get; }
    }
}

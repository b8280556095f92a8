// Stand-in for the Android framework: Java.Nio.Channels file channel over a System.IO stream.
using System.IO;
using Android.Runtime;

namespace Java.Nio.Channels
{
    public interface IReadableByteChannel : IJavaObject
    {
    }

    public interface IWritableByteChannel : IJavaObject
    {
    }

    public class FileChannel : Java.Lang.Object, IReadableByteChannel, IWritableByteChannel
    {
        private readonly Stream stream;

        internal FileChannel(Stream stream)
        {
            this.stream = stream;
        }

        public virtual long Size()
        {
            return stream.Length;
        }

        /// <summary>Writes up to count bytes read from src at the given position of this channel; returns the bytes written.</summary>
        public virtual long TransferFrom(IReadableByteChannel src, long position, long count)
        {
            Stream source = ((FileChannel)src).stream;
            stream.Position = position;
            byte[] buffer = new byte[81920];
            long total = 0;
            while (total < count)
            {
                int read = source.Read(buffer, 0, (int)System.Math.Min(buffer.Length, count - total));
                if (read <= 0)
                {
                    break;
                }
                stream.Write(buffer, 0, read);
                total += read;
            }
            return total;
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}

// Stand-in for the lzip compression plugin (class lzip): gzip streams and compressed buffers over System.IO.Compression.
using System.IO;
using System.IO.Compression;

public class lzip
{
	private const int GzipHeaderSize = 10, GzipFooterSize = 8;

	private static CompressionLevel Level(int level)
	{
		return level <= 0 ? CompressionLevel.NoCompression : level < 6 ? CompressionLevel.Fastest : level < 9 ? CompressionLevel.Optimal : CompressionLevel.SmallestSize;
	}

	// Gzips source into outBuffer and returns the number of bytes written; the gzip header and footer only when asked.
	public static int gzip(byte[] source, byte[] outBuffer, int level, bool addHeader, bool addFooter)
	{
		MemoryStream ms = new MemoryStream();
		using (GZipStream gz = new GZipStream(ms, Level(level)))
			gz.Write(source, 0, source.Length);
		byte[] all = ms.ToArray();
		int start = addHeader ? 0 : GzipHeaderSize;
		int length = all.Length - start - (addFooter ? 0 : GzipFooterSize);
		System.Array.Copy(all, start, outBuffer, 0, length);
		return length;
	}

	// Unpacks gzipped source (raw deflate when it has no header) into outBuffer and returns the number of bytes written.
	public static int unGzip(byte[] source, byte[] outBuffer, bool hasHeader, bool hasFooter)
	{
		MemoryStream ms = new MemoryStream(source);
		using (Stream s = hasHeader ? new GZipStream(ms, CompressionMode.Decompress) : new DeflateStream(ms, CompressionMode.Decompress))
		{
			int total = 0, read;
			while (total < outBuffer.Length && (read = s.Read(outBuffer, total, outBuffer.Length - total)) > 0)
				total += read;
			return total;
		}
	}

	// Compresses a whole buffer (zlib format).
	public static byte[] compressBuffer(byte[] source, int level)
	{
		MemoryStream ms = new MemoryStream();
		using (ZLibStream z = new ZLibStream(ms, Level(level)))
			z.Write(source, 0, source.Length);
		return ms.ToArray();
	}

	// Unpacks a buffer made by compressBuffer.
	public static byte[] decompressBuffer(byte[] source)
	{
		MemoryStream ms = new MemoryStream();
		using (ZLibStream z = new ZLibStream(new MemoryStream(source), CompressionMode.Decompress))
			z.CopyTo(ms);
		return ms.ToArray();
	}
}

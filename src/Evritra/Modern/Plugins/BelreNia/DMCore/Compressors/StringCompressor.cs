/*
 * Gzip-compresses a string: its UTF-8 bytes are written through a GZipStream into a memory buffer,
 * and the buffer's bytes are returned.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.Compressors
{
    /// <summary>
    /// Compresses event payloads.
    /// </summary>
    public static class StringCompressor
    {
        /// <summary>
        /// The gzip of the text's UTF-8 bytes.
        /// </summary>
        public static byte[] Compress(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }

                // Read only after the inner using disposed the GZipStream, which writes the final
                // block and gzip footer; ToArray still works although that disposal also closed
                // the MemoryStream.
                return output.ToArray();
            }
        }
    }
}

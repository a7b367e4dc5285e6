/*
 * Compresses and decompresses whole byte arrays in memory with SharpZipLib's deflate streams.
 * CompressBytes writes the input through a DeflaterOutputStream into a MemoryStream, and
 * DecompressBytes copies an InflaterInputStream back out, so the output of one is input for the
 * other.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace RALVAZA.Tools.ZipLib
{
    /// <summary>
    /// 字节数组压缩/解压工具（数据上报包在加密前后使用）
    /// </summary>
    public sealed class ZipTool
    {
        /// <summary>
        /// 按默认压缩级别压缩字节数组
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <returns>压缩后的数据</returns>
        public static byte[] CompressBytes(byte[] data)
        {
            return CompressBytes(data, Deflater.DEFAULT_COMPRESSION);
        }

        /// <summary>
        /// 按指定压缩级别压缩字节数组
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <param name="level">压缩级别（Deflater.BEST_SPEED … Deflater.BEST_COMPRESSION）</param>
        /// <returns>压缩后的数据</returns>
        public static byte[] CompressBytes(byte[] data, int level)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // ToArray is read only after the deflate stream is disposed, because disposing
                // writes the final compressed block; MemoryStream.ToArray still returns the bytes
                // if the stream was closed along with it.
                using (DeflaterOutputStream zs = new DeflaterOutputStream(ms, new Deflater(level)))
                {
                    zs.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 解压字节数组；数据损坏时抛出异常
        /// </summary>
        /// <param name="data">压缩数据</param>
        /// <returns>解压后的数据</returns>
        public static byte[] DecompressBytes(byte[] data)
        {
            // Corrupt or non-deflate input throws while CopyTo reads, and a null array throws
            // before any reading.
            using (InflaterInputStream zs = new InflaterInputStream(new MemoryStream(data)))
            using (MemoryStream ms = new MemoryStream())
            {
                zs.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private ZipTool()
        {
        }
    }
}

/*
 * Round-trips a highly repetitive UTF-8 text through ZipTool at the default level and at
 * Deflater.BEST_SPEED. It also shows that damaged, cut-off or foreign input throws instead of
 * returning data.
 */
using System;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression;
using RALVAZA.Tools.ZipLib;
using Xunit;

namespace ZHTJ.Tests.Tools
{
    public class ZipToolTests
    {
        /// <summary>
        /// 3000 copies of a three-byte UTF-8 character plus two more characters make 9006 bytes,
        /// which compress well.
        /// </summary>
        static readonly byte[] Data = Encoding.UTF8.GetBytes(new string('数', 3000) + "据包");

        [Fact]
        public void CompressThenDecompressGivesTheDataBackAtBothLevels()
        {
            byte[] normal = ZipTool.CompressBytes(Data);
            byte[] fast = ZipTool.CompressBytes(Data, Deflater.BEST_SPEED);
            // At the default level, 9006 bytes must shrink below 900.
            Assert.True(normal.Length < Data.Length / 10);
            Assert.Equal(Data, ZipTool.DecompressBytes(normal));
            Assert.Equal(Data, ZipTool.DecompressBytes(fast));
        }

        [Fact]
        public void CorruptOrTruncatedInputIsReportedAsAnError()
        {
            byte[] zipped = ZipTool.CompressBytes(Data);
            byte[] damaged = (byte[])zipped.Clone();
            // XOR with 0xFF flips every bit of the second-to-last byte.
            damaged[damaged.Length - 2] ^= 0xFF;
            Assert.ThrowsAny<Exception>(() => ZipTool.DecompressBytes(damaged));
            Assert.ThrowsAny<Exception>(() => ZipTool.DecompressBytes(Truncate(zipped)));
            Assert.ThrowsAny<Exception>(() => ZipTool.DecompressBytes(Encoding.ASCII.GetBytes("not a package")));
        }

        static byte[] Truncate(byte[] zipped)
        {
            // Keeps the first half, rounded down, so a 41-byte package becomes 20 bytes.
            byte[] half = new byte[zipped.Length / 2];
            Array.Copy(zipped, half, half.Length);
            return half;
        }
    }
}

/*
 * Returns a cached image per name. The first request for a name creates a blank 16×16 bitmap, and
 * later requests get that same instance. The lock stops concurrent callers from creating two
 * bitmaps for one name.
 */
using System.Collections;
using System.Drawing;

namespace RALVAZA.Windows
{
    /// <summary>
    /// 按编号取按钮图标。图标文件不在本工程中，各编号得到同样大小的空白占位图
    /// </summary>
    public class Icons
    {
        private static Hashtable m_Icons = new Hashtable();

        /// <summary>
        /// 取编号为 strName 的图标(16×16)
        /// </summary>
        public static Image GetIcons(string strName)
        {
            lock (m_Icons)
            {
                if (!m_Icons.ContainsKey(strName))
                    m_Icons[strName] = new Bitmap(16, 16);
                return (Image)m_Icons[strName];
            }
        }
    }
}

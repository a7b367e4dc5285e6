/*
 * Keeps the drawing and layout of one printed report page and converts it to and from a
 * serializable snapshot. PrintPageInfo is the live form: it owns a Metafile, a Graphics drawn into
 * it on demand, a screen Graphics whose device context handle is handed out through PageIntPtr,
 * and two StringBuilders for an HTML table rendering of the page. SerializablePrintPageInfo copies
 * a live page and stores its Metafile as the Base64 text of its binary-serialized form. Restore
 * reverses that, with MetafileSerializationBinder allowing only the Metafile type to be rebuilt.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Report
{
    /// <summary>
    /// 页面信息，该类将决定打印机每打印一个报表页进行什么样的操作。 
    /// </summary>
    [Serializable()]
    public class SerializablePrintPageInfo
    {
        /// <summary>
        /// 当前已经绘制的Graphics图形信息
        /// </summary>
        public string Metafile = "";

        /// <summary>
        /// 页边空
        /// </summary>
        public Margins Margins = new Margins();

        /// <summary>
        /// 页面大小
        /// </summary>
        public PaperSize PageSize = null;

        /// <summary>
        /// 纸张的来源
        /// </summary>
        public string PaperSource = "";

        /// <summary>
        /// 报表页面的方向
        /// </summary>
        public bool Landscape = false;

        /// <summary>
        /// 总页面数
        /// </summary>
        public ArrayList ToatlePagesNodeList = new ArrayList();

        /// <summary>
        /// 页面宽度
        /// </summary>
        public int PageWidth = 0;

        /// <summary>
        /// 页面高度
        /// </summary>
        public int PageHeight = 0;

        /// <summary>
        /// 报表页面的是符合打印机的默认页面
        /// </summary>
        public bool IsSuitPrint = false;


        /// <summary>
        /// Snapshots a live page. The live page must still have its Metafile and Margin, so it must
        /// not have been closed; BinaryFormatter.Serialize throws on a null graph. Margins and the
        /// node list are cloned, so later edits to the live page do not reach the snapshot. The
        /// list clone is shallow and shares its items, and PageSize is shared by reference.
        /// </summary>
        public SerializablePrintPageInfo(PrintPageInfo tempPrintPageInfo)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The metafile bytes go through a MemoryStream and then Base64, so the whole image
            // fits in the plain string field Metafile.
            bf.Serialize(ms, tempPrintPageInfo.Metafile);
            bf = null;
            Metafile = Convert.ToBase64String(ms.ToArray());
            ms.Close();
            ms = null;
            // Margin has no setter on PrintPageInfo, so a clone is taken here rather than holding
            // the live page's instance.
            Margins = tempPrintPageInfo.Margin.Clone() as Margins;
            PageSize = tempPrintPageInfo.PageSize;
            PaperSource = tempPrintPageInfo.PaperSource;
            Landscape = tempPrintPageInfo.Landscape;
            ToatlePagesNodeList = tempPrintPageInfo.ToatlePagesNodeList.Clone() as ArrayList;
            PageWidth = tempPrintPageInfo.PageWidth;
            PageHeight = tempPrintPageInfo.PageHeight;
            IsSuitPrint = tempPrintPageInfo.SuitPrint;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Only the two object references are dropped; the Base64 text, the node list and the
            // other fields stay readable after Close.
            PageSize = null;
            Margins = null;
        }
    }


    /// <summary>
    /// 页面信息，该类将决定打印机每打印一个报表页进行什么样的操作。 
    /// </summary>
    public class PrintPageInfo
    {
        #region 私有变量
        /// <summary>
        /// 当前已经绘制的Metafile图形信息
        /// </summary>
        private Metafile m_Metafile = null;

        /// <summary>
        /// 当前已经绘制的Graphics图形信息
        /// </summary>
        private Graphics m_Graphics = null;

        /// <summary>
        /// 当前已经绘制的临时Graphics
        /// </summary>
        private Graphics m_tempGraphics = null;

        /// <summary>
        /// 页边空
        /// </summary>
        private Margins m_Margins = new Margins();

        /// <summary>
        /// 页面大小
        /// </summary>
        private PaperSize m_PageSize = null;

        /// <summary>
        /// 纸张的来源
        /// </summary>
        private string m_PaperSource = "";

        /// <summary>
        /// 报表页面的方向
        /// </summary>
        private bool m_Landscape = false;

        /// <summary>
        /// 页面的句柄
        /// </summary>
        private IntPtr m_IntPtr = IntPtr.Zero;

        /// <summary>
        /// 总页面数
        /// </summary>
        private ArrayList m_ToatlePagesNodeList = new ArrayList();

        /// <summary>
        /// 页面宽度
        /// </summary>
        private int m_nPageWidth = 0;

        /// <summary>
        /// 页面高度
        /// </summary>
        private int m_nPageHeight = 0;

        /// <summary>
        /// 报表页面的是符合打印机的默认页面
        /// </summary>
        private bool m_IsSuitPrint = false;

        /// <summary>
        /// 将报表页面输出成ExcelHTML
        /// </summary>
        private StringBuilder m_ExeclSb = null;

        /// <summary>
        /// 将报表页面输出成ExcelHTML中的重复结构单元
        /// </summary>
        private StringBuilder m_ExeclLineSb = null;

        /// <summary>
        /// 页面编号
        /// </summary>
        private int m_nPageIndex = -1;

        /// <summary>
        /// 报表静态信息在此页面的高度
        /// </summary>
        private int m_nHeight = -1;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintPageInfo()
        {
            // Graphics.FromHwnd(IntPtr.Zero) gives a screen Graphics. It only supplies the device
            // context returned by PageIntPtr, and every page owns one until ClearGraphics or Close
            // disposes it.
            m_tempGraphics = Graphics.FromHwnd(IntPtr.Zero);
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 待打印页面的编号
        /// </summary>
        public int PageIndex
        {
            // Stays -1 until a caller assigns an index.
            set { m_nPageIndex = value; }
            get { return m_nPageIndex; }
        }

        /// <summary>
        /// 报表静态信息在此页面的高度
        /// </summary>
        public int Height
        {
            // Like PageIndex, this starts at -1 and means unset until assigned.
            set { m_nHeight = value; }
            get { return m_nHeight; }
        }

        /// <summary>
        /// 页边空
        /// </summary>
        public Margins Margin
        {
            get { return m_Margins; }
        }

        /// <summary>
        /// 页面大小
        /// </summary>
        public PaperSize PageSize
        {
            set { m_PageSize = value; }
            get { return m_PageSize; }
        }

        /// <summary>
        /// 纸张的来源
        /// </summary>
        public string PaperSource
        {
            set { m_PaperSource = value; }
            get { return m_PaperSource; }
        }

        /// <summary>
        /// 当前已经绘制的Metafile图形信息
        /// </summary>
        public Metafile Metafile
        {
            // Assign the Metafile before reading PageGraphics. That getter builds its Graphics
            // from whatever m_Metafile holds at first access and keeps using it afterwards.
            set { m_Metafile = value; }
            get { return m_Metafile; }
        }

        /// <summary>
        /// 页面宽度
        /// </summary>
        public int PageWidth
        {
            set { m_nPageWidth = value; }
            get { return m_nPageWidth; }
        }

        /// <summary>
        /// 页面高度
        /// </summary>
        public int PageHeight
        {
            set { m_nPageHeight = value; }
            get { return m_nPageHeight; }
        }

        /// <summary>
        /// 报表页面的方向
        /// </summary>
        public bool Landscape
        {
            set { m_Landscape = value; }
            get { return m_Landscape; }
        }

        /// <summary>
        /// 当前已经绘制的Graphics图形信息
        /// </summary>
        public Graphics PageGraphics
        {
            get
            {
                // The Graphics is created once and cached. Replacing Metafile afterwards does not
                // redirect drawing until ClearGraphics or Close has reset m_Graphics to null.
                if (m_Graphics == null) m_Graphics = Graphics.FromImage(m_Metafile);
                return m_Graphics;
            }
        }

        /// <summary>
        /// 总页面数
        /// </summary>
        public ArrayList ToatlePagesNodeList
        {
            get { return m_ToatlePagesNodeList; }
        }

        /// <summary>
        /// 页面的句柄
        /// </summary>
        public IntPtr PageIntPtr
        {
            get
            {
                // The device context is taken from the screen Graphics on first use and cached.
                // While it is held, m_tempGraphics must not be drawn on, and ClearGraphics or
                // Close must release it before disposing that Graphics.
                if (m_IntPtr == IntPtr.Zero) m_IntPtr = m_tempGraphics.GetHdc();
                return m_IntPtr;
            }
        }

        /// <summary>
        /// 报表页面的是符合打印机的默认页面
        /// </summary>
        public bool SuitPrint
        {
            set { m_IsSuitPrint = value; }
            get { return m_IsSuitPrint; }
        }

        /// <summary>
        /// 将报表页面输出成ExcelHTML中的重复结构单元
        /// </summary>
        public StringBuilder ExeclLineSb
        {
            get
            {
                // Created empty on first access; callers append the repeated row markup
                // themselves.
                if (m_ExeclLineSb == null) m_ExeclLineSb = new StringBuilder();
                return m_ExeclLineSb;
            }
        }

        /// <summary>
        /// 将报表页面输出成ExcelHTML
        /// </summary>
        public StringBuilder ExeclSb
        {
            get
            {
                // On first access the builder is seeded with the HTML head: the VML namespace and
                // behaviour style, a gb2312 charset declaration and an opening centred table tag.
                // Nothing here appends the closing tags.
                if (m_ExeclSb == null)
                {
                    m_ExeclSb = new StringBuilder();
                    m_ExeclSb.Append("<html xmlns:v=\"urn:schemas-microsoft-com:vml\"><head>");
                    m_ExeclSb.Append("<meta http-equiv=Content-Type content=\"text/html; charset=gb2312\">");
                    m_ExeclSb.Append("<style>v\\:* {Behavior:url(#default#VML)} </style></head><body>");
                    m_ExeclSb.Append("<table border=0 cellpadding=0 cellspacing=0 align=center>");
                }
                return m_ExeclSb;
            }
        }
        #endregion

        #region 公共函数
        /// <summary>
        /// 清空页面图形句柄
        /// </summary>
        public void ClearGraphics()
        {
            // The handle is released before the Graphics that issued it is disposed; the reverse
            // order would dispose a Graphics that still holds a device context. A second call, or
            // a call after Close, throws because m_tempGraphics is already null.
            if (m_IntPtr != IntPtr.Zero) m_tempGraphics.ReleaseHdc(m_IntPtr);
            if (m_Graphics != null) m_Graphics.Dispose();
            m_tempGraphics.Dispose();
            m_tempGraphics = null;
            m_Graphics = null;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // m_IntPtr is not reset by ClearGraphics, so the extra null check on m_tempGraphics
            // keeps Close from releasing the handle a second time after ClearGraphics has run.
            if (m_IntPtr != IntPtr.Zero && m_tempGraphics != null) m_tempGraphics.ReleaseHdc(m_IntPtr);
            if (m_Graphics != null) m_Graphics.Dispose();
            if (m_Metafile != null) m_Metafile.Dispose();
            if (m_tempGraphics != null) m_tempGraphics.Dispose();
            m_tempGraphics = null;
            m_Graphics = null;
            m_Metafile = null;
            m_PageSize = null;
            // After this the page cannot be snapshotted or restored, because both paths read or
            // write through Margin.
            m_Margins = null;
        }

        /// <summary>
        /// 从序列化文件中恢复PrintPageInfo
        /// </summary>
        /// <param name="tempSerializablePrintPageInfo"></param>
        public void Restore(SerializablePrintPageInfo tempSerializablePrintPageInfo)
        {
            // Decodes the Base64 text produced by the SerializablePrintPageInfo constructor back
            // into the serialized metafile bytes.
            byte[] bt = Convert.FromBase64String(tempSerializablePrintPageInfo.Metafile);
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bt);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The binder limits what Deserialize may construct to the Metafile type; any other
            // type name in the stream raises a SerializationException.
            bf.Binder = new MetafileSerializationBinder();
            m_Metafile = bf.Deserialize(ms) as Metafile;
            ms.Close();
            ms = null;
            bt = null;
            bf = null;
            // Margin is read-only, so the four values are copied into the existing Margins object,
            // which must not have been cleared by Close.
            Margin.Left = tempSerializablePrintPageInfo.Margins.Left;
            Margin.Top = tempSerializablePrintPageInfo.Margins.Top;
            Margin.Right = tempSerializablePrintPageInfo.Margins.Right;
            Margin.Bottom = tempSerializablePrintPageInfo.Margins.Bottom;
            PageSize = tempSerializablePrintPageInfo.PageSize;
            PaperSource = tempSerializablePrintPageInfo.PaperSource;
            Landscape = tempSerializablePrintPageInfo.Landscape;
            // The list is cloned again, so the restored page and the snapshot can change their
            // lists independently.
            m_ToatlePagesNodeList = tempSerializablePrintPageInfo.ToatlePagesNodeList.Clone() as ArrayList;
            PageWidth = tempSerializablePrintPageInfo.PageWidth;
            PageHeight = tempSerializablePrintPageInfo.PageHeight;
            SuitPrint = tempSerializablePrintPageInfo.IsSuitPrint;
        }
        #endregion
    }

    /// <summary>
    /// 反序列化时只允许Metafile类型
    /// </summary>
    internal sealed class MetafileSerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Called by BinaryFormatter for the type names found in the stream. Only an exact match on
        /// Metafile's full name is allowed; every other name is thrown back as a
        /// SerializationException carrying that name.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Metafile).FullName) return typeof(Metafile);
            throw new System.Runtime.Serialization.SerializationException(typeName);
        }
    }
}

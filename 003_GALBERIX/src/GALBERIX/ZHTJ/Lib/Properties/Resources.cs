//------------------------------------------------------------------------------
// 强类型资源类(按资源设计器生成代码的样式编写)：图片在 Resources.resx 中，为空白占位图
//------------------------------------------------------------------------------

namespace GALBERIX.ZHTJ.Lib.Properties
{
    using System;

    /// <summary>
    /// 一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Created on first use of ResourceManager and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// 返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's name in this assembly for
                    // lookups to succeed.
                    resourceMan = new global::System.Resources.ResourceManager("GALBERIX.ZHTJ.Lib.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Close
        {
            // GetObject returns null when no resource has this name, and the cast then passes that
            // null through.
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Close"))); }
        }

        internal static System.Drawing.Bitmap Save
        {
            // Same lookup as Close, for the resource named "Save".
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Save"))); }
        }
    }
}

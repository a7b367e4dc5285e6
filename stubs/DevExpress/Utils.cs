// 代替第三方界面库 Utils 部分中调用方用到的类型：布局保存范围选项，以及各 Options* 选项类的公共基类。
using System;

namespace DevExpress.Utils
{
    /// <summary>
    /// 布局保存/还原的范围。
    /// </summary>
    public class OptionsLayoutBase
    {
        private static readonly OptionsLayoutBase fullLayout = new OptionsLayoutBase();

        /// <summary>完整布局：字段的区域、顺序、可见性及视图/数据选项。</summary>
        public static OptionsLayoutBase FullLayout { get { return fullLayout; } }
    }
}

namespace DevExpress.Utils.Controls
{
    /// <summary>
    /// 选项类的基类：任一选项改变时通知所属控件重新应用。
    /// </summary>
    public abstract class BaseOptions
    {
        internal Action Changed;

        protected void Set<T>(ref T field, T value)
        {
            // Changed fires even for an equal value; the library's options notify only on a real
            // change.
            field = value;
            if (Changed != null) Changed();
        }
    }
}

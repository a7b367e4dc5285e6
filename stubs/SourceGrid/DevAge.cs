// 代替 DevAge 库（随 SourceGrid 发行）中的 DevAge.Shell.Utilities：用系统关联的程序打开文件。
using System.Diagnostics;

namespace DevAge.Shell
{
    public static class Utilities
    {
        /// <summary>
        /// 用系统为该文件类型关联的程序打开文件（Windows 上即 ShellExecute，Mono 上交给 xdg-open）
        /// </summary>
        public static void OpenFile(string p_File)
        {
            ProcessStartInfo info = new ProcessStartInfo(p_File);
            info.UseShellExecute = true;
            Process.Start(info);
        }
    }
}

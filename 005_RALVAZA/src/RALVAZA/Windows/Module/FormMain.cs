/*
 * Provides one static helper that deserializes the per-user column settings from an XML file.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RALVAZA.Base.Tools;

namespace RALVAZA.Windows.Module
{
    /// <summary>
    /// 主框架：提供当前用户的个性化(台账)设置
    /// </summary>
    public class FormMain
    {
        /// <summary>
        /// 读取程序目录下的台账设置文件 PersonalConfig.xml(各栏目的原名、新名与是否显示)，未启用(无此文件)时返回 null
        /// </summary>
        public static List<PersonalDef> GetPersonalConfig()
        {
            // The path is built from Application.StartupPath, so the result does not depend on the
            // current working directory.
            return new SerializableClassTools<List<PersonalDef>>().ReadFromXMLFile(Path.Combine(Application.StartupPath, "PersonalConfig.xml"));
        }
    }
}

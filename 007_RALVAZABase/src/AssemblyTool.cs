/*
 * Resolves a type from its namespace-qualified name by searching, in order, the executing, calling
 * and entry assemblies, then assemblies collected by earlier calls, and finally the entry
 * assembly's references plus DLLs in the application start-up folder. Each found type goes into a
 * static cache, so a later lookup of the same name returns without searching. The static lists
 * keep loaded assemblies and failed file paths across calls, so a miss can widen what later calls
 * search. A name that is never found returns null and is not cached, so it is searched again on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms; 

namespace RALVAZA.Base
{
    /// <summary>
    /// 程序集相关工具
    /// </summary>
    public class AssemblyTool
    {
        /// <summary>
        /// 缓存已经执行过的类型
        /// </summary>
        private static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        /// <summary>
        /// 保存不是Dll的文件路径
        /// </summary>
        private static List<String> NoDllFiles = new List<string>();

        /// <summary>
        /// 所有处理程序集
        /// </summary>
        private static List<Assembly> _AssFiles = new List<Assembly>();

        /// <summary>
        /// 已经加载的程序集 文件路径
        /// </summary>
        private static List<string> _AssFilesName = new List<string>();  

        /// <summary>
        /// 利用反射机制查找指定类型
        /// </summary>
        /// <param name="TypeName">类型名称 格式 命名空间名字+类型名字</param>
        public static Type AssemblyType(string TypeName)
        {
            Type type = null; 
            // Null or empty names return null before the cache is touched, since a null dictionary
            // key would throw.
            if (string.IsNullOrEmpty(TypeName))
            {
                return type;
            }
            else if (typeCache.ContainsKey(TypeName))
            {
                type = typeCache[TypeName];
                return type;
            }
            type = Type.GetType(TypeName);

            // Search starts with this library, then the assembly whose method called AssemblyType,
            // then the entry assembly.
            Assembly ass = Assembly.GetExecutingAssembly();
            type = ass.GetType(TypeName);
            if (type != null)
            {
                typeCache.Add(TypeName, type);
                return type;
            }

            ass = Assembly.GetCallingAssembly();
            type = ass.GetType(TypeName);
            if (type != null)
            {
                typeCache.Add(TypeName, type);
                return type;
            }

            ass = Assembly.GetEntryAssembly();
            type = ass.GetType(TypeName);
            if (type != null)
            {
                typeCache.Add(TypeName, type);
                return type;
            }

            // 特殊情况处理
            Assembly searchAss;
            // Assemblies gathered by earlier calls are tried before anything new is loaded.
            foreach (Assembly dynAss in _AssFiles)
            {
                searchAss = dynAss;
                type = searchAss.GetType(TypeName);
                if (type != null)
                {
                    typeCache.Add(TypeName, type);
                    return type;
                }
            }
            if (type != null)
                return type;
            // Here ass still holds the entry assembly, so its direct references are loaded by name
            // and added to the search lists.
            AssemblyName[] asses = ass.GetReferencedAssemblies();
            foreach (AssemblyName assBase in asses)
            {
                ass = Assembly.Load(assBase);

                // 加入列表供下次搜索使用
                _AssFiles.Add(ass);
                _AssFilesName.Add(ass.Location);
            }

            // Only the top level of the start-up folder is scanned.
            string[] dlls = Directory.GetFiles(Application.StartupPath, "*.dll", SearchOption.TopDirectoryOnly);
            foreach (string item in dlls)
            {
                if (_AssFilesName.Contains(item) && NoDllFiles.Contains(item))
                    continue;

                string fileName = Path.GetFileName(item);

                // The prefix test ignores case, so "gtCore.dll" passes and "Core.dll" is skipped.
                if (!fileName.StartsWith("GT",StringComparison.OrdinalIgnoreCase)) //仅对GT开头的DLL文件名通过
                    continue;

                string ext = Path.GetExtension(fileName).ToLower();
                if (!ext.Equals(".dll") && !ext.Equals(".exe"))
                    continue;

                try
                {
                    ass = Assembly.LoadFile(item);

                    // 加入列表供下次搜索使用
                    _AssFiles.Add(ass);
                }
                catch
                { 
                    // Files that fail to load are recorded in NoDllFiles.
                    NoDllFiles.Add(item);
                }
            }

            // Final pass over every collected assembly; the first match is cached and returned.
            foreach (Assembly aa in _AssFiles)
            {
                searchAss = aa;
                type = searchAss.GetType(TypeName);
                if (type != null)
                {
                    typeCache.Add(TypeName, type);
                    return type;
                }
            }
            return type;
        } 
    }
}

/*
 * Exposes one shared dictionary manager, built over the assembly that holds this code.
 * CommonDicMan only stores that assembly in the dicAssemble member it inherits from
 * AbstractDictMan.
 */
using RALVAZA.Dict;
using System.Reflection;

namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// Merge 字典类
    /// </summary>
    public class TaskQueryDict
    {
        /// <summary>
        /// 公共字典
        /// </summary>
        public static CommonDicMan Dicts
        {
            get { return _Dicts; }
        }
        /// <summary>
        /// Created once, when the class is first used. GetExecutingAssembly returns the assembly
        /// containing this code.
        /// </summary>
        private static CommonDicMan _Dicts = new CommonDicMan(Assembly.GetExecutingAssembly());
    }

    /// <summary>
    /// 通用字典管理器
    /// </summary>
    public class CommonDicMan : AbstractDictMan
    {
        public CommonDicMan(Assembly dicAssemble)
        {
            this.dicAssemble = dicAssemble;
        }
    }
}

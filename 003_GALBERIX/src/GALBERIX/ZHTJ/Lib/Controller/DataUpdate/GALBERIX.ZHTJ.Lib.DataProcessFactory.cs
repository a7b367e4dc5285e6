/*
 * Builds task objects around a table processor: CreateTask maps a task type number to a task, and
 * CreateTasks walks type numbers upward from 1 and collects the tasks it gets back.
 */
using System.Collections.Generic;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 系统中任务类型有两种一个是指标单报表，一个是其他的任务类型，包括导入等
    /// </summary>
    public class TaskFactory
    {
        /// <summary>
        /// 1-中央指标单报表任务
        /// 2-省统计系统和部门系统报换
        /// </summary>
        internal static int TaskTypeCount = 2;

         /// <summary>
        /// 根据类型创建任务，
        /// 现在系统中只有两种类型任务，一个是指标单任务，
        /// 一个是省统局之间的其他任务
        /// 任务中受报表版本的影响，但是不受服务端影响
        /// 由于系统正在升级，所以为了减小开支。
        /// </summary>
        /// <param name="TaskType"></param>
        /// <returns></returns>
        internal static ITask CreateTask(int TaskType,AbstractTableProcessor tableProcessor)
        {
            // Type 1 gives a CentralTask and type 2 a ProvTask, each built on the same
            // tableProcessor; any other number gives null, which callers must check for.
            switch (TaskType)
            {
                case 1:
                    return new CentralTask(tableProcessor);//中央指标单任务
                case 2:
                    return new ProvTask(tableProcessor);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 根据配置文件，创建相应的任务列表
        /// </summary>
        /// <param name="tableProcessor"></param>
        /// <returns></returns>
        internal static List<ITask> CreateTasks(AbstractTableProcessor tableProcessor)
        {
            // Collects one task per type number, starting at 1, and leaves out any number that
            // CreateTask does not know.
            List<ITask> tasks = new List<ITask>();
            for (int i = 1; i < TaskTypeCount; i++)
            {
                ITask temp = CreateTask(i, tableProcessor);
                if(temp !=null)
                    tasks.Add(temp);
            }
            return tasks;
        }
    }
}

/*
 * Builds a data-upload client that runs on an Access system-table processor, and gives that one
 * processor to its task processor and to the dictionary processors for the version and max-key
 * tables.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;


namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 用于数据上送的控制实体类
    /// </summary>
    public class CountryDataUpdate : AbstractDataUpdateClient
    {
        internal CountryDataUpdate()
		{
			// This must be assigned first, because the task processor and both dictionary
			// processors are built from it.
			sysTableProcessor = SysTableProcessorFactory.CreateTableProcessor(DatabaseType.Access);
			this.TaskProcessor = new TaskProcessor(this.sysTableProcessor);

			dictTableProcessor.Add(AbstractDicTableProcessor.Instance(AbstractTable.VerTableType, sysTableProcessor));
			dictTableProcessor.Add(AbstractDicTableProcessor.Instance(AbstractTable.MaxKeyTableType, sysTableProcessor));
		}

    }
}

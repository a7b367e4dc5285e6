/*
 * A Panel subclass that publishes four events around opening and saving data, each stored in a
 * private delegate field through explicit add and remove accessors. Subclasses raise an event by
 * calling the matching protected do method, which passes the panel as sender; an override that
 * skips the base call skips the handlers.
 */
using System.Windows.Forms;
using RALVAZA.Data.SqlClient;

namespace RALVAZA.Windows.CSForm
{
	/// <summary>
	/// 页面基类，直接调用此类可达到页面事件发生时执行sql语句或存储过程的效果。
	/// <para>在页面上按照一定的规则设置界面控件的tag属性，效果将会很强大。</para>
	/// </summary>
	public class FormPagebase : System.Windows.Forms.Panel
	{
		/// <summary>
		/// 定义打开数据的事件委托
		/// </summary>
		public delegate void OpenEvent(object sender,OpenEventsArgs e);

		/// <summary>
		/// 定义保存数据的事件委托
		/// </summary>
		public delegate void SaveEvent(object sender,SaveEventsArgs e);

		/// <summary>
		/// Each field stays null until a handler is added; += on null simply yields that handler.
		/// </summary>
		private OpenEvent m_BeforeOpen;
		private OpenEvent m_AfterOpen;
		private SaveEvent m_BeforeSave;
		private SaveEvent m_AfterSave;
		public event OpenEvent BeforeOpen
		{
			add
			{
				m_BeforeOpen+= value;
			}
			remove
			{
				m_BeforeOpen -= value;
			}
		}

		public event OpenEvent AfterOpen
		{
			add
			{
				m_AfterOpen += value;
			}
			remove
			{
				m_AfterOpen -= value;
			}
		}   
    
		public event SaveEvent BeforeSave
		{
			add
			{
				m_BeforeSave += value;
			}
			remove
			{
				m_BeforeSave -= value;
			}
		}

		public event SaveEvent AfterSave
		{
			add
			{
				m_AfterSave += value;
			}
			remove
			{
				m_AfterSave -= value;
			}
		}

		// 事件触发事件集合。
		protected virtual void doBeforeOpen(OpenEventsArgs e)
		{
			// The null check keeps a panel with no subscribers from throwing when the event is
			// raised.
			if(m_BeforeOpen!=null) m_BeforeOpen(this,e);
		}

		protected virtual void doAfterOpen(OpenEventsArgs e)
		{
			if(m_AfterOpen!=null) m_AfterOpen(this,e);
		}

		protected virtual void doBeforeSave(SaveEventsArgs e)
		{
			if(m_BeforeSave!=null) m_BeforeSave(this,e);
		}

		protected virtual void doAfterSave(SaveEventsArgs e)
		{
			if(m_AfterSave!=null) m_AfterSave(this,e);
		}

		public FormPagebase()
		{
		}
	}
}

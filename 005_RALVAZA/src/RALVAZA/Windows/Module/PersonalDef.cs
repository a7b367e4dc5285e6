/*
 * Holds a column name, old and new captions, and a Visiable flag.
 */
using System;

namespace RALVAZA.Windows.Module
{
	public class PersonalDef
	{
		public String ColumnName;
		public String Caption_old;
		public String Caption_new;
		public Boolean Visiable;
		public PersonalDef()
		{			
		}
	}
}

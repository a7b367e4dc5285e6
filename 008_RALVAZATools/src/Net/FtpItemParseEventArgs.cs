/*
 * Hands event handlers one raw listing line together with its FtpItem.
 */
using System;

namespace RALVAZA.Tools.Net
{
	[Serializable]
	public class FtpItemParseEventArgs : EventArgs
	{
		private FtpItem _item;
		private string _rawLine;
		public FtpItemParseEventArgs(string rawLine, FtpItem item)
		{
			_rawLine = rawLine;
			_item = item;
		}

		public FtpItem Item
		{
			get {return _item;} 
			// Writable so a handler can replace the item, while the raw line stays fixed.
			set {_item = value;}
		}

		public string RawLine
		{
			get {return _rawLine;}
		}
	}
}

using System;
using System.Runtime.Serialization;

namespace RALVAZA.Tools.ZipLib.Tar {
	/// <summary>
	/// TarException represents Tar specific exceptions.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	[Serializable()]
	public class TarException : ZipBaseException {
		#region Constructors
		/// <summary>
		/// Initialise a new instance of <see cref="TarException"/>
		/// </summary>
		protected TarException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}
		
		/// <summary>
		/// Initialise a new instance of <see cref="TarException"/>
		/// </summary>
		public TarException() {
		}
		
		/// <summary>
		/// Initialise a new instance of <see cref="TarException"/> with its message string.
		/// </summary>
		/// <param name="message">A <see cref="String"/> that describes the error.</param>
		public TarException(string message) : base(message) {
		}
		
		/// <summary>
		/// Initialise a new instance of <see cref="TarException"/> with its message string.
		/// </summary>
		/// <param name="message">A <see cref="String"/> that describes the error.</param>
		/// <param name="exception">The <see cref="Exception"/> that caused this exception.</param>
		public TarException(string message, Exception exception) : base(message, exception) {
		}
		#endregion
	}
}

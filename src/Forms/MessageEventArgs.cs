using System;

namespace TracingDB.Forms
{
	/// <summary>Contains the message data for the thread.</summary>
	public class MessageEventArgs:EventArgs
	{
		#region Fields
		/// <summary>
		/// Public field, not a property; handlers may read or overwrite it, and it may be null.
		/// </summary>
		public string Message;                       //The message
		#endregion
		#region Constructor / Destructor
		/// <summary>Initializes a new instance of the <see cref="MessageEventArgs"/> class.</summary>
		public MessageEventArgs(string message)
		{
			Message = message;
		}
		#endregion
	}
}

/*
 * Bundles an event's sender and its original arguments into one EventArgs so both can travel as a
 * single argument.
 */
using System; 

namespace com.Quabenor.Desktop.Utilities.Commands 
{
	/// <summary> 
	/// Class for holding command arguments
	/// </summary> 
	public class WindowsCommandArguments : EventArgs
    {
        public object Sender { get; set; } 
		public EventArgs Args { get; set; } 
		
		public WindowsCommandArguments(object sender, EventArgs args)
		{  
			Sender = sender; 
			Args = args; 
		}
	} 
}

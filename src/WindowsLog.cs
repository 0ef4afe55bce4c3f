using System.Diagnostics;
using System.Windows.Forms;

namespace LorvoRia
{
	/// <summary>
	/// The program's entries in the Application event log, under a source named after the
	/// program, created the first time it is missing.
	/// </summary>
	public class WindowsLog
	{
		public EventLog EventLog { get; private set; }

		public WindowsLog()
		{
			if(!EventLog.SourceExists(Application.ProductName))
				EventLog.CreateEventSource(Application.ProductName,"Application");
			EventLog = new EventLog("Application",".",Application.ProductName);
		}
	}
}

/*
 * Runs the program's message loop with a new frmGLS as main window.
 */
using System;
using System.Windows.Forms;

namespace LorvoRia
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new frmGLS());
		}
	}
}

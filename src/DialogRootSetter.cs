using System;
using System.Reflection;
using System.Windows.Forms;

namespace LorvoRia
{
	/// <summary>
	/// Gives a FolderBrowserDialog a shell-folder root (a CSIDL) that the public RootFolder
	/// setter refuses, by writing the dialog's private rootFolder field.
	/// </summary>
	public static class DialogRootSetter
	{
		public enum CsIdl
		{
			Network = 0x12
		}

		public static void SetRootFolder(FolderBrowserDialog dialog,CsIdl csidl)
		{
			// Mono's dialog knows the SpecialFolder values alone and throws at ShowDialog for any
			// other root: there the dialog keeps the root it has.
			if(Type.GetType("Mono.Runtime") != null && !Enum.IsDefined(typeof(Environment.SpecialFolder),(int)csidl))
				return;
			typeof(FolderBrowserDialog).GetField("rootFolder",BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog,(Environment.SpecialFolder)csidl);
		}
	}
}

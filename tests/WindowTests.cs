/*
 * Checks frmGLS's own window behaviour: starting and stopping, hiding, saving settings on close,
 * browse buttons, the published window handle and event log entries. The constructor points both
 * paths at a fresh temporary folder, and Dispose resets the settings and deletes it, so saved
 * values do not carry into the next test. A form counts as running when its btnArresta is enabled.
 * PublishedHandle reads the memory-mapped cache file directly, as another process would.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using LorvoRia.Properties;
using Xunit;

namespace LorvoRia.Tests
{
	// The main window's own jobs, on a form built as Program builds it.
	public class WindowTests : IDisposable
	{
		private readonly string mDir = Path.Combine(Path.GetTempPath(),"finestra-" + Guid.NewGuid().ToString("N"));

		public WindowTests()
		{
			Directory.CreateDirectory(mDir);
			Settings.Default.PercorsoGLS = mDir;
			Settings.Default.PercorsoPDF = mDir;
			Settings.Default.PercorsoAcrobatReader = "";
			Settings.Default.PausaStampa = 3000;
		}

		public void Dispose()
		{
			Settings.Default.Reset();
			Directory.Delete(mDir,true);
		}

		private static bool Running(frmGLS form)
		{
			return FormTests.Get<Button>(form,"btnArresta").Enabled;
		}

		// What another process reads in the cache named after the program.
		private static string PublishedHandle()
		{
			// Capacity 0 maps the file at its present size; the first 4 bytes hold the length of
			// the UTF-8 text that follows.
			using(var file = MemoryMappedFile.CreateFromFile(Path.Combine(Path.GetTempPath(),Assembly.GetEntryAssembly().GetName().Name + ".cache"),FileMode.Open,null,0))
			using(var view = file.CreateViewAccessor())
			{
				var bytes = new byte[view.ReadInt32(0)];
				view.ReadArray(4,bytes,0,bytes.Length);
				// Each line is key, TAB, value; null comes back when no line has the handle key,
				// as after the window is closed for good.
				return Encoding.UTF8.GetString(bytes).Split('\n').Where(line => line.StartsWith("LorvoRia_MainWindowHandle\t")).Select(line => line.Split('\t')[1]).FirstOrDefault();
			}
		}

		[Fact]
		public void AvviaStartsOnlyWithBothPathsAndAPositivePause()
		{
			using(var form = new frmGLS())
			{
				var pausa = FormTests.Get<TextBox>(form,"txtPausaStampa");
				var pdf = FormTests.Get<TextBox>(form,"txtPercorsoPDF");
				// A zero, a negative and a non-number pause must each leave it stopped.
				foreach(var wrong in new[] { "0","-5","tre" })
				{
					pausa.Text = wrong;
					FormTests.Call(form,"btnAvvia_Click",null,EventArgs.Empty);
					Assert.False(Running(form));
				}
				pausa.Text = "10";
				// A valid pause with a blank PDF path must still be refused.
				pdf.Text = " ";
				FormTests.Call(form,"btnAvvia_Click",null,EventArgs.Empty);
				Assert.False(Running(form));

				pdf.Text = mDir;
				FormTests.Call(form,"btnAvvia_Click",null,EventArgs.Empty);
				var locked = new[] { "txtPercorsoGLS","txtPercorsoPDF","txtPercorsoAcrobatReader","txtPausaStampa" }.Select(name => FormTests.Get<TextBox>(form,name));
				// While running, the four path and pause fields are locked; Arresta unlocks them.
				Assert.True(Running(form) && locked.All(field => !field.Enabled));
				FormTests.Call(form,"btnArresta_Click",null,EventArgs.Empty);
				Assert.True(!Running(form) && locked.All(field => field.Enabled));
			}
		}

		[Fact]
		public void StartSwitchRunsHiddenWithTheSavedPause()
		{
			Settings.Default.PausaStampa = 1234;
			var form = new frmGLS();
			form.Show();
			// The auto-start tick is expected to start the jobs and hide the window.
			FormTests.Call(form,"timerAutoStart_Tick",null,EventArgs.Empty);
			Assert.True(Running(form) && !form.Visible);
			FormTests.Call(form,"btnArresta_Click",null,EventArgs.Empty);
			form.Close();
			// Reload rereads the saved settings, so the pause of 1234 must have survived closing.
			Settings.Default.Reload();
			Assert.Equal(1234,Settings.Default.PausaStampa);
		}

		[Fact]
		public void ClosingHidesWhileRunningAndSavesWhenStopped()
		{
			var form = new frmGLS();
			form.Show();
			Assert.Equal(form.Handle.ToString(),PublishedHandle());
			FormTests.Get<TextBox>(form,"txtPausaStampa").Text = "250";
			FormTests.Call(form,"btnAvvia_Click",null,EventArgs.Empty);
			// Closing while running must only hide the form; double-clicking the tray icon shows
			// it again.
			form.Close();
			Assert.True(!form.Visible && !form.IsDisposed);
			FormTests.Call(form,"notifyIcon_MouseDoubleClick",null,new MouseEventArgs(MouseButtons.Left,2,0,0,0));
			Assert.True(form.Visible);

			FormTests.Call(form,"btnArresta_Click",null,EventArgs.Empty);
			FormTests.Get<TextBox>(form,"txtPercorsoAcrobatReader").Text = "/usr/bin/lettore";
			FormTests.Get<TextBox>(form,"txtArgomentiAcrobatReader").Text = "-p {0}";
			// Closed when stopped, the form must be disposed, remove its handle from the cache and
			// save its fields, which a new form then shows.
			form.Close();
			Assert.True(form.IsDisposed);
			Assert.Null(PublishedHandle());
			Settings.Default.Reload();
			using(var again = new frmGLS())
			{
				Assert.Equal(new[] { mDir,mDir,"/usr/bin/lettore","-p {0}","250" },new[] { "txtPercorsoGLS","txtPercorsoPDF","txtPercorsoAcrobatReader","txtArgomentiAcrobatReader","txtPausaStampa" }.Select(name => FormTests.Get<TextBox>(again,name).Text));
			}
		}

		[Fact]
		public void BrowseButtonsPutTheChosenPathInTheirFields()
		{
			using(var form = new frmGLS())
			{
				form.Show();
				foreach(var button in new[] { "btnPercorsoGLS_Click","btnPercorsoPDF_Click","btnPercorsoAcrobatReader_Click" })
				{
					// ShowDialog blocks below, so this Windows Forms timer fires in the dialog's
					// message loop and stops itself on its first tick to answer that one dialog.
					var timer = new Timer { Interval = 500 };
					timer.Tick += (sender,e) =>
					{
						timer.Stop();
						// The newest open form is taken as the dialog: a tree view marks the
						// folder dialog, whose Personal node is chosen; otherwise the file
						// dialog's name box is set to /bin/sh.
						var dialog = Application.OpenForms.Cast<Form>().Last();
						var tree = dialog.Controls.OfType<TreeView>().FirstOrDefault();
						if(tree != null)
							tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(node => node.Text == "Personal");
						else
							dialog.Controls.OfType<ComboBox>().First(box => box.Text == "AcroRd32.exe").Text = "/bin/sh";
						dialog.Controls.OfType<Button>().First(b => b.Text == "OK" || b.Text == "Open").PerformClick();
					};
					timer.Start();
					FormTests.Call(form,button,null,EventArgs.Empty);
				}
				var home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				Assert.Equal(new[] { home,home,"/bin/sh" },new[] { "txtPercorsoGLS","txtPercorsoPDF","txtPercorsoAcrobatReader" }.Select(name => FormTests.Get<TextBox>(form,name).Text));
			}
		}

		[Fact]
		public void BalloonMessagesAreLoggedWithTheirType()
		{
			// MONO_EVENTLOG_TYPE holds "local:" and a folder; entries of the Application log are
			// files under it, and only those new since the test began are read.
			var folder = new DirectoryInfo(Path.Combine(Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE").Substring("local:".Length),"Application"));
			using(var form = new frmGLS())
			{
				var before = folder.Exists ? folder.GetFiles().Select(file => file.Name).ToArray() : new string[0];
				FormTests.Get<TextBox>(form,"txtPercorsoPDF").Text = Path.Combine(mDir,"manca");
				FormTests.Call(form,"MovePdf");
				FormTests.Call(form,"btnAvvia_Click",null,EventArgs.Empty);
				FormTests.Call(form,"btnArresta_Click",null,EventArgs.Empty);
				var entries = folder.GetFiles().Where(file => !before.Contains(file.Name)).Select(file => File.ReadAllText(file.FullName)).ToArray();
				// EntryType 1 is Error and 4 is Information: the missing PDF folder must be logged
				// as an error and the start as information.
				Assert.Contains(entries,entry => entry.Contains("EntryType: 1") && entry.Contains("Percorso PDF di GLS non trovato"));
				Assert.Contains(entries,entry => entry.Contains("EntryType: 4") && entry.Contains("Avviato"));
			}
		}
	}
}

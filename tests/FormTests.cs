/*
 * Reflection helpers that read private fields and call private instance methods of a form by name,
 * used by every test class here, plus a check of what a new frmGLS shows. The assembly attribute
 * turns off parallel runs, since the tests share Settings.Default and temporary files.
 */
using System.Reflection;
using System.Windows.Forms;
using LorvoRia.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorvoRia.Tests
{
	public class FormTests
	{
		internal static T Get<T>(object form,string name)
		{
			return (T)form.GetType().GetField(name,BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		/// <summary>
		/// args become the method's parameters; an empty array fits a method that takes none.
		/// </summary>
		internal static void Call(object form,string name,params object[] args)
		{
			form.GetType().GetMethod(name,BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form,args);
		}

		[Fact]
		public void StartShowsTheSavedSettings()
		{
			Settings.Default.PercorsoGLS = "/tmp/gls";
			Settings.Default.PercorsoPDF = "/tmp/pdf";
			Settings.Default.PercorsoAcrobatReader = "/usr/bin/lettore";
			Settings.Default.PausaStampa = 1234;
			using(var form = new frmGLS())
			{
				Assert.Equal("LorvoRia Ver. " + typeof(frmGLS).Assembly.GetName().Version,form.Text);
				Assert.Equal("/tmp/gls",Get<TextBox>(form,"txtPercorsoGLS").Text);
				Assert.Equal("/tmp/pdf",Get<TextBox>(form,"txtPercorsoPDF").Text);
				Assert.Equal("/usr/bin/lettore",Get<TextBox>(form,"txtPercorsoAcrobatReader").Text);
				Assert.Equal("/t \"{0}\"",Get<TextBox>(form,"txtArgomentiAcrobatReader").Text);
				Assert.Equal("1234",Get<TextBox>(form,"txtPausaStampa").Text);
				Assert.Equal(Settings.Default.LorvoRia_GlsService_IlsWebService,Get<TextBox>(form,"txtUrlGls").Text);
			}
		}
	}
}

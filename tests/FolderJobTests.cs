/*
 * Drives the folder jobs of frmGLS through its private members, against a LabelService started on
 * a free loopback port. xUnit builds the class once per test, so every test gets fresh pieces: a
 * service whose shipment numbers start at 1, a temporary GLS folder with its four job subfolders,
 * and a form built after the settings point at both. Each test writes request files, invokes a
 * job, then checks the files left behind and, through the IlsWebService proxy, the service's
 * state. Dispose disposes the form, then stops the service, then removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using GlsLabelService;
using LorvoRia.GlsService;
using LorvoRia.Properties;
using Xunit;

namespace LorvoRia.Tests
{
	// Each folder job through frmGLS, against the label service stand-in on 127.0.0.1.
	public class FolderJobTests : IDisposable
	{
		private readonly LabelService mService = new LabelService();
		/// <summary>
		/// The "N" format gives 32 hex digits with no hyphens, so each test instance works in a
		/// folder of its own.
		/// </summary>
		private readonly string mGls = Path.Combine(Path.GetTempPath(),"gls-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Where the tests expect the form to write PDFs before MovePdf moves them; it is emptied
		/// before the form is built so the file counts below start at zero.
		/// </summary>
		private readonly string mLocalPdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),Application.ProductName,"Pdf");
		private readonly frmGLS mForm;

		public FolderJobTests()
		{
			// Port 0 lets the system pick a free port; the listener is stopped at once so the
			// HttpListener can take that port.
			var listener = new TcpListener(IPAddress.Loopback,0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			mService.Start("http://127.0.0.1:" + port + "/");
			// The tests rely on the form's proxy, and the proxies they build themselves, taking
			// this URL, so every call reaches the service started above.
			Settings.Default["LorvoRia_GlsService_IlsWebService"] = "http://127.0.0.1:" + port + "/ilswebservice.asmx";
			Settings.Default.PercorsoGLS = mGls;
			Settings.Default.PercorsoPDF = Path.Combine(mGls,"pdf");
			// No reader path: only the printing test sets one, through the form's text box.
			Settings.Default.PercorsoAcrobatReader = "";
			// The smallest pause above 0, the value btnAvvia_Click refuses as WindowTests expects.
			Settings.Default.PausaStampa = 1;
			foreach(var folder in new[] { "addparcel","closeworkday","deletesped","pdf" })
				Directory.CreateDirectory(Path.Combine(mGls,folder));
			if(Directory.Exists(mLocalPdf)) Directory.Delete(mLocalPdf,true);
			// Built last, since the form shows the saved settings it finds when constructed.
			mForm = new frmGLS();
		}

		public void Dispose()
		{
			mForm.Dispose();
			mService.Stop();
			Directory.Delete(mGls,true);
		}

		/// <summary>
		/// Wraps parcels in a request for sede AI and client 1234, the client ListSped asks for
		/// again below.
		/// </summary>
		private static string Info(params string[] parcels)
		{
			return "<Info><SedeGls>AI</SedeGls><CodiceClienteGls>1234</CodiceClienteGls><PasswordClienteGls>pw</PasswordClienteGls>" + string.Concat(parcels) + "</Info>";
		}

		/// <summary>
		/// A null colli leaves out the Colli element, the case BadRequestsAreSetAside expects to be
		/// set aside as an unknown error.
		/// </summary>
		private static string Parcel(int contatore,string colli)
		{
			return "<Parcel><CodiceContrattoGls>55</CodiceContrattoGls><ContatoreProgressivo>" + contatore + "</ContatoreProgressivo>" + (colli == null ? "" : "<Colli>" + colli + "</Colli>") + "<TipoCollo>0</TipoCollo><Provincia>MI</Provincia></Parcel>";
		}

		private string Write(string file,string text)
		{
			File.WriteAllText(Path.Combine(mGls,file),text);
			return Path.Combine(mGls,file);
		}

		private static XmlDocument Load(string path)
		{
			var doc = new XmlDocument();
			doc.Load(path);
			return doc;
		}

		/// <summary>
		/// Adds a shipment straight through the proxy, bypassing the folders, and returns its
		/// number; on a fresh service the first call gives "1".
		/// </summary>
		private string NewShipment()
		{
			return new IlsWebService().AddParcel(Info(Parcel(9,"1"))).SelectSingleNode("Parcel/NumeroSpedizione").InnerText;
		}

		[Fact]
		public void VerificaReachesTheService()
		{
			FormTests.Call(mForm,"btnVerificaConnessione_Click",null,EventArgs.Empty);
			Assert.Equal("Riuscita!",FormTests.Get<TextBox>(mForm,"txtVerificaConnettivita").Text);
			// Port 1 on loopback, where no listener is expected, so the check must fail.
			FormTests.Get<IlsWebService>(mForm,"mIWS").Url = "http://127.0.0.1:1/ilswebservice.asmx";
			FormTests.Call(mForm,"btnVerificaConnessione_Click",null,EventArgs.Empty);
			Assert.Equal("Non riuscita",FormTests.Get<TextBox>(mForm,"txtVerificaConnettivita").Text);
		}

		[Fact]
		public void NewShipmentsGetLabelsPdfsAndReachThePdfFolder()
		{
			// Colli 2 and 3; the fresh service numbers the shipments 1 and 2, and the request is
			// expected back as 1.xml with each parcel marked PdfSalvato, the number in in1.xml
			// carried into the name.
			var inFile = Write("addparcel/in1.xml",Info(Parcel(1,"2"),Parcel(2,"3")));
			FormTests.Call(mForm,"DoAddPacelCycle");
			Assert.Equal(new[] { "1","2" },Load(Path.Combine(mGls,"addparcel/out.xml")).SelectNodes("/InfoLabel/Parcel/NumeroSpedizione").Cast<XmlNode>().Select(n => n.InnerText));
			Assert.Equal(new[] { "PdfSalvato","PdfSalvato" },Load(Path.Combine(mGls,"addparcel/1.xml")).SelectNodes("/Info/Parcel/LorvoRia_Stato").Cast<XmlNode>().Select(n => n.InnerText));
			// Neither the request nor a "~" copy of it may remain.
			Assert.False(File.Exists(inFile) || File.Exists(Path.Combine(mGls,"addparcel/~in1.xml")));
			var pdfs = Directory.GetFiles(mLocalPdf,"To_~GLS_*.pdf");
			Assert.Equal(2,pdfs.Length);
			Assert.All(pdfs,pdf => Assert.StartsWith("%PDF",File.ReadAllText(pdf)));

			// MovePdf is expected to empty the local folder and drop the "~" as it moves each
			// file, To_~GLS_x.pdf becoming To_GLS_x.pdf.
			FormTests.Call(mForm,"MovePdf");
			Assert.Empty(Directory.GetFiles(mLocalPdf));
			Assert.Equal(2,Directory.GetFiles(Path.Combine(mGls,"pdf"),"To_GLS_*.pdf").Length);
		}

		[Fact]
		public void FilesWithAByteOrderMarkAreRead()
		{
			// UTF8Encoding(true) writes a byte order mark before the declaration.
			File.WriteAllText(Path.Combine(mGls,"addparcel/in1.xml"),"<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Info(Parcel(1,"1")),new System.Text.UTF8Encoding(true));
			FormTests.Call(mForm,"DoAddPacelCycle");
			Assert.Equal("PdfSalvato",Load(Path.Combine(mGls,"addparcel/1.xml")).SelectSingleNode("/Info/Parcel/LorvoRia_Stato").InnerText);
		}

		[Fact]
		public void LabelsArePrintedColliTimesAndOnceWhenColliIsNoNumber()
		{
			// Four levels up from the test assembly's folder; each print is expected to add the
			// PDF's path as a line of reader + ".log", which is deleted first so only this run's
			// lines count.
			var reader = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(FolderJobTests).Assembly.Location),"../../../../stubs/acrord32"));
			File.Delete(reader + ".log");
			FormTests.Get<TextBox>(mForm,"txtPercorsoAcrobatReader").Text = reader;
			// Colli 2 should print the first label twice; "molti" is no number, so the second is
			// expected once.
			Write("addparcel/in1.xml",Info(Parcel(1,"2"),Parcel(2,"molti")));
			FormTests.Call(mForm,"DoAddPacelCycle");
			// Gives the started reader time to write its log.
			System.Threading.Thread.Sleep(500);
			// false sorts before true, so the second parcel's PDF, whose name holds "(2)", comes
			// last.
			var pdfs = Directory.GetFiles(mLocalPdf,"~GLS_*.pdf").OrderBy(pdf => pdf.Contains("(2)")).ToArray();
			// Separators become forward slashes so the log lines compare with the paths whatever
			// separator was written.
			Assert.Equal(new[] { pdfs[0],pdfs[0],pdfs[1] },File.ReadAllLines(reader + ".log").Select(line => line.Replace('\\','/')));
		}

		[Fact]
		public void BadRequestsAreSetAside()
		{
			// Malformed XML in in2, no Colli in in3, and broken requests for the other two jobs;
			// each is expected renamed with an error prefix that keeps its number, in3.xml
			// becoming "Errore Sconoscituo_3.xml", while out.xml is still written.
			Write("addparcel/in2.xml","<Info><Parcel>");
			Write("addparcel/in3.xml",Info(Parcel(3,null)));
			Write("closeworkday/in4.xml","<Info>");
			Write("deletesped/del5.xml","<DeleteSped>");
			FormTests.Call(mForm,"DoAddPacelCycle");
			FormTests.Call(mForm,"DoCloseWorkDayCycle");
			FormTests.Call(mForm,"DoDeleteSpedCycle");
			Assert.Equal(new[] { "Errore Sconoscituo_3.xml","Errore XML_2.xml","out.xml" },Directory.GetFiles(Path.Combine(mGls,"addparcel")).Select(Path.GetFileName).OrderBy(f => f));
			Assert.Equal(new[] { "Errore_4.xml" },Directory.GetFiles(Path.Combine(mGls,"closeworkday")).Select(Path.GetFileName));
			Assert.Equal(new[] { "Errore_5.xml" },Directory.GetFiles(Path.Combine(mGls,"deletesped")).Select(Path.GetFileName));
		}

		[Fact]
		public void CloseWorkDayConfirmsTheShipmentsItNames()
		{
			var number = NewShipment();
			// The first request has no XML declaration and the second has one; both must be read.
			Write("closeworkday/in1.xml",Info("<Parcel><NumeroSpedizione>" + number + "</NumeroSpedizione></Parcel>"));
			FormTests.Call(mForm,"DoCloseWorkDayCycle");
			Assert.Equal(number,Load(Path.Combine(mGls,"closeworkday/out.xml")).SelectSingleNode("//Parcel/NumeroSpedizione").InnerText);
			var declared = NewShipment();
			Write("closeworkday/in2.xml","<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Info("<Parcel><NumeroSpedizione>" + declared + "</NumeroSpedizione></Parcel>"));
			FormTests.Call(mForm,"DoCloseWorkDayCycle");
			// Each cycle rewrites out.xml, so it now holds the second number.
			Assert.Equal(declared,Load(Path.Combine(mGls,"closeworkday/out.xml")).SelectSingleNode("//Parcel/NumeroSpedizione").InnerText);
			Assert.Equal(new[] { "1.xml","2.xml","out.xml" },Directory.GetFiles(Path.Combine(mGls,"closeworkday")).Select(Path.GetFileName).OrderBy(f => f));
			// Both shipments, one from each cycle, must show as confirmed.
			Assert.Equal(new[] { "S","S" },new IlsWebService().ListSped("AI","1234","pw").SelectNodes("Parcel/Confermata").Cast<XmlNode>().Select(n => n.InnerText));
		}

		[Fact]
		public void DeleteSpedRemovesTheShipment()
		{
			var number = NewShipment();
			// Expected to become 5.xml once the deletion succeeds, the number carried over from
			// del5.xml.
			Write("deletesped/del5.xml","<DeleteSped><SedeGls>AI</SedeGls><CodiceClienteGls>1234</CodiceClienteGls><PasswordClienteGls>pw</PasswordClienteGls><NumSpedizione>" + number + "</NumSpedizione></DeleteSped>");
			FormTests.Call(mForm,"DoDeleteSpedCycle");
			// A null first Parcel means the client has no shipments left.
			Assert.Null(new IlsWebService().ListSped("AI","1234","pw").SelectSingleNode("Parcel"));
			Assert.Equal(new[] { "5.xml" },Directory.GetFiles(Path.Combine(mGls,"deletesped")).Select(Path.GetFileName));
		}
	}
}

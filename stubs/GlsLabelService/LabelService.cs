// Stand-in for the carrier's SOAP label web service, which cannot be reached from here: an HTTP
// server on 127.0.0.1 that answers the five SOAP 1.1 calls of the program's proxy
// (document/literal, wrapped) from shipments that it keeps in memory. Start:
// "mono GlsLabelService.exe http://127.0.0.1:8731/"; the program's URL setting then points at
// http://127.0.0.1:8731/ilswebservice.asmx.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace GlsLabelService
{
	public class LabelService
	{
		private const string Ns = "https://labelservice.gls-italy.com/";
		private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		private class Shipment
		{
			public string Cliente, Contratto, Contatore;
			public bool Confermata;
			public XmlElement Label;
		}

		private readonly List<Shipment> mShipments = new List<Shipment>();
		private readonly XmlDocument mDoc = new XmlDocument();
		private int mLastNumber = 0;
		private HttpListener mListener;

		public static void Main(string[] args)
		{
			var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8731/";
			new LabelService().Start(prefix);
			Console.WriteLine("Servizio etichette in ascolto su " + prefix);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(string prefix)
		{
			mListener = new HttpListener();
			mListener.Prefixes.Add(prefix);
			mListener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			mListener.Close();
		}

		private void Listen()
		{
			while(true)
			{
				HttpListenerContext context;
				try
				{
					context = mListener.GetContext();
				}
				catch(Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string body;
			try
			{
				var request = new XmlDocument();
				request.Load(context.Request.InputStream);
				var call = (XmlElement)request.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");
				var result = Call(call.LocalName,call);
				if(result != null)
					result = "<gls:" + call.LocalName + "Result>" + result + "</gls:" + call.LocalName + "Result>";
				body = "<gls:" + call.LocalName + "Response xmlns:gls=\"" + Ns + "\">" + result + "</gls:" + call.LocalName + "Response>";
			}
			catch(Exception ex)
			{
				context.Response.StatusCode = 500;
				body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
			}
			var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.OutputStream.Write(bytes,0,bytes.Length);
			context.Response.Close();
		}

		// The XML answers are a single unqualified element, which the proxy returns as the result.
		private string Call(string name,XmlElement call)
		{
			switch(name)
			{
				case "AddParcel":
					var info = Load(call,"XMLInfoParcel");
					var labels = mDoc.CreateElement("InfoLabel");
					foreach(XmlNode parcel in info.SelectNodes("Parcel"))
					{
						var shipment = new Shipment { Cliente = Text(info,"CodiceClienteGls"),Contratto = Text(parcel,"CodiceContrattoGls"),Contatore = Text(parcel,"ContatoreProgressivo") };
						shipment.Label = mDoc.CreateElement("Parcel");
						Add(shipment.Label,"SiglaMittente",Text(info,"SedeGls"));
						Add(shipment.Label,"NumeroSpedizione",(++mLastNumber).ToString());
						Add(shipment.Label,"TotaleColli",Text(parcel,"Colli"));
						Add(shipment.Label,"TipoCollo",Text(parcel,"TipoCollo"));
						Add(shipment.Label,"SiglaSedeDestino",Text(parcel,"Provincia"));
						Add(shipment.Label,"ProgressivoCollo","1");
						mShipments.Add(shipment);
						labels.AppendChild(shipment.Label.CloneNode(true));
					}
					return labels.OuterXml;
				case "GetPdf":
					var found = mShipments.FindLast(s => s.Cliente == Text(call,"CodiceCliente") && s.Contratto == Text(call,"CodiceContratto") && s.Contatore == Text(call,"ContatoreProgressivo"));
					return found == null ? null : Convert.ToBase64String(Pdf(found.Label));
				case "CloseWorkDay":
					var close = Load(call,"XMLCloseInfoParcel");
					var confirmed = mDoc.CreateElement("SpedizioniConfermate");
					foreach(XmlNode parcel in close.SelectNodes("Parcel"))
					{
						var shipment = Find(Text(close,"CodiceClienteGls"),Text(parcel,"NumeroSpedizione"));
						if(shipment == null) continue;
						shipment.Confermata = true;
						confirmed.AppendChild(shipment.Label.CloneNode(true));
					}
					return confirmed.OuterXml;
				case "DeleteSped":
					var number = SecurityElement.Escape(Text(call,"NumSpedizione"));
					var deleted = Find(Text(call,"CodiceClienteGls"),Text(call,"NumSpedizione"));
					if(deleted == null)
						return "<Errore>Spedizione " + number + " non trovata</Errore>";
					mShipments.Remove(deleted);
					return "<SpedizioneCancellata>" + number + "</SpedizioneCancellata>";
				case "ListSped":
					var list = mDoc.CreateElement("Spedizioni");
					foreach(var shipment in mShipments.FindAll(s => s.Cliente == Text(call,"CodiceClienteGls")))
						Add((XmlElement)list.AppendChild(shipment.Label.CloneNode(true)),"Confermata",shipment.Confermata ? "S" : "N");
					return list.OuterXml;
				default:
					throw new InvalidOperationException("Metodo sconosciuto: " + name);
			}
		}

		private Shipment Find(string cliente,string numero)
		{
			return mShipments.Find(s => s.Cliente == cliente && Text(s.Label,"NumeroSpedizione") == numero);
		}

		private static XmlElement Load(XmlElement call,string parameter)
		{
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(Text(call,parameter));
			return doc.DocumentElement;
		}

		// The text of a child element, whatever its namespace; empty where there is none.
		private static string Text(XmlNode node,string name)
		{
			var child = node.SelectSingleNode("*[local-name()='" + name + "']");
			return child == null ? "" : child.InnerText.Trim();
		}

		private void Add(XmlElement parent,string name,string text)
		{
			parent.AppendChild(mDoc.CreateElement(name)).InnerText = text;
		}

		// A one-page PDF that shows each field of the label on a line of its own.
		private static byte[] Pdf(XmlElement label)
		{
			var text = new StringBuilder("BT /F1 12 Tf 20 400 Td 16 TL");
			foreach(XmlNode field in label.ChildNodes)
				text.Append(" (" + (field.Name + ": " + field.InnerText).Replace("\\","\\\\").Replace("(","\\(").Replace(")","\\)") + ") '");
			text.Append(" ET");
			var objects = new[]
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 283 425] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
				"<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
			};
			var pdf = new StringBuilder("%PDF-1.4\n");
			var offsets = new StringBuilder();
			for(var i = 0; i < objects.Length; i++)
			{
				offsets.Append(pdf.Length.ToString("D10") + " 00000 n \n");
				pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
			}
			var xref = pdf.Length;
			pdf.Append("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n" + offsets);
			pdf.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
		}
	}
}

/*
 * Runs a loop that watches three subfolders of a configured folder for XML request files, forwards
 * each to the web service held in mIWS, and then archives the file or renames it as an error.
 * Start arms a System.Timers.Timer. On each tick, with the timer paused, DoCycle runs
 * cancellations, then parcel additions, then day closings, and then moves saved label PDFs to the
 * output folder. Parcel additions write state markers into a "~" working copy, gather service
 * replies in out.xml, fetch each label PDF with growing pauses, and either print it or queue it
 * for MovePdf. Every outcome goes through ShowBalloonTip, which also writes the event log.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using MemoryMappedCache;
using LorvoRia.GlsService;
using LorvoRia.Properties;

namespace LorvoRia
{
	public class frmGLS : Form
	{
		/// <summary>
		/// Elapsed fires on a thread-pool thread, so each cycle runs off the UI thread;
		/// mTimer_Elapsed pauses it while a cycle runs.
		/// </summary>
		private System.Timers.Timer mTimer;
		/// <summary>
		/// Running flag set by Start and cleared by Stop; mTimer_Elapsed reads it to decide whether
		/// to re-arm the timer.
		/// </summary>
		private bool mEnabled = false;
		/// <summary>
		/// Milliseconds between the end of one cycle and the next tick; it is applied only in
		/// Start.
		/// </summary>
		private int mInterval = 1500;
		/// <summary>
		/// Pause in milliseconds after each label PDF is saved; it comes from Settings, is replaced
		/// by the text box on Avvia, and is saved back on close.
		/// </summary>
		private int mSleep = 3000;
		private IlsWebService mIWS;
		private WindowsLog mWinLog;
		private IContainer components = null;

		private System.Windows.Forms.Button btnAvvia;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.Button btnVerificaConnettivita;
		private System.Windows.Forms.Label lblConnettivita;
		private System.Windows.Forms.Label lblPercorsoGLS;
		private System.Windows.Forms.TextBox txtVerificaConnettivita;
		private System.Windows.Forms.TextBox txtPercorsoGLS;
		private System.Windows.Forms.Button btnPercorsoGLS;
		private System.Windows.Forms.Timer timerAutoStart;
		private System.Windows.Forms.Button btnArresta;
		private System.Windows.Forms.Button btnDoAddParcel;
		private System.Windows.Forms.Button btnCloseWorkDay;
		private System.Windows.Forms.TextBox txtPercorsoPDF;
		private System.Windows.Forms.Label lblPercorsoPDF;
		private System.Windows.Forms.Button btnPercorsoPDF;
		private System.Windows.Forms.Label lblPercorsoAcrobatReader;
		private System.Windows.Forms.TextBox txtPercorsoAcrobatReader;
		private System.Windows.Forms.Label lblArgomentiAcrobatReader;
		private System.Windows.Forms.TextBox txtArgomentiAcrobatReader;
		private System.Windows.Forms.Button btnPercorsoAcrobatReader;
		private System.Windows.Forms.Button btnDeleteSped;
		private System.Windows.Forms.TextBox txtPausaStampa;
		private System.Windows.Forms.Label lblPausaStampa;
		private System.Windows.Forms.Label lblUrlGls;
		private System.Windows.Forms.TextBox txtUrlGls;

		public frmGLS()
		{
			InitializeComponent();
			// The title also becomes the balloon-tip caption in ShowBalloonTip.
			Text = "LorvoRia Ver. " + Assembly.GetExecutingAssembly().GetName().Version;
			Icon = Resources.truck_blue;
			notifyIcon.Icon = Resources.truck_blue;
			btnArresta.Enabled = false;
			mTimer = new System.Timers.Timer();
			mTimer.Elapsed += mTimer_Elapsed;
			mWinLog = new WindowsLog();
			mIWS = new IlsWebService();
			// With no timeout, a hung call blocks the cycle indefinitely.
			mIWS.Timeout = System.Threading.Timeout.Infinite;//infinito
			txtPercorsoGLS.Text = Settings.Default.PercorsoGLS;
			txtPercorsoPDF.Text = Settings.Default.PercorsoPDF;
			txtPercorsoAcrobatReader.Text = Settings.Default.PercorsoAcrobatReader;
            txtArgomentiAcrobatReader.Text = Settings.Default.ArgomentiAcrobatReader;
            // The box shows the stored pause, and mSleep takes the same value, so an auto-start
            // run uses it without parsing the box.
            txtPausaStampa.Text = Settings.Default.PausaStampa.ToString();
            mSleep = Settings.Default.PausaStampa;
            txtUrlGls.Text = mIWS.Url;
			// This is a substring match on the whole command line, so "/start" anywhere in it arms
			// the one-shot auto-start timer.
			timerAutoStart.Enabled = Environment.CommandLine.Contains("/start");
		}

		private void notifyIcon_MouseDoubleClick(object sender,MouseEventArgs e)
		{
			// Double-clicking the tray icon restores the window even after FormClosing or
			// auto-start has hidden it.
			if(WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
			if(!Visible) Show();
			Activate();
		}

		private void btnVerificaConnessione_Click(object sender,EventArgs e)
		{
			XmlNode xn = null;
			try
			{
				xn = mIWS.ListSped("AI","<customer-code>","20700101");
			}
			catch(Exception)
			{
				// An unreachable network or service counts as not connected.
			}
			// Only a non-null reply counts as success; an exception leaves xn null.
			if(xn != null)
				txtVerificaConnettivita.Text = "Riuscita!";
			else
				txtVerificaConnettivita.Text = "Non riuscita";
		}

		private void btnPercorsoGLS_Click(object sender,EventArgs e)
		{
			FolderBrowserDialog dia = new FolderBrowserDialog();
			dia.Description = "Selezionare il percorso GLS di Bradaren";
			dia.RootFolder = Environment.SpecialFolder.Desktop;
			if(dia.ShowDialog() == DialogResult.OK)
				txtPercorsoGLS.Text = dia.SelectedPath;
		}

		private void btnPercorsoPDF_Click(object sender,EventArgs e)
		{
			FolderBrowserDialog dia = new FolderBrowserDialog();
			dia.Description = "Selezionare il percorso dei PDF di GLS";
			dia.RootFolder = Environment.SpecialFolder.Desktop;
			DialogRootSetter.SetRootFolder(dia,DialogRootSetter.CsIdl.Network);
			if(dia.ShowDialog() == DialogResult.OK)
				txtPercorsoPDF.Text = dia.SelectedPath;
		}

		private void btnPercorsoAcrobatReader_Click(object sender,EventArgs e)
		{
			var dia = new OpenFileDialog();
			dia.Title = "Selezionare il percorso di AcroRd32.exe";
			dia.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
			dia.FileName = "AcroRd32.exe";
			if(dia.ShowDialog() == DialogResult.OK)
				txtPercorsoAcrobatReader.Text = dia.FileName;
		}

		private void Start()
		{
			if(!mEnabled)
			{
				// Every editable setting and manual action is locked while the loop runs, because
				// the cycles read the text boxes directly.
				SuspendLayout();
				btnAvvia.Enabled = false;
				btnDoAddParcel.Enabled = false;
				btnCloseWorkDay.Enabled = false;
				btnVerificaConnettivita.Enabled = false;
				txtPercorsoGLS.Enabled = false;
				btnPercorsoGLS.Enabled = false;
				txtPercorsoPDF.Enabled = false;
				btnPercorsoPDF.Enabled = false;
				txtPercorsoAcrobatReader.Enabled = false;
				btnPercorsoAcrobatReader.Enabled = false;
				txtArgomentiAcrobatReader.Enabled = false;
				txtPausaStampa.Enabled = false;
				btnArresta.Enabled = true;
				ResumeLayout(true);
				// The flag is set before the timer starts so that the first Elapsed re-arms the
				// timer in its finally block.
				mEnabled = true;
				mTimer.Interval = mInterval;
				mTimer.Start();
				ShowBalloonTip("Avviato",ToolTipIcon.Info);
			}
		}

		private void Stop()
		{
			if(mEnabled)
			{
				// The flag is cleared first, so a cycle still running sees false in its finally
				// block and leaves the timer off.
				mEnabled = false;
				mTimer.Stop();
				SuspendLayout();
				btnArresta.Enabled = false;
				btnAvvia.Enabled = true;
				btnDoAddParcel.Enabled = true;
				btnCloseWorkDay.Enabled = true;
				btnVerificaConnettivita.Enabled = true;
				txtPercorsoGLS.Enabled = true;
				btnPercorsoGLS.Enabled = true;
				txtPercorsoPDF.Enabled = true;
				btnPercorsoPDF.Enabled = true;
				txtPercorsoAcrobatReader.Enabled = true;
				btnPercorsoAcrobatReader.Enabled = true;
				txtArgomentiAcrobatReader.Enabled = true;
				txtPausaStampa.Enabled = true;
				ResumeLayout(true);
				ShowBalloonTip("Arrestato",ToolTipIcon.Info);
			}
		}

		private void mTimer_Elapsed(object sender,ElapsedEventArgs e)
		{
			// Disabling the timer before the cycle keeps a slow cycle from overlapping the next
			// tick; AutoReset would otherwise fire again every mInterval.
			mTimer.Enabled = false;
			try
			{
				DoCycle();
			}
			catch(Exception ex)
			{
				ShowBalloonTip(ex.Message,ToolTipIcon.Error);
			}
			finally
			{
				// The timer is re-armed only if Stop has not run meanwhile, so each cycle starts
				// mInterval after the previous one ends.
				mTimer.Enabled = mEnabled;
			}
		}
		
		/// <summary>
		/// The order matters: cancellations run before additions, and MovePdf runs last so that
		/// PDFs renamed "To_" in this cycle are moved in the same cycle.
		/// </summary>
		private void DoCycle()
		{
			DoDeleteSpedCycle();
			DoAddPacelCycle();
		    DoCloseWorkDayCycle();
             MovePdf();
       }

      private void MovePdf()
		{
		    // This is the same local folder that DoAddPacelCycle writes PDFs into.
		    var GLSDefaultPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + Application.ProductName + "\\Pdf");
		    var OutDestPathPdf = new DirectoryInfo(new DirectoryInfo(Environment.ExpandEnvironmentVariables(txtPercorsoPDF.Text)).FullName);
			// If the output folder is missing, nothing is moved and queued PDFs wait for a later
			// cycle.
			if(OutDestPathPdf.Exists)
			{
				if(!GLSDefaultPath.Exists) GLSDefaultPath.Create();
 				// Only files that DoAddPacelCycle renamed "To_" (names starting "To_~") are taken;
 				// "~" files that were printed stay where they are.
 				foreach(var pdf in GLSDefaultPath.EnumerateFiles("To_~*.pdf"))
				{
				  try
				  {
				      // Substring(4) drops "To_~", so "To_~X.pdf" lands as "To_X.pdf"; true
				      // overwrites an existing file of that name. The source is deleted only after
				      // the copy succeeds.
				      pdf.CopyTo(Path.Combine(OutDestPathPdf.FullName,"To_" + pdf.Name.Substring(4)),true);
				      pdf.Delete();
				  }
				  catch(Exception ex)
				  {
				      ShowBalloonTip("MovePdf ("+pdf.Name+")> Exception:" + ex.Message,ToolTipIcon.Error);
				  }     
				}
			}
			else
				ShowBalloonTip("Percorso PDF di GLS non trovato",ToolTipIcon.Error);
		}

      /// <summary>
      /// Each "in*.xml" is worked on as a "~" copy. If that copy already exists from an interrupted
      /// run, it is reused. Parcels that already carry LorvoRia_Stato are skipped, so a restart
      /// does not resend them.
      /// </summary>
      private void DoAddPacelCycle()
		{
			// Requests are read from the "addparcel" subfolder of the configured path; environment
			// variables in the path are expanded first.
			var inDirGlsPath = new DirectoryInfo(new DirectoryInfo(Environment.ExpandEnvironmentVariables(txtPercorsoGLS.Text)).FullName + "\\addparcel");
			var outDirGlsPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + Application.ProductName + "\\Pdf");
			var finished = false;
			// out.xml is loaded before the folder check, so replies from earlier runs pile up
			// under one root until the file is removed.
			var outDoc = GetOutAddPacelXmlDocument(inDirGlsPath.FullName);
			if(inDirGlsPath.Exists)
			{
				try
				{
					if(!outDirGlsPath.Exists) outDirGlsPath.Create();
					// Saving at once writes a fresh InfoLabel root when out.xml was missing or
					// unreadable.
					outDoc.Save(inDirGlsPath.FullName + "\\out.xml");
					foreach(var inFile in inDirGlsPath.EnumerateFiles("in*.xml"))
					{
						var newFile = new FileInfo(inFile.DirectoryName + "\\~" + inFile.Name);
						// The working copy is created only when absent, so a copy that already
						// carries LorvoRia_Stato markers from an interrupted run is kept.
						if(!newFile.Exists) newFile = inFile.CopyTo(inFile.DirectoryName + "\\~" + inFile.Name);
						try
						{
							var inDoc = new XmlDocument();
							inDoc.XmlResolver = null;
							// The bytes are decoded with the system ANSI code page, not with the
							// encoding in the XML declaration, unless a byte-order mark names the
							// encoding (as in a working copy saved by this program).
							var stringIn = File.ReadAllText(newFile.FullName,System.Text.Encoding.Default);
							inDoc.LoadXml(stringIn);
							var xnSedeGls = inDoc.SelectSingleNode("/Info/SedeGls");
							var xnCodiceClienteGls = inDoc.SelectSingleNode("/Info/CodiceClienteGls");
							var xnPasswordClienteGls = inDoc.SelectSingleNode("/Info/PasswordClienteGls");
							// All parcels in one file share the same three credential nodes read
							// from /Info.
							foreach(XmlNode xnParcel in inDoc.SelectNodes("/Info/Parcel"))
							{
								var lorvoRiaState = xnParcel.SelectSingleNode("LorvoRia_Stato");
								if(lorvoRiaState == null)
								{
									lorvoRiaState = inDoc.CreateElement("LorvoRia_Stato","");
								    int printCount;
								    // A non-numeric Colli gives one print; a missing Colli throws
								    // NullReferenceException, which sends the whole file to the
								    // "Errore Sconoscituo_" branch.
								    if(!int.TryParse(xnParcel.SelectSingleNode("Colli").InnerText, out printCount))
								    {
								        printCount = 1;
								    }
								    lorvoRiaState.InnerText = "InoltroRichiestaGLS";
									// An XmlException from building the request reaches the
									// per-file catch, and the file is archived as "Errore XML_".
									var outParcelNode = AddParcel(xnSedeGls,xnCodiceClienteGls,xnPasswordClienteGls,xnParcel);
									var tempNode = new XmlDocument();
									// ImportNode copies the reply into a standalone document whose
									// LastChild is its root; each child of that root is one reply
									// entry.
									tempNode.AppendChild(tempNode.ImportNode(outParcelNode,true));
									if(tempNode.HasChildNodes)
									{
										foreach(XmlNode node in tempNode.LastChild.ChildNodes)
											outDoc.FirstChild.AppendChild(outDoc.ImportNode(node,true));
									}

									lorvoRiaState.InnerText = "RicevutaRespostaDaGLS";
									if(tempNode.HasChildNodes)
									{
										foreach(XmlNode node in tempNode.LastChild.ChildNodes)
										{
											try
											{
												// The label text joins six reply fields with spaces
												// and adds the print count, e.g. "AB 123 2 N XY 1
												// [2]". A missing field throws and reaches the outer
												// catch at 333.
												var barCode = node.SelectSingleNode("SiglaMittente").InnerText + 
													          " " + node.SelectSingleNode("NumeroSpedizione").InnerText + 
													          " " + node.SelectSingleNode("TotaleColli").InnerText + 
													          " " + node.SelectSingleNode("TipoCollo").InnerText + 
													          " " + node.SelectSingleNode("SiglaSedeDestino").InnerText + 
													          " " + node.SelectSingleNode("ProgressivoCollo").InnerText + 
													          " [" + printCount + "]";
												try
												{
													lorvoRiaState.InnerText = "SalvataggioPdfDaGLS";
													var pdfFullFileName = SavePdf(xnSedeGls,xnCodiceClienteGls,xnPasswordClienteGls,xnParcel.SelectSingleNode("CodiceContrattoGls"),xnParcel.SelectSingleNode("ContatoreProgressivo"),node.SelectSingleNode("NumeroSpedizione"),outDirGlsPath.FullName,barCode);
													if(!string.IsNullOrWhiteSpace(pdfFullFileName))
													{
														lorvoRiaState.InnerText = "PdfSalvato";
														if(!string.IsNullOrWhiteSpace(txtPercorsoAcrobatReader.Text) && File.Exists(txtPercorsoAcrobatReader.Text))
                                                        {
                                                            
                                                            // The same PDF is printed printCount times, one
                                                            // reader process per copy.
                                                            for (int i = 0; i < printCount; i++)
                                                            {
                                                                PrintPdf(txtPercorsoAcrobatReader.Text, pdfFullFileName);
                                                            }
                                                            
                                                        }
														else
														{
														    var pdf = new FileInfo(pdfFullFileName);
														    // SavePdf names files with a leading "~", so this
														    // becomes "To_~...", the pattern that MovePdf looks
														    // for.
														    var p = pdf.DirectoryName + "\\" + "To_" + pdf.Name;
														    if(File.Exists(p)) File.Delete(p);
														    pdf.MoveTo(p);
														}
														ShowBalloonTip("(" + inFile.Name + ")> Pdf GLS ricevuto per la spedizione "+barCode+".",ToolTipIcon.Info);
														// The pause follows each saved label, whether it was
														// printed or queued.
														System.Threading.Thread.Sleep(mSleep);
													}
													else
													{
														lorvoRiaState.InnerText = "PdfNonPronto";
														ShowBalloonTip("(" + inFile.Name + ")> Impossibile recuperare il pdf da GLS per la spedizione "+barCode+".",ToolTipIcon.Error);
													}
												}
												catch(Exception ex)
												{
													ShowBalloonTip("(" + inFile.Name + ")> Errore creazione pdf spedizione "+barCode+". " + ex.Message,ToolTipIcon.Error);
												}
											}
											catch
											{
												ShowBalloonTip("(" + inFile.Name + ")> Errore generazione etichetta di GLS: " + node.InnerText,ToolTipIcon.Error);
											}
										}
									}
									xnParcel.AppendChild(lorvoRiaState);
									// The working copy and out.xml are saved after every parcel,
									// so a crash loses at most the parcel in progress, and a
									// restart skips those already marked.
									inDoc.Save(newFile.FullName);
									outDoc.Save(inDirGlsPath.FullName + "\\out.xml");
								}
							}
							// Substring(2) drops "in", so "in5.xml" is archived as "5.xml" with
							// its state markers; the original and the working copy are then
							// deleted.
							newFile.CopyTo(inFile.DirectoryName + "\\" + inFile.Name.Substring(2),true);
							inFile.Delete();
							newFile.Delete();
							
							// The flag is never reset, so the closing message shows if any file in
							// the folder completed.
							finished = true;
						}
						catch(XmlException xmlEx)
						{
							// A malformed file is archived with its working copy's content under
							// an "Errore XML_" prefix, so it is not picked up again.
							newFile.CopyTo(inFile.DirectoryName + "\\Errore XML_" + inFile.Name.Substring(2),true);
							inFile.Delete();
							newFile.Delete();
							ShowBalloonTip("("+inFile.Name+")> XmlException:" + xmlEx.Message,ToolTipIcon.Error);
						}
						catch(Exception ex)
						{
							// Any other failure also removes the file from the "in*.xml" set, so
							// it is not retried on the next cycle.
							newFile.CopyTo(inFile.DirectoryName + "\\Errore Sconoscituo_" + inFile.Name.Substring(2),true);
							inFile.Delete();
							newFile.Delete();
							ShowBalloonTip("("+inFile.Name+")> Exception:" + ex.Message,ToolTipIcon.Error);
						}
					}
					if(finished) ShowBalloonTip("AddPacel eseguito",ToolTipIcon.Info);
				}
				catch(Exception ex)
				{
					ShowBalloonTip(ex.Message,ToolTipIcon.Error);
				}
			}
			else
				ShowBalloonTip("Percorso GLS di bradaren non trovato",ToolTipIcon.Error);
		}

		private void DoCloseWorkDayCycle()
		{
			var finished = false;
			var inDirGlsPath = new DirectoryInfo(new DirectoryInfo(Environment.ExpandEnvironmentVariables(txtPercorsoGLS.Text)).FullName + "\\closeworkday");
			if(inDirGlsPath.Exists)
			{
				try
				{
					foreach(var inFile in inDirGlsPath.EnumerateFiles("in*.xml"))
					{
						// Unlike parcel additions, the working copy is overwritten each time, so
						// no progress carries over between attempts.
						var newFile = inFile.CopyTo(inFile.DirectoryName + "\\~" + inFile.Name,true);
						finished = false;
						try
						{
							var outDoc = new XmlDocument();
							var outNode = CloseWorkDay(newFile);
							outDoc.AppendChild(outDoc.ImportNode(outNode,true));
							// out.xml is overwritten for each file, so it holds only the latest
							// reply.
							outDoc.Save(inDirGlsPath.FullName + "\\out.xml");
							// The original request, not the working copy, is archived without its
							// "in" prefix, e.g. "in7.xml" becomes "7.xml".
							inFile.CopyTo(inFile.DirectoryName + "\\" + inFile.Name.Substring(2),true);
							inFile.Delete();
							newFile.Delete();
							finished = true;
						}
						catch(XmlException xmlEx)
						{
							inFile.CopyTo(inFile.DirectoryName + "\\Errore_" + inFile.Name.Substring(2),true);
							inFile.Delete();
							newFile.Delete();
							ShowBalloonTip(xmlEx.Message,ToolTipIcon.Error);
						}
						catch(Exception ex)
						{
							ShowBalloonTip(ex.Message,ToolTipIcon.Error);
						}
						// finished is reset for each file, so the message is shown once per file
						// that succeeded.
						if(finished) ShowBalloonTip("CloseWorkDay eseguito",ToolTipIcon.Info);
					}
				}
				catch(Exception ex)
				{
					ShowBalloonTip(ex.Message,ToolTipIcon.Error);
				}
			}
			else
				ShowBalloonTip("Percorso GLS di bradaren non trovato",ToolTipIcon.Error);
		}

		/// <summary>
		/// Only "del*.xml" files are taken. Substring(3) drops the "del" prefix, so "del5.xml" is
		/// archived as "5.xml".
		/// </summary>
		private void DoDeleteSpedCycle()
		{
			var finished = false;
			// Unlike the other two cycles, a missing "deletesped" folder is passed over without a
			// message.
			var inDirGlsPath = new DirectoryInfo(new DirectoryInfo(Environment.ExpandEnvironmentVariables(txtPercorsoGLS.Text)).FullName + "\\deletesped");
			if(inDirGlsPath.Exists)
			{
				try
				{
					// This holds the number of the last successful cancellation. The message below
					// shows it only for the file that has just succeeded.
					var numSpedizione = string.Empty;
					foreach(var inFile in inDirGlsPath.EnumerateFiles("del*.xml"))
					{
						var newFile = inFile.CopyTo(inFile.DirectoryName + "\\~" + inFile.Name,true);
						finished = false;
						try
						{
							numSpedizione = DeleteSped(newFile);
							inFile.CopyTo(inFile.DirectoryName + "\\" + inFile.Name.Substring(3),true);
							inFile.Delete();
							newFile.Delete();
							finished = true;
						}
						catch(XmlException xmlEx)
						{
							inFile.CopyTo(inFile.DirectoryName + "\\Errore_" + inFile.Name.Substring(3),true);
							inFile.Delete();
							newFile.Delete();
							ShowBalloonTip(xmlEx.Message,ToolTipIcon.Error);
						}
						catch(Exception ex)
						{
							ShowBalloonTip(ex.Message,ToolTipIcon.Error);
						}
						if(finished) ShowBalloonTip("DeleteSped eseguito per il numero di spedizione " + numSpedizione,ToolTipIcon.Info);
					}
				}
				catch(Exception ex)
				{
					ShowBalloonTip(ex.Message,ToolTipIcon.Error);
				}
			}
		}

		/// <summary>
		/// Any load failure, whether a missing file or bad XML, yields a new document with an empty
		/// InfoLabel root; the next save then replaces what the old file held.
		/// </summary>
		private XmlDocument GetOutAddPacelXmlDocument(string Path)
		{
			var xd = new XmlDocument();
			xd.XmlResolver = null;
			try
			{
				xd.Load(Path + "\\out.xml");
			}
			catch(Exception)
			{
				xd = new XmlDocument();
				xd.AppendChild(xd.CreateElement("InfoLabel",""));
			}
			return xd;
		}

		private XmlNode AddParcel(XmlNode SedeGls,XmlNode CodiceClienteGls,XmlNode PasswordClienteGls,XmlNode Parcel)
		{
			// The request is rebuilt from the outer XML of the three credential nodes and one
			// Parcel under a new Info root, so other parcels in the file are not sent.
			var xmlStr = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Info>" + SedeGls.OuterXml + CodiceClienteGls.OuterXml + PasswordClienteGls.OuterXml + Parcel.OuterXml + "</Info>";
			var xd = new XmlDocument();
			xd.XmlResolver = null;
			// Parsing the assembled string first makes malformed input throw XmlException here,
			// before anything is sent.
			xd.LoadXml(xmlStr);
			return mIWS.AddParcel(xmlStr);
		}

		private XmlNode CloseWorkDay(FileInfo file)
		{
			var xd = new XmlDocument();
			xd.XmlResolver = null;
			xd.Load(file.FullName);
			// An explicit utf-8 declaration is prefixed to the root element alone, so a declaration
			// of the file's own is not sent twice.
			var xmlStr = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xd.DocumentElement.OuterXml;
			return mIWS.CloseWorkDay(xmlStr);
		}

		private string DeleteSped(FileInfo file)
		{
			var xd = new XmlDocument();
			xd.XmlResolver = null;
			xd.Load(file.FullName);
			var xnSedeGls = xd.SelectSingleNode("/DeleteSped/SedeGls");
			var xnCodiceClienteGls = xd.SelectSingleNode("/DeleteSped/CodiceClienteGls");
			var xnPasswordClienteGls = xd.SelectSingleNode("/DeleteSped/PasswordClienteGls");
			var xnNumSpedizione = xd.SelectSingleNode("/DeleteSped/NumSpedizione");
			// The trimmed number is returned so the caller can show it in its success message.
			var numSped = xnNumSpedizione.InnerText.Trim();
			// A missing element throws NullReferenceException before the call, leaving the request
			// file in place to be retried.
			mIWS.DeleteSped(xnSedeGls.InnerText.Trim(),xnCodiceClienteGls.InnerText.Trim(),xnPasswordClienteGls.InnerText.Trim(),numSped);
			return numSped;
		}

		private string SavePdf(XmlNode SedeGls,XmlNode CodiceClienteGls,XmlNode PasswordClienteGls,XmlNode CodiceContrattoGls,XmlNode ContatoreProgressivo,XmlNode NumeroSpedizione,string PdfPath,string BarCode)
		{
			System.Threading.Thread.Sleep(1000);//lasciamo tempo al server gls di cercare il pdf su web
			// A new GUID in every name keeps repeated saves for the same parcel from colliding;
			// the leading "~" marks the file for the "To_" rename.
			var pdfFileName = PdfPath + "\\" + "~GLS_Spedizione Numero (" + ContatoreProgressivo.InnerText.Trim() + ") " + BarCode + " {" + Guid.NewGuid().ToString() + "}" + ".pdf";
			{
				// Convert.ToInt32 throws FormatException on non-numeric customer, contract or
				// counter values; the caller reports this as a PDF creation error.
				var buffer = mIWS.GetPdf(SedeGls.InnerText.Trim(),Convert.ToInt32(CodiceClienteGls.InnerText.Trim()),PasswordClienteGls.InnerText.Trim(),Convert.ToInt32(CodiceContrattoGls.InnerText.Trim()),Convert.ToInt32(ContatoreProgressivo.InnerText.Trim()));
				if(buffer == null)
				{
					mWinLog.EventLog.WriteEntry("File pdf non trovato dopo 1 secondo",EventLogEntryType.Warning);
					System.Threading.Thread.Sleep(1000);
					buffer = mIWS.GetPdf(SedeGls.InnerText.Trim(),Convert.ToInt32(CodiceClienteGls.InnerText.Trim()),PasswordClienteGls.InnerText.Trim(),Convert.ToInt32(CodiceContrattoGls.InnerText.Trim()),Convert.ToInt32(ContatoreProgressivo.InnerText.Trim()));
					if(buffer == null)
					{
						mWinLog.EventLog.WriteEntry("File pdf non trovato dopo 5 secondi",EventLogEntryType.Warning);
						System.Threading.Thread.Sleep(4000);
						buffer = mIWS.GetPdf(SedeGls.InnerText.Trim(),Convert.ToInt32(CodiceClienteGls.InnerText.Trim()),PasswordClienteGls.InnerText.Trim(),Convert.ToInt32(CodiceContrattoGls.InnerText.Trim()),Convert.ToInt32(ContatoreProgressivo.InnerText.Trim()));
						if(buffer == null)
						{
							mWinLog.EventLog.WriteEntry("File pdf non trovato dopo 10 secondi",EventLogEntryType.Warning);
							System.Threading.Thread.Sleep(5000);
							buffer = mIWS.GetPdf(SedeGls.InnerText.Trim(),Convert.ToInt32(CodiceClienteGls.InnerText.Trim()),PasswordClienteGls.InnerText.Trim(),Convert.ToInt32(CodiceContrattoGls.InnerText.Trim()),Convert.ToInt32(ContatoreProgressivo.InnerText.Trim()));
							if(buffer == null)
							{
								mWinLog.EventLog.WriteEntry("File pdf non trovato dopo 20 secondi",EventLogEntryType.Warning);
								System.Threading.Thread.Sleep(10000);
								buffer = mIWS.GetPdf(SedeGls.InnerText.Trim(),Convert.ToInt32(CodiceClienteGls.InnerText.Trim()),PasswordClienteGls.InnerText.Trim(),Convert.ToInt32(CodiceContrattoGls.InnerText.Trim()),Convert.ToInt32(ContatoreProgressivo.InnerText.Trim()));
								if(buffer == null)
								{
									mWinLog.EventLog.WriteEntry("File pdf non trovato dopo 40 secondi",EventLogEntryType.Warning);
									System.Threading.Thread.Sleep(20000);
									buffer = mIWS.GetPdf(SedeGls.InnerText.Trim(),Convert.ToInt32(CodiceClienteGls.InnerText.Trim()),PasswordClienteGls.InnerText.Trim(),Convert.ToInt32(CodiceContrattoGls.InnerText.Trim()),Convert.ToInt32(ContatoreProgressivo.InnerText.Trim()));
									if(buffer == null)
									{
										mWinLog.EventLog.WriteEntry("File pdf non trovato dopo 60 secondi ... gls where are you?",EventLogEntryType.Warning);
										// An empty return makes the caller mark the parcel
										// PdfNonPronto without printing or queuing it.
										return string.Empty;
									}
								}
							}
						}
					}
				}

				// FileMode.Create replaces any file of the same name.
				using(var fs = new FileStream(pdfFileName,FileMode.Create,FileAccess.Write))
				{
					fs.Write(buffer,0,buffer.Length);
					fs.Flush();
				}
			}
			return pdfFileName;
		}

		private void btnAvvia_Click(object sender,EventArgs e)
		{
			// A failed parse sets mSleep to 0, which then blocks the start below, as does a blank
			// folder path.
			int.TryParse(txtPausaStampa.Text,out mSleep);
			if(!(
				(string.IsNullOrWhiteSpace(txtPercorsoGLS.Text) || string.IsNullOrWhiteSpace(txtPercorsoPDF.Text))
				||
				(mSleep <= 0)
			   )) Start();
		}

		private void btnArresta_Click(object sender,EventArgs e)
		{
			Stop();
		}

		private void btnDoAddParcel_Click(object sender,EventArgs e)
		{
			DoAddPacelCycle();
		}

		private void btnCloseWorkDay_Click(object sender,EventArgs e)
		{
			DoCloseWorkDayCycle();
		}

		private void btnDeleteSped_Click(object sender,EventArgs e)
		{
			DoDeleteSpedCycle();
		}

		private void frmGLS_Load(object sender,EventArgs e)
		{
			// The window handle is stored under a fixed key in a Cache named after the entry
			// assembly; FormClosing removes the same key.
			using(var ch = new Cache(Assembly.GetEntryAssembly().GetName().Name))
			{
				ch.Assign("LorvoRia_MainWindowHandle",Handle);
			}
		}

		private void frmGLS_FormClosing(object sender,FormClosingEventArgs e)
		{
			// While the loop runs, the user's close only hides the window to the tray; other close
			// reasons, or closing while stopped, end the program.
			if(e.CloseReason == CloseReason.UserClosing && mEnabled)
			{
				Hide();
				e.Cancel = true;
			}
			else
			{
				if(mEnabled)
				{
					Stop();
					// Stop only clears the flag and the timer, so a cycle already running on the
					// timer thread may still be working when settings are saved.
					System.Threading.Thread.Sleep(250);
				}
				Settings.Default.PercorsoGLS = txtPercorsoGLS.Text;
				Settings.Default.PercorsoPDF = txtPercorsoPDF.Text;
				Settings.Default.PercorsoAcrobatReader = txtPercorsoAcrobatReader.Text;
				Settings.Default.ArgomentiAcrobatReader = txtArgomentiAcrobatReader.Text;
				// The pause saved is mSleep, the value last used, not the text box content.
				Settings.Default.PausaStampa = mSleep;
				Settings.Default.Save();
				mWinLog.EventLog.Close();
				using(var ch = new Cache(Assembly.GetEntryAssembly().GetName().Name))
				{
					ch.Remove("LorvoRia_MainWindowHandle");
				}
			}
		}

		private void timerAutoStart_Tick(object sender,EventArgs e)
		{
			// The timer is switched off at once so that its one-millisecond interval produces only
			// one tick, which hides the window and starts the loop.
			timerAutoStart.Enabled = false;
			Visible = false;
			Start();
		}

		private void ShowBalloonTip(string tipText,ToolTipIcon tipIcon = ToolTipIcon.Info)
		{
			// The icon chooses the event-log entry type: Error and Warning map one to one, and
			// Info or None become Information.
			switch(tipIcon)
			{
				case ToolTipIcon.Error:
					mWinLog.EventLog.WriteEntry(tipText,EventLogEntryType.Error);
					break;
				case ToolTipIcon.Warning:
					mWinLog.EventLog.WriteEntry(tipText,EventLogEntryType.Warning);
					break;
				default:
					mWinLog.EventLog.WriteEntry(tipText,EventLogEntryType.Information);
					break;
			}

			// The balloon is requested for 200 ms; the event-log entry above is the lasting
			// record.
			notifyIcon.ShowBalloonTip(200,Text,tipText,tipIcon);
		}

	    private void PrintPdf(string EseguibileAR,string PdfFullFileName)
		{
			try
			{
				// The arguments text is a format template in which {0} becomes the PDF path, e.g.
				// "\"{0}\"" gives the quoted path; stray braces throw FormatException, which is
				// caught below.
				var strCommand = string.Format(txtArgomentiAcrobatReader.Text,PdfFullFileName);
				var processInfo = new ProcessStartInfo();
				processInfo.WindowStyle = ProcessWindowStyle.Minimized;
				processInfo.FileName = EseguibileAR;
				processInfo.Arguments = strCommand;
				var process = Process.Start(processInfo);
				System.Threading.Thread.Sleep(500);//diamo il tempo al processo di start di andare avanti
				// Disposing releases only this handle; the reader process keeps running, and the
				// method does not wait for it.
				if(process != null) process.Dispose();
			}
			catch(Exception e)
			{
				ShowBalloonTip(e.Message,ToolTipIcon.Error);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			// Mono's NotifyIcon does not join the container it is given: left undisposed, its
			// finalizer hangs or crashes the program's exit.
			if(disposing)
				notifyIcon.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls; the AddParcel, CloseDay and DeleteSped buttons are hidden, and
		/// timerAutoStart ticks after 1 ms once the constructor enables it.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			btnAvvia = new System.Windows.Forms.Button();
			notifyIcon = new System.Windows.Forms.NotifyIcon(components);
			btnVerificaConnettivita = new System.Windows.Forms.Button();
			lblConnettivita = new System.Windows.Forms.Label();
			lblPercorsoGLS = new System.Windows.Forms.Label();
			txtVerificaConnettivita = new System.Windows.Forms.TextBox();
			txtPercorsoGLS = new System.Windows.Forms.TextBox();
			btnPercorsoGLS = new System.Windows.Forms.Button();
			timerAutoStart = new System.Windows.Forms.Timer(components);
			btnArresta = new System.Windows.Forms.Button();
			btnDoAddParcel = new System.Windows.Forms.Button();
			btnCloseWorkDay = new System.Windows.Forms.Button();
			txtPercorsoPDF = new System.Windows.Forms.TextBox();
			lblPercorsoPDF = new System.Windows.Forms.Label();
			btnPercorsoPDF = new System.Windows.Forms.Button();
			lblPercorsoAcrobatReader = new System.Windows.Forms.Label();
			txtPercorsoAcrobatReader = new System.Windows.Forms.TextBox();
			lblArgomentiAcrobatReader = new System.Windows.Forms.Label();
			txtArgomentiAcrobatReader = new System.Windows.Forms.TextBox();
			btnPercorsoAcrobatReader = new System.Windows.Forms.Button();
			btnDeleteSped = new System.Windows.Forms.Button();
			txtPausaStampa = new System.Windows.Forms.TextBox();
			lblPausaStampa = new System.Windows.Forms.Label();
			lblUrlGls = new System.Windows.Forms.Label();
			txtUrlGls = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// btnAvvia
			btnAvvia.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnAvvia.Location = new System.Drawing.Point(12,297);
			btnAvvia.Name = "btnAvvia";
			btnAvvia.Size = new System.Drawing.Size(75,23);
			btnAvvia.TabIndex = 0;
			btnAvvia.Text = "Avvia";
			btnAvvia.UseVisualStyleBackColor = true;
			btnAvvia.Click += btnAvvia_Click;
			// notifyIcon
			notifyIcon.Text = "LorvoRia";
			notifyIcon.Visible = true;
			notifyIcon.MouseDoubleClick += notifyIcon_MouseDoubleClick;
			// btnVerificaConnettivita
			btnVerificaConnettivita.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnVerificaConnettivita.Location = new System.Drawing.Point(338,22);
			btnVerificaConnettivita.Name = "btnVerificaConnettivita";
			btnVerificaConnettivita.Size = new System.Drawing.Size(75,23);
			btnVerificaConnettivita.TabIndex = 1;
			btnVerificaConnettivita.Text = "Verifica";
			btnVerificaConnettivita.UseVisualStyleBackColor = true;
			btnVerificaConnettivita.Click += btnVerificaConnessione_Click;
			// lblConnettivita
			lblConnettivita.AutoSize = true;
			lblConnettivita.Location = new System.Drawing.Point(12,9);
			lblConnettivita.Name = "lblConnettivita";
			lblConnettivita.Size = new System.Drawing.Size(104,13);
			lblConnettivita.TabIndex = 3;
			lblConnettivita.Text = "Connettività internet:";
			// lblPercorsoGLS
			lblPercorsoGLS.AutoSize = true;
			lblPercorsoGLS.Location = new System.Drawing.Point(12,48);
			lblPercorsoGLS.Name = "lblPercorsoGLS";
			lblPercorsoGLS.Size = new System.Drawing.Size(120,13);
			lblPercorsoGLS.TabIndex = 4;
			lblPercorsoGLS.Text = "Percorso GLS di Bradaren:";
			// txtVerificaConnettivita
			txtVerificaConnettivita.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtVerificaConnettivita.Location = new System.Drawing.Point(15,25);
			txtVerificaConnettivita.Name = "txtVerificaConnettivita";
			txtVerificaConnettivita.ReadOnly = true;
			txtVerificaConnettivita.Size = new System.Drawing.Size(317,20);
			txtVerificaConnettivita.TabIndex = 5;
			txtVerificaConnettivita.Text = "Non verificata";
			// txtPercorsoGLS
			txtPercorsoGLS.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtPercorsoGLS.Location = new System.Drawing.Point(15,64);
			txtPercorsoGLS.Name = "txtPercorsoGLS";
			txtPercorsoGLS.Size = new System.Drawing.Size(361,20);
			txtPercorsoGLS.TabIndex = 6;
			// btnPercorsoGLS
			btnPercorsoGLS.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnPercorsoGLS.Location = new System.Drawing.Point(382,62);
			btnPercorsoGLS.Name = "btnPercorsoGLS";
			btnPercorsoGLS.Size = new System.Drawing.Size(27,23);
			btnPercorsoGLS.TabIndex = 7;
			btnPercorsoGLS.Text = "...";
			btnPercorsoGLS.UseVisualStyleBackColor = true;
			btnPercorsoGLS.Click += btnPercorsoGLS_Click;
			// timerAutoStart
			timerAutoStart.Interval = 1;
			timerAutoStart.Tick += timerAutoStart_Tick;
			// btnArresta
			btnArresta.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnArresta.Location = new System.Drawing.Point(93,297);
			btnArresta.Name = "btnArresta";
			btnArresta.Size = new System.Drawing.Size(75,23);
			btnArresta.TabIndex = 8;
			btnArresta.Text = "Arresta";
			btnArresta.UseVisualStyleBackColor = true;
			btnArresta.Click += btnArresta_Click;
			// btnDoAddParcel
			btnDoAddParcel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnDoAddParcel.Location = new System.Drawing.Point(174,297);
			btnDoAddParcel.Name = "btnDoAddParcel";
			btnDoAddParcel.Size = new System.Drawing.Size(75,23);
			btnDoAddParcel.TabIndex = 9;
			btnDoAddParcel.Text = "AddParcel";
			btnDoAddParcel.UseVisualStyleBackColor = true;
			btnDoAddParcel.Visible = false;
			btnDoAddParcel.Click += btnDoAddParcel_Click;
			// btnCloseWorkDay
			btnCloseWorkDay.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCloseWorkDay.Location = new System.Drawing.Point(255,297);
			btnCloseWorkDay.Name = "btnCloseWorkDay";
			btnCloseWorkDay.Size = new System.Drawing.Size(75,23);
			btnCloseWorkDay.TabIndex = 10;
			btnCloseWorkDay.Text = "CloseDay";
			btnCloseWorkDay.UseVisualStyleBackColor = true;
			btnCloseWorkDay.Visible = false;
			btnCloseWorkDay.Click += btnCloseWorkDay_Click;
			// txtPercorsoPDF
			txtPercorsoPDF.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtPercorsoPDF.Location = new System.Drawing.Point(15,103);
			txtPercorsoPDF.Name = "txtPercorsoPDF";
			txtPercorsoPDF.Size = new System.Drawing.Size(361,20);
			txtPercorsoPDF.TabIndex = 12;
			// lblPercorsoPDF
			lblPercorsoPDF.AutoSize = true;
			lblPercorsoPDF.Location = new System.Drawing.Point(12,87);
			lblPercorsoPDF.Name = "lblPercorsoPDF";
			lblPercorsoPDF.Size = new System.Drawing.Size(111,13);
			lblPercorsoPDF.TabIndex = 11;
			lblPercorsoPDF.Text = "Percorso PDF di GLS:";
			// btnPercorsoPDF
			btnPercorsoPDF.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnPercorsoPDF.Location = new System.Drawing.Point(382,101);
			btnPercorsoPDF.Name = "btnPercorsoPDF";
			btnPercorsoPDF.Size = new System.Drawing.Size(27,23);
			btnPercorsoPDF.TabIndex = 19;
			btnPercorsoPDF.Text = "...";
			btnPercorsoPDF.UseVisualStyleBackColor = true;
			btnPercorsoPDF.Click += btnPercorsoPDF_Click;
			// lblPercorsoAcrobatReader
			lblPercorsoAcrobatReader.AutoSize = true;
			lblPercorsoAcrobatReader.Location = new System.Drawing.Point(12,126);
			lblPercorsoAcrobatReader.Name = "lblPercorsoAcrobatReader";
			lblPercorsoAcrobatReader.Size = new System.Drawing.Size(123,13);
			lblPercorsoAcrobatReader.TabIndex = 14;
			lblPercorsoAcrobatReader.Text = "Percorso AcroRd32.exe:";
			// txtPercorsoAcrobatReader
			txtPercorsoAcrobatReader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtPercorsoAcrobatReader.Location = new System.Drawing.Point(15,142);
			txtPercorsoAcrobatReader.Name = "txtPercorsoAcrobatReader";
			txtPercorsoAcrobatReader.Size = new System.Drawing.Size(361,20);
			txtPercorsoAcrobatReader.TabIndex = 15;
			// lblArgomentiAcrobatReader
			lblArgomentiAcrobatReader.AutoSize = true;
			lblArgomentiAcrobatReader.Location = new System.Drawing.Point(12,165);
			lblArgomentiAcrobatReader.Name = "lblArgomentiAcrobatReader";
			lblArgomentiAcrobatReader.Size = new System.Drawing.Size(198,13);
			lblArgomentiAcrobatReader.TabIndex = 17;
			lblArgomentiAcrobatReader.Text = "Argomenti di Comando di AcroRd32.exe:";
			// txtArgomentiAcrobatReader
			txtArgomentiAcrobatReader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtArgomentiAcrobatReader.Location = new System.Drawing.Point(15,181);
			txtArgomentiAcrobatReader.Name = "txtArgomentiAcrobatReader";
			txtArgomentiAcrobatReader.Size = new System.Drawing.Size(394,20);
			txtArgomentiAcrobatReader.TabIndex = 18;
			// btnPercorsoAcrobatReader
			btnPercorsoAcrobatReader.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnPercorsoAcrobatReader.Location = new System.Drawing.Point(382,140);
			btnPercorsoAcrobatReader.Name = "btnPercorsoAcrobatReader";
			btnPercorsoAcrobatReader.Size = new System.Drawing.Size(27,23);
			btnPercorsoAcrobatReader.TabIndex = 20;
			btnPercorsoAcrobatReader.Text = "...";
			btnPercorsoAcrobatReader.UseVisualStyleBackColor = true;
			btnPercorsoAcrobatReader.Click += btnPercorsoAcrobatReader_Click;
			// btnDeleteSped
			btnDeleteSped.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnDeleteSped.Location = new System.Drawing.Point(336,297);
			btnDeleteSped.Name = "btnDeleteSped";
			btnDeleteSped.Size = new System.Drawing.Size(75,23);
			btnDeleteSped.TabIndex = 21;
			btnDeleteSped.Text = "DeleteSped";
			btnDeleteSped.UseVisualStyleBackColor = true;
			btnDeleteSped.Visible = false;
			btnDeleteSped.Click += btnDeleteSped_Click;
			// txtPausaStampa
			txtPausaStampa.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtPausaStampa.Location = new System.Drawing.Point(15,220);
			txtPausaStampa.Name = "txtPausaStampa";
			txtPausaStampa.Size = new System.Drawing.Size(394,20);
			txtPausaStampa.TabIndex = 23;
			// lblPausaStampa
			lblPausaStampa.AutoSize = true;
			lblPausaStampa.Location = new System.Drawing.Point(12,204);
			lblPausaStampa.Name = "lblPausaStampa";
			lblPausaStampa.Size = new System.Drawing.Size(208,13);
			lblPausaStampa.TabIndex = 22;
			lblPausaStampa.Text = "Pausa tra una stampa e l'altra (millisecondi)";
			// lblUrlGls
			lblUrlGls.AutoSize = true;
			lblUrlGls.Location = new System.Drawing.Point(12,243);
			lblUrlGls.Name = "lblUrlGls";
			lblUrlGls.Size = new System.Drawing.Size(93,13);
			lblUrlGls.TabIndex = 24;
			lblUrlGls.Text = "GLS Web Service";
			// txtUrlGls
			txtUrlGls.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtUrlGls.Location = new System.Drawing.Point(15,259);
			txtUrlGls.Name = "txtUrlGls";
			txtUrlGls.ReadOnly = true;
			txtUrlGls.Size = new System.Drawing.Size(394,20);
			txtUrlGls.TabIndex = 25;
			// frmGLS
			AutoScaleDimensions = new System.Drawing.SizeF(6F,13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(425,332);
			Controls.Add(txtUrlGls);
			Controls.Add(lblUrlGls);
			Controls.Add(txtPausaStampa);
			Controls.Add(lblPausaStampa);
			Controls.Add(btnDeleteSped);
			Controls.Add(btnPercorsoAcrobatReader);
			Controls.Add(btnPercorsoPDF);
			Controls.Add(txtArgomentiAcrobatReader);
			Controls.Add(lblArgomentiAcrobatReader);
			Controls.Add(txtPercorsoAcrobatReader);
			Controls.Add(lblPercorsoAcrobatReader);
			Controls.Add(txtPercorsoPDF);
			Controls.Add(lblPercorsoPDF);
			Controls.Add(btnCloseWorkDay);
			Controls.Add(btnDoAddParcel);
			Controls.Add(btnArresta);
			Controls.Add(btnPercorsoGLS);
			Controls.Add(txtPercorsoGLS);
			Controls.Add(txtVerificaConnettivita);
			Controls.Add(lblPercorsoGLS);
			Controls.Add(lblConnettivita);
			Controls.Add(btnVerificaConnettivita);
			Controls.Add(btnAvvia);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmGLS";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "LorvoRia";
			FormClosing += frmGLS_FormClosing;
			Load += frmGLS_Load;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

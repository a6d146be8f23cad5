/*
 * Handles saved InfoPath form instances for the document manager: it opens them for editing
 * through InfoPathWrapper and renders a read-only HTML preview. Initialize must run first to
 * supply the template, file and context. New writes the template bytes to a file path and starts a
 * fresh form, and Open does the same with the stored file's bytes. When the wrapper reports that
 * the form closed, the submitted XML replaces the file data if it differs, and ViewerDiscarded
 * reports whether it changed. Preview unpacks the template's manifest and default-view XSLT, then
 * shows the transformed instance XML in a WebBrowser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Office.Interop.InfoPath.Xml;
using MinoTia.DocumentManagement.Viewers;
using MinoTia.DocumentManagement.InfoPath;
using MinoTia.Utilities;
using MinoTia.HL7.ITS;
using MinoTia.DocumentManagement.InfoPath.Properties;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using CabLib;


namespace MinoTia.DocumentManagement.Viewers
{
	internal class InfoPathDocumentViewer: IDocumentViewer
	{
		private WebBrowser _browser = new WebBrowser();
		private const string FORMAT = "INFOPATH";
		private string _filterPattern = "*.ipth";
		private ITemplate _template;
		private IFile _file;
		private DMContext _context;
		private InfoPathWrapper _wrapper;

		public bool CanHandleFile(IFile file)
		{
			// Only files whose FormatCode is exactly INFOPATH are claimed, and the string
			// comparison is case-sensitive.
			if (file.FormatCode == FORMAT)
				return true;
			return false;
		}

		public bool CanHandleFile(string fileName,byte[] data)
		{
			// Parsing Xml to determine if it is an IPSD file
			// is very difficult - so we don't do. It could
			// use a checksum as well. Thus we just return false
			
			return false;
		}

		public IFile Clone(IFile file, String newName)
		{
			// Passes the source file's Data into CreateFile, so the new record takes this viewer's
			// template id and not the source file's.
			return CreateFile(file.Data, newName);
		}

		public byte[] GetBytes()
		{
			return null;
		}

		public void New()
		{
			// The template bytes are written out first because the wrapper opens forms by path,
			// and the path returned here becomes the wrapper's file name.
			CreateWrapper(DocumentManagementUtility.CreateFile(_template.Name,_template.Data));
			_wrapper.New();
		}

		public void Open()
		{
			CreateWrapper(DocumentManagementUtility.CreateFile(_file.Name, _file.Data));
			_wrapper.Open();
		}

		public void Print(Int32 copies)
		{
		}

		public event ViewerDiscardedEventHandler ViewerDiscarded;

		private void CreateWrapper(String fileName)
		{
			_wrapper = new InfoPathWrapper(fileName);
			_wrapper.EditorClosed += new EventHandler(_wrapper_EditorClosed);
		}

		void _wrapper_EditorClosed(object sender, EventArgs e)
		{
			// The handler detaches itself; the new delegate has the same target and method as the
			// one added in CreateWrapper, so the removal succeeds.
			_wrapper.EditorClosed -= new EventHandler(_wrapper_EditorClosed);
			Boolean dataChanged = false;
			// When Initialize was given no file, as with a new form, an empty-named record with
			// null data is created to receive the submitted XML.
			if (_file == null)
				_file = CreateFile(null,"");
			// For example, if the submitted bytes equal the stored bytes, Data is left unchanged
			// and dataChanged stays false.
			if (!DocumentManagementUtility.CompareArrays(_wrapper.Data,_file.Data))
			{
				_file.Data = _wrapper.Data;
				dataChanged = true;
			}
			OnViewerDiscarded(new ViewerDiscardedEventArgs(dataChanged));


		}

		protected void OnViewerDiscarded(ViewerDiscardedEventArgs e)
		{
			if (ViewerDiscarded != null)
			{
				ViewerDiscarded(this, e);
			}
		}

		public MinoTia.DocumentManagement.Controls.IPreviewControl Preview
		{
			get 
			{
				// Without a template there is no view transform, so no preview is built; whenever
				// _template is set, _file must also be set, because its Data is read next.
				if (_template == null)
					return null;
				string fileName = DocumentManagementUtility.CreateFile("", _file.Data);
				string templatePath = DocumentManagementUtility.CreateFile("", _template.Data);
				Extract ext = new Extract();
				//extrract manifest file
				ext.SetSingleFile("manifest.xsf");
				// A random name under the temp folder gives each preview its own extraction
				// directory, which is deleted recursively once the transform is done.
				string extractPath = Path.GetTempPath() + Path.GetRandomFileName();
				ext.ExtractFile(templatePath, extractPath);
				//now open it to find the list of views
				XPathDocument xdoc = new XPathDocument(extractPath + "\\manifest.xsf");
				XPathNavigator nav = xdoc.CreateNavigator();
				nav.MoveToRoot();
				// The views element in the solution-definition namespace holds the default view
				// name, which then selects the matching view child.
				nav.MoveToFollowing("views",@"http://schemas.microsoft.com/office/infopath/2003/solutionDefinition");
				string defaultView = nav.GetAttribute("default","");
				string xslPath = "";
				XPathNodeIterator nodes = nav.SelectChildren(XPathNodeType.Element);
				while (nodes.MoveNext())
				{
					// Matching uses the literal qualified name xsf:view together with the view's
					// name attribute, and the loop stops at the first match.
					if ((nodes.Current.Name == "xsf:view") &&
						(nodes.Current.GetAttribute("name","") == defaultView))
					{
						// The transform attribute of the view's mainpane child names the XSLT file
						// inside the template.
						nodes.Current.MoveToChild("mainpane","http://schemas.microsoft.com/office/infopath/2003/solutionDefinition");
						xslPath = nodes.Current.GetAttribute("transform","");
						break;
					}
				}
				// A second single-file extraction places that XSLT in the same directory as the
				// manifest.
				ext.SetSingleFile(xslPath);
				ext.ExtractFile(templatePath, extractPath);

				XslTransform transform = new XslTransform();
				transform.Load(extractPath + "\\" + xslPath);
				MemoryStream stream = new MemoryStream();
				XPathDocument instData = new XPathDocument(fileName);
				transform.Transform(instData.CreateNavigator(), null, stream);
				System.IO.File.Delete(fileName);
				System.IO.File.Delete(templatePath);
				Directory.Delete(extractPath, true);
				// The stream is rewound so the browser reads the generated HTML from its start.
				stream.Position = 0;
				_browser.DocumentStream = stream;
				return new PreviewControlBase(_browser,null,null);
			}
		}

		public String FilterPattern
		{
			get 
			{
				return _filterPattern;
			}
			set 
			{
				_filterPattern = value;
			}
		}

		public String PluginName
		{
			get
			{
				return FORMAT;
			}
		}

		public void InitializePreview(String formName, XmlSchema schema, XmlDocument data, byte[] layout, byte[] document)
		{	
		}
		

		public bool AllowAttach
		{
			get
			{
				return true;
			}
		}

		public bool AllowNew
		{
			get 
			{
				return true;
			}
		}

		public IFile CreateFile(byte[] data, string name)
		{
			IFile file = new File();
			file.ClassCode = FORMAT;
			file.ItemType = "CORESPONDENCE";
			file.MimeType = "application/infopath";
			file.DocumentType = "CORRESPONDENCE";

			file.Name = name;
			
			file.Data = data;

			// The template id is copied only when a template was supplied through Initialize.
			if (_template != null)
				file.TemplateId = _template.Id; 

			file.Properties["typeCode"] = HL7Util.BuildCV("CORRESPONDENCE", "SOFTINFO");

			return file;
		}

		public string DisplayName
		{
			get 
			{
				return Resources.InfoPathDocumentString;
			}
		}

		public IFile GetFile()
		{
			return _file;
		}

		public Icon GetIcon(IFile file)
		{
			return Icon;
		}

		public Icon Icon
		{
			get 
			{
				return Resources.InfoPath_32_32b;
			}
		}

		public void Initialize(ITemplate template, IFile file, DMContext context)
		{
			_template = template;
			_file = file;
			_context = context;
		}

		public void ShowPrintPreview()
		{
		}

		public Boolean Sign()
		{
			return false;
		}

		public string TemplateFilterPattern
		{
			get
			{
				return "*.xsn";
			}
		}
	}
}

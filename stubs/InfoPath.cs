// Stands in for InfoPath, which can't run here: each form is a plain window that holds the form's
// XML in a text box, with a Submit button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.InfoPath.Xml;

namespace Microsoft.Office.Interop.InfoPath
{
    public class Application
    {
        public readonly XDocuments XDocuments = new XDocuments();

        /// <summary>
        /// Here Quit only closes the stub's form windows and ignores force; InfoPath itself would
        /// exit.
        /// </summary>
        public void Quit(bool force)
        {
            foreach (XDocument document in XDocuments.Opened)
                document.Close();
        }
    }

    public class XDocuments
    {
        internal readonly List<XDocument> Opened = new List<XDocument>();

        /// <summary>
        /// Opens a new, empty form from the template at solutionPath.
        /// </summary>
        public XDocument NewFromSolution(string solutionPath)
        {
            // This stub ignores solutionPath and opens a form with empty XML, unlike InfoPath,
            // which builds the new form from the template at that path.
            return Show(new XDocument(""));
        }

        public XDocument Open(string path)
        {
            return Show(new XDocument(File.ReadAllText(path)));
        }

        private XDocument Show(XDocument document)
        {
            Opened.Add(document);
            document.Show();
            return document;
        }
    }

    public class XDocument : Form, IXMLDOMDocument
    {
        private readonly TextBox _text = new TextBox();

        public event Action<DocReturnEvent> OnSubmitRequest;

        public XDocument(string xml)
        {
            Text = "InfoPath";
            _text.Multiline = true;
            _text.Dock = DockStyle.Fill;
            _text.Text = xml;
            Button submit = new Button();
            submit.Text = "Submit";
            submit.Dock = DockStyle.Bottom;
            submit.Click += delegate
            {
                if (OnSubmitRequest != null)
                    OnSubmitRequest(new DocReturnEvent(this));
            };
            Controls.Add(_text);
            Controls.Add(submit);
        }

        public IXMLDOMDocument DOM
        {
            get { return this; }
        }

        public string xml
        {
            get { return _text.Text; }
        }
    }

    public class DocReturnEvent
    {
        public DocReturnEvent(XDocument document)
        {
            XDocument = document;
        }

        public XDocument XDocument { get; private set; }
    }
}

namespace Microsoft.Office.Interop.InfoPath.Xml
{
    public interface IXMLDOMDocument
    {
        string xml { get; }
    }
}

/*
 * Drives an InfoPath application over COM so a form can be filled in, either as a new form from an
 * .xsn template (New) or from saved form XML (Open), using the path given to the constructor. When
 * the form is submitted, the handler stores the form's XML as UTF-8 bytes in Data, quits the
 * application and raises EditorClosed. Data is set only on that submit path.
 */
using System;
using System.Text;
using Microsoft.Office.Interop.InfoPath;

namespace MinoTia.DocumentManagement.InfoPath
{
    class InfoPathWrapper
    {
        private Application _app;
        private XDocument _doc;
        private byte [] _data;
        private string _fileName;

        public event EventHandler EditorClosed;

        public byte [] Data
        {
            get
            {
                return _data;
            }
        }

        public InfoPathWrapper(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Opens a new form from the template (.xsn) at the file name.
        /// </summary>
        public void New()
        {
            _app = new Application();
            _doc = _app.XDocuments.NewFromSolution(_fileName);
            _doc.OnSubmitRequest += doc_OnSubmitRequest;
        }

        /// <summary>
        /// Opens the stored form's XML at the file name.
        /// </summary>
        public void Open()
        {
            _app = new Application();
            _doc = _app.XDocuments.Open(_fileName);
            _doc.OnSubmitRequest += doc_OnSubmitRequest;
        }

        private void doc_OnSubmitRequest(DocReturnEvent pEvent)
        {
            _data = Encoding.UTF8.GetBytes(pEvent.XDocument.DOM.xml);
            // The document reference is cleared and the application quits before any EditorClosed
            // listener runs.
            _doc = null;
            if (_app != null)
                _app.Quit(true);
            if (EditorClosed != null)
                EditorClosed(this, new EventArgs());
        }

        private void ev_OnSubmitRequest(DocReturnEvent pEvent)
        {
        }

        public void Show()
        {
        }
    }
}

// Stands in for the host application that loads the plug-in: only the members that the plug-in,
// the example and the tests use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MinoTia.DocumentManagement
{
    public interface IItem
    {
        string ClassCode { get; set; }
        string ItemType { get; set; }
        string MimeType { get; set; }
        string DocumentType { get; set; }
        string Name { get; set; }
        byte[] Data { get; set; }
        IDictionary<string, object> Properties { get; }
    }

    public interface ITemplate : IItem
    {
        int Id { get; set; }
    }

    public interface IFile : IItem
    {
        string FormatCode { get; set; }
        int TemplateId { get; set; }
    }

    public class Item : IItem
    {
        private readonly IDictionary<string, object> _properties = new Dictionary<string, object>();

        public string ClassCode { get; set; }
        public string ItemType { get; set; }
        public string MimeType { get; set; }
        public string DocumentType { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public IDictionary<string, object> Properties { get { return _properties; } }
    }

    public class Template : Item, ITemplate
    {
        public int Id { get; set; }
    }

    public class File : Item, IFile
    {
        public string FormatCode { get; set; }
        public int TemplateId { get; set; }
    }

    public class DMContext
    {
    }
}

namespace MinoTia.DocumentManagement.Designers
{
    public delegate void DesignerDiscardedEventHandler(object sender, EventArgs e);

    public interface IFormDesigner
    {
        string DisplayName { get; }
        ITemplate CreateTemplate(byte[] data, string fileName);
    }
}

namespace MinoTia.DocumentManagement.Controls
{
    public interface IPreviewControl
    {
        Control Control { get; }
    }
}

namespace MinoTia.DocumentManagement.Viewers
{
    public delegate void ViewerDiscardedEventHandler(object sender, ViewerDiscardedEventArgs e);

    public class ViewerDiscardedEventArgs : EventArgs
    {
        public ViewerDiscardedEventArgs(bool dataChanged)
        {
            DataChanged = dataChanged;
        }

        public bool DataChanged { get; private set; }
    }

    public interface IDocumentViewer
    {
        event ViewerDiscardedEventHandler ViewerDiscarded;
        string DisplayName { get; }
        Icon Icon { get; }
        Controls.IPreviewControl Preview { get; }
        bool CanHandleFile(IFile file);
        IFile GetFile();
        void Initialize(ITemplate template, IFile file, DMContext context);
        void New();
        void Open();
    }

    public class PreviewControlBase : Controls.IPreviewControl
    {
        public PreviewControlBase(Control control, object toolbar, object menu)
        {
            Control = control;
        }

        public Control Control { get; private set; }
    }
}

namespace MinoTia.Utilities
{
    public static class DocumentManagementUtility
    {
        /// <summary>
        /// Writes data to a file under the temp folder, named name or, when name is "", a fresh name.
        /// </summary>
        public static string CreateFile(string name, byte[] data)
        {
            string path = name == "" ? Path.GetTempFileName() : Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(path, data);
            return path;
        }

        public static bool CompareArrays(byte[] a, byte[] b)
        {
            return a == null || b == null ? a == b : a.SequenceEqual(b);
        }
    }
}

namespace MinoTia.HL7.ITS
{
    public class CV
    {
        public CV(string code, string codeSystem, string codeSystemName, string codeSystemVersion,
            string displayName, string originalText)
        {
            Code = code;
            CodeSystem = codeSystem;
        }

        public string Code { get; private set; }
        public string CodeSystem { get; private set; }
    }

    public static class HL7Util
    {
        public static CV BuildCV(string code, string codeSystem)
        {
            return new CV(code, codeSystem, null, null, null, null);
        }
    }
}

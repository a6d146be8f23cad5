/*
 * Exercises the InfoPath designer and viewer directly, without loading them as a plug-in, against
 * Sample.xsn and the stub form windows. The metadata tests check the template, created and cloned
 * files and CanHandleFile. The New and Open tests act as the user through Submit, which edits and
 * submits the newest open form, then read what ViewerDiscarded reported and what the file holds.
 * The preview test pulls the rendered HTML out of the WebBrowser.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MinoTia.DocumentManagement;
using MinoTia.DocumentManagement.Designers;
using MinoTia.DocumentManagement.Viewers;
using MinoTia.HL7.ITS;
using Xunit;

public class InfoPathTests
{
    private readonly InfoPathDocumentViewer _viewer = new InfoPathDocumentViewer();
    private readonly ITemplate _template =
        new InfoPathFormDesigner().CreateTemplate(System.IO.File.ReadAllBytes("Sample.xsn"), "Sample.xsn");
    /// <summary>
    /// xUnit builds a new instance per test, so this starts null each time and stays null until
    /// ViewerDiscarded is raised.
    /// </summary>
    private bool? _dataChanged;

    public InfoPathTests()
    {
        // Later asserts expect this 7 back as the TemplateId of clones and new files.
        _template.Id = 7;
        _viewer.ViewerDiscarded += (sender, e) => _dataChanged = e.DataChanged;
    }

    private static void Submit(string xml)
    {
        // The last entry of OpenForms is the most recently shown form. A null xml leaves its text
        // untouched, so the form comes back unchanged. Single throws unless the form has exactly
        // one TextBox and one Button.
        Form form = Application.OpenForms.Cast<Form>().Last();
        if (xml != null)
            form.Controls.OfType<TextBox>().Single().Text = xml;
        // PerformClick raises the submit event before Submit returns, which the asserts right
        // after it depend on.
        form.Controls.OfType<Button>().Single().PerformClick();
    }

    [Fact]
    public void AttachingATemplateDescribesIt()
    {
        Assert.Equal(new object[] { "INFOPATHTEMPLATE", "TEMPLATE", "application/infopath", "CORRESPONDENCE", "Sample.xsn" },
            new object[] { _template.ClassCode, _template.ItemType, _template.MimeType, _template.DocumentType, _template.Name });
        Assert.Equal(System.IO.File.ReadAllBytes("Sample.xsn"), _template.Data);
        CV typeCode = (CV)_template.Properties["typeCode"];
        // The template and a plain file must share the same typeCode code and code system.
        CV fileTypeCode = (CV)_viewer.CreateFile(null, "f").Properties["typeCode"];
        Assert.Equal(new[] { fileTypeCode.Code, fileTypeCode.CodeSystem }, new[] { typeCode.Code, typeCode.CodeSystem });
        Assert.Equal("notSpecified", ((System.Collections.Generic.List<CV>)_template.Properties["sections"]).Single().Code);
        Assert.Equal("INFOPATH", ((CV)_template.Properties["templateUse"]).Code);
    }

    [Fact]
    public void CreateFileAndCloneSetTheMetadata()
    {
        IFile file = _viewer.CreateFile(new byte[] { 1 }, "a");
        // Before Initialize no template is known, so the file keeps the int default of 0.
        Assert.Equal(0, file.TemplateId);
        _viewer.Initialize(_template, null, new DMContext());
        // After Initialize, the clone takes the new name "b" and the template's Id 7, and copies
        // the data.
        IFile clone = _viewer.Clone(file, "b");
        Assert.Equal(new object[] { "INFOPATH", "CORESPONDENCE", "application/infopath", "CORRESPONDENCE", "b", 7 },
            new object[] { clone.ClassCode, clone.ItemType, clone.MimeType, clone.DocumentType, clone.Name, clone.TemplateId });
        Assert.Equal(file.Data, clone.Data);
    }

    [Fact]
    public void CanHandleFileOnlyForTheInfoPathFormat()
    {
        IFile file = _viewer.CreateFile(null, "a");
        file.FormatCode = "INFOPATH";
        Assert.True(_viewer.CanHandleFile(file));
        file.FormatCode = "PDF";
        Assert.False(_viewer.CanHandleFile(file));
        // The two-argument overload must refuse a name "a.ipth" holding one byte.
        Assert.False(_viewer.CanHandleFile("a.ipth", new byte[] { 1 }));
    }

    [Fact]
    public void NewKeepsTheSubmittedForm()
    {
        _viewer.Initialize(_template, null, new DMContext());
        _viewer.New();
        Submit("<form><name>Ada</name><age>36</age></form>");
        // A null here would mean ViewerDiscarded was never raised.
        Assert.True(_dataChanged);
        Assert.Equal(Encoding.UTF8.GetBytes("<form><name>Ada</name><age>36</age></form>"), _viewer.GetFile().Data);
        Assert.Equal(7, _viewer.GetFile().TemplateId);
    }

    [Fact]
    public void OpenTellsWhetherTheFormChanged()
    {
        IFile file = _viewer.CreateFile(Encoding.UTF8.GetBytes("<form><name>Ada</name></form>"), "form.xml");
        _viewer.Initialize(_template, file, new DMContext());
        _viewer.Open();
        Submit(null);
        // Submitting the XML unchanged must report no change and leave the file's bytes as they
        // were.
        Assert.False(_dataChanged);
        Assert.Equal("<form><name>Ada</name></form>", Encoding.UTF8.GetString(file.Data));
        _viewer.Open();
        Submit("<form><name>Grace</name></form>");
        Assert.True(_dataChanged);
        // The new XML must land in the same IFile object passed to Initialize, not only in what
        // GetFile returns.
        Assert.Equal("<form><name>Grace</name></form>", Encoding.UTF8.GetString(file.Data));
    }

    [Fact]
    public void PreviewRendersTheFormThroughTheDefaultView()
    {
        // There is no preview before any Initialize.
        Assert.Null(_viewer.Preview);
        IFile file = _viewer.CreateFile(Encoding.UTF8.GetBytes("<form><name>Ada</name><age>36</age></form>"), "form.xml");
        _viewer.Initialize(_template, file, new DMContext());
        WebBrowser browser = (WebBrowser)_viewer.Preview.Control;
        // Reads the WebBrowser's non-public instance field named data as a Stream. Each child
        // element is expected as one paragraph, e.g. <age>36</age> gives "<p>age: 36</p>".
        Stream html = (Stream)typeof(WebBrowser).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
        string text = new StreamReader(html).ReadToEnd();
        Assert.Contains("<p>name: Ada</p>", text);
        Assert.Contains("<p>age: 36</p>", text);
    }
}

/*
 * Finds the plug-in's designer and viewer by interface in the loaded assembly and drives them with
 * one template. Each New and Open is followed by WaitForDiscard, which pumps Windows messages
 * until ViewerDiscarded fires and prints the file the viewer then holds. The file from New gets
 * the templateUse code as its FormatCode and goes into the second Initialize, which the preview
 * window and Open then use.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MinoTia.DocumentManagement;
using MinoTia.DocumentManagement.Designers;
using MinoTia.DocumentManagement.Viewers;
using MinoTia.HL7.ITS;

/// <summary>
/// Does the host application's part: loads the plug-in, attaches the .xsn named on the command
/// line, fills in a new form from it, previews that form, then opens it again.
/// </summary>
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Assembly plugin = Assembly.Load("InfoPath");
        IFormDesigner designer = (IFormDesigner)Create(plugin, typeof(IFormDesigner));
        IDocumentViewer viewer = (IDocumentViewer)Create(plugin, typeof(IDocumentViewer));

        ITemplate template = designer.CreateTemplate(System.IO.File.ReadAllBytes(args[0]), Path.GetFileName(args[0]));
        string use = ((CV)template.Properties["templateUse"]).Code;
        Console.WriteLine("{0}: {1}, {2}, {3}", designer.DisplayName, template.Name, template.ClassCode, use);
        template.Id = 1;

        viewer.Initialize(template, null, new DMContext());
        viewer.New();
        WaitForDiscard(viewer);
        IFile file = viewer.GetFile();
        file.FormatCode = use;
        Console.WriteLine("CanHandleFile: " + viewer.CanHandleFile(file));

        viewer.Initialize(template, file, new DMContext());
        Form window = new Form();
        window.Text = viewer.DisplayName;
        window.Icon = viewer.Icon;
        Control preview = viewer.Preview.Control;
        preview.Dock = DockStyle.Fill;
        window.Controls.Add(preview);
        // Blocks until the preview window is closed, so Open starts only after that.
        Application.Run(window);

        viewer.Open();
        WaitForDiscard(viewer);
    }

    static object Create(Assembly plugin, Type type)
    {
        // Takes the first type in the plug-in that the interface accepts; First throws
        // InvalidOperationException when there is none.
        return Activator.CreateInstance(plugin.GetTypes().First(type.IsAssignableFrom));
    }

    static void WaitForDiscard(IDocumentViewer viewer)
    {
        bool discarded = false;
        ViewerDiscardedEventHandler handler = (sender, e) =>
        {
            discarded = true;
            Console.WriteLine("Data changed: " + e.DataChanged);
            Console.WriteLine(Encoding.UTF8.GetString(viewer.GetFile().Data));
        };
        viewer.ViewerDiscarded += handler;
        // DoEvents keeps windows on this thread responsive while polling every 20 ms, so their
        // events can lead to the discard.
        while (!discarded)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        // Unhooked so the next wait does not print a second time.
        viewer.ViewerDiscarded -= handler;
    }
}

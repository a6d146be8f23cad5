/*
 * Wraps one ResourceManager, created once for the plug-in's own assembly, in typed static
 * properties; each getter looks its key up at call time and gets null when the resources hold no
 * such key.
 */
using System.Drawing;
using System.Resources;

namespace MinoTia.DocumentManagement.InfoPath.Properties
{
    /// <summary>
    /// Reads the strings and the icon kept in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("MinoTia.DocumentManagement.InfoPath.Properties.Resources", typeof(Resources).Assembly);

        internal static string InfoPathTemplateString
        {
            get { return resourceManager.GetString("InfoPathTemplateString"); }
        }

        internal static string InfoPathDocumentString
        {
            get { return resourceManager.GetString("InfoPathDocumentString"); }
        }

        internal static Icon InfoPath_32_32b
        {
            get { return (Icon)resourceManager.GetObject("InfoPath_32_32b"); }
        }
    }
}

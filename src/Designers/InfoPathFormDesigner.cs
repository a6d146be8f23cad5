/*
 * Handles InfoPath .xsn form templates, which can be attached as existing files but not designed
 * from scratch. CreateTemplate wraps the uploaded bytes and file name in a Template with fixed
 * class, item, MIME and document type codes, plus HL7 CV properties. The other members return
 * constant display data (name, icon, filter and plugin name), return null, or do nothing, and no
 * state is kept between calls.
 */
using System.Collections.Generic;
using MinoTia.DocumentManagement.Designers;
using System.Drawing;
using MinoTia.DocumentManagement.InfoPath.Properties;
using MinoTia.DocumentManagement.InfoPath;
using MinoTia.DocumentManagement.Controls;
using MinoTia.HL7.ITS;

namespace MinoTia.DocumentManagement.Designers
{
    public class InfoPathFormDesigner : IFormDesigner
    {
        public bool AllowAttach
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns false, while AllowAttach returns true, and the New and Edit methods below have
        /// empty bodies.
        /// </summary>
        public bool AllowNew
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Stores data and fileName exactly as given, with no check for null or empty input.
        /// </summary>
        public ITemplate CreateTemplate(byte[] data, string fileName)
        {
            ITemplate template = new Template();

            template.ClassCode = "INFOPATHTEMPLATE";
            template.ItemType = "TEMPLATE";
            template.MimeType = "application/infopath";
            template.DocumentType = "CORRESPONDENCE";

            template.Name = fileName;
            template.Data = data;

            // typeCode is set through the indexer, while sections and templateUse are added with
            // Add.
            template.Properties["typeCode"] = new CV("CORRESPONDENCE", "SOFTINFO", null, null, null, null);
            // sections is a list of CV rather than a single CV, and it holds one entry,
            // notSpecified.
            List<CV> sections = new List<CV>();
            sections.Add(new CV("notSpecified", "SOFTINFO", null, null, null, null));
            template.Properties.Add("sections", sections);

            template.Properties.Add("templateUse", new CV("INFOPATH", "SOFTINFO", null, null, null, null));

            return template;
        }

        public event DesignerDiscardedEventHandler DesignerDiscarded;

        public string DisplayName
        {
            get
            {
                return Resources.InfoPathTemplateString;
            }
        }

        public void Edit()
        {
        }

        public string FilterPattern
        {
            get
            {
                // The setter discards its value, so the filter always stays *.xsn.
                return "*.xsn";
            }
            set
            {
            }
        }

        public Icon GetIcon(ITemplate template)
        {
            // Ignores the template argument and returns the same icon as the Icon property.
            return Icon;
        }

        public ITemplate GetTemplate()
        {
            return null;
        }

        public Icon Icon
        {
            get
            {
                return Resources.InfoPath_32_32b;
            }
        }

        public void Initialize(ITemplate template, DMContext context)
        {
        }

        public void New()
        {
        }

        public string PluginName
        {
            get
            {
                // This is the same code that CreateTemplate assigns as each template's ClassCode.
                return "INFOPATHTEMPLATE";
            }
        }
    }
}

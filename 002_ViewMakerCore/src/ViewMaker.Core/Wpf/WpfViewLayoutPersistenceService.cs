using System;
using ViewMaker.Core.Utils;
using System.ComponentModel.Composition;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using System.IO;
using System.Collections.Generic;

namespace ViewMaker.Core.Wpf {
    [Export(typeof(IViewLayoutPersistenceService))]
    public class WpfViewLayoutPersistenceService : ViewLayoutPersistenceService {
        public override string GetDefaultLayoutName(Type vmType) {
            // Angle brackets are not allowed in Windows file names, so they become square
            // brackets: a type string "A<B>" gives "A[B].xml".
            return TypeUtil.GetFullTypeString(vmType)
                .Replace("<", "[")
                .Replace(">", "]") + ".xml";
        }

        public override void Save(ViewLayoutItem layout, String filename) {
            // FileMode.Create truncates an existing file, so a shorter layout leaves no old bytes
            // at the end.
            using (FileStream st = new FileStream(filename, FileMode.Create, FileAccess.Write)) {
                var xml = new XmlSerializer(typeof(ViewLayoutItem));
                xml.Serialize(st, layout);
            }
        }

        public override ViewLayoutItem Load(String filename) {
            // A missing file gives null, not an exception.
            if (!File.Exists(filename)) return null;
            using (FileStream st = new FileStream(filename, FileMode.Open, FileAccess.Read)) {
                var xml = new XmlSerializer(typeof(ViewLayoutItem));
                // DTDs are rejected and no resolver is set, so loading a layout never fetches
                // external entities.
                using (var reader = XmlReader.Create(st, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    return (ViewLayoutItem)xml.Deserialize(reader);
            }
        }

        public override void Delete(string filename) {
            if (!File.Exists(filename)) return;
            File.Delete(filename);
        }

        public override bool Exists(string filename) {
            return File.Exists(filename);
        }

        /// <summary>
        /// The layout files in the folder where Save writes them: the XML files whose root is a ViewLayoutItem.
        /// </summary>
        public override List<string> ListData() {
            var list = new List<string>();
            // Only the current directory is searched, not its subfolders.
            foreach (var file in Directory.GetFiles(".", "*.xml")) {
                try {
                    using (var reader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == typeof(ViewLayoutItem).Name)
                            list.Add(Path.GetFileName(file));
                } catch (XmlException) {
                }
            }
            // Sorted, so the list order does not depend on the order Directory.GetFiles returns.
            list.Sort();
            return list;
        }
    }
}

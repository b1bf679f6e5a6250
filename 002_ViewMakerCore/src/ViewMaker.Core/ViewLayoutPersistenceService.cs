/*
 * Defines storage for view layouts by name, left to subclasses, and supplies XML serialization of
 * ViewLayoutItem to and from a stream that subclasses can use.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

namespace ViewMaker.Core {
    public abstract class ViewLayoutPersistenceService : IViewLayoutPersistenceService {
        public abstract string GetDefaultLayoutName(Type vmType);
        public abstract void Save(ViewLayoutItem layout, string name);
        public abstract ViewLayoutItem Load(string name);
        public abstract void Delete(string name);
        public abstract bool Exists(string name);
        public abstract List<string> ListData();

        public ViewLayoutItem Deserialize(Stream st) {
            var xml = new XmlSerializer(typeof(ViewLayoutItem));
            // DTDs are prohibited and no resolver is set, so a document with a DOCTYPE throws
            // instead of being expanded; the reader leaves the stream open.
            using (var reader = XmlReader.Create(st, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                return (ViewLayoutItem)xml.Deserialize(reader);
        }

        public void Serialize(ViewLayoutItem layout, Stream st) {
            var xml = new XmlSerializer(typeof(ViewLayoutItem));
            xml.Serialize(st, layout);
        }
    }
}

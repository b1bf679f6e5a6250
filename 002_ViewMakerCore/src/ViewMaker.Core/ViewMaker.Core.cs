using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.Collections.Generic;

namespace ViewMaker.Core {
    [Serializable]
    public class ShowMessageViewCommandInfo {
        string m_Title;
        string m_Message;
        MessageBoxStyle m_Style;
        bool? m_Result;
        public string Title {
            get { return m_Title; }
            set { m_Title = value; }
        }
        public string Message {
            get { return m_Message; }
            set { m_Message = value; }
        }
        public MessageBoxStyle Style {
            get { return m_Style; }
            set { m_Style = value; }
        }
        public bool? Result {
            get { return m_Result; }
            set { m_Result = value; }
        }
    }
}

namespace ViewMaker.Core.Utils {
    public static class ServiceLocator {
        static CompositionContainer staticContainer;
        static CompositionContainer dynamicContainer;
        static AggregateCatalog staticCatalog;
        static AggregateCatalog dynamicCatalog;
        static Dictionary<Type, ComposablePartCatalog> types = new Dictionary<Type, ComposablePartCatalog>();
        static ServiceLocator() {
            staticCatalog = new AggregateCatalog();
            dynamicCatalog = new AggregateCatalog();

            staticContainer = new CompositionContainer(staticCatalog);
            dynamicContainer = new CompositionContainer(dynamicCatalog);

            // Register this assembly;
            staticCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
        }

        public static T GetService<T>(string contactName = null) where T : class {
            T retVal = dynamicContainer.GetExportedValueOrDefault<T>(contactName);
            if (retVal == null)
                retVal = staticContainer.GetExportedValueOrDefault<T>(contactName);
            return retVal;
        }

        public static void AddService(Type service) {
            if (types.ContainsKey(service))
                return;

            var cat = new TypeCatalog(service);

            types.Add(service, cat);
            dynamicCatalog.Catalogs.Add(cat);
        }

        public static void RemoveService(Type service) {
            if (!types.ContainsKey(service))
                return;

            dynamicCatalog.Catalogs.Remove(types[service]);
            types.Remove(service);
        }
    }
}

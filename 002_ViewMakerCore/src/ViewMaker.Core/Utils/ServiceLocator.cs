/*
 * Finds service instances through two MEF containers: a static one fed from this assembly's parts
 * and a dynamic one whose types are added and removed at run time. Lookups try the dynamic
 * container first, so a registered type can replace an export of the same contract from this
 * assembly.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.Collections.Generic;

namespace ViewMaker.Core.Utils {
    public static class ServiceLocator {
        static CompositionContainer staticContainer;
        static CompositionContainer dynamicContainer;
        static AggregateCatalog staticCatalog;
        static AggregateCatalog dynamicCatalog;
        /// <summary>
        /// Maps each registered type to its catalog so a second AddService for it is ignored and
        /// RemoveService can drop the exact catalog.
        /// </summary>
        static Dictionary<Type, ComposablePartCatalog> types = new Dictionary<Type, ComposablePartCatalog>();
        static ServiceLocator() {
            staticCatalog = new AggregateCatalog();
            dynamicCatalog = new AggregateCatalog();

            staticContainer = new CompositionContainer(staticCatalog);
            dynamicContainer = new CompositionContainer(dynamicCatalog);

            // Register this assembly;
            staticCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
        }

        /// <summary>
        /// A null contract name looks up the default contract for T; null is returned when neither
        /// container exports one.
        /// </summary>
        public static T GetService<T>(string contractName = null) where T : class {
            T retVal = dynamicContainer.GetExportedValueOrDefault<T>(contractName);
            if (retVal == null)
                retVal = staticContainer.GetExportedValueOrDefault<T>(contractName);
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

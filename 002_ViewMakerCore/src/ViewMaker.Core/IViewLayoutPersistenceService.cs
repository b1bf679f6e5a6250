/*
 * Saves, loads, deletes, checks and lists layouts under string names, and maps a view model type
 * to a default name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ViewMaker.Core
{
    public interface IViewLayoutPersistenceService
    {
        string GetDefaultLayoutName(Type vmType);

        void Save(ViewLayoutItem layout, string name);
        ViewLayoutItem Load(string name);
        void Delete(string name);
        bool Exists(string name);
        List<string> ListData();

        /// <summary>
        /// Deserialize and Serialize take caller-supplied streams rather than names.
        /// </summary>
        ViewLayoutItem Deserialize(Stream st);
        void Serialize(ViewLayoutItem layout, Stream st);
    }
}

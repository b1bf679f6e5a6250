using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ViewMaker.Core.Utils
{
    public static class TypeUtil
    {
        /// <summary>
        /// The type's own name; a generic type with its arguments, e.g. List&lt;String&gt;.
        /// </summary>
        public static string GetTypeString(Type type)
        {
            return GetTypeString(type, false);
        }

        /// <summary>
        /// The namespace-qualified name, generic arguments included.
        /// </summary>
        public static string GetFullTypeString(Type type)
        {
            return GetTypeString(type, true);
        }

        static string GetTypeString(Type type, bool full)
        {
            var name = full && type.Namespace != null ? type.Namespace + "." + type.Name : type.Name;
            // Non-generic types and nested types without a backtick are returned as they are.
            // Example: Dictionary`2 of String and Int32 gives "Dictionary<String,Int32>".
            if (!type.IsGenericType || name.IndexOf('`') < 0) return name;
            return name.Substring(0, name.IndexOf('`')) + "<" + string.Join(",", type.GetGenericArguments().Select(x => GetTypeString(x, full))) + ">";
        }

        public static bool IsNullable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// Converts a value to the type (or the type under a Nullable); an enum also from its name.
        /// </summary>
        public static object GetValueWithEnumParse(object value, Type type)
        {
            if (value == null) return null;
            // Nullable<T> is unwrapped, so int? converts to int. A null value is returned as null
            // for any type.
            var target = IsNullable(type) ? type.GetGenericArguments()[0] : type;
            if (target.IsInstanceOfType(value)) return value;
            // The name is matched case-sensitively, e.g. "Maximized" gives WindowState.Maximized.
            // An unknown name throws ArgumentException.
            if (target.IsEnum) return Enum.Parse(target, value.ToString());
            // Invariant culture, so "1.5" converts to 1.5 whatever the UI culture is.
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public static List<string> GetEnumNames(Type type)
        {
            return Enum.GetNames(type).ToList();
        }
    }
}

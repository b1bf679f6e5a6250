/*
 * Checks TypeUtil's type names and value conversion, and how WpfViewLayoutPersistenceService names
 * and lists layout files. The listing test writes real files to the working directory under a
 * unique prefix and removes them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ViewMaker.Core;
using ViewMaker.Core.Utils;
using ViewMaker.Core.Wpf;
using Xunit;

namespace Tests.ViewMakerCore
{
    public class UtilityTests
    {
        [Fact]
        public void TypeNamesNameTheLayoutAndItsFile()
        {
            var type = typeof(Dictionary<string, List<int>>);
            // Short names drop namespaces and write generic arguments in angle brackets, joined by
            // a comma with no space.
            Assert.Equal("Dictionary<String,List<Int32>>", TypeUtil.GetTypeString(type));
            Assert.Equal("System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.List<System.Int32>>", TypeUtil.GetFullTypeString(type));
            Assert.Equal("ViewMaker.Core.ViewModels.StringListEditViewModel", TypeUtil.GetFullTypeString(typeof(ViewMaker.Core.ViewModels.StringListEditViewModel)));
            // The file name is the full type name with square brackets in place of angle brackets,
            // plus ".xml".
            Assert.Equal("System.Collections.Generic.List[System.Int32].xml", new WpfViewLayoutPersistenceService().GetDefaultLayoutName(typeof(List<int>)));
        }

        [Fact]
        public void ViewPropertyValuesConvertToTheSettingType()
        {
            // Strings are parsed as enum names or converted, also into nullable targets. Values
            // already of the target type pass through, and null stays null.
            Assert.Equal(LayoutDock.Bottom, TypeUtil.GetValueWithEnumParse("Bottom", typeof(LayoutDock?)));
            Assert.Equal(LayoutDock.Right, TypeUtil.GetValueWithEnumParse(LayoutDock.Right, typeof(LayoutDock)));
            Assert.Equal(600, TypeUtil.GetValueWithEnumParse(600, typeof(int?)));
            Assert.Equal(12.5, TypeUtil.GetValueWithEnumParse("12.5", typeof(double?)));
            Assert.Null(TypeUtil.GetValueWithEnumParse(null, typeof(int?)));
            // An unknown enum name throws rather than falling back to a default.
            Assert.Throws<ArgumentException>(() => TypeUtil.GetValueWithEnumParse("Middle", typeof(LayoutDock)));
            Assert.True(TypeUtil.IsNullable(typeof(int?)));
            Assert.False(TypeUtil.IsNullable(typeof(string)));
            Assert.Equal(new[] { "Left", "Top", "Right", "Bottom" }, TypeUtil.GetEnumNames(typeof(LayoutDock)));
        }

        [Fact]
        public void LayoutListHoldsOnlySavedLayouts()
        {
            // A random prefix keeps these files apart from other XML in the directory, and the
            // FindAll below ignores everything else.
            var prefix = "Tests." + Guid.NewGuid().ToString("N");
            // Only the first file holds a serialized ViewLayoutItem. The other root element and
            // the non-XML text must both be left out, so listing goes by content, not by the .xml
            // extension.
            var files = new Dictionary<string, string>
            {
                { prefix + ".Layout.xml", "<?xml version=\"1.0\"?>\n<ViewLayoutItem><Name>Root</Name></ViewLayoutItem>" },
                { prefix + ".Settings.xml", "<ViewMakerSettings />" },
                { prefix + ".Broken.xml", "not xml" },
            };
            try
            {
                foreach (var file in files) File.WriteAllText(file.Key, file.Value);
                var list = new WpfViewLayoutPersistenceService().ListData().FindAll(x => x.StartsWith(prefix));
                Assert.Equal(new[] { prefix + ".Layout.xml" }, list);
            }
            finally
            {
                // Runs even when an assertion fails; File.Delete does not throw for a file that
                // was never written.
                foreach (var file in files.Keys) File.Delete(file);
            }
        }
    }
}

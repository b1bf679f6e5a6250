/*
 * Builds small ViewLayoutItem trees with the Add extension from Xaml and checks editing. It covers
 * moving items among siblings and into or out of panels, keeping names unique across the tree,
 * switching an item's control type, and path lists when no view model type is given. Each test
 * makes its own root, so nothing is shared between tests.
 */
using System.Linq;
using ViewMaker.Core;
using Xunit;

namespace Tests.ViewMakerCore
{
    public class LayoutEditingTests
    {
        /// <summary>
        /// Gives the child names in order, so the sibling order after each move can be compared as
        /// one array.
        /// </summary>
        static string[] Names(ViewLayoutItem item)
        {
            return item.Children.Select(x => x.Name).ToArray();
        }

        [Fact]
        public void ItemsMoveUpDownIntoAndOutOfPanels()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.StackPanel);
            var a = root.Add("A", ViewControlType.TextBox, "A");
            var sub = root.Add("Sub", ViewControlType.StackPanel, "Sub");
            // The bind path starts relative to root. It becomes "C" once C moves into Sub and goes
            // back to "Sub.C" when C leaves.
            var c = root.Add("C", ViewControlType.TextBox, "Sub.C");

            a.Down();
            Assert.Equal(new[] { "Sub", "A", "C" }, Names(root));
            a.Down();
            // A is already last, so the third Down leaves the order as it was.
            a.Down();
            Assert.Equal(new[] { "Sub", "C", "A" }, Names(root));
            a.Up();
            Assert.Equal(new[] { "Sub", "A", "C" }, Names(root));

            // Right moves an item into the panel just before it. C's previous sibling is the
            // TextBox A, which is not a panel, so nothing changes.
            c.Right();
            Assert.Equal(new[] { "Sub", "A", "C" }, Names(root));
            a.Right();
            Assert.Equal(new[] { "Sub", "C" }, Names(root));
            Assert.Same(sub, a.Parent);
            // Sub is now C's previous sibling, so C joins it after A and its bind path drops the
            // "Sub." prefix.
            c.Right();
            Assert.Equal(new[] { "A", "C" }, Names(sub));
            Assert.Equal("C", c.BindPath);

            // Left puts C back in root right after Sub and restores the prefix.
            c.Left();
            Assert.Equal(new[] { "Sub", "C" }, Names(root));
            Assert.Same(root, c.Parent);
            Assert.Equal("Sub.C", c.BindPath);
            // Root has no parent or siblings, so Left and Up on it change nothing and do not
            // throw.
            root.Left();
            root.Up();
            Assert.Equal(new[] { "Sub", "C" }, Names(root));
        }

        [Fact]
        public void AddedItemsGetNamesUniqueInTheWholeTree()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var sub = root.Add("Sub", ViewControlType.StackPanel);
            sub.Add("Name", ViewControlType.TextBox, "Name");
            // Sub already holds a "Name", so this item becomes Name1. The AddFirst item then
            // becomes Name2, and the Label named Sub becomes Sub1, placed right after second.
            var second = root.Add("Name", ViewControlType.TextBox, "Name");
            var third = root.AddFirst(new ViewLayoutItem(null, "Name", ViewControlType.TextBox));
            second.AddAfter(new ViewLayoutItem(null, "Sub", ViewControlType.Label));

            Assert.Equal(new[] { "Name2", "Sub", "Name1", "Sub1" }, Names(root));
            Assert.Same(third, root.FindChild("Name2"));
            Assert.True(root.ConfirmName("Other"));
            // This is false even though the only plain "Name" sits under sub, because names are
            // checked across the whole tree.
            Assert.False(second.ConfirmName("Name"));

            second.Remove();
            Assert.Null(root.FindChild("Name1"));
            // Root has no parent to remove it from.
            Assert.Throws<System.ArgumentException>(() => root.Remove());
        }

        [Fact]
        public void ChangingTheControlKeepsWhatBothKindsHave()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var item = root.Add("Item", ViewControlType.TextBox, "Item");
            item.Control.Width = 120;
            item.Control.IsEnabled = "CanEdit";
            ((ViewMaker.Core.Controls.HeaderViewControl)item.Element).HeaderHeight = 30;

            // A new ComboBox element replaces the TextBox one. Width, IsEnabled and HeaderHeight
            // carry over, and the title shows both name and type.
            item.ControlType = ViewControlType.ComboBox;

            Assert.IsType<ViewMaker.Core.Controls.ComboBoxViewControl>(item.Element);
            Assert.Equal(120, item.Control.Width);
            Assert.Equal("CanEdit", item.Control.IsEnabled);
            Assert.Equal(30, ((ViewMaker.Core.Controls.HeaderViewControl)item.Element).HeaderHeight);
            Assert.Same(item, item.Element.Item);
            Assert.Equal("Item(ComboBox)", item.Title);

            var panel = root.Add("Panel", ViewControlType.Grid);
            ((ViewMaker.Core.Controls.PanelViewControl)panel.Element).ItemMargin = "3";
            panel.SetControl(ViewControlType.StackPanel);
            Assert.Equal("3", ((ViewMaker.Core.Controls.PanelViewControl)panel.Element).ItemMargin);
            // After the switch, the choices are the three panel types with StackPanel first.
            Assert.Equal(new[] { ViewControlType.StackPanel, ViewControlType.Grid, ViewControlType.Canvas }, panel.SelectableTypeList);
        }

        [Fact]
        public void PathListsAreEmptyWithoutAViewModelType()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var list = root.Add("List", ViewControlType.ListBox, "List");

            // Items made with a null first argument yield empty lists, not null or an exception.
            Assert.Empty(list.BindablePathList);
            Assert.Empty(list.CommandList);
            Assert.Empty(root.CreateChildBindablePath("List"));
        }
    }
}

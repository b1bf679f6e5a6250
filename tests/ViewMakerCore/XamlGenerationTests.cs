/*
 * Renders layout trees to XAML and checks what each panel produces. It covers grid cells, headers,
 * spans and row heights; stack panel header pairs; canvas positions and size; user controls of
 * unknown type; panel commands and fonts; and the width and header settings children take from
 * their panel. Each test builds a tree, renders it with Xaml.Of and reads attributes by local
 * name.
 */
using System.Linq;
using ViewMaker.Core;
using ViewMaker.Core.Controls;
using Xunit;

namespace Tests.ViewMakerCore
{
    public class XamlGenerationTests
    {
        [Fact]
        public void GridPlacesFlatHeadersSpansAndStarRows()
        {
            // The "." bind path on root becomes the one-way DataContext binding checked at the
            // end.
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid, ".");
            root.Add("Name", ViewControlType.TextBox, "Name");
            var notes = root.Add("Notes", ViewControlType.TextBox, "Notes");
            ((HeaderViewControl)notes.Element).HeaderPosition = LayoutHeaderPosition.Hidden;
            notes.Control.ColumnSpan = 0;
            var flag = root.Add("Flag", ViewControlType.CheckBox, "Flag");
            ((HeaderViewControl)flag.Element).HeaderPosition = LayoutHeaderPosition.Top;
            var rows = root.Add("Rows", ViewControlType.DataGrid, "Rows");
            rows.Add("Title", ViewControlType.DataGridTextColumn, "Title");
            rows.Add("Done", ViewControlType.DataGridCheckBoxColumn, "Done");

            var grid = Xaml.Of(root);

            var header = grid.Child("Label");
            // With the default header, Name's Label and TextBox share row 0, in columns 0 and 1.
            Assert.Equal(new[] { "Name", "0", "0" }, new[] { header.Value, header.Attr("Grid.Row"), header.Attr("Grid.Column") });
            var name = grid.Child("TextBox");
            Assert.Equal(new[] { "0", "1" }, new[] { name.Attr("Grid.Row"), name.Attr("Grid.Column") });
            Assert.Equal("{Binding Path=Name, Mode=TwoWay, ValidatesOnExceptions=True, ValidatesOnDataErrors=True}", name.Attr("Text"));
            var whole = grid.Child("TextBox", 1);
            // With its header hidden and ColumnSpan 0, Notes takes row 1 from column 0 across both
            // columns.
            Assert.Equal(new[] { "1", "0", "2" }, new[] { whole.Attr("Grid.Row"), whole.Attr("Grid.Column"), whole.Attr("Grid.ColumnSpan") });

            // The Top header puts the Label and CheckBox in a nested Grid at row 2, with the label
            // in an auto row above a star row.
            var top = grid.Child("Grid");
            Assert.Equal("2", top.Attr("Grid.Row"));
            Assert.Equal(new[] { "auto", "*" }, top.Child("Grid.RowDefinitions").Elements().Select(x => x.Attr("Height")));
            Assert.Equal(new[] { "0", "1" }, new[] { top.Child("Label").Attr("Grid.Row"), top.Child("CheckBox").Attr("Grid.Row") });

            var dataGrid = grid.Child("DataGrid");
            // This binding has no space after the comma, unlike the TextBox Text binding.
            Assert.Equal("{Binding Path=Rows,Mode=OneWay}", dataGrid.Attr("ItemsSource"));
            Assert.Equal(new[] { "DataGridTextColumn", "DataGridCheckBoxColumn" }, dataGrid.Child("DataGrid.Columns").Elements().Select(x => x.Name.LocalName));
            // Rows 0 to 2 size to their content; only the DataGrid's row 3 takes the remaining
            // height.
            Assert.Equal(new[] { "auto", "auto", "auto", "*" }, grid.Child("Grid.RowDefinitions").Elements().Select(x => x.Attr("Height")));
            Assert.Equal("auto", grid.Child("Grid.ColumnDefinitions").Elements().First().Attr("Width"));
            Assert.Equal("{Binding Mode=OneWay}", grid.Attr("DataContext"));
        }

        [Fact]
        public void GridFillsItsColumnsInOrder()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var grid = (GridViewControl)root.Element;
            // Two columns with hidden headers give each TextBox one cell.
            grid.ItemColumnSize = 2;
            grid.HeaderPosition = LayoutHeaderPosition.Hidden;
            foreach (var name in new[] { "A", "B", "C" }) root.Add(name, ViewControlType.TextBox, name);

            var cells = Xaml.Of(root).Elements().Where(x => x.Name.LocalName == "TextBox").Select(x => x.Attr("Grid.Row") + "," + x.Attr("Grid.Column"));
            // Horizontal fills across first: A and B fill row 0, and C wraps to row 1.
            Assert.Equal(new[] { "0,0", "0,1", "1,0" }, cells);

            grid.Orientation = LayoutOrientation.Vertical;
            cells = Xaml.Of(root).Elements().Where(x => x.Name.LocalName == "TextBox").Select(x => x.Attr("Grid.Row") + "," + x.Attr("Grid.Column"));
            // Vertical fills down first. Three items in two columns make two rows, so C starts
            // column 1.
            Assert.Equal(new[] { "0,0", "1,0", "0,1" }, cells);
        }

        [Fact]
        public void StackPanelJoinsEachHeaderToItsControl()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.StackPanel, ".");
            ((PanelViewControl)root.Element).ItemMargin = "5";
            root.Add("Name", ViewControlType.TextBox, "Name");
            var hidden = root.Add("Hidden", ViewControlType.TextBox, "Hidden");
            ((HeaderViewControl)hidden.Element).HeaderPosition = LayoutHeaderPosition.Hidden;
            ((TextBoxViewControl)hidden.Element).TextAlignment = LayoutHorizontalAlignment.Stretch;
            root.Add("Ok", ViewControlType.Button, "OkCommand");

            var panel = Xaml.Of(root);

            Assert.Equal("Vertical", panel.Attr("Orientation"));
            var left = panel.Child("Grid");
            Assert.Equal("5", left.Attr("Margin"));
            Assert.Equal(new[] { "auto", "*" }, left.Child("Grid.ColumnDefinitions").Elements().Select(x => x.Attr("Width")));
            // A left header wraps the Label and TextBox in a Grid with an auto and a star column,
            // and the label is 100 wide.
            Assert.Equal(new[] { "100", "0" }, new[] { left.Child("Label").Attr("Width"), left.Child("Label").Attr("Grid.Column") });
            Assert.Equal("1", left.Child("TextBox").Attr("Grid.Column"));
            // The hidden header leaves a bare TextBox, and the Button gets no header wrapper.
            Assert.Equal(new[] { "Grid", "TextBox", "Button" }, panel.Elements().Select(x => x.Name.LocalName));
            Assert.Equal("5", panel.Child("TextBox").Attr("Margin"));
            // Stretch alignment is written as Justify.
            Assert.Equal("Justify", panel.Child("TextBox").Attr("TextAlignment"));
            Assert.Equal("{Binding Path=OkCommand,Mode=OneWay}", panel.Child("Button").Attr("Command"));
        }

        [Fact]
        public void CanvasStacksItemsWithoutPositionAndHoldsThemAll()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Canvas);
            root.Add("A", ViewControlType.TextBox, "A");
            var moved = root.Add("B", ViewControlType.TextBox, "B");
            moved.Control.CanvasLeft = 400;
            moved.Control.CanvasTop = 100;
            var flat = root.Add("C", ViewControlType.CheckBox, "C");
            ((HeaderViewControl)flat.Element).HeaderPosition = LayoutHeaderPosition.Flat;

            var canvas = Xaml.Of(root);

            var items = canvas.Elements().ToList();
            Assert.Equal(3, items.Count);
            // Every item, with or without a header, is wrapped in a Grid that the canvas
            // positions.
            Assert.All(items, x => Assert.Equal("Grid", x.Name.LocalName));
            // A, unplaced, sits at the origin and B keeps its own place. C, also unplaced, goes
            // below A at top 130.
            Assert.Equal(new[] { "0,0", "400,100", "0,130" }, items.Select(x => x.Attr("Canvas.Left") + "," + x.Attr("Canvas.Top")));
            // A TextBox without its own width gets 200.
            Assert.Equal("200", items[0].Child("TextBox").Attr("Width"));
            // The canvas size is expected to be 700 by 160.
            Assert.Equal(new[] { "700", "160" }, new[] { canvas.Attr("Width"), canvas.Attr("Height") });
        }

        [Fact]
        public void UserControlOfAnUnknownTypeGivesOnlyItsHeader()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var item = root.Add("Part", ViewControlType.UserControl, "Part");
            ((UserControlViewControl)item.Element).TypeName = "No.Such.View";

            // CreateXaml is called directly because Xaml.Of needs exactly one node. For a TypeName
            // naming no known view, only the header Label comes back, with no control.
            Assert.Equal(new[] { "Label" }, item.CreateXaml(XamlNode.LoadXaml("<Temp/>")).Select(x => x.Name));
        }

        [Fact]
        public void PanelCarriesItsCommandsAndFontOnlyWhereXamlTakesThem()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var panel = (PanelViewControl)root.Element;
            panel.LoadCommand = "BeginCommand";
            panel.UnloadCommand = "CancelCommand";
            panel.Background = "White";

            var grid = Xaml.Of(root);
            Assert.Equal("Grid", grid.Name.LocalName);
            Assert.Equal("{Binding Path=BeginCommand, Mode=OneWay}", grid.Attr("LoadBehavior.Command"));
            Assert.Equal("{Binding Path=CancelCommand, Mode=OneWay}", grid.Attr("UnloadBehavior.Command"));
            // The behavior attributes live in the ViewMaker.Core.Wpf CLR namespace of the
            // ViewMaker.Core assembly.
            Assert.Equal("clr-namespace:ViewMaker.Core.Wpf;assembly=ViewMaker.Core", grid.Attributes().First(x => x.Name.LocalName == "LoadBehavior.Command").Name.NamespaceName);
            Assert.Equal("White", grid.Attr("Background"));

            panel.FontSize = 14;
            panel.Foreground = "Red";
            var decoration = Xaml.Of(root);
            // A WPF Grid has no FontSize or Foreground. Setting them wraps the Grid in a
            // ContentControl that carries both, and the Grid itself is left without them.
            Assert.Equal(new[] { "ContentControl", "14", "Red" }, new[] { decoration.Name.LocalName, decoration.Attr("FontSize"), decoration.Attr("Foreground") });
            grid = decoration.Child("Grid");
            Assert.Null(grid.Attr("FontSize"));
            Assert.Null(grid.Attr("Foreground"));
        }

        [Fact]
        public void ChildTakesThePanelsItemWidthAndHeaderSettings()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var panel = (PanelViewControl)root.Element;
            panel.ItemWidth = 150;
            panel.HeaderPosition = LayoutHeaderPosition.Left;
            panel.HeaderWidth = 80;
            var own = root.Add("Own", ViewControlType.TextBox, "Own");
            own.Control.Width = 50;
            root.Add("Inherited", ViewControlType.TextBox, "Inherited");
            var inner = root.Add("Inner", ViewControlType.StackPanel);

            var grid = Xaml.Of(root);
            // Own keeps its width of 50, while Inherited takes the panel's ItemWidth of 150.
            Assert.Equal(new[] { "50", "150" }, grid.Elements().Where(x => x.Name.LocalName == "Grid").Take(2).Select(x => x.Child("TextBox").Attr("Width")));
            // Here the last column is auto, where the stack panel test, with no item width, had a
            // star column.
            Assert.Equal("auto", grid.Child("Grid").Child("Grid.ColumnDefinitions").Elements().Last().Attr("Width"));
            // HeaderWidth 80 replaces the label width of 100 seen in the stack panel test.
            Assert.Equal("80", grid.Child("Grid").Child("Label").Attr("Width"));
            // ItemWidth applies to the TextBoxes but not to the nested panel.
            Assert.Null(grid.Child("StackPanel").Attr("Width"));
        }
    }
}

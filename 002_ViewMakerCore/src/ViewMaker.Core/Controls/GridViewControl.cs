/*
 * Generates a XAML Grid and places each child cell by cell, using a moving cursor. CreateXaml
 * resets the per-call state and sizes the grid with SetupRowColumnSize. For each child it emits
 * XAML, stamps Grid.Row, Grid.Column and spans at the cursor, and records row heights and column
 * widths. It then calls GetNextCell to mark the occupied cells and advance the cursor. Flat-header
 * children take two adjacent columns, header then content, and the row and column definitions are
 * emitted last from the highest occupied cell.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace ViewMaker.Core.Controls
{
    public class GridViewControl : PanelViewControl
    {
        public class Properties : PanelViewControl.Properties
        {
            public const string ItemColumnSize = "ItemColumnSize";
            public const string ItemRowSize = "ItemRowSize";
            public const string Orientation = "Orientation";
        }

        [Display(Name = "Grid ColumnSize", GroupName = LayoutGroup), DefaultValue(1)]
        public int ItemColumnSize { get; set; }
        [DefaultValue(1), Display(Name = "Grid RowSize", GroupName = LayoutGroup)]
        public int ItemRowSize { get; set; }
        /// <summary>
        /// Chooses the fill order: Vertical fills down a column before moving right, and any other
        /// value fills across a row before moving down.
        /// </summary>
        [ViewProperty("ItemsSource", "OrientationList")]
        [Display(GroupName = LayoutGroup)]
        [View(ViewControlType.ComboBox)]
        public LayoutOrientation Orientation { get; set; }

        /// <summary>
        /// Cells already occupied by placed children; GetNextCell skips these, and the definitions
        /// are sized from their maximum row and column.
        /// </summary>
        List<Cell> cells;
        /// <summary>
        /// Cursor holding the column and row where the next child is placed.
        /// </summary>
        int columnIdx;
        int rowIdx;

        /// <summary>
        /// Effective grid size for the current call, derived by SetupRowColumnSize from
        /// ItemColumnSize and ItemRowSize.
        /// </summary>
        int columnSize, rowSize;
        /// <summary>
        /// Explicit heights and widths keyed by row or column index; a later child overwrites an
        /// earlier entry for the same index.
        /// </summary>
        Dictionary<int, string> rowHeight, columnWidth;

        public override bool ShouldSerializeHeaderHorizontalContentAlignment()
        {
            return true;
        }
        public override bool ShouldSerializeVerticalAlignment()
        {
            return true;
        }

        /// <summary>
        /// Starts as a one-by-one grid, taking orientation, header alignment and header position
        /// from the shared settings instance.
        /// </summary>
        public GridViewControl()
        {
            ControlType = ViewControlType.Grid;
            IsPanel = true;
            HeaderHorizontalContentAlignment = ViewMakerSettings.Instance.DefaultGridHeaderHorizontalContentAlignment;

            ItemColumnSize = 1;
            ItemRowSize = 1;
            Orientation = ViewMakerSettings.Instance.DefaultGridOrientation;

            HeaderPosition = ViewMakerSettings.Instance.DefaultGridHeaderPosition;
        }
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // All layout state is rebuilt here, so repeated calls start again from an empty grid
            // at cell 0,0.
            rowHeight = new Dictionary<int, string>();
            columnWidth = new Dictionary<int, string>();

            cells = new List<Cell>();
            columnIdx = 0;
            rowIdx = 0;

            SetupRowColumnSize();
            var panel = CreatePanel(parent, "Grid");
            foreach (var child in Item.Children)
            {
                var headerCtrl = child.Element as HeaderViewControl;
                int i = 0;
                if (headerCtrl != null)
                {
                    // Each header item goes at the cursor column plus its index, so a Flat header
                    // sits to the left of its content.
                    foreach (var item in CreateHeaderControl(child, panel))
                    {
                        panel.AppendChild(item);
                        // Only the first item of a Flat header counts as the header, so it gets no
                        // span.
                        SetGridRowColumn(child, item, i, i == 0 && headerCtrl.ActualHeaderPosition == LayoutHeaderPosition.Flat);
                        i++;
                    }
                }
                else
                {
                    foreach (var item in child.CreateXaml(panel))
                    {
                        SetItemAttribute(child, item);
                        panel.AppendChild(item);
                        SetGridRowColumn(child, item, i, false);
                        i++;
                    }
                }
                // Must run before GetNextCell, because it records sizes at the cursor where this
                // child was placed.
                SetGridWidthHeight(child);
                GetNextCell(child);

            }

            CreateRowDefinition(panel);
            CreateColumnDefinition(panel);

            SetBindingAttribute(panel, "DataContext", Item.BindPath, true);
            ApplyBaseProperty(panel);
            return new List<XamlNode>() { Decoration ?? panel };
        }

        /// <summary>
        /// Grid content is centered vertically unless the child set its own VerticalAlignment.
        /// </summary>
        protected override void SetItemAttribute(ViewLayoutItem targetItem, XamlNode targetXaml)
        {
            base.SetItemAttribute(targetItem, targetXaml);
            if (!targetItem.Control.VerticalAlignment.HasValue)
                targetXaml.SetAttribute("VerticalAlignment", LayoutVerticalAlignment.Center.ToString());
        }

        /// <summary>
        /// When only the column count is given, the row count is the sum of the children's RowSpan
        /// values (with 0 counted as columnSize) divided by columnSize and rounded up: three
        /// columns and four children of span 1 give (4-1)/3+1 = 2 rows. The row-only case mirrors
        /// this with ColumnSpan. When both are 1, any Flat-header child sets the row count to 2,
        /// and when neither is 1 both are kept.
        /// </summary>
        private void SetupRowColumnSize()
        {
            rowSize = ItemRowSize;
            columnSize = ItemColumnSize;

            if (columnSize != 1 && rowSize == 1)
            {
                rowSize = (Item.Children.Sum(x => x.Control.RowSpan == 0 ? columnSize : x.Control.RowSpan) - 1) / columnSize + 1;
            }
            else if (rowSize != 1 && columnSize == 1)
            {
                columnSize = (Item.Children.Sum(x => x.Control.ColumnSpan == 0 ? rowSize : x.Control.ColumnSpan) - 1) / rowSize + 1;
            }
            else if (rowSize == 1 && columnSize == 1)
            {
                //set automatically according to Header Position
                foreach (var child in Item.Children)
                {
                    var headerCtrl = child.Element as HeaderViewControl;
                    if (headerCtrl != null)
                    {
                        if (headerCtrl.ActualHeaderPosition == LayoutHeaderPosition.Flat)
                            rowSize = 2;
                    }
                }
            }
        }
        /// <summary>
        /// A GridHeight applies to the cursor row. For a Flat header, the header column gets auto
        /// width unless one is already set, and the child's GridWidth goes to the next column.
        /// </summary>
        private void SetGridWidthHeight(ViewLayoutItem child)
        {
            var headerCtrl = child.Element as HeaderViewControl;
            if (!string.IsNullOrEmpty(child.Control.GridHeight))
                rowHeight[rowIdx] = child.Control.GridHeight;
            if (headerCtrl != null && headerCtrl.ActualHeaderPosition == LayoutHeaderPosition.Flat)
            {
                if (!columnWidth.ContainsKey(columnIdx))
                    columnWidth[columnIdx] = "auto";
                if (!string.IsNullOrEmpty(child.Control.GridWidth))
                    columnWidth[columnIdx + 1] = child.Control.GridWidth;
            }
            else
            {
                if (!string.IsNullOrEmpty(child.Control.GridWidth))
                    columnWidth[columnIdx] = child.Control.GridWidth;
            }
        }

        /// <summary>
        /// Emits one ColumnDefinition per column up to the highest occupied one; Width is set only
        /// where recorded, so other columns keep the WPF default. Nothing is emitted when no cell
        /// is occupied.
        /// </summary>
        private void CreateColumnDefinition(XamlNode panel)
        {
            if (cells.Count == 0)
                return;
            var colDefs = panel.AddElement("Grid.ColumnDefinitions");
            for (int col = 0; col <= cells.Max(x => x.Column); col++)
            {
                var colDef = colDefs.AddElement("ColumnDefinition");
                if (columnWidth.ContainsKey(col))
                    colDef.SetAttribute("Width", columnWidth[col]);
            }
        }

        /// <summary>
        /// Like the columns, except that every row gets a Height, which defaults to auto.
        /// </summary>
        private void CreateRowDefinition(XamlNode panel)
        {
            if (cells.Count == 0)
                return;
            var rowDefs = panel.AddElement("Grid.RowDefinitions");
            for (int row = 0; row <= cells.Max(x => x.Row); row++)
            {
                var rowDef = rowDefs.AddElement("RowDefinition");
                rowDef.SetAttribute("Height", rowHeight.ContainsKey(row) ? rowHeight[row] : "auto");
            }
        }

        internal struct Cell
        {
            public int Column { get; set; }
            public int Row { get; set; }
        }
        /// <summary>
        /// Marks the cells under the item's span as occupied, then steps the cursor in fill order,
        /// wrapping by rowSize or columnSize, until it lands on a free cell; a RowSpan of 0 marks
        /// no cells. Example: horizontal, columnSize 2, child at 0,0 with column span 2 marks 0,0
        /// and 1,0, so the cursor tries column 1 (taken), then wraps to row 1, column 0.
        /// </summary>
        private void GetNextCell(ViewLayoutItem child)
        {
            int cSpan = GetColumnUseSize(child);

            //mark cells which will be occupied by the item.
            for (int cOffset = 0; cOffset < cSpan; cOffset++)
            {
                for (int rOffset = 0; rOffset < child.Control.RowSpan; rOffset++)
                {
                    var cell = new Cell()
                    {
                        Column = columnIdx + cOffset,
                        Row = rowIdx + rOffset
                    };
                    if (!cells.Any(x => x.Column == cell.Column && x.Row == cell.Row))
                        cells.Add(cell);
                }
            }

            //set my next available position.
            while (true)
            {
                if (Orientation == LayoutOrientation.Vertical)
                {
                    rowIdx++;
                    if (rowIdx >= rowSize)
                    {
                        columnIdx++;
                        rowIdx -= rowSize;
                    }
                }
                else
                {
                    columnIdx++;
                    if (columnIdx >= columnSize)
                    {
                        rowIdx++;
                        columnIdx -= columnSize;
                    }
                }

                if (!cells.Any(x => x.Column == columnIdx && x.Row == rowIdx))
                    break;
            }
        }

        /// <summary>
        /// Gives the number of columns the item occupies: a ColumnSpan of 0 takes the rest of the
        /// current width (width 4 at column 1 gives 3), and a Flat header adds one column for the
        /// header beside the item.
        /// </summary>
        private int GetColumnUseSize(ViewLayoutItem item)
        {
            int cSpan = item.Control.ColumnSpan;
            if (cSpan == 0)
                return GetCurrentColumnSize() - columnIdx;

            //Flat は Header と itemが横に並ぶので、
            var headerViewCtrl = item.Element as HeaderViewControl;
            if (headerViewCtrl != null)
            {
                if (headerViewCtrl.ActualHeaderPosition == LayoutHeaderPosition.Flat)
                    cSpan++;
            }

            return cSpan;
        }

        /// <summary>
        /// Places the item at the cursor row and at the cursor column plus its index. Non-header
        /// items also get ColumnSpan or RowSpan when the value is above 1, and a span of 0
        /// stretches to the current grid edge.
        /// </summary>
        private void SetGridRowColumn(ViewLayoutItem child, XamlNode item, int itemIdx, bool isHeader)
        {
            SetGridRowColumn(item, rowIdx, columnIdx + itemIdx);
            if (!isHeader)
            {
                var headerViewCtrl = child.Element as HeaderViewControl;

                int? cSpan = null;
                if (child.Control.ColumnSpan > 1)
                    cSpan = child.Control.ColumnSpan;
                if (child.Control.ColumnSpan == 0)
                    cSpan = GetCurrentColumnSize() - columnIdx;
                if (cSpan.HasValue && cSpan.Value > 1)
                    item.SetAttribute("Grid.ColumnSpan", cSpan.Value.ToString());

                int? rSpan = null;
                if (child.Control.RowSpan > 1)
                    rSpan = child.Control.RowSpan;
                if (child.Control.RowSpan == 0)
                    rSpan = GetCurrentRowSize() - rowIdx;
                if (rSpan.HasValue && rSpan.Value > 1)
                    item.SetAttribute("Grid.RowSpan", rSpan.Value.ToString());
            }
        }

        /// <summary>
        /// Current width is the larger of the configured column count and one past the highest
        /// occupied column; GetCurrentRowSize does the same for rows.
        /// </summary>
        private int GetCurrentColumnSize()
        {
            int ret = 0;
            if (cells.Count > 0)
                ret = cells.Max(x => x.Column) + 1;
            if (ret < columnSize)
                ret = columnSize;

            return ret;
        }
        private int GetCurrentRowSize()
        {
            int ret = 0;
            if (cells.Count > 0)
                ret = cells.Max(x => x.Row) + 1;
            if (ret < rowSize)
                ret = rowSize;

            return ret;
        }

        private void SetGridRowColumn(XamlNode item, int row, int column)
        {
            item.SetAttribute("Grid.Row", row.ToString());
            item.SetAttribute("Grid.Column", column.ToString());
        }

    }
}

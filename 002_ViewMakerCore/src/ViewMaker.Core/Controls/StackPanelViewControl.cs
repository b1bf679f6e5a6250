/*
 * Builds a StackPanel element. CreatePanel makes the panel, then each child's nodes are appended
 * in order (header and control may be separate nodes). The panel's DataContext is bound to
 * Item.BindPath. The node returned is the ContentControl wrapper when CreatePanel made one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
    public class StackPanelViewControl : PanelViewControl
    {
        public new class Properties : PanelViewControl.Properties
        {
            public const string Orientation = "Orientation";
        }

        [ViewProperty("ItemsSource", "OrientationList")]
        [Display(GroupName = LayoutGroup)]
        [View(ViewControlType.ComboBox)]
        public LayoutOrientation Orientation { get; set; }

        /// <summary>
        /// These override the HeaderWidth and ItemWidth that the PanelViewControl constructor took
        /// from the panel defaults, using the stack-panel settings instead.
        /// </summary>
        public StackPanelViewControl()
        {
            ControlType = ViewControlType.StackPanel;
            Orientation = LayoutOrientation.Vertical;
            HeaderWidth = ViewMakerSettings.Instance.DefaultStackPanelHeaderWidth;
            ItemWidth = ViewMakerSettings.Instance.DefaultStackPanelItemWidth;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var panel = CreatePanel(parent, "StackPanel");
            panel.SetAttribute(Properties.Orientation, Orientation.ToString());
            foreach (var child in Item.Children)
            {
                foreach (var item in CreateHeaderControl(child, panel))
                    panel.AppendChild(item);
            }
            SetBindingAttribute(panel, "DataContext", Item.BindPath, true);
            ApplyBaseProperty(panel);
            // Returning the bare panel when Decoration exists would drop the wrapper and lose its
            // FontSize and Foreground.
            return new List<XamlNode>() { Decoration ?? panel };
        }

        internal override void CopyFrom(ViewElement source)
        {
            base.CopyFrom(source);
            var stackPanel = source as StackPanelViewControl;
            if (stackPanel != null) Orientation = stackPanel.Orientation;
        }
    }
}

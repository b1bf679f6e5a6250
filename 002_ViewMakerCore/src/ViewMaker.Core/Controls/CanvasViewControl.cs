/*
 * Builds the XAML of a canvas view item: CreateXaml places each child's header controls with
 * attached Canvas.Left and Canvas.Top, grows a running right and bottom extent, and sizes the
 * panel from it unless base properties already gave a size.
 */
using System;
using System.Collections.Generic;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// A canvas: each child stands at its CanvasLeft/CanvasTop, else one CanvasVerticalOffset below the one before;
    /// the canvas is sized to hold them, an item taking CanvasHorizontalOffset x CanvasVerticalOffset.
    /// </summary>
    public class CanvasViewControl : PanelViewControl
    {
        public CanvasViewControl()
        {
            ControlType = ViewControlType.Canvas;
            HeaderWidth = ViewMakerSettings.Instance.DefaultCanvasHeaderWidth;
            ItemWidth = ViewMakerSettings.Instance.DefaultCanvasItemWidth;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var settings = ViewMakerSettings.Instance;
            var panel = CreatePanel(parent, "Canvas");
            // next is where a child without CanvasTop goes; with no children right and bottom stay
            // 0, giving a 0 x 0 canvas.
            int next = 0, right = 0, bottom = 0;
            foreach (var child in Item.Children)
            {
                int left = child.Control.CanvasLeft ?? 0;
                // next follows the previous child's top, explicit or not: with a vertical offset
                // of 30, tops of 0, then CanvasTop 100, then unset give 0, 100 and 130.
                int top = child.Control.CanvasTop ?? next;
                foreach (var item in CreateHeaderControl(child, panel))
                {
                    item.SetAttribute("Canvas.Left", left.ToString());
                    item.SetAttribute("Canvas.Top", top.ToString());
                    panel.AppendChild(item);
                }
                // The extent counts the configured offsets, not the real size of the controls.
                right = Math.Max(right, left + settings.CanvasHorizontalOffset);
                bottom = Math.Max(bottom, top + settings.CanvasVerticalOffset);
                next = top + settings.CanvasVerticalOffset;
            }
            SetBindingAttribute(panel, "DataContext", Item.BindPath, true);
            ApplyBaseProperty(panel);
            // Runs after ApplyBaseProperty, so a Width or Height set there wins over the computed
            // one.
            if (!panel.HasAttribute("Width")) panel.SetAttribute("Width", right.ToString());
            if (!panel.HasAttribute("Height")) panel.SetAttribute("Height", bottom.ToString());
            return new List<XamlNode>() { Decoration ?? panel };
        }
    }
}

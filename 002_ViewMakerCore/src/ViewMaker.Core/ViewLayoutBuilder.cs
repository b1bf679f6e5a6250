/*
 * Fluent extension methods for building and adjusting a ViewLayoutItem tree in code, so calls can
 * be chained. Every method throws ArgumentNullException when the target item is null. The
 * child-creating methods add the new item to Children, set its Parent and call RenameChildren,
 * then return the new child. The setters return the same item. They cast its Element to a specific
 * control type and apply a value only where that type supports it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core
{
    public static class ViewLayoutBuilder
    {
        public static ViewLayoutItem AddChild(this ViewLayoutItem @this, string name, ViewControlType type, string bindPath = null)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            var result = new ViewLayoutItem(@this, name, type, bindPath, false, name, null, null);
            @this.Children.Add(result);
            // Parent is linked after the item joins Children, and RenameChildren then runs on the
            // new item.
            result.Parent = @this;
            result.RenameChildren();
            return result;
        }

        /// <summary>
        /// Adds a new child, then moves every other existing child under it, so the new item
        /// becomes the sole child wrapping the old ones. For example, children A and B become A, B,
        /// N, and the loop then moves A and then B under N, leaving the parent with only N, and N
        /// holding A and B in order.
        /// </summary>
        public static ViewLayoutItem InsertChild(this ViewLayoutItem @this, string name, ViewControlType type, string bindPath = null)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            var result = new ViewLayoutItem(@this, name, type, bindPath, false, name, null, null);
            @this.Children.Add(result);
            result.Parent = @this;
            result.RenameChildren();
            // ToList takes a snapshot because Remove changes Parent.Children while the loop runs;
            // iterating the live collection would throw.
            foreach (var i in result.Parent.Children.ToList())
            {
                if (i == result) continue;
                i.Remove();
                result.AddChild(i);
            }
            return result;
        }

        /// <summary>
        /// Looks up a public property by name on owner and hands it to the registered
        /// IViewLayoutGenerator with all flags set; an unknown name returns null.
        /// </summary>
        public static ViewLayoutItem GenerateChild(this ViewLayoutItem @this, Type owner, string propertyName)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            if (owner == null) throw new ArgumentNullException("owner");

            var property = owner.GetProperty(propertyName);
            if (property == null) return null;
            var generator = ServiceLocator.GetService<IViewLayoutGenerator>();
            return generator.GenerateChild(@this, property, LayoutGenerateFlag.All);
        }

        public static T GetControl<T>(this ViewLayoutItem @this) where T : Controls.ViewElement
        {
            if (@this == null) throw new ArgumentNullException("@this");
            // This is a direct cast, so an Element that is not a T throws InvalidCastException
            // instead of returning null.
            return (T)@this.Element;
        }

        public static ViewLayoutItem SetBindPath(this ViewLayoutItem @this, string path)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            @this.BindPath = path;
            return @this;
        }

        public static ViewLayoutItem SetIsReadonly(this ViewLayoutItem @this)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            // コントロールの種類によって値が異なる可能性あり
            var control = @this.GetControl<Controls.ViewElement>();
            // Only text boxes and data grid text columns are marked read-only; other control kinds
            // are left unchanged without error.
            var tb1 = control as Controls.TextBoxViewControl;
            if (tb1 != null) tb1.IsReadOnly = true;
            var tb2 = control as Controls.DataGridTextColumnViewElement;
            if (tb2 != null) tb2.IsReadOnly = true;
            return @this;
        }

        public static ViewLayoutItem SetCaption(this ViewLayoutItem @this, string caption)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            @this.Caption = caption;
            return @this;
        }

        public static ViewLayoutItem SetWidth(this ViewLayoutItem @this, int? width)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            // Throws if the Element is not a ViewControl, because GetControl casts directly.
            var control = @this.GetControl<Controls.ViewControl>();
            control.Width = width;
            return @this;
        }

        public static ViewLayoutItem SetHeight(this ViewLayoutItem @this, int? height)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            var control = @this.GetControl<Controls.ViewControl>();
            control.Height = height;
            return @this;
        }

        public static ViewLayoutItem SetOrientation(this ViewLayoutItem @this, LayoutOrientation orientation)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            var control = @this.GetControl<Controls.ViewControl>();
            // Only stack panels and radio button lists take an orientation; any other control
            // ignores the call.
            var sp = control as Controls.StackPanelViewControl;
            if (sp != null) sp.Orientation = orientation;
            
            var rb = control as Controls.RadioButtonListViewControl;
            if (rb != null) rb.Orientation = orientation;
            
            return @this;
        }

        /// <summary>
        /// ウィンドウ設定変更
        /// </summary>
        public static ViewLayoutItem SetWindowSize(this ViewLayoutItem @this, int? height, int? width)
        {
            if (@this == null) throw new ArgumentNullException("@this");
            var control = @this.GetControl<Controls.ViewControl>();
            // WindowSettings is created on demand, and a null argument keeps the existing value.
            // For example, SetWindowSize(null, 800) changes only the width; note that height comes
            // before width.
            if (control.WindowSettings == null) control.WindowSettings = new Controls.WindowSettings();
            if (height.HasValue) control.WindowSettings.Height = height.Value;
            if (width.HasValue) control.WindowSettings.Width = width.Value;
            return @this;
        }
    }
}

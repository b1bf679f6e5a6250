/*
 * Adds the control's style to its generated XAML node: after the base ViewControl attributes, it
 * writes FontSize, Foreground and Background, each resolved from the nearest ancestor that sets
 * it.
 */
namespace ViewMaker.Core.Controls
{
    using System.Xml.Serialization;

    public abstract class ControlViewControl : ViewControl
    {        
        #region Constructors
        protected ControlViewControl()
        {
        }
#endregion

        #region Methods
        /// <summary>
        /// Values are inherited, so a control with no FontSize of its own still gets an ancestor's;
        /// null all the way to the root means the attribute is left off.
        /// </summary>
        protected override void ApplyBaseProperty(XamlNode node)
        {
            base.ApplyBaseProperty(node);

            // Set FontSize
            double? fontSize = GetFontSize();
            if (fontSize.HasValue)
                node.SetAttribute("FontSize", fontSize.ToString());

            // Set Foreground
            string foreground = GetForeground();
            if (!string.IsNullOrEmpty(foreground))
                node.SetAttribute("Foreground", foreground);

            // Set Background
            string background = GetBackground();
            if (!string.IsNullOrEmpty(background))
                node.SetAttribute("Background", background);
        }
        #endregion

        public new class Properties : ViewControl.Properties
        {
            public Properties()
            {
            }
        }
    }
}

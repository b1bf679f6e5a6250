/*
 * Holds per-window settings (size, font size, colours, resize mode, state, a closing command name
 * and a generator template) that are edited through a generated grid view and stored as XML. The
 * combo boxes take their choices from the read-only list properties named in their ItemsSource
 * attributes, and those lists are kept out of the XML. ShouldSerialize methods keep unset nullable
 * values out of the XML, and the IEditableObject members snapshot the object so that an edit can
 * be rolled back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    [View(ViewControlType.Grid)]
    [ViewProperty("Width", 400)]
    public class WindowSettings : ViewModel, IEditableObject
    {
        /// <summary>
        /// Shallow snapshot taken by BeginEdit; CancelEdit copies values back from it.
        /// </summary>
        private WindowSettings original;

        #region Properties

        private int? _width;
        public int? Width
        {
            get { return _width; }
            set { _width = value; }
        }

        private int? _height;
        public int? Height
        {
            get { return _height; }
            set { _height = value; }
        }

        private double? _fontSize;
        public double? FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        private string _foreground;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "ColorList")]
        public string Foreground
        {
            get { return _foreground; }
            set { _foreground = value; }
        }

        private string _background;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "ColorList")]
        public string Background
        {
            get { return _background; }
            set { _background = value; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public string[] ColorList
        {
            get
            {
                // Names of the public static properties of Colors, that is the named WPF colours,
                // built anew on each read.
                return typeof(Colors).GetProperties().Select(x => x.Name).ToArray();
            }
        }


        private ResizeMode? _resizeMode ;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "ResizeModeList")]
        public ResizeMode? ResizeMode
        {
            get { return _resizeMode; }
            set { _resizeMode = value; }
        }

        private WindowState? _state;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "StateList")]
        public WindowState? State
        {
            get { return _state; }
            set { _state = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public IEnumerable<ResizeMode> ResizeModeList
        {
            get 
            {
                // Every ResizeMode value, in the enum's declared order, for the combo box.
                return Enum.GetValues(typeof(ResizeMode)).Cast<ResizeMode>() ;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public IEnumerable<WindowState> StateList
        {
            get 
            {
                return Enum.GetValues(typeof(WindowState)).Cast<WindowState>() ;
            }
        }


        private string _closingCommand;
        public string ClosingCommand
        {
            get { return _closingCommand; }
            set { _closingCommand = value; }
        }


        private string _template;
        [Browsable(false)]
        public string Template
        {
            get { return _template; }
            set { _template = value; }
        }


        #endregion

        #region EditTemplate
        [View(ViewControlType.Hyperlink)]
        [XmlIgnore]
        [Display(Name = "", Description = "Tempalte for Xaml Generator")]
        [ViewProperty("Command", "EditTemplateCommand")]
        public string EditTemplateLink 
        {
            get { return "XamlGenerator Template"; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ICommand EditTemplateCommand 
        {
            get
            {
                // A new command object is created on each read, bound to EditTemplate.
                return CreateCommand(EditTemplate);
            }
        }

        void EditTemplate()
        {
            // Opens the template editor for this object as a dialog through ViewUtil.
            var vm = new TemplateEditViewModel(this);
            ViewUtil.ShowDialog(vm, true);
        }
        #endregion

        /// <summary>
        /// XmlSerializer calls ShouldSerialize{Property} methods by convention; returning false for
        /// a null Width leaves that element out of the XML.
        /// </summary>
        public bool ShouldSerializeWidth()
        {
            return Width.HasValue;
        }

        public bool ShouldSerializeHeight()
        {
            return Height.HasValue;
        }

        public bool ShouldSerializeFontSize()
        {
            return FontSize.HasValue;
        }

        public bool ShouldSerializeResizeMode()
        {
            return ResizeMode.HasValue;
        }

        public bool ShouldSerializeState()
        {
            return State.HasValue;
        }



        void IEditableObject.BeginEdit()
        {
            // MemberwiseClone copies field values, so the snapshot holds the current property
            // values without running any constructor.
            original = (WindowSettings)this.MemberwiseClone();
        }

        void IEditableObject.CancelEdit()
        {
            // Only properties with a setter are restored, so computed members such as ColorList
            // and EditTemplateLink are skipped; this needs the snapshot from BeginEdit to exist
            // first.
            var properties = typeof(WindowSettings).GetProperties().Where(x => x.CanWrite);

            foreach (var prop in properties)
            {
                prop.SetValue(this, prop.GetValue(original, null), null);
            }
        }

        void IEditableObject.EndEdit()
        {

        }
    }
}

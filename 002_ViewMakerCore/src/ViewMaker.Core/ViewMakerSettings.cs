/*
 * Keeps the generator's global default settings as one lazily created shared instance, loaded from
 * Settings.xml in the current directory. Instance builds the object once under a lock, and
 * CreateInstance deserializes the file if it exists or falls back to a default-constructed object
 * when it is missing or unreadable. The constructor seeds the defaults, and the list properties
 * feed the combo boxes named in the ViewProperty attributes. The IEditableObject members snapshot
 * values on BeginEdit, restore them on CancelEdit and write the whole object back to Settings.xml
 * on EndEdit.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Reflection;
using ViewMaker.Core.Utils;
using ViewMaker.Core.ViewModels;
using System.Collections.Generic;

namespace ViewMaker.Core
{
    [View(ViewControlType.Grid, Title = "ViewMaker Settings")]
    [ViewProperty("ItemColumnSize", 4)]
    public class ViewMakerSettings : ViewModel, IEditableObject
    {
        /// <summary>
        /// Guards the one-time creation of _instance so two threads cannot both load the file.
        /// </summary>
        static readonly object lockObject = new object();
        /// <summary>
        /// Relative path, so the file is resolved against the process's current directory at load
        /// and save time.
        /// </summary>
        const string filename = "Settings.xml";
        static ViewMakerSettings _instance;

        ViewMakerSettings original;

        /// <summary>
        /// Every caller shares this one object, so edits made through it are seen everywhere.
        /// </summary>
        public static ViewMakerSettings Instance
        {
            get
            {
                // Double-checked: the outer test avoids taking the lock once the instance exists,
                // and the inner test stops a second thread that waited on the lock from loading
                // again.
                if (_instance == null)
                {
                    lock (lockObject)
                    {
                        if (_instance == null)
                        {
                            CreateInstance();
                        }
                    }
                }
                return _instance;
            }
        }

        static void CreateInstance()
        {
            // A missing file is not an error; it simply yields the defaults set in the
            // constructor.
            if (File.Exists(filename))
            {
                try
                {
                    using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    {
                        // XmlSerializer creates the object through the public parameterless
                        // constructor and then sets only the elements present, so settings absent
                        // from an older file keep their constructor defaults.
                        var serializer = new XmlSerializer(typeof(ViewMakerSettings));
                        _instance = (ViewMakerSettings)serializer.Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    // Any read or format error is swallowed: the defaults are used and the
                    // exception text goes only to the debug output.
                    _instance = new ViewMakerSettings();
                    System.Diagnostics.Debug.WriteLine(e.ToString());
                }
            }
            else
            {
                _instance = new ViewMakerSettings();
            }
        }

        #region Constructor
        public ViewMakerSettings()
        {
            // These defaults apply to a fresh instance and are in place before deserialized values
            // overwrite them; properties not set here, such as DefaultPanelMargin or
            // DefaultWindowFontSize, start as null.
            this.DefaultRadioButtonOrientation = LayoutOrientation.Vertical;
            this.DefaultPanelHeaderPosition = LayoutHeaderPosition.Left;
            this.DefaultStackPanelHeaderWidth = 100;
            this.DefaultCanvasHeaderWidth = 100;
            this.CanvasVerticalOffset = 30;
            this.CanvasHorizontalOffset = 300;
            this.DefaultCanvasItemWidth = 200;
            this.DefaultGridHeaderHorizontalContentAlignment = LayoutHorizontalAlignment.Left;
            this.DefaultGridOrientation = LayoutOrientation.Horizontal;
            this.DefaultGridHeaderPosition = LayoutHeaderPosition.Flat;
            this.DefaultButtonItemMargin = "5";
            this.DefaultDetailPanelType = ViewControlType.StackPanel;
            this.EnableBindingPathFilter = true;
        }
        #endregion


        #region RadioButtonList

        [XmlIgnore]
        [Browsable(false)]
        public string[] ColorList
        {
            get
            {
                // Named WPF colours, read by reflection from the static properties of Colors each
                // time the list is asked for.
                return typeof(Colors).GetProperties().Select(x => x.Name).ToArray();
            }
        }

        public List<string> LayoutVerticalAlignmentList
        {
            get
            {
                return TypeUtil.GetEnumNames(typeof(LayoutVerticalAlignment));
            }
        }


        private LayoutOrientation _defaultRadioButtonOrientation;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "LayoutOrientationList")]
        public LayoutOrientation DefaultRadioButtonOrientation
        {
            get { return _defaultRadioButtonOrientation; }
            set { _defaultRadioButtonOrientation = value; }
        }

        #endregion

        #region StackPanel
        /// <summary>
        /// List sources such as this one give combo boxes the names TypeUtil returns for an enum,
        /// and are found by the property name given in ItemsSource.
        /// </summary>
        public List<string> LayoutOrientationList
        {
            get
            {
                return TypeUtil.GetEnumNames(typeof(LayoutOrientation));
            }
        }

        public List<string> LayoutHeaderPositionList
        {
            get
            {
                return TypeUtil.GetEnumNames(typeof(LayoutHeaderPosition));
            }
        }

        public List<string> LayoutHorizontalAlignmentList
        {
            get
            {
                return TypeUtil.GetEnumNames(typeof(LayoutHorizontalAlignment));
            }
        }


        private  LayoutHeaderPosition _defaultPanelHeaderPosition;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "LayoutHeaderPositionList")]
        public LayoutHeaderPosition DefaultPanelHeaderPosition
        {
            get { return _defaultPanelHeaderPosition; }
            set { _defaultPanelHeaderPosition = value; }
        }


        #endregion

        string _defaultPanelMargin;
        public string DefaultPanelMargin
        {
            get { return _defaultPanelMargin; }
            set { _defaultPanelMargin = value; }
        }

        private int? _defaultPanelItemWidth;
        public int? DefaultPanelItemWidth
        {
            get { return _defaultPanelItemWidth; }
            set { _defaultPanelItemWidth = value; }
        }


        #region Grid

        /// <summary>
        /// Nullable, unlike the other Grid defaults, and editable in its combo box, so it may be
        /// cleared or typed in.
        /// </summary>
        private LayoutHorizontalAlignment? _defaultGridHeaderHorizontalContentAlignment;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "LayoutHorizontalAlignmentList")]
        [ViewProperty("IsEditable", true)]
        public LayoutHorizontalAlignment? DefaultGridHeaderHorizontalContentAlignment
        {
            get { return _defaultGridHeaderHorizontalContentAlignment; }
            set { _defaultGridHeaderHorizontalContentAlignment = value; }
        }


        private LayoutOrientation _defaultGridOrientation;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "LayoutOrientationList")]
        public LayoutOrientation DefaultGridOrientation
        {
            get { return _defaultGridOrientation; }
            set { _defaultGridOrientation = value; }
        }


        private LayoutHeaderPosition _defaultGridHeaderPosition;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "LayoutHeaderPositionList")]
        public LayoutHeaderPosition DefaultGridHeaderPosition
        {
            get { return _defaultGridHeaderPosition; }
            set { _defaultGridHeaderPosition = value; }
        }
        #endregion


        private int? _defaultStackPanelHeaderWidth;
        public int? DefaultStackPanelHeaderWidth
        {
            get { return _defaultStackPanelHeaderWidth; }
            set { _defaultStackPanelHeaderWidth = value; }
        }

        private int? _defaultStackPanelItemWidth;
        public int? DefaultStackPanelItemWidth
        {
            get { return _defaultStackPanelItemWidth; }
            set { _defaultStackPanelItemWidth = value; }
        }


        private int? _defaultCanvasHeaderWidth;
        public int? DefaultCanvasHeaderWidth
        {
            get { return _defaultCanvasHeaderWidth; }
            set { _defaultCanvasHeaderWidth = value; }
        }
        private int? _defaultCanvasItemWidth;
        public int? DefaultCanvasItemWidth
        {
            get { return _defaultCanvasItemWidth; }
            set { _defaultCanvasItemWidth = value; }
        }


        private int _canvasVerticalOffset;
        public int CanvasVerticalOffset
        {
            get { return _canvasVerticalOffset; }
            set { _canvasVerticalOffset = value; }
        }

        private int _canvasHorizontalOffset;
        public int CanvasHorizontalOffset
        {
            get { return _canvasHorizontalOffset; }
            set { _canvasHorizontalOffset = value; }
        }

        private string _defaultButtonItemMargin;
        public string DefaultButtonItemMargin
        {
            get { return _defaultButtonItemMargin; }
            set { _defaultButtonItemMargin = value; }
        }

        private double? _defaultWindowFontSize;
        public double? DefaultWindowFontSize
        {
            get { return _defaultWindowFontSize; }
            set { _defaultWindowFontSize = value; }
        }

        private string _defaultWindowForeground;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "ColorList")]
        public string DefaultWindowForeground
        {
            get { return _defaultWindowForeground; }
            set { _defaultWindowForeground = value; }
        }

        private string _defaultWindowBackground;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "ColorList")]
        public string DefaultWindowBackground
        {
            get { return _defaultWindowBackground; }
            set { _defaultWindowBackground = value; }
        }

        private ViewControlType _defaultDetailPanelType;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "DefaultDetailPanelTypeList")]
        public ViewControlType DefaultDetailPanelType
        {
            get { return _defaultDetailPanelType; }
            set { _defaultDetailPanelType = value; }
        }


        private bool _enableBindingPathFilter;
        [Display(Name = "Enable Bindinng Path Filter")]
        public bool EnableBindingPathFilter
        {
            get { return _enableBindingPathFilter; }
            set { _enableBindingPathFilter = value; }
        }


        public ViewControlType[] DefaultDetailPanelTypeList
        {
            get
            {
                // Only Grid and StackPanel are offered as detail panel types, though
                // DefaultDetailPanelType itself can hold any ViewControlType.
                return new[] { ViewControlType.Grid, ViewControlType.StackPanel };
            }
        }

        void IEditableObject.BeginEdit()
        {
            // Shallow copy of all fields, used as the rollback point.
            original = (ViewMakerSettings)this.MemberwiseClone();
        }

        void IEditableObject.CancelEdit()
        {
            // Restores every property with a setter from the snapshot, skipping the read-only list
            // properties; BeginEdit must have run first.
            var properties = typeof(ViewMakerSettings).GetProperties().Where(x => x.CanWrite);

            foreach (var prop in properties)
            {
                prop.SetValue(this, prop.GetValue(original, null), null);
            }
        }

        void IEditableObject.EndEdit()
        {
            // FileMode.Create creates or truncates Settings.xml, so the saved file holds only this
            // commit's state; the in-memory instance is not reloaded.
            using (var stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                // The same serializer type as in CreateInstance, so a file saved here loads back
                // through it.
                var serializer = new XmlSerializer(typeof(ViewMakerSettings));
                serializer.Serialize(stream, this);
            }
        }
    }
}

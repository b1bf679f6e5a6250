/*
 * Builds a tree of ViewLayoutItem objects that describes a UI for a view-model object or type, by
 * reflecting over its properties and attributes. Generate and GenerateChild store the generation
 * flags, then choose among an instance provider, a static provider method, a persisted layout, or
 * reflection. GenerateViewLayout recurses through GenerateItemViewLayout into detail panels and
 * data grids, and ICommand properties become button panels. Scalar properties become detail
 * controls, or grid columns when the parent is a DataGrid. Each created element then goes through
 * ApplyProp, which copies ViewPropertyAttribute values onto it and fills root window defaults from
 * ViewMakerSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace ViewMaker.Core
{
    [Export(typeof(IViewLayoutGenerator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewLayoutGenerator : IViewLayoutGenerator
    {
        #region internal class GeneratorInfo
        /// <summary>
        /// Gathers the reflection metadata for one property or type, which the builders read for
        /// naming, captions, read-only state and extra element settings.
        /// </summary>
        internal class GeneratorInfo
        {
            public GeneratorInfo(PropertyInfo prop, Type t = null)
            {
                // When only a property is given, its declared type is the target; a type without a
                // property describes a root or list item.
                if (t == null && prop != null) t = prop.PropertyType;

                TargetType = t;
                TargetProp = prop;
                View = prop != null ? prop.GetCustomAttributes(typeof(ViewAttribute), false).Cast<ViewAttribute>().FirstOrDefault() : null;
                // A ViewAttribute on the property wins; otherwise the target type's ViewAttribute,
                // including inherited ones, is used, so a type can set the default control for
                // every property of that type.
                if (View == null) View = t.GetCustomAttributes(typeof(ViewAttribute), true).Cast<ViewAttribute>().FirstOrDefault();
                if (View != null && View.Title != null) DisplayName = View.Title;

                // Type-level attributes are added before property-level ones, so ApplyProp assigns
                // property-level values last and they override type-level values for the same
                // element property.
                PropInfo = new List<ViewPropertyAttribute>();
                if (t != null) PropInfo.AddRange(t.GetCustomAttributes(typeof(ViewPropertyAttribute), true).Cast<ViewPropertyAttribute>().ToList());
                if (prop!=null) PropInfo.AddRange((prop.GetCustomAttributes(typeof(ViewPropertyAttribute), false).Cast<ViewPropertyAttribute>().ToList()));

                // A DisplayAttribute takes precedence over the ViewAttribute title for the caption
                // and also supplies description, group and order. Without one, the property name
                // is the fallback caption.
                DisplayAttribute display=prop != null ? prop.GetCustomAttributes(typeof(DisplayAttribute), false).Cast<DisplayAttribute>().FirstOrDefault() : null;
                if(display!=null) {
                    DisplayName = display.Name;
                    Description = display.Description;
                    Group = display.GroupName;
                    Order = display.GetOrder() ?? 0;
                }
                else if(prop!=null && DisplayName == null) {
                    DisplayName = prop.Name;
                }

                // A property with no public setter is read-only, and it drives one-way binding and
                // read-only text boxes. A type-only info is never read-only.
                IsReadOnly = prop != null ? prop.GetSetMethod() == null || !prop.CanWrite : false;

                
            }

            public Type TargetType { get; set; }
            public PropertyInfo TargetProp { get; set; }
            public ViewAttribute View { get; set; }
            public List<ViewPropertyAttribute> PropInfo { get; set; }
            public string DisplayName { get; set; }
            public bool IsReadOnly { get; set; }
            public string Description { get; set; }
            public string Group { get; set; }
            public int Order { get; set; }           
        }
        #endregion

        /// <summary>
        /// Per-call state: each public entry point overwrites it, and every private helper reads it
        /// through GenerateFlag. The NonShared MEF policy gives each import its own instance.
        /// </summary>
        LayoutGenerateFlag _flag;
        /// <summary>
        /// Resolved from the ServiceLocator on every access rather than cached.
        /// </summary>
        protected IViewLayoutPersistenceService ViewLayoutPersistence { get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); } }
        internal LayoutGenerateFlag GenerateFlag { get { return _flag; } private set { _flag = value; } }

		/// <summary>
		/// Generate layout info by object info
		/// </summary>
		public ViewLayoutItem Generate(object vm, LayoutGenerateFlag generateflag = LayoutGenerateFlag.All)
		{
			var provider = vm as IViewLayoutGeneratorProvider;

			GenerateFlag = generateflag;

			ViewLayoutItem item = null;
			// An instance provider is consulted first, and only when the Provider flag is set. A
			// non-null result is returned as is, without setting BindPath.
			if ((generateflag & LayoutGenerateFlag.Provider) != 0 && provider != null) item = provider.Generate();
			if (item != null) return item;

			// Accepts either a Type or an instance, so a layout can be generated without creating
			// the view-model.
			var type = vm is Type ? (Type)vm : vm.GetType();		

			if ((generateflag & LayoutGenerateFlag.TypeInfo) != 0)
			{
				// The type string becomes the root item name, with commas replaced, for example
				// "A.B, Asm" gives "A.B_ Asm".
				string name = TypeUtil.GetTypeString(type).Replace(",","_");
				item = GenerateViewLayout(null,name, type,null);
			}			
			else item = TryLoadViewLayout(type);
			// The root binds to the whole data context; GenerateViewLayout leaves a root's path
			// null.
			if (item != null) item.BindPath = ".";
			return item;
		}

        /// <summary>
        /// Builds the layout item for one property added under an existing parent, for example by a
        /// designer. The result can be null.
        /// </summary>
        public ViewLayoutItem GenerateChild(ViewLayoutItem parent,PropertyInfo prop,LayoutGenerateFlag generateflag = LayoutGenerateFlag.All)
        {
            GenerateFlag = generateflag;

            ViewLayoutItem item = null;
            GeneratorInfo info = new GeneratorInfo(prop);
            // Inside a DataGrid only scalar-style columns make sense, so command properties yield
            // null here.
            if(parent.ControlType==ViewControlType.DataGrid) {
                if(!typeof(ICommand).IsAssignableFrom(prop.PropertyType)) {
                    item = GenerateBuildTypeView(parent, new GeneratorInfo(prop));
                }
            }
            else if (typeof(ICommand).IsAssignableFrom(prop.PropertyType))
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, prop.Name),
                    ViewControlType.Button, prop.Name, info);
                    
            }
            else
            {
                // Value types and strings are leaf controls; other reference types become nested
                // panels or grids bound to the property.
                if (prop.PropertyType.IsValueType || prop.PropertyType == typeof(string))
                {
                    item = GenerateBuildTypeView(parent, new GeneratorInfo(prop));
                }
                else
                {
                    item = GenerateItemViewLayout(parent, prop.Name, prop.Name, prop.PropertyType, new GeneratorInfo(prop));					
                }
            }
            return item;
        }

        /// <summary>
        /// Strips angle brackets from generic-looking names and appends an optional suffix, for
        /// example "Items" with "ButtonPanel" gives "ItemsButtonPanel". With the WithoutName flag
        /// every generated name is null.
        /// </summary>
        private string GenerateName(ViewLayoutItem parent,string name,string opt=null)
        {
            return ((GenerateFlag & LayoutGenerateFlag.WithoutName) == 0) ?
                    name.Replace("<","").Replace(">","") + opt ?? "" : null;
        }

        /// <summary>
        /// Recursive core for a type: it tries a static provider method, then a persisted layout,
        /// and only then builds by reflection.
        /// </summary>
        private ViewLayoutItem GenerateViewLayout(ViewLayoutItem parent, string name, Type t,PropertyInfo propInfo)
        {
            ViewLayoutItem buttonItem=null;
            GeneratorInfo info = new GeneratorInfo(propInfo,t);
            // Only nested items bind to their property name; the root path stays null until
            // Generate sets it to ".".
            string path = parent == null ? null : name;
		

            ViewLayoutItem item = GenerateByStaticViewLayoutGenerator(t) ?? TryLoadViewLayout(t);
            if(item!=null) {
                // A prebuilt layout reused as a child is renamed and rebound to this property, and
                // the property's caption, description, read-only state and group replace the
                // prebuilt values.
                if(parent!=null) {
                    item.Rename(GenerateName(parent, name));
                    item.BindPath = path;

                    if(!string.IsNullOrEmpty(info.DisplayName)) item.Caption = info.DisplayName;
                    if (!string.IsNullOrEmpty(info.Description)) item.Description = info.Description;
                    item.IsOneWay = info.IsReadOnly;
                    item.Group = info.Group;
                }     
            }
            else
            {
                // User controls and literals carry their own content, so no command button panel
                // is added beside them.
                item = GenerateItemViewLayout(parent, name, path, t, info);
                if (item != null && item.ControlType != ViewControlType.UserControl &&
                    item.ControlType!=ViewControlType.Literal)
                    buttonItem = GenerateButtonViewLayout(parent, name, t);

                if (item == null && buttonItem == null) return null;
            }

            // When the type has both data and commands, both are wrapped in a Grid under the
            // original name. The data item gets "DataPanel" appended, and the button panel already
            // has "ButtonPanel", so "Order" yields "OrderDataPanel" and "OrderButtonPanel" inside
            // a grid named "Order".
            if(item!=null && buttonItem!=null) {
                string id = item.Name ?? GenerateName(parent, name);
                item.Rename(GenerateName(parent, name,"DataPanel"));
                var panel = new ViewLayoutItem(parent, id,ViewControlType.Grid, caption:name);
                // The data part takes all remaining height ("*") and the buttons only what they
                // need ("auto").
                item.Control.GridHeight ="*";
                buttonItem.Control.GridHeight ="auto"; 
                panel.AddChild(item);
                panel.AddChild(buttonItem);
                panel.Caption = item.Caption;
                panel.BindPath = item.BindPath;
                // The grid now owns the binding path and window settings, so the inner item
                // inherits the grid's data context. Leaving both set would bind the path twice and
                // keep two sets of window settings.
                item.BindPath=null;
                panel.Element.WindowSettings =item.Element.WindowSettings;
                item.Element.WindowSettings=null;
                return panel;
            }
            return item != null ? item : buttonItem;
        }

        /// <summary>
        /// Loads a saved layout under the type's default name, only when the LayoutData flag is
        /// set. Returns null when nothing is found.
        /// </summary>
        private ViewLayoutItem TryLoadViewLayout(Type t)
        {
            if((GenerateFlag & LayoutGenerateFlag.LayoutData)!=0) {
                var name = ViewLayoutPersistence.GetDefaultLayoutName(t);
                try
                {
                    var item = ViewLayoutPersistence.Load(name);
                    if (item != null) return item;
                }
                catch
                {
                    // Load failures propagate unless SkipLoadError is set, in which case
                    // generation falls back to reflection.
                    if((GenerateFlag & LayoutGenerateFlag.SkipLoadError) == 0)throw;
                }
            }
            return null;
            
        }

        /// <summary>
        /// A type can name a public static parameterless method in
        /// ViewLayoutGeneratorProviderAttribute that returns its layout. It is used only with the
        /// StaticProvider flag, and a missing attribute or method yields null.
        /// </summary>
        private ViewLayoutItem GenerateByStaticViewLayoutGenerator(Type t)
        {
            if((GenerateFlag & LayoutGenerateFlag.StaticProvider)!=0) {

                ViewLayoutGeneratorProviderAttribute attr =  t.GetCustomAttributes(
                            typeof(ViewLayoutGeneratorProviderAttribute),true).
                    OfType<ViewLayoutGeneratorProviderAttribute>()
                    .FirstOrDefault();

                if (attr == null) return null;

                var method = t.GetMethod(attr.MethodName, BindingFlags.Public | BindingFlags.Static);
                if (method == null) return null;

                return (ViewLayoutItem)method.Invoke(null, null);
            }
            return null;

        }

        /// <summary>
        /// Generate Command Button Panel
        /// </summary>
        private ViewLayoutItem GenerateButtonViewLayout(ViewLayoutItem parent,string name, Type t)
        {
            // Returns null when the type has no browsable ICommand properties, which lets callers
            // skip the button panel.
            ViewLayoutItem commands = null;

            foreach(var prop in GetProperties(t))
            {
                if(typeof(ICommand).IsAssignableFrom(prop.PropertyType))
                {
                    if (!IsBrowsable(prop)) continue;//skip

                    // The panel is created on the first command found: a horizontal stack with the
                    // default button margin and no fixed item width.
                    if(commands==null) {
                        commands = new ViewLayoutItem(parent, GenerateName(parent, name, "ButtonPanel"), ViewControlType.StackPanel,caption:name);
                        var panel = (StackPanelViewControl)commands.Element;
                        panel.Orientation=LayoutOrientation.Horizontal;
                        panel.ItemMargin = ViewMakerSettings.Instance.DefaultButtonItemMargin;
                        panel.ItemWidth=null;
                    }
                    var info = new GeneratorInfo(prop);
                    var item = new ViewLayoutItem(commands, GenerateName(parent, prop.Name), ViewControlType.Button, prop.Name, info);
                    commands.AddChild(item);
                    ApplyProp(item, info);
                }
            }

            return commands;
        }

        /// <summary>
        /// Chooses the container for a non-scalar type; ICommand types produce no item here because
        /// they are handled as buttons.
        /// </summary>
        private ViewLayoutItem GenerateItemViewLayout(ViewLayoutItem parent, string name, string path, Type t, GeneratorInfo info)
        {
            if (typeof(ICommand).IsAssignableFrom(t)) return null; //ICommand

            var attr = info.View;


            // An explicit ViewAttribute decides the container; otherwise generic list types become
            // a DataGrid and everything else a detail panel.
            if (attr != null) return GenerateItemViewLayout(parent, name, path, t, info,attr);

            if (IsGenericsList(t))
                return GenerateDataGrid(parent, name, path, info);
            else
            {
                return GenerateDetailPanel(parent, name, path, info);
            }
        }

        /// <summary>
        /// Maps the ViewAttribute's control type to a builder. Any control type not listed falls
        /// through to a single scalar control.
        /// </summary>
        private ViewLayoutItem GenerateItemViewLayout(ViewLayoutItem parent, string name, string path, Type t, GeneratorInfo info, ViewAttribute attr)
        {
            if(attr.ControlType==ViewControlType.UserControl) {
                var item = new ViewLayoutItem(parent,GenerateName(parent, name), attr.ControlType, name, info);
                var userControl = (UserControlViewControl)item.Element;
                userControl.TypeName = attr.ViewTypeName;
                // A root user control has no caption header because it fills the window itself.
                if (parent == null) userControl.HeaderPosition = LayoutHeaderPosition.Hidden;
                ApplyProp(item, info);
                return item;
            }
            else if (attr.ControlType == ViewControlType.DataGrid)
            {
                return GenerateDataGrid(parent, name, path, info);
            }
            else if (attr.ControlType == ViewControlType.StackPanel ||
                attr.ControlType == ViewControlType.Grid ||
                attr.ControlType == ViewControlType.Canvas ||
                attr.ControlType == ViewControlType.TabControl ||
                attr.ControlType == ViewControlType.ItemsControl)
            {
                // Panel-like control types reuse the detail panel builder, which takes the
                // concrete control type from info.View.
                return GenerateDetailPanel(parent, name, path, info);
            }
            

            // For example, a type marked with a TextBox view becomes one TextBox bound to the
            // property instead of a panel.
            return GenerateBuildTypeView(parent, info);
        }

        /// <summary>
        /// Builds a container with one child per browsable property of the target type, recursing
        /// into nested objects. Properties come in Display order.
        /// </summary>
        private ViewLayoutItem GenerateDetailPanel(ViewLayoutItem parent,string name,string path, GeneratorInfo info)
        {
            var controlType = info.View != null ? info.View.ControlType : ViewMakerSettings.Instance.DefaultDetailPanelType;
            var item = new ViewLayoutItem(parent,GenerateName(parent, name), controlType, path, info);
            ApplyProp(item, info);

            foreach (var prop in GetProperties(info.TargetType))
            {

                // IsListedType on the item decides whether properties declared on a base class are
                // included.
                if (!item.IsListedType(prop.DeclaringType)) continue;// ignore base class property;
                if (!IsBrowsable(prop)) continue; //skip


                ViewLayoutItem childitem = null;

                if (prop.PropertyType.IsValueType || prop.PropertyType == typeof(string))
                {
                    childitem = GenerateBuildTypeView(item, new GeneratorInfo(prop));
                }
                else
                {
                    // Non-scalar properties are expanded only when explicitly annotated, which
                    // keeps plain reference properties from creating deep or endless nesting.
                    if(CanExpandProperty(parent,prop))
                        childitem = GenerateViewLayout(item,prop.Name, prop.PropertyType,prop);					
                }

                if (childitem != null) item.AddChild(childitem);
            }

            return item;
        }

        /// <summary>
        /// Builds a grid whose columns come from the element type's scalar properties.
        /// GetProperties unwraps the list or array element type.
        /// </summary>
        private ViewLayoutItem GenerateDataGrid(ViewLayoutItem parent, string name, string path, GeneratorInfo info)
        {
            var item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.DataGrid, path, info);
            ApplyProp(item, info);


            foreach (var prop in GetProperties(info.TargetType))
            {
                if (!item.IsListedType(prop.DeclaringType)) continue;// ignore base class property;
                if (!IsBrowsable(prop)) continue; //skip

                // Nested objects and collections cannot be shown as simple columns, so they are
                // skipped.
                if (!prop.PropertyType.IsValueType && prop.PropertyType != typeof(string)) continue;

                var childitem = GenerateBuildTypeView(item,new GeneratorInfo(prop));				

                if (childitem != null) item.AddChild(childitem);
            }

         

            return item;
        }

        /// <summary>
        /// Builds one scalar control or column; the parent's control type decides between the
        /// detail form and the grid-column form.
        /// </summary>
        internal ViewLayoutItem GenerateBuildTypeView(ViewLayoutItem parent, GeneratorInfo info)
        {
            var name = info.TargetProp != null ? info.TargetProp.Name : "NewItem";
            ViewLayoutItem item = null;


            if (info.View != null && info.View.ControlType != ViewControlType.None)
            {
                item = new ViewLayoutItem(parent,GenerateName(parent, name), info.View.ControlType, name, info);

                // Outside a grid, a requested column type cannot stand alone, so a default detail
                // control is built instead. The attribute settings are cleared first because they
                // target column properties.
                if(parent==null || parent.ControlType!=ViewControlType.DataGrid) { 
                    if (typeof(DataGridColumnViewElement).IsAssignableFrom(item.Element.GetType()))
                    {
                        info.PropInfo.Clear();
                        item = GenerateBuildDetailTypeView(parent, info.TargetType, name, info);
                    }
                }
                else
                {

                    // Inside a grid, a non-column control is replaced by a default column, and its
                    // attribute settings are dropped so ApplyProp does not assign them to the
                    // column.
                    if (!typeof(DataGridColumnViewElement).IsAssignableFrom(item.Element.GetType()))
                    {
                        item = GenerateBuildListTypeView(parent, info.TargetType, name, info);
                        info.PropInfo.Clear();
                    }                    
                }
            }
            else
            {
                if (parent==null || parent.ControlType != ViewControlType.DataGrid)
                {
                    item = GenerateBuildDetailTypeView(parent , info.TargetType, name, info);
                }
                else
                {
                    item = GenerateBuildListTypeView(parent, info.TargetType, name, info);
                }
            }
            ApplyProp(item, info);
            return item;
        }

        private ViewLayoutItem GenerateBuildDetailTypeView(ViewLayoutItem parent, Type t, string name, GeneratorInfo info)
        {
            ViewLayoutItem item;
            if (t == typeof(bool) ||  t == typeof(bool?)) item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.CheckBox, name, info);
            else if (t == typeof(DateTime) || t == typeof(DateTime?)) item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.DatePicker, name, info);
            else if (typeof(ICommand).IsAssignableFrom(t)) item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.Button, name, info);
            else
            {
                item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.TextBox, name, info);
                var textBox = (TextBoxViewControl)item.Element;
                textBox.IsReadOnly = info.IsReadOnly;

                // For nullable types an empty text box writes null instead of failing to convert
                // an empty string.
                if(TypeUtil.IsNullable(t))  textBox.IsEmptyAsNull=true;                
            }
            return item;
        }

        /// <summary>
        /// Grid columns: bool and bool? become check box columns; every other type becomes a text
        /// column.
        /// </summary>
        private ViewLayoutItem GenerateBuildListTypeView(ViewLayoutItem parent,Type t,string name,GeneratorInfo info)
        {
            ViewLayoutItem item;

            if (t == typeof(bool) || t == typeof(bool?)) item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.DataGridCheckBoxColumn, name, info);
            else item = new ViewLayoutItem(parent,GenerateName(parent, name), ViewControlType.DataGridTextColumn, name, info);
            return item;
        }

        /// <summary>
        /// Copies each ViewPropertyAttribute's Property/Value pair onto the element by reflection,
        /// then applies window defaults to the root.
        /// </summary>
        private void ApplyProp(ViewLayoutItem item, GeneratorInfo info)
        {
            if (item.Element == null) return;
            Type t = item.Element.GetType();

            var list = info.PropInfo;

            foreach (var vmProp in list)
                {

                    var prop = t.GetProperty(vmProp.Property);
                    if (prop != null)
                    {
                        try
                        {
                            // The raw attribute value is tried first; if the types don't match,
                            // the value is converted to the property's type, or to T for
                            // Nullable<T>. For example, string "12" for a double? property is
                            // converted to 12.0.
                            prop.SetValue(item.Element, vmProp.Value, null);
                        }
                        catch(Exception e)
                        {
                            // When conversion also fails, an InvalidCastException names the value
                            // and property and keeps the first error as the inner exception.
                            try
                            {
                                Type valueType = TypeUtil.IsNullable(prop.PropertyType) ? prop.PropertyType.GetGenericArguments()[0] : prop.PropertyType;
                                prop.SetValue(item.Element, Convert.ChangeType(vmProp.Value, valueType, null), null);
                            }
                            catch
                            {
                                throw new InvalidCastException(
                                   "Unable to assign " + (vmProp.Value ?? "(null)").ToString() + " value to " + prop.Name, e);
                            }
                        }
                    }
                    else if(vmProp.Property.StartsWith("Window."))
                    {
                        // Names like "Window.Title" set the WindowSettings property after the
                        // prefix, with enum values parsed from text. They apply only to the root
                        // element, and WindowSettings is created on first use.
                        if(item.IsRootElement) {
                            string windowPropName = vmProp.Property.Substring("Window.".Length);
                            var windowProp = typeof(WindowSettings).GetProperty(windowPropName);
                            if(windowProp!=null) {
                                if (item.Element.WindowSettings == null) item.Element.WindowSettings = new WindowSettings();
                                windowProp.SetValue(item.Element.WindowSettings, TypeUtil.GetValueWithEnumParse(vmProp.Value, windowProp.PropertyType), null);
                            }
                        }
                    }
                    else
                    {
                        // Unknown names are kept as string entries in AdditionalProperty, with
                        // null values kept as null.
                        item.Element.AdditionalProperty.Add(vmProp.Property, vmProp.Value == null ? null : vmProp.Value.ToString());
                    }

                    
                }


            // Settings defaults fill only window values still unset after the attributes, so
            // explicit attribute values win.
            if (item.IsRootElement)
            {
                if(ViewMakerSettings.Instance.DefaultWindowFontSize.HasValue &&(item.Element.WindowSettings == null || !item.Element.WindowSettings.FontSize.HasValue))
                {
                    if (item.Element.WindowSettings == null) item.Element.WindowSettings = new WindowSettings();
                   item.Element.WindowSettings.FontSize=ViewMakerSettings.Instance.DefaultWindowFontSize;
                }           
                if(!string.IsNullOrEmpty(ViewMakerSettings.Instance.DefaultWindowForeground) &&(item.Element.WindowSettings == null || string.IsNullOrEmpty(item.Element.WindowSettings.Foreground)))
                {
                    if (item.Element.WindowSettings == null) item.Element.WindowSettings = new WindowSettings();
                    item.Element.WindowSettings.Foreground = ViewMakerSettings.Instance.DefaultWindowForeground; 
                }

                if (!string.IsNullOrEmpty(ViewMakerSettings.Instance.DefaultWindowBackground) && (item.Element.WindowSettings == null || string.IsNullOrEmpty(item.Element.WindowSettings.Background)))
                {
                    if (item.Element.WindowSettings == null) item.Element.WindowSettings = new WindowSettings();
                    item.Element.WindowSettings.Background = ViewMakerSettings.Instance.DefaultWindowBackground;
                }
            }
        }

        #region Helper

        private bool IsBrowsable(PropertyInfo prop)
        {
            //Check member
            BrowsableAttribute attr = prop.GetCustomAttributes(typeof(BrowsableAttribute), false).Cast<BrowsableAttribute>().FirstOrDefault();
            if (attr != null && !attr.Browsable) return false;

            //Check Property type
            attr = prop.PropertyType.GetCustomAttributes(typeof(BrowsableAttribute), false).Cast<BrowsableAttribute>().FirstOrDefault();
            // Hidden when either the property or its type carries Browsable(false); the type's own
            // attribute is read without inheritance.
            if (attr != null && !attr.Browsable) return false;

            return true;
        }

        /// <summary>
        /// Check if the property can have ui expression
        /// </summary>
        private bool CanExpandProperty(ViewLayoutItem parent, PropertyInfo prop)
        {
            //Check Browsable attribute
            if(prop.GetCustomAttributes(typeof(BrowsableAttribute), false).Cast<BrowsableAttribute>().Any(x => x.Browsable)) return true;
            //Check view attribute
            if(prop.GetCustomAttributes(typeof(ViewAttribute), false).Cast<ViewAttribute>().Any()) return true;
            //Check view property attribute
            if (prop.GetCustomAttributes(typeof(ViewPropertyAttribute), false).Cast<ViewPropertyAttribute>().Any()) return true;
            //Check Display attribute
            if(prop.GetCustomAttributes(typeof(DisplayAttribute), false).Cast<DisplayAttribute>().Any()) return true;

            // Not annotated with Browsable(true), View, ViewProperty or Display, so the property
            // is not expanded.
            return false;
        }

        /// <summary>
        /// Returns the public properties of a type, or of the element type for arrays and supported
        /// generic lists, sorted by DisplayAttribute order.
        /// </summary>
        private List<PropertyInfo> GetProperties(Type type)
        {
            // An array is unwrapped first, so an array of a generic list unwraps to the list type
            // and then again to its element type.
            if (type.IsArray) type = type.GetElementType();

            type = IsGenericsList(type) ? type.GetGenericArguments()[0] : type;

            var list = new List<Tuple<int, PropertyInfo>>();
            
            foreach(var prop in type.GetProperties()) {
                var display = prop.GetCustomAttributes(typeof(DisplayAttribute), false).Cast< DisplayAttribute>().FirstOrDefault();
                list.Add(new Tuple<int, PropertyInfo>(display != null ? display.GetOrder()??0:0, prop));
            }

            // Unannotated properties count as order 0, and OrderBy is stable, so ties keep
            // reflection order. Order -1 comes before unannotated properties, and order 5 comes
            // after them.
            return list.OrderBy(x => x.Item1).Select(x => x.Item2).ToList();
        }

        /// <summary>
        /// Only these five generic definitions count as lists; arrays and other collection types
        /// such as Collection&lt;T&gt; do not match.
        /// </summary>
        private bool IsGenericsList(Type t)
        {
            return t.IsGenericType &&
                (
                t.GetGenericTypeDefinition() == typeof(IList<>) ||
                t.GetGenericTypeDefinition() == typeof(ICollection<>) ||
                t.GetGenericTypeDefinition() == typeof(IEnumerable<>) ||
                t.GetGenericTypeDefinition() == typeof(List<>) ||
                t.GetGenericTypeDefinition() == typeof(ObservableCollection<>)
                );
        } 
        #endregion
    }
}

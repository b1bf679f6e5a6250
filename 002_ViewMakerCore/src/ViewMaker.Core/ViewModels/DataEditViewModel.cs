/*
 * Runs an edit dialog over any `IEditableObject` as a transaction. Loading the view runs
 * `BeginCommand`, which calls `BeginEdit`. OK commits with `EndEdit` and Cancel rolls back with
 * `CancelEdit`; both then close the view. Unloading also runs `CancelCommand`. The `editing` flag
 * makes the commit or rollback happen at most once, so after OK the unload-time cancel only
 * closes. `Generate` supplies the layout, preferring saved layout data over one built from type
 * information.
 */
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Windows.Input;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
    [ViewProperty("Window.ResizeMode", System.Windows.ResizeMode.NoResize)]
    [ViewProperty("UnloadCommand", "CancelCommand")]
    [View(ViewControlType.Grid)]
    [ViewProperty("Margin", "10")]
    [ViewProperty("LoadCommand", "BeginCommand")]
    public class DataEditViewModel<T> : ViewModel,IViewLayoutGeneratorProvider 
        where T : IEditableObject
    {
        /// <summary>
        /// Shared width of the OK and Cancel buttons, both ordered after the data fields by
        /// `Display.Order`.
        /// </summary>
        private const int buttonWidth = 60;
        private T data;
        [Browsable(true)]
        public T Data
        {
            get { return data; }
            set { data = value; }
        }

        [Browsable(false)]
        public ICommand BeginCommand 
        {
            get
            {
                return CreateCommand(() => { Begin(); });
            }
        }
        /// <summary>
        /// Opens the edit on the wrapped object and records it, so that exactly one later `Ok` or
        /// `Cancel` finishes it.
        /// </summary>
        private void Begin()
        {
            Data.BeginEdit();
            editing = true;
        }
        [Display(Name = "OK", Order = 1)]
        [ViewProperty("Width", buttonWidth)]
        public ICommand OkCommand
        {
            get
            {
                return CreateCommand(() => { Ok(); });
            }
        }
        private void Ok()
        {
            // Commits only while an edit is open, then closes the view either way.
            if (editing)
            {
                Data.EndEdit();
                editing = false;
            }
            ExecuteViewCommand(ViewCommands.Close);
        }
        [ViewProperty("Width", buttonWidth)]
        [Display(Name = "Cancel", Order = 2)]
        public ICommand CancelCommand
        {
            get
            {
                return CreateCommand(() => { Cancel(); });
            }
        }
        private void Cancel()
        {
            // Rolls back only while an edit is open; after OK this branch is skipped, so the
            // unload-time cancel does not undo a commit.
            if (editing)
            {
                Data.CancelEdit();
                editing = false;
            }
            ExecuteViewCommand(ViewCommands.Close);
        }
        private bool editing = false;

        public DataEditViewModel(T data)
        {
            Data = data;
        }

        /// <summary>
        /// First tries saved layout data, ignoring load errors. If that gives null, it builds the
        /// layout from type information and uses the `Title` of `T`'s own `View` attribute, not
        /// inherited ones, as the caption.
        /// </summary>
        ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
        {
            var generator = ServiceLocator.GetService<IViewLayoutGenerator>();
            var result = generator.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
            if (result != null) return result;            
            result = generator.Generate(this, LayoutGenerateFlag.TypeInfo );
            //set view title
            var viewAttr = typeof(T).GetCustomAttributes(typeof(ViewAttribute), false).Cast<ViewAttribute>().FirstOrDefault();
            if (viewAttr != null && viewAttr.Title != null)
                result.Caption = viewAttr.Title;
            return result;
        }
    }
}

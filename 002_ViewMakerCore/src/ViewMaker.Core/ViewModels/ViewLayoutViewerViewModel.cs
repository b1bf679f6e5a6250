/*
 * Shows a view model's layout as XML and lets the user save, export, import or delete it. The
 * constructor takes the first root item of the given layout view model, looks up its default
 * layout name and serializes the item into Code; the commands then act on that item through the
 * persistence service found by the service locator. Loading a file replaces both the shown XML and
 * the root of the target layout view model. Generate supplies this viewer's own layout, built from
 * stored data or, failing that, from type information.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows.Input;
using System.Xml.Serialization;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "Layout XML")]
    [ViewProperty("Margin", "10")]
    [ViewProperty("Window.Width", 600)]
    [ViewProperty("Window.Height", 300)]
    [ViewProperty("HeaderWidth", 100)]
    public class ViewLayoutViewerViewModel : ViewModel, IViewLayoutGeneratorProvider
    {
        #region Properties

        ViewLayoutViewModel targetViewModel;
        ViewLayoutItem targetLayout;

        private string _name;
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        [Display(Name = "File name")]
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        private string _code;
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        [ViewProperty("IsMultiline", true)]
        [ViewProperty("IsReadOnly", true)]
        [View(ViewControlType.TextBox)]
        [ViewProperty("GridHeight", "100*")]
        public string Code
        {
            get { return _code; }
            set { _code = value; OnPropertyChanged("Code"); }
        }

        /// <summary>
        /// Looked up on every use rather than cached, so each command uses whatever service is
        /// registered at that moment.
        /// </summary>
        protected IViewLayoutPersistenceService ViewLayoutPersistence
        {
            get { return ServiceLocator.GetService<IViewLayoutPersistenceService>() ; }
        }
        #endregion

        #region .ctor

        public ViewLayoutViewerViewModel(ViewLayoutViewModel vm)
        {
            targetViewModel = vm;
            // Only the first root item is shown and saved; the target view model must have at
            // least one root.
            targetLayout = vm.Root[0];
            this.Name = ViewLayoutPersistence.GetDefaultLayoutName(vm.ViewModelType);
            this.Status = new StatusFooterViewModel();

            GenerateXml(targetLayout);
        }
        #endregion

        #region Command
        /// <summary>
        /// Serializes the item with XmlSerializer into a string and publishes it through Code,
        /// which raises the change notification for the text box.
        /// </summary>
        void GenerateXml(ViewLayoutItem layout)
        {
            using (var writer = new StringWriter())
            {
                var serializer = new XmlSerializer(typeof(ViewLayoutItem));
                serializer.Serialize(writer, layout);

                this.Code = writer.ToString();
            }
        }

        [Display(Name = "Save")]
        public ICommand SaveCommand { get { return CreateCommand(SaveAction); } }
        void SaveAction()
        {
            // Saves under the default layout name; DeleteCommand is then re-announced so that its
            // can-execute check, which asks whether that name exists, is evaluated again.
            ViewLayoutPersistence.Save(targetLayout, this.Name);

            OnPropertyChanged("DeleteCommand");
            this.Status.SetInformationMessage("Saved");
        }

        [Display(Name="Save As")]
        public ICommand SaveAsCommand { get { return CreateCommand(SaveAsAction); } }
        void SaveAsAction()
        {
            // The stream is null when the dialog is cancelled; using accepts null, and then
            // nothing is written.
            using (var stream = this.ShowSaveFile("(*.xml)|*.xml"))
            {
                if (stream != null)
                {
                    ViewLayoutPersistence.Serialize(targetLayout, stream);
                    this.Status.SetInformationMessage("Saved");
                }
            }
        }


        [Display(Name="Load")]
        public ICommand LoadCommand { get { return CreateCommand(LoadAction); } }
        void LoadAction()
        {
            using (var stream = this.ShowOpenFile("(*.xml)|*.xml"))
            {
                if (stream != null)
                {
                    // The loaded item becomes the one shown and the one a later Save writes, while
                    // Name stays the default name of the original view model.
                    targetLayout = ViewLayoutPersistence.Deserialize(stream);
                    GenerateXml(targetLayout);

                    // Setting Owner and replacing the root's contents makes the loaded layout the
                    // layout of the target view model.
                    targetLayout.Owner = targetViewModel;
                    targetViewModel.Root.Clear();
                    targetViewModel.Root.Add(targetLayout);
                }
            }
        }

        [Display(Name="Delete")]
        public ICommand DeleteCommand
        {
            get
            {
                // A new command each time; it can execute only while a layout with this name
                // exists.
                return CreateCommand(x => DeleteAction(), x => ViewLayoutPersistence.Exists(this.Name));
            }
        }

        void DeleteAction()
        {
            // Checked again because Execute can be called without the can-execute test.
            if (!ViewLayoutPersistence.Exists(this.Name))
                return;

            ViewLayoutPersistence.Delete(this.Name);
            OnPropertyChanged("DeleteCommand");
            this.Status.SetInformationMessage("Deleted");
        }


        [Display(Name="Close")]
        public ICommand CloseCommand
        {
            get
            {
                return CreateViewCommand(ViewCommands.Close);
            }
        }
        #endregion

        #region Component

        private StatusFooterViewModel _status;
        [Browsable(false)]
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        public StatusFooterViewModel Status
        {
            get { return _status; }
            private set { _status = value; }
        }

        #endregion
        #region IViewLayoutGeneratorProvider Members

        ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
        {
            var generator = ServiceLocator.GetService<IViewLayoutGenerator>();
            // First tries stored layout data, ignoring load errors; a null result means no usable
            // stored layout.
            var root = generator.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
            if (root != null)
            {
                return root;
            }
            else
            {
                root = generator.Generate(this, LayoutGenerateFlag.TypeInfo);
                // The type-info layout gets a Status child added explicitly, built from this
                // type's Status property.
                var status = ViewLayoutBuilder.GenerateChild(root, typeof(ViewLayoutViewerViewModel), "Status");
                root.AddChild(status);
                return root;
            }
        }
        #endregion
    }
}

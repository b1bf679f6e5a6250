
namespace ViewMaker.Core {
    /// <summary>
    /// List of the internally supported commands
    /// </summary>
    public static class ViewCommands {
        /// <summary>
        /// Begins the command. This command will be executed
        /// whenever View Framework revert back all the ViewModel to
        /// their original values. This will also be executed whenever
        /// an object is passed onto a ViewManager through Show, ShowDialog, ShowMessage,
        /// etc. methods. If you need a command to be executed when the View
        /// is instantiated, this is the command you need to use.
        /// </summary>
        public static readonly string BeginCommand = "BeginCommand";

        /// <summary>
        /// Ends the command. This command will be executed whenever the
        /// View Framework is destroying and View/ViewModel instance, whether
        /// by calling Close methods or by returning from ShowDialog. 
        /// </summary>
        public static readonly string EndCommand = "EndCommand";

        /// <summary>
        /// Validates the ViewModel. This involves iterating all the available
        /// properties in the ViewModel while
        /// checking if there is any implementation of IDataErrorInfo.
        /// If you are implementing a custom validation, make sure
        /// to implement IDataErrorInfo
        /// </summary>
        public static readonly string Validate = "Validate";

        /// <summary>
        /// Indicates that the command is a show command. Show command
        /// means, it will show another view, and does nothing else.
        /// 
        /// If the ConfirmInvoke is specified to true, a confirmation message
        /// box will be prompted upon clicking of the button.
        /// </summary>
        public static readonly string Show = "Show";

        /// <summary>
        /// Indicates the command is also a subset of show command.
        /// The only different is it is a modal window. Will result to custom
        /// programming since it needs to be retrieved to the property of the
        /// object that links the ShowDialogResult.
        /// 
        /// If the ConfirmInvoke is specified to true, a confirmation message
        /// box will be prompted upon clicking of the button.
        /// </summary>
        public static readonly string ShowDialog = "ShowDialog";

        /// <summary>
        /// To show a message to the user.
        /// </summary>
        public static readonly string ShowMessage = "ShowMessage";

        /// <summary>
        /// Closes the current view.
        /// </summary>
        public static readonly string Close = "Close";

        /// <summary>
        /// Shows a file selection dialog that provide Open option.
        /// </summary>
        public static readonly string ShowOpenFile = "ShowOpenFile";

        /// <summary>
        /// Shows a file selection dialog that provides Save option.
        /// </summary>
        public static readonly string ShowSaveFile = "ShowSaveFile";
    }
}

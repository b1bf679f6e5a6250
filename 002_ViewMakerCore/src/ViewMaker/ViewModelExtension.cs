/*
 * Extension methods that let a view model ask its view for a message box or a file dialog. Each
 * fills an info object, sends it through ExecuteViewCommand and reads the answer from that same
 * object afterwards, so the view's handler must fill it in before returning.
 */
using System.IO;
using ViewMaker.Core;

namespace ViewMaker
{
    public static class ViewModelExtension
    {
        public static void ShowMessage(this ViewModel vm, string message, string title = "Message")
        {
            var info = new ShowMessageViewCommandInfo() { Title = title, Message = message, Style = MessageBoxStyle.Ok };
            vm.ExecuteViewCommand(ViewCommands.ShowMessage, info);
        }

        public static bool ShowOKCancel(this ViewModel vm, string message, string title = "Confirm")
        {
            var info = new ShowMessageViewCommandInfo() { Title = title, Message = message, Style = MessageBoxStyle.OkCancel };
            vm.ExecuteViewCommand(ViewCommands.ShowMessage, info);
            // Result must have been set by the handler; reading Value of an unset nullable bool
            // throws InvalidOperationException.
            return info.Result.Value;
        }

        public static Stream ShowOpenFile(this ViewModel vm, string filter)
        {
            var info = new SelectFileViewCommandInfo() { Filter = filter };
            vm.ExecuteViewCommand(ViewCommands.ShowOpenFile, info);
            // Null when no file was chosen; otherwise the caller owns the stream and must dispose
            // it.
            return info.FileStream;
        }

        public static StreamReader ShowOpenTextFile(this ViewModel vm, string filter)
        {
            Stream s = null;
            try 
            {
                s = vm.ShowOpenFile(filter);
                if (s == null)
                    return null;
                // The reader takes over the stream, so disposing the reader closes the file; if
                // creating it throws, the stream is disposed here before rethrowing.
                return new StreamReader(s);
            }
            catch
            {
                if (s != null)
                    s.Dispose();
                throw;
            }
        }

        public static Stream ShowSaveFile(this ViewModel vm, string filter)
        {
            var info = new SelectFileViewCommandInfo() { Filter = filter };
            vm.ExecuteViewCommand(ViewCommands.ShowSaveFile, info);
            return info.FileStream;
        }

        public static StreamWriter ShowSaveTextFile(this ViewModel vm, string filter)
        {
            Stream s = null;
            try 
            {
                s = vm.ShowSaveFile(filter);
                if (s == null)
                    return null;
                return new StreamWriter(s);
            }
            catch
            {
                if (s != null)
                    s.Dispose();
                throw;
            }
        }
    }
}

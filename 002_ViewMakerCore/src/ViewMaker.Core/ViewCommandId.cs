/*
 * String names for view commands: beginning and ending a command, validating, showing windows,
 * dialogs, messages and file pickers, and closing. Each value equals its field name.
 */
using System.Windows;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core
{
	public static class ViewCommandId
	{
		public readonly static string BeginCommand = "BeginCommand";
		public readonly static string EndCommand   = "EndCommand";
		public readonly static string Validate     = "Validate";
		public readonly static string Show         = "Show";
		public readonly static string ShowDialog   = "ShowDialog";
		public readonly static string ShowMessage  = "ShowMessage";
		public readonly static string Close        = "Close";
		public readonly static string ShowOpenFile = "ShowOpenFile";
		public readonly static string ShowSaveFile = "ShowSaveFile";
	}
}

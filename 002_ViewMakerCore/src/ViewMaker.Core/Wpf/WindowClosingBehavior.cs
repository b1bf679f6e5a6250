/*
 * Attached Command property for a Window that runs the command when the window closes. It passes
 * the CancelEventArgs, so the command can cancel the close.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

namespace ViewMaker.Core.Wpf
{	
	public static class WindowClosingBehavior
	{
		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(WindowClosingBehavior),
			                                    new PropertyMetadata(new PropertyChangedCallback(CommandCallback)));
		
		public static ICommand GetCommand(Window obj)
		{
			return (ICommand)obj.GetValue(CommandProperty);
		}		
		public static void SetCommand(Window obj, ICommand value)
		{
			obj.SetValue(CommandProperty, value);
		}
		
		private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{		
			Window window = obj as Window;
			if(window != null)
			{
				// Subscribes when the value goes from null to a command and unsubscribes when it
				// goes back to null. Swapping one command for another keeps the single
				// subscription.
				if(args.OldValue == null && args.NewValue != null)
				{
					window.Closing += WindowClosingHandler;
				}
				else if(args.OldValue != null && args.NewValue == null)
				{
					window.Closing -= WindowClosingHandler;
				}
			}
		}
		
		private static void WindowClosingHandler(object sender, CancelEventArgs e)
		{
			Window window = sender as Window;
			// Reads the current value at close time, so a swapped command takes effect.
			ICommand command = (ICommand)window.GetValue(CommandProperty);
			if(command != null)
				command.Execute(e);
		}
	}
}

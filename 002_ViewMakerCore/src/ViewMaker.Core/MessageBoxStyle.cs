/*
 * Message box styles; Ok is the zero value, so it is the default.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public enum MessageBoxStyle { Ok, OkCancel }
}

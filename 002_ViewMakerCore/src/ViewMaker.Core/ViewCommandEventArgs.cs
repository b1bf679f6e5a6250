/*
 * Event arguments carrying a command name and an untyped parameter, both plain settable properties
 * that may stay null.
 */
using System;

namespace ViewMaker.Core
{
    [Serializable]
    public class ViewCommandEventArgs : EventArgs
    {
        private string _command;

        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        private object _parameter;

        public object Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }
    }
}

/*
 * Exposes one event, carrying ViewCommandEventArgs, for listeners to subscribe to.
 */
using System;

namespace ViewMaker.Core
{
    public interface IViewCommand
    {
        event EventHandler<ViewCommandEventArgs> ViewCommandNotified;
    }
}

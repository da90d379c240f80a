/*
 * Declares a single Invoke method that takes an Action to run.
 */
using System;
using UIKit;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
    public interface IDispatchOnUIThread
    {
        void Invoke(Action action);
    }
}

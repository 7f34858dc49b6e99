// Stand-in for Sytazo.Windows, which can't be had here: the WPF application of a program that
// runs once, whose later starts hand their command lines to it (OtherInstanceStartedUp).
using System;
using System.Windows;

namespace Sytazo.Windows
{
    public class SingleInstanceApp : Application
    {
        public event EventHandler<OtherInstanceStartedUpEventArgs> OtherInstanceStartedUp;

        /// <summary>Hands the command line of a later start to the running instance.</summary>
        protected virtual void OnOtherInstanceStartedUp(string[] commandLineArgs) =>
            OtherInstanceStartedUp?.Invoke(this, new OtherInstanceStartedUpEventArgs(commandLineArgs));
    }

    public class OtherInstanceStartedUpEventArgs : EventArgs
    {
        public OtherInstanceStartedUpEventArgs(string[] commandLineArgs) => CommandLineArgs = commandLineArgs;

        public string[] CommandLineArgs { get; }
    }
}

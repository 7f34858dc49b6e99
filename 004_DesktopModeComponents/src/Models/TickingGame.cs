using System.ComponentModel;

namespace DesktopMode.Models
{
    /// <summary>
    /// A game that moves on by itself: while it runs, it steps at each tick and tells its
    /// component to render again. The ticks continue on the caller's context, so the component
    /// renders on its own.
    /// </summary>
    public abstract class TickingGame : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool Running { get; protected set; }

        protected abstract int TickMilliseconds { get; }

        protected abstract void Step();

        protected void Run()
        {
            Running = true;
            _ = Loop();
        }

        private async Task Loop()
        {
            while (Running)
            {
                await Task.Delay(TickMilliseconds);
                Step();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }
    }
}

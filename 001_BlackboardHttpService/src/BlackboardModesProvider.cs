/*
 * Lazily builds a pen mode and an eraser mode, each created on the first read of its property and
 * then reused. Disposal switches off and disposes the pen mode, but only if it was ever created.
 */
using System;
using Cvte.Paint.Framework;
using Cvte.Paint.Inks;

namespace Blackboard.HttpService

{
    /// <summary>
    /// 黑板模式提供者
    /// </summary>
    public class BlackboardModesProvider : IDisposable
    {
        /// <summary>
        /// The default Lazy mode lets only one thread run the factory, so every caller gets the
        /// same instance.
        /// </summary>
        private readonly Lazy<EraserMode>  _eraserMode = new Lazy<EraserMode>(() => new EraserMode());
        private readonly Lazy<SoftPenInputFromBoardWritingMode> _penMode = new Lazy<SoftPenInputFromBoardWritingMode>(() => new SoftPenInputFromBoardWritingMode());

        /// <summary>
        /// 书写笔
        /// </summary>
        public Mode PenMode
        {
            get { return _penMode.Value; }
        }

      
        /// <summary>
        /// 橡皮擦
        /// </summary>
        public Mode EraserMode
        {
            get { return _eraserMode.Value; }
        }

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Reading Value here unchecked would run the factory just to dispose a new
                    // object.
                    if (_penMode.IsValueCreated)
                    {
                        _penMode.Value.SwitchOff();
                        _penMode.Value.Dispose();
                    }
                }
                // Set even when disposing is false, so any later call does nothing.
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}

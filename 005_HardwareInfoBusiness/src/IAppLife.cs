/*
 * Defines an application lifecycle contract: ready and exit events, a cancellable closing event
 * and a settable ready flag.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace HardwareInfo.Api.Interface
{
    /// <summary>
    /// 应用程序生命周期
    /// </summary>
    public interface IAppLife
    {
        event EventHandler Ready;

        event ExitEventHandler Exit;

        event EventHandler<CancelEventArgs> Closing;

        bool IsReady { get; set; }
    }
}

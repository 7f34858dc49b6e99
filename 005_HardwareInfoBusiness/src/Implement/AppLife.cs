using HardwareInfo.Api.Interface;
using System;
using System.ComponentModel;
using System.Windows;

namespace HardwareInfo.Business.Implement
{
    /// <summary>
    /// 应用程序生命周期
    /// </summary>
    public class AppLife : IAppLife
    {
        #region 事件
        /// <summary>
        /// 应用程序启动后的事件
        /// </summary>
        public event EventHandler Ready;

        /// <summary>
        /// 应用程序退出事件
        /// </summary>
        public event ExitEventHandler Exit;

        /// <summary>
        /// 关闭时监听
        /// </summary>
        public event EventHandler<CancelEventArgs> Closing;

        /// <summary>
        /// Only a plain flag. Raising Ready does not set it, so whoever sets it must keep the two
        /// in step.
        /// </summary>
        public bool IsReady { get; set; }

        #endregion

        #region 触发函数

        /// <summary>
        /// 触发退出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void RaiseExit(object sender, ExitEventArgs args)
        {
            // Does nothing when there are no subscribers.
            Exit?.Invoke(sender, args);
        }

        /// <summary>
        /// 触发应用启动后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void RaiseReady(object sender, EventArgs args)
        {
            Ready?.Invoke(sender, args);
        }


        /// <summary>
        /// 触发关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void RaiseClosing(object sender, CancelEventArgs args)
        {
            // Handlers share one CancelEventArgs, so any of them may set Cancel. The caller must
            // check it after this returns.
            Closing?.Invoke(sender, args);
        }
        #endregion

    }
}

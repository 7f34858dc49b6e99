/*
 * Turns pen button presses into launch messages for the screen-mirror client, the whiteboard or
 * the mark app. RoundUp sends "r" to the screen-mirror client if a ScreenMirror process runs.
 * Otherwise it sends "r" to whichever of whiteboard or mark fits the top window. SquareUp sends
 * "s" to mark when mark is foreground, and to the whiteboard in every case. Each entry point
 * catches and logs its own exceptions, so a failing target does not reach the caller.
 */
using System;
using Sytazo.IO;
using Diagnostics = System.Diagnostics;
using HardwareInfo.Utils;

namespace HardwareInfo.Business
{
    /// <summary>
    /// 4.0sp05写字笔监控
    /// </summary>
    public static class Sp05Pen
    {
        private const string ScreenMirrorName = "ScreenMirror";

        public static void RoundUp()
        {
            try
            {
                // Any process with this name, whatever its window state, routes "r" to the
                // screen-mirror client and skips the window check.
                var array = Diagnostics.Process.GetProcessesByName(ScreenMirrorName);
                if (array.Length > 0)
                {
                    Log.Info("当前系统内存在传屏客户端，向传屏客户端发消息");
                    ScreenMirrorProcessor.SendClickMessageToScreenMirror("r");
                }
                else
                {
                    Log.Info("当前系统内不存在传屏客户端，找置顶窗口");
                    SendMsgToMarkOrWhiteBoard();
                }
            }
            catch (Exception e)
            {
                Log.Error($"执行SmartPenRoundUp方法出现异常:{e.Message}", e);
            }
        }

        public static void SendMsgToMarkOrWhiteBoard()
        {
            try
            {
                var hwnd = WindowUtil.GetTopWindow();
                var processName = ForegroundWindow.GetProcessName(hwnd);
                Log.Info($"当前置顶窗口为：{processName}, 句柄为：{hwnd}");
                // Any top window other than the whiteboard, including one with no readable name,
                // sends "r" to the mark app.
                if (processName == WhiteboardProcessor.WhiteboardName)
                {
                    WhiteboardProcessor.SendMessageToWhiteBoard("r");
                }
                else
                {
                    MarkProcessor.SendPenMsgToMark("r");
                }
            }
            catch (Exception e)
            {
                Log.Error($"SendMsgToMarkOrWhiteBoard 异常: {e}");
            }
        }

        /// <summary>
        /// Sp05笔的方形按键被按下
        /// </summary>
        public static void SquareUp()
        {
            try
            {
                Log.Info("发送消息给白板");
                Log.Info("当前置顶窗口为：" + ForegroundWindow.CurrentProcessName);
                // Mark gets "s" only when it is foreground, but the whiteboard receives it
                // unconditionally, so with mark foreground both are told.
                if (ForegroundWindow.CurrentProcessName == "Mark")
                {
                    MarkProcessor.SendPenMsgToMark("s");
                }

                // SendMessageToWhiteBoard is async void, so this call returns without waiting for
                // the whiteboard launch to finish.
                WhiteboardProcessor.SendMessageToWhiteBoard("s");
            }
            catch (Exception e)
            {
                Log.Error($"执行SmartPenSquareUp方法出现异常:{e.Message}", e);
            }
        }
    }
}

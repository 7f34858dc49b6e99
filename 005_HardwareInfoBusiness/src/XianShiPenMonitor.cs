/*
 * Turns key codes from the pen detector into actions on the foreground annotation app, the screen
 * mirror, the screenshot tool or page navigation. Key events only enqueue an action, and a single
 * long-running task runs the queued actions one at a time in arrival order. This way a
 * three-second wait for a reply never stalls key handling, and actions never overlap. Requests go
 * out as process starts; when a reply is needed, a fresh guid travels with the request. The answer
 * arrives as command-line arguments of a later start of this single-instance app, matched by that
 * guid, so Init must run before any key is handled.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Sytazo.IO;
using HardwareInfo.Utils;
using HardwareInfo.Business.Common;
using System.Linq;
using System.Collections.Generic;
using Sytazo.Windows;

namespace HardwareInfo.Business
{
    public class XianShiPenMonitor
    {
        /// <summary>
        /// Unbounded queue linking the key handler, which adds actions, to DoPenAction, its only
        /// consumer.
        /// </summary>
        private readonly BlockingCollection<Action> _blockingCollection = new BlockingCollection<Action>();
        /// <summary>
        /// Set by Init from the current WPF application; its OtherInstanceStartedUp event is where
        /// replies to paired requests arrive.
        /// </summary>
        private SingleInstanceApp SingleInstanceApp;
        /// <summary>
        /// Key codes reported by the detector: 1 to 5 share one action, and 7, 9, 11 and 12 each
        /// have their own.
        /// </summary>
        private const int MsgA = 1;
        private const int MsgB = 2;
        private const int MsgC = 3;
        private const int MsgD = 4;
        private const int MsgE = 5;
        private const int MsgPageDown = 7;
        private const int MsgPageUp = 9;
        private const int MsgBackspace = 11;
        private const int MsgBackspaceLong = 12;
        private const string ScreenMirrorName = "ScreenMirror";
        private const string MultipleMarkName = "MultipleMark";
        private const string SingleMarkName = "Mark";
        private const string PairKeyParamName = "--pairkey";
        private const string ResultParamName = "--result";

        public void Init()
        {
            // Expects the running WPF application to be a SingleInstanceApp; any other application
            // type makes this cast throw.
            SingleInstanceApp = (SingleInstanceApp)System.Windows.Application.Current;
            // The consumer starts before the key handler is attached, and LongRunning asks the
            // scheduler for a dedicated thread because the loop blocks for the life of the queue.
            System.Threading.Tasks.Task.Factory.StartNew(DoPenAction, System.Threading.Tasks.TaskCreationOptions.LongRunning);
            var detect = new XianShiPenDetect();
            detect.GetKey += XianShiPenDetect_GetKey;
        }

        private void DoPenAction()
        {
            // GetConsumingEnumerable blocks while the queue is empty and removes each action as it
            // is yielded; the loop ends only if adding is marked complete.
            foreach (var action in _blockingCollection.GetConsumingEnumerable())
            {
                try
                {
                    // The per-action catch keeps one failing action from ending the loop and
                    // stopping all later pen input.
                    action();
                }
                catch (Exception e)
                {
                    Log.Error($"执行操作出现异常:{e}");
                }
            }
        }

        private void XianShiPenDetect_GetKey(object sender, int e)
        {
            switch (e)
            {
                // Example: codes 1 and 4 both queue MsgAToEAction, so two quick presses run it
                // twice, one after the other.
                case XianShiPenMonitor.MsgA:
                case XianShiPenMonitor.MsgB:
                case XianShiPenMonitor.MsgC:
                case XianShiPenMonitor.MsgD:
                case XianShiPenMonitor.MsgE:
                    _blockingCollection.TryAdd(MsgAToEAction);
                    break;
                case XianShiPenMonitor.MsgBackspace:
                    _blockingCollection.TryAdd(MsgBackspaceAction);
                    break;
                case XianShiPenMonitor.MsgPageDown:
                    _blockingCollection.TryAdd(MsgPageDownAction);
                    break;
                case XianShiPenMonitor.MsgPageUp:
                    _blockingCollection.Add(MsgPageUpAction);
                    break;
                case XianShiPenMonitor.MsgBackspaceLong:
                    _blockingCollection.Add(MsgBackspaceLongAction);
                    break;
                // Codes 6, 8 and 10, or any value outside the listed ones, fall here and are only
                // logged.
                default:
                    Log.Error($"得到一个莫名奇妙的值:{e}");
                    break;
            }
        }

        private void MsgAToEAction()
        {
            try
            {
                // Sends startmark to the app that should begin annotating, chosen from the top
                // window's process name.
                var action = "startmark";
                var hwnd = WindowUtil.GetTopWindow();
                var processName = ForegroundWindow.GetProcessName(hwnd);
                Log.Info($"当前置顶窗口为：{processName}, 句柄为：{hwnd}");
                // An empty name, or any process other than screen mirror, multi mark and
                // whiteboard, starts single mark without waiting for a reply. A whiteboard top
                // window passes this test but matches neither branch below, so nothing is sent for
                // it.
                if (string.IsNullOrEmpty(processName) ||
                    (!ScreenMirrorName.Equals(processName) && !MultipleMarkName.Equals(processName) && !WhiteboardProcessor.WhiteboardName.Equals(processName)))
                {
                    SendMsgToSingleMark(action, false);
                    return;
                }

                if (MultipleMarkName.Equals(processName))
                {
                    Log.Info("本地多页批注窗口化置顶");
                    // Multi mark gets the first chance and its reply is awaited; if it is not
                    // running, declines or stays silent for three seconds, single mark is started
                    // instead.
                    if (!SendMsgToMultiMark(action, true))
                    {
                        SendMsgToSingleMark(action, false);
                    }
                    return;
                }

                if (ScreenMirrorName.Equals(processName))
                {
                    Log.Info("传屏窗口化置顶");
                    // Same fallback as for multi mark: a missing, declining or silent screen
                    // mirror leads to single mark.
                    if (!SendMsgToScreenMirror(action, true))
                    {
                        SendMsgToSingleMark(action, false);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error($"执行MsgAToEAction方法出现异常:{e.Message}", e);
            }
        }

        /// <summary>
        /// Returns true after a fire-and-forget start, or, when isBack is true, only if the app
        /// replied true within three seconds. It returns false at once when no MultipleMark process
        /// runs, so it never launches that app.
        /// </summary>
        private bool SendMsgToMultiMark(string action, bool isBack, params string[] parameters)
        {
            if (!System.Diagnostics.Process.GetProcessesByName(MultipleMarkName).Any())
            {
                return false;
            }
            if (!isBack)
            {
                // Fire-and-forget start with an empty pairing key; success is assumed as soon as
                // the start is issued.
                ProcessHelper.PStartWithParams("com.sytazo.sollevo.writing.multiplemark", action, string.Empty, false, parameters);
                return true;
            }

            // The guid, 32 hex digits without hyphens, pairs this request with its reply, so
            // replies to other requests are ignored.
            var guid = Guid.NewGuid().ToString("N");
            var manualResetEvent = new ManualResetEvent(false);
            var multiMarkResponse = false;
            // A named local function that closes over guid, the event and the result flag; being
            // named lets it unsubscribe itself.
            void OnSingleInstanceAppOnOtherInstanceStartedUp(object sender, OtherInstanceStartedUpEventArgs e)
            {
                var parser = new StartArgsParser(e.CommandLineArgs);
                // Starts of this app without --pairkey, or with another request's key, are not
                // ours; they return early and leave the handler attached.
                if (!parser.HasInner(PairKeyParamName))
                    return;
                var pairKey = (string)parser.GetInner(PairKeyParamName).Take();
                if (!guid.Equals(pairKey))
                    return;
                var resultVal = (string)parser.GetInner(ResultParamName).Take();
                Log.Info($"HardwareInfo收到{pairKey}的对应Response：{resultVal}");
                // A --result other than true or false leaves the flag false, which counts as
                // declined.
                bool.TryParse(resultVal, out multiMarkResponse);
                manualResetEvent.Set();
                // Removing itself after the first match means a second reply with the same key is
                // ignored.
                SingleInstanceApp.OtherInstanceStartedUp -= OnSingleInstanceAppOnOtherInstanceStartedUp;
            }
            // Subscribing before the launch ensures a fast reply cannot arrive before anyone
            // listens.
            SingleInstanceApp.OtherInstanceStartedUp += OnSingleInstanceAppOnOtherInstanceStartedUp;
            Log.Info("当前系统内存在本地多页批注客户端，向本地多页批注客户端发消息");
            ProcessHelper.PStartWithParams("com.sytazo.sollevo.writing.multiplemark", action, guid, true, parameters);
            // Blocks the consumer thread for up to 3000 ms, and every queued pen action waits
            // behind it.
            if (manualResetEvent.WaitOne(3000))
            {
                if (multiMarkResponse)
                {
                    Log.Info("本地多页批注正确处理了该请求");
                    manualResetEvent.Dispose();
                    return true;
                }
                Log.Info("本地多页批注不处理该请求");
            }
            else
            {
                // On timeout the handler has not removed itself, so it is detached here to keep it
                // from acting on a late reply.
                SingleInstanceApp.OtherInstanceStartedUp -= OnSingleInstanceAppOnOtherInstanceStartedUp;
                Log.Error("超时，不反应了");
            }
            manualResetEvent.Dispose();
            // Reached when the app replied false or the wait timed out; the flag holds whatever
            // the handler parsed, or false if nothing was parsed.
            return multiMarkResponse;
        }

        /// <summary>
        /// Same request-reply pattern as SendMsgToMultiMark for the single mark app, but with no
        /// check that a process runs, so a fire-and-forget call can launch it.
        /// </summary>
        private bool SendMsgToSingleMark(string action, bool isBack, params string[] parameters)
        {
            if (!isBack)
            {
                ProcessHelper.PStartWithParams("com.sytazo.sollevo.writing.mark", action, string.Empty, false, parameters);
                return true;
            }

            var guid = Guid.NewGuid().ToString("N");
            var manualResetEvent = new ManualResetEvent(false);
            var singleMarkResponse = false;
            void OnSingleInstanceAppOnOtherInstanceStartedUp(object sender, OtherInstanceStartedUpEventArgs e)
            {
                var parser = new StartArgsParser(e.CommandLineArgs);
                if (!parser.HasInner(PairKeyParamName))
                    return;
                var pairKey = (string)parser.GetInner(PairKeyParamName).Take();
                if (!guid.Equals(pairKey))
                    return;
                var resultVal = (string)parser.GetInner(ResultParamName).Take();
                Log.Info($"HardwareInfo收到{pairKey}的对应Response：{resultVal}");
                bool.TryParse(resultVal, out singleMarkResponse);
                manualResetEvent.Set();
                SingleInstanceApp.OtherInstanceStartedUp -= OnSingleInstanceAppOnOtherInstanceStartedUp;
            }
            SingleInstanceApp.OtherInstanceStartedUp += OnSingleInstanceAppOnOtherInstanceStartedUp;
            Log.Info("当前系统内存在冻屏批注客户端，向冻屏批注客户端发消息");
            ProcessHelper.PStartWithParams("com.sytazo.sollevo.writing.mark", action, guid, true, parameters);
            if (manualResetEvent.WaitOne(3000))
            {
                if (singleMarkResponse)
                {
                    Log.Info("冻屏批注正确处理了该请求");
                    manualResetEvent.Dispose();
                    return true;
                }
                Log.Info("冻屏批注不处理该请求");
            }
            else
            {
                SingleInstanceApp.OtherInstanceStartedUp -= OnSingleInstanceAppOnOtherInstanceStartedUp;
                Log.Error("超时，不反应了");
            }
            manualResetEvent.Dispose();
            return singleMarkResponse;
        }

        /// <summary>
        /// Same as SendMsgToMultiMark for the screen-mirror package; it returns false without
        /// launching anything when no ScreenMirror process runs.
        /// </summary>
        private bool SendMsgToScreenMirror(string action, bool isBack, params string[] parameters)
        {
            if (!System.Diagnostics.Process.GetProcessesByName(ScreenMirrorName).Any())
            {
                return false;
            }
            if (!isBack)
            {
                ProcessHelper.PStartWithParams("com.sytazo.sollevo.screenmirror", action, string.Empty, false, parameters);
                return true;
            }

            var guid = Guid.NewGuid().ToString("N");
            var manualResetEvent = new ManualResetEvent(false);
            var screenMirrorResponse = false;
            void OnSingleInstanceAppOnOtherInstanceStartedUp(object sender, OtherInstanceStartedUpEventArgs e)
            {
                var parser = new StartArgsParser(e.CommandLineArgs);
                if (!parser.HasInner(PairKeyParamName))
                    return;
                var pairKey = (string)parser.GetInner(PairKeyParamName).Take();
                if (!guid.Equals(pairKey))
                    return;
                var resultVal = (string)parser.GetInner(ResultParamName).Take();
                Log.Info($"HardwareInfo收到{pairKey}的对应Response：{resultVal}");
                bool.TryParse(resultVal, out screenMirrorResponse);
                manualResetEvent.Set();
                SingleInstanceApp.OtherInstanceStartedUp -= OnSingleInstanceAppOnOtherInstanceStartedUp;
            }
            SingleInstanceApp.OtherInstanceStartedUp += OnSingleInstanceAppOnOtherInstanceStartedUp;
            Log.Info("当前系统内存在传屏客户端，向传屏客户端发消息");
            ProcessHelper.PStartWithParams("com.sytazo.sollevo.screenmirror", action, guid, true, parameters);
            if (manualResetEvent.WaitOne(3000))
            {
                if (screenMirrorResponse)
                {
                    Log.Info("传屏批注正确处理了该请求");
                    manualResetEvent.Dispose();
                    return true;
                }
                Log.Info("传屏批注不处理该请求");
            }
            else
            {
                SingleInstanceApp.OtherInstanceStartedUp -= OnSingleInstanceAppOnOtherInstanceStartedUp;
                Log.Error("超时，不反应了");
            }
            manualResetEvent.Dispose();
            return screenMirrorResponse;
        }

        private void MsgBackspaceAction()
        {
            // Sends exitmark, without waiting for a reply, to whichever of single mark, multi mark
            // or screen mirror owns the top window; any other top window is ignored.
            var action = "exitmark";
            var hwnd = WindowUtil.GetTopWindow();
            var processName = ForegroundWindow.GetProcessName(hwnd);
            Log.Info($"当前置顶窗口为：{processName}, 句柄为：{hwnd}");
            if (SingleMarkName.Equals(processName))
            {
                SendMsgToSingleMark(action, false);
                return;
            }
            if (MultipleMarkName.Equals(processName))
            {
                SendMsgToMultiMark(action, false);
                return;
            }
            if (ScreenMirrorName.Equals(processName))
            {
                SendMsgToScreenMirror(action, false);
            }
        }

        private void MsgBackspaceLongAction()
        {
            // Asks the foreground annotation app to export with the extra argument save, falling
            // back to the screenshot tool.
            var action = "export";
            var arg = "save";
            var hwnd = WindowUtil.GetTopWindow();
            var processName = ForegroundWindow.GetProcessName(hwnd);
            Log.Info($"当前置顶窗口为：{processName}, 句柄为：{hwnd}");
            // Single mark is told fire-and-forget with no fallback, while multi mark and screen
            // mirror must confirm within three seconds or the screenshot tool opens.
            if (SingleMarkName.Equals(processName))
            {
                SendMsgToSingleMark(action, false, arg);
                return;
            }
            if (MultipleMarkName.Equals(processName))
            {
                if (SendMsgToMultiMark(action, true, arg))
                {
                    return;
                }
                LightAppProcessor.OpenScreenShotApp();
                return;
            }
            if (ScreenMirrorName.Equals(processName))
            {
                if (SendMsgToScreenMirror(action, true, arg))
                {
                    return;
                }
                LightAppProcessor.OpenScreenShotApp();
                return;
            }
            // Any other top window, including one with no readable name, goes straight to the
            // screenshot tool.
            LightAppProcessor.OpenScreenShotApp();
        }

        private void MsgPageDownAction()
        {
            // Page keys become key presses via ShortCuts, with no check of the top window.
            ShortCuts.PressPageDown();
        }

        private void MsgPageUpAction()
        {
            ShortCuts.PressPageUp();
        }
    }
}

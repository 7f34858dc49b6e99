using System;
using HardwareInfo.Business;

namespace HardwareInfo.Example
{
    /// <summary>
    /// Does the host's part for what runs here: asks the writing board for its state, opens the
    /// screenshot tool and presses the pen's round button, which goes to the screen mirror when a
    /// process named ScreenMirror runs. Each app is the one registered under
    /// HKLM\SOFTWARE\SOLLEVO\AppManager.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            WritingboardProcessor.SendMsgToWritingBoard();
            LightAppProcessor.OpenScreenShotApp();
            Sp05Pen.RoundUp();
            Console.WriteLine("Sent to the writing board, the screenshot tool and the pen's round button.");
        }
    }
}

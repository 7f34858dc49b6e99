/*
 * Exposes one process-wide global keyboard and mouse hook, created by Hook.GlobalEvents.
 */
using Gma.System.MouseKeyHook;

namespace HardwareInfo.Business
{
    public class SpHook
    {
        public SpHook()
        {
        }

        public static IKeyboardMouseEvents GlobalHook { get; } = Hook.GlobalEvents();
    }
}

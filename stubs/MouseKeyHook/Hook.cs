// Stand-in for Gma.System.MouseKeyHook, the global keyboard and mouse hook, which NuGet here does
// not serve. The hook needs the Windows desktop; this plain stand-in only hands out the object
// that a global hook's events would come from.
using System;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardMouseEvents : IDisposable
    {
    }

    public static class Hook
    {
        public static IKeyboardMouseEvents GlobalEvents() => new GlobalHook();

        private sealed class GlobalHook : IKeyboardMouseEvents
        {
            public void Dispose()
            {
            }
        }
    }
}

// Stand-in for the native MCI module that MciClr wraps (the real one is not available here).
// It holds only what MciClr calls: the two native object types and the module's global
// functions for their teardown (aft, afq) and for freeing their memory (delete).
using System.Runtime.InteropServices;

namespace sollevo.mci
{
    public struct ModuleReader
    {
        public int Open;
    }

    public struct ModuleLoader
    {
        public int Loaded;
    }
}

public static unsafe class Module1
{
    /// <summary>Tears down a reader: it no longer holds an open module.</summary>
    public static void aft(sollevo.mci.ModuleReader* reader) => reader->Open = 0;

    /// <summary>Tears down a loader: it no longer holds a loaded module.</summary>
    public static void afq(sollevo.mci.ModuleLoader* loader) => loader->Loaded = 0;

    /// <summary>Frees the memory of a native object of the given size.</summary>
    public static void delete(void* pointer, uint size) => NativeMemory.Free(pointer);
}

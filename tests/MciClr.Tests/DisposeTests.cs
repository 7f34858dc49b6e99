using System;
using System.Reflection;
using System.Runtime.InteropServices;
using MciClr;
using Xunit;

public unsafe class DisposeTests
{
    // The wrapper's pointers are private and filled by native code; the test hands it a native
    // object the way that code would, then checks that Dispose clears it and a second Dispose
    // frees nothing (a double free aborts the process).
    private static void Hold<T>(object owner, string field) where T : unmanaged
    {
        var native = NativeMemory.AllocZeroed((nuint)sizeof(T));
        owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(owner, Pointer.Box(native, typeof(T*)));
    }

    private static bool Released(object owner, string field) =>
        Pointer.Unbox(owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner)) == null;

    [Fact]
    public void ReaderDisposeReleasesOnce()
    {
        var reader = new ModuleReader();
        Hold<sollevo.mci.ModuleReader>(reader, "module");
        reader.Dispose();
        reader.Dispose();
        Assert.True(Released(reader, "module"));
    }

    [Fact]
    public void LoaderDisposeReleasesBothOnce()
    {
        var loader = new ModuleLoader();
        Hold<sollevo.mci.ModuleLoader>(loader, "mci");
        Hold<sollevo.mci.ModuleReader>(loader, "module");
        loader.Dispose();
        loader.Dispose();
        Assert.True(Released(loader, "mci") && Released(loader, "module"));
    }

    [Fact]
    public void ExceptionCarriesMessage() =>
        Assert.Equal("no module", Assert.Throws<MCIException>(new Action(() => throw new MCIException("no module"))).Message);
}

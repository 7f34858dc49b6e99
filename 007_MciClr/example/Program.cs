using System;
using MciClr;

// Uses the wrapper as a caller would: each object is disposed, once by its using block and once
// more by hand, and an MCIException carries its message.
using (var reader = new ModuleReader())
using (var loader = new ModuleLoader())
{
    reader.Dispose();
    loader.Dispose();
}
Console.WriteLine("ModuleReader and ModuleLoader disposed twice without fault");
try
{
    throw new MCIException("module could not be opened");
}
catch (MCIException e)
{
    Console.WriteLine($"MCIException: {e.Message}");
}

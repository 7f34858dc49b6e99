/*
 * Writes the temperature dictionary, converted by Serializer.ToJson, to the console once.
 */
using HardwareInfo.Utils;
using System;

namespace TemperatureDetect
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(Serializer.ToJson(TempDetect.CpuTemperatureDict));
        }
    }
}

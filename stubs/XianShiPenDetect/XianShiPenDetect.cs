// Stand-in for the display pen's receiver (XianShiPenDetect), a device that these machines lack.
// It raises GetKey with each key code it is fed.
using System;

public class XianShiPenDetect
{
    public event EventHandler<int> GetKey;

    /// <summary>Feeds a key code, as the pen's receiver would on a key press.</summary>
    public void Feed(int key) => GetKey?.Invoke(this, key);
}

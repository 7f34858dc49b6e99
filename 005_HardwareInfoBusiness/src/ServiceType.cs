namespace HardwareInfo.Business
{
    /// <summary>
    /// The service that a protocol message is for.
    /// </summary>
    public enum ServiceType
    {
        SmartPen,
        XianShiPen,
    }
}

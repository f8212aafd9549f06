namespace BeldeVia.Training.UI.Spinner.WindowManager
{
    /// <summary>
    /// Window style values of the Win32 API used by WindowHelper.
    /// </summary>
    public static class WindowProperties
    {
        public const int GWL_STYLE = -16;
        public const int WS_MAXIMIZEBOX = 0x10000;
        public const int WS_MINIMIZEBOX = 0x20000;
    }
}

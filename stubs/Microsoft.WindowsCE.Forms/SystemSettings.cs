// Stand-in for the device's Microsoft.WindowsCE.Forms assembly (Windows Mobile screen settings),
// which no registry serves: the screen orientation is kept in memory instead of rotating a display.
namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation
    {
        Angle0 = 0,
        Angle90 = 90,
        Angle180 = 180,
        Angle270 = 270
    }

    public static class SystemSettings
    {
        public static ScreenOrientation ScreenOrientation { get; set; }
    }
}

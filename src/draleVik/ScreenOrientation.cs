/*
 * Maps four integer orientation codes onto the Windows CE system screen rotation, and
 * ChangeOrientation sets the device-wide rotation to 0, 90, 180 or 270 degrees according to the
 * code it is given.
 */
namespace draleVik.draleVik
{
    public class ScreenOrientation
    {
        public int Portrait;
        public int Landscape;
        public int ReversePortrait;
        public int ReverseLandscape;

        public ScreenOrientation()
        {
            Portrait = 0;
            Landscape = 1;
            ReversePortrait = 2;
            ReverseLandscape = 3;
        }

        /// <summary>
        /// Compares against the current field values in order, so reassigning the public fields
        /// changes the mapping, and an unmatched value such as 4 leaves the rotation unchanged.
        /// </summary>
        public void ChangeOrientation(int DisplayOrientation)
        {
            if (DisplayOrientation == this.Portrait)
                Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;
            else if (DisplayOrientation == this.Landscape)
                Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90;
            else if (DisplayOrientation == this.ReversePortrait)
                Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180;
            else if (DisplayOrientation == this.ReverseLandscape)
                Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270;
        }
    }
}

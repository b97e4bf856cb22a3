using System;
using System.Drawing;
using System.Windows.Forms;

namespace draleVik.draleVik
{
    /// <summary>
    /// Holds images for a list view; Value is the ImageList that the list view shows.
    /// </summary>
    public class fgImageList : IDisposable
    {
        private ImageList il;

        public fgImageList()
        {
            il = new ImageList();
        }

        public void ImgAdd(Image Img)
        {
            il.Images.Add(Img);
        }

        public void clear()
        {
            il.Images.Clear();
        }

        public ImageList Value
        {
            get {
                return il;
            }
        }

        public void Dispose()
        {
            il.Dispose();
        }
    }
}

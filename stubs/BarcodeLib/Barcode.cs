// Stand-in for the BarcodeLib library, which no registry here serves: only the members the
// add-on calls. The bars are encoded by ZXing.Net and drawn here.
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace BarcodeLib
{
    public enum TYPE
    {
        CODE128C,
    }

    public class Barcode
    {
        public Barcode(string data, TYPE type)
        {
        }

        /// <summary>
        /// A Code 128 image of the data (all-digit data goes in code set C), width by height pixels,
        /// black bars on white.
        /// </summary>
        public Image Encode(TYPE type, string data, int width, int height)
        {
            BitMatrix m = new Code128Writer().encode(data, BarcodeFormat.CODE_128, width, height);
            var img = new Bitmap(m.Width, m.Height);
            using (var g = Graphics.FromImage(img))
            {
                g.Clear(Color.White);
                for (int x = 0; x < m.Width; x++)
                    if (m[x, m.Height / 2])
                        g.FillRectangle(Brushes.Black, x, 0, 1, m.Height);
            }
            return img;
        }
    }
}

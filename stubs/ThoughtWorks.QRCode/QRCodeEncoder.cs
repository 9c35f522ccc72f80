// Stand-in for the ThoughtWorks.QRCode library, which no registry here serves: only the members
// the add-on calls. The symbol is encoded by ZXing.Net and drawn here.
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            BYTE,
        }

        public enum ERROR_CORRECTION
        {
            Q,
        }

        public Color QRCodeBackgroundColor { get; set; }
        public Color QRCodeForegroundColor { get; set; }
        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; }
        /// <summary>Symbol version; 0 lets the encoder pick the smallest that fits.</summary>
        public int QRCodeVersion { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        public QRCodeEncoder()
        {
            QRCodeBackgroundColor = Color.White;
            QRCodeForegroundColor = Color.Black;
            QRCodeScale = 4;
        }

        /// <summary>The QR code of the content, in byte mode with the given text encoding.</summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.Q },
                { EncodeHintType.CHARACTER_SET, encoding.WebName },
                { EncodeHintType.MARGIN, 0 },
            };
            if (QRCodeVersion > 0)
                hints.Add(EncodeHintType.QR_VERSION, QRCodeVersion);
            var m = new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, 0, 0, hints);
            int escala = QRCodeScale > 0 ? QRCodeScale : 1;
            var img = new Bitmap(m.Width * escala, m.Height * escala);
            using (var g = Graphics.FromImage(img))
            using (var tinta = new SolidBrush(QRCodeForegroundColor))
            {
                g.Clear(QRCodeBackgroundColor);
                for (int y = 0; y < m.Height; y++)
                    for (int x = 0; x < m.Width; x++)
                        if (m[x, y])
                            g.FillRectangle(tinta, x * escala, y * escala, escala, escala);
            }
            return img;
        }
    }
}

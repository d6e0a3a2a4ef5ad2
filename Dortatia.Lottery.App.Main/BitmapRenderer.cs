using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace Dortatia.Lottery.App
{
    ///<summary>把条码矩阵画成 System.Drawing 位图（ZXing.Net 的 .NET 版不带此绘制器）</summary>
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            Bitmap bitmap = new Bitmap(matrix.Width, matrix.Height);
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    bitmap.SetPixel(x, y, matrix[x, y] ? Color.Black : Color.White);
                }
            }
            return bitmap;
        }
    }
}

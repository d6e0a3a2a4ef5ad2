/*
 * Submits a payment order for a product and shows a QR code that the user scans to pay. The
 * three-argument constructor stores the product id, pay type and price. On Loaded, if both ids
 * were set, an order request goes to the server. A successful reply's PayParamUrl is rendered into
 * a 200x200 QR bitmap in Image_QR, and the price is shown above it. Server error messages and QR
 * failures appear in text_tip.
 */
using Dortatia;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.OneD;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// QRDialog.xaml 的交互逻辑
    /// </summary>
    public partial class QRDialog : RGBWindow
    {
        /// <summary>
        /// -1 marks a value as unset; the parameterless constructor leaves these as they are, so
        /// Loaded sends no order.
        /// </summary>
        int _pid = -1;
        int _paytype = -1;
        double _price = -1;
        public QRDialog()
        {
            InitializeComponent();
            this.Loaded += QRDialog_Loaded;
        }

        public QRDialog(int pid, int paytype, double price)
            : this()
        {
            _pid = pid;
            _paytype = paytype;
            _price = price;
        }

        void QRDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (_pid != -1 && _paytype != -1)
            {
                CoreApp.CurApp.RequestServer_SubmitOrder(_pid, _paytype, new PostRequestCallBackInfo(ResponseServer));
            }
        }

        void ResponseServer(ResponseResult result)
        {
            if (result != null)
            {
                if (result.Data.Code == ResponseCode.Success)
                {
                    string url = result.Data.Data["PayParamUrl"].ToString();
                    Image_QR.Source = GetZxingBytesByUrl(url);

                    // The price is shown with two decimals, for example 9.9 becomes "￥9.90".
                    this.Run_price.Text = "￥" + float.Parse(this._price.ToString()).ToString("F2");
                }
                else
                {
                    // On an error reply, the server's "message" value is shown and the QR image
                    // stays empty.
                    var item = result.Data.Data["message"];
                    text_tip.Text = item.ToString();
                    return;
                }
            }
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 根据网址生成对应的二维码
        /// </summary>
        public BitmapImage GetZxingBytesByUrl(string url)
        {
            try
            {
                BitmapImage img = new BitmapImage();
                //想得到一个高度和宽度都为多少像素的图片
                BarcodeWriter<System.Drawing.Bitmap> writer = new BarcodeWriter<System.Drawing.Bitmap> { Renderer = new BitmapRenderer() };
                writer.Format = BarcodeFormat.QR_CODE;
                // UTF-8 lets non-ASCII characters in the URL be encoded. Level H is the highest QR
                // error-correction level, which gives the densest code for a given text.
                writer.Options.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");//编码方式 "CHARACTER_SET", "UTF-8"   
                writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.H);
                writer.Options.Height = 200;//生成后图片的高度  
                writer.Options.Width = 200;//生成后图片的宽度  
                // A margin of 0 leaves no blank border around the modules inside the 200x200
                // image.
                writer.Options.Margin = 0;//设置二维码边距  
                BitMatrix bitMatrix = writer.Encode(url);//巴枪扫出来的字符串  
                // Encode builds the module matrix, and Write renders it as a System.Drawing bitmap
                // at the configured size.
                System.Drawing.Bitmap map = writer.Write(bitMatrix);
                MemoryStream BitmapData = new MemoryStream();
                // The System.Drawing bitmap reaches WPF by being saved as PNG into memory and then
                // read into a BitmapImage.
                map.Save(BitmapData, System.Drawing.Imaging.ImageFormat.Png);
                map.Dispose();
                BitmapData.Position = 0;
                img.BeginInit();
                img.StreamSource = (Stream)BitmapData;
                // OnLoad reads all pixels during EndInit, so the image no longer needs the stream.
                // Freeze then makes the image immutable.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                img.Freeze();
                return img;
            }
            catch (Exception ex)
            {
                // Any failure logs the message to Note.log, shows a retry tip and returns null,
                // which leaves Image_QR blank.
                DevTools.WriteNote("生成二维码失败，失败原因为：" + ex.Message, "Note.log");
                text_tip.Text = "生成二维码失败,请重新支付！";
                return null;
            }
        }


    }
}

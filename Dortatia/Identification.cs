/*
 * Generates time-based IDs, random check codes and distorted check-code images. CreateID joins the
 * date, the seconds elapsed today and random digits from Cryptography.GetRandomNumCode.
 * CreateCheckCode mixes digits and uppercase letters, and CreateCheckCodeImage draws such a code
 * onto a bitmap with noise lines and dots.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;


namespace Dortatia
{
    /// <summary>
    /// 识别符
    /// </summary>
    public static class Identification
    {
        /// <summary>
        /// 创建一个独一无二识别ID:当天日期(8)+Int32时间数(5 小时*3600+分钟*60+秒=86399)+随机数(默认7位) =20位
        /// </summary>
        /// <param name="len">ID总长度，默认20位</param>
        public static string CreateID(int len = 20)
        {
            // The date and seconds take 13 characters, so at least one random digit is required.
            if (len <= 13)
                throw new Exception("len必须大于13！");
            DateTime dt = DateTime.Now;
            // At 14:30:05 the seconds part is 14*3600+30*60+5 = 52205. D5 pads smaller values,
            // such as 65 to 00065, so every ID has the same length.
            return dt.ToString("yyyyMMdd") + (dt.Hour * 3600 + dt.Minute * 60 + dt.Second).ToString("D5") + Cryptography.GetRandomNumCode(len - 13);
        }
        /// <summary>
        /// 创建验证码
        /// </summary>
        /// <param name="count">验证码字数</param>
        public static string CreateCheckCode(int count = 4)
        {
            int number;
            char code;
            String checkCode = String.Empty;
            Random random = new Random();
            for (int i = 0; i < count; i++)
            {
                number = random.Next();
                // A coin flip picks a digit from number % 10 or a letter from number % 26, e.g. 29
                // becomes '9' or 'D'.
                if (random.Next(2) == 0)
                    code = (char)('0' + number % 10);
                else
                    code = (char)('A' + number % 26);
                checkCode += code.ToString();
            }
            return checkCode;
        }
        /// <summary>
        /// 创建验证码图片
        /// </summary>
        public static Bitmap CreateCheckCodeImage(string checkCode)
        {
            // Null, empty or whitespace-only text gives no image.
            if (checkCode == null || checkCode.Trim() == string.Empty)
                return null;
            // Allows 12.5 pixels of width per character, e.g. 4 characters give a 50 by 22 bitmap.
            Bitmap image = new Bitmap((int)Math.Ceiling((checkCode.Length * 12.5)), 22);
            Graphics g = Graphics.FromImage(image);
            try
            {
                //生成随机生成器
                Random random = new Random();
                //清空图片背景色
                g.Clear(Color.White);
                //画图片的干扰线
                for (int i = 0; i < 25; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);
                    // Each of the 25 silver lines has random endpoints and is drawn before the
                    // text, so it lies under it.
                    using (Pen pen = new Pen(Color.Silver))
                        g.DrawLine(pen, x1, y1, x2, y2);
                }
                using (Font font = new Font("Arial", 12, (FontStyle.Bold | FontStyle.Italic)))
                using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height),
                 Color.Blue, Color.DarkRed, 1.2f, true))
                    g.DrawString(checkCode, font, brush, 2, 2);
                //画图片的前景干扰点
                for (int i = 0; i < 100; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);
                    // Each of the 100 random pixels gets a random ARGB value on top of the text.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                //画图片的边框线
                using (Pen pen = new Pen(Color.Silver))
                    g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);
                // The Graphics object is released here. The caller owns the returned bitmap and
                // must dispose it.
                g.Dispose();
                return image;
            }
            catch
            {
                // On any drawing error both objects are disposed and null is returned.
                g.Dispose();
                image.Dispose();
                return null;
            }
        }
    }
}

/*
 * Builds thumbnails with System.Drawing: a source image from a file path or stream is scaled or
 * cropped onto a Width×Height canvas filled white and saved to SaveName in a format picked from
 * its extension. Callers set the properties first and then call one Drawing method; a Width or
 * Height of 0 is derived from the other and the source's aspect ratio. The file-based methods hand
 * their target and source rectangles to a shared private drawer, while the stream-based method
 * draws itself and always centres. Derived sizes and computed X/Y are written back into the
 * fields, so a reused instance keeps them.
 */
using System;

using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace Lorbelio.Base
{
    public class GetThumImages
    {
        private string imgUrl;//原始图片

        public string ImgUrl
        {
            get { return imgUrl; }
            set { imgUrl = value; }
        }

        private string saveName;//保存图片
        /// <summary>
        /// 保存图片
        /// </summary>
        public string SaveName
        {
            set { saveName = value; }
        }

        private System.IO.Stream imgStream;

        /// <summary>
        /// 图片Stream
        /// </summary>
        public System.IO.Stream ImgStream
        {
            set { imgStream = value; }
        }
        /// <summary>
        /// 0 means unset; the Drawing methods then derive it from Height and the source aspect
        /// ratio.
        /// </summary>
        private int width;//为了3.0兼容,不使用可空类型

        /// <summary>
        /// 图片的宽度
        /// </summary>
        public int Width
        {
            set { width = value; }
        }
        private int height;

        /// <summary>
        /// 图片的高度
        /// </summary>
        public int Height
        {
            set { height = value; }
        }

        /// <summary>
        /// Top-left offset of the drawn image on the canvas; null means centre it in the main file
        /// method, or 0 in the crop method.
        /// </summary>
        private float? x;
        private float? y;

        public float? X
        {
            get { return x; }
            set { x = value; }
        }

        public float? Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// 从文件生成缩略图
        /// </summary>
        public void DrawingThemeFromFile()
        {
            System.Drawing.Image imgSource = System.Drawing.Image.FromFile(imgUrl);
            // Only one side given: it is clamped to the source so the image is never enlarged, and
            // the other side follows the aspect ratio, e.g. an 800×600 source with Height 300
            // gives Width (800/600)*300 = 400.
            if (width == 0 && height != 0)
            {

                if (imgSource.Height <= height) //如果原始图片高度小于规定的高度，则宽度不变
                {
                    height = imgSource.Height;
                }
                width = (int)(((float)imgSource.Width / (float)imgSource.Height) * height);

            }
            else if (height == 0 && width != 0)
            {
                if (imgSource.Width <= width)//如果原始图片宽度小于规定的宽度，则高度不变
                {
                    width = imgSource.Width;
                }
                height = (int)(((float)imgSource.Height / (float)imgSource.Width) * width);
            }

            float newWidth;
            float newHeight;
            // Letterbox fit: the smaller of the two scale factors is used so the whole image fits;
            // e.g. 800×600 into 200×200 compares 200/800 = 0.25 with 200/600 = 0.333, giving
            // 200×150.
            if ((imgSource.Width >= width || imgSource.Height >= height) && imgSource.Width >= imgSource.Height)
            {
                if ((float)width / imgSource.Width <= (float)height / imgSource.Height)
                {
                    newWidth = width;
                    newHeight = imgSource.Height / ((float)imgSource.Width / (float)width);
                }
                else
                {
                    newHeight = height;
                    newWidth = imgSource.Width / ((float)imgSource.Height / (float)height);
                }
            }
            else if ((imgSource.Height >= height || imgSource.Width >= width) && imgSource.Height >= imgSource.Width)
            {
                if ((float)height / imgSource.Height <= (float)width / imgSource.Width)
                {
                    newHeight = height;
                    newWidth = imgSource.Width / ((float)imgSource.Height / (float)height);
                }
                else
                {
                    newWidth = width;
                    newHeight = imgSource.Height / ((float)imgSource.Width / (float)width);
                }
            }
            else
            {
                // Source fits inside the canvas on both sides: drawn at its own size, not
                // enlarged.
                newHeight = imgSource.Height;
                newWidth = imgSource.Width;
            }
            // Centring offsets are stored back into x and y, so a later call on this instance
            // reuses them; in the 200×200 example y = (200-150)/2 = 25 leaves white bars above and
            // below.
            x = x ?? (width - newWidth) / 2;
            y = y ?? (height - newHeight) / 2;
            RectangleF region = new RectangleF((float)x, (float)y, newWidth, newHeight);
            RectangleF sourceRegion = new RectangleF(0, 0, imgSource.Width, imgSource.Height);
            DrawingThemeFromFile(imgSource, region, sourceRegion);
            imgSource.Dispose();
        }

        /// <summary>
        ///从文件生成绽缩略图
        /// </summary>
        public void DrawingThemeFromFile(float newWidth,float newHeight)
        {
            // The parameters are fractions of the source size: the top-left srcW*newWidth ×
            // srcH*newHeight area is stretched into Width×Height at (X or 0, Y or 0); e.g. 0.5,
            // 0.5 on 800×600 takes the 400×300 top-left quarter. Width and Height are used as set,
            // with no derivation from 0.
            System.Drawing.Image imgSource = System.Drawing.Image.FromFile(imgUrl);
            RectangleF region = new RectangleF(x ?? 0, y ?? 0, width, height);
            RectangleF sourceRegion = new RectangleF(0, 0, imgSource.Width * newWidth, imgSource.Height * newHeight);
            DrawingThemeFromFile(imgSource, region, sourceRegion);
            imgSource.Dispose();
        }

        /// <summary>
        /// 从文件生成缩略图
        /// </summary>
        private void DrawingThemeFromFile(System.Drawing.Image img, RectangleF region, RectangleF sourceRegion)
        {
            // Canvas size comes from the fields, so both must be non-zero by now; the white fill
            // shows wherever the drawn region leaves gaps.
            Bitmap m_bitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_bitmap);
            g.Clear(Color.White);
            g.DrawImage(img, region, sourceRegion, GraphicsUnit.Pixel);
            // Saved before the Graphics and bitmap are disposed; the caller still owns and
            // disposes the source image.
            m_bitmap.Save(saveName, this.GetImageFormat(Path.GetExtension(saveName).ToLower()));
            g.Dispose();
            m_bitmap.Dispose();
        }

        /// <summary>
        /// 从文件生成缩略图
        /// </summary>
        public static void GetThumImagesFromFile(int width, int height, string imageSourceUrl, string saveName)
        {
            // X and Y stay null, so the image is centred.
            GetThumImages m_GetThumImages = new GetThumImages();
            m_GetThumImages.Width = width;
            m_GetThumImages.Height = height;
            m_GetThumImages.ImgUrl = imageSourceUrl;
            m_GetThumImages.SaveName = saveName;
            m_GetThumImages.DrawingThemeFromFile();
        }


        /// <summary>
        /// 从字节码生成缩略图
        /// </summary>
        public void DrawingThemeFromIoStream()
        {
            // Same sizing as the file method, but reads ImgStream and draws straight to a centred
            // rectangle, ignoring X and Y and leaving them unchanged.
            System.Drawing.Image imgSource = System.Drawing.Image.FromStream(imgStream);

            if (width == 0 && height != 0)
            {

                if (imgSource.Height <= height) //如果原始图片高度小于规定的高度，则宽度不变
                {
                    height = imgSource.Height;
                }
                width = (int)(((float)imgSource.Width / (float)imgSource.Height) * height);

            }
            else if (height == 0 && width != 0)
            {
                if (imgSource.Width <= width)//如果原始图片宽度小于规定的宽度，则高度不变
                {
                    width = imgSource.Width;
                }
                height = (int)(((float)imgSource.Height / (float)imgSource.Width) * width);
            }

            float newWidth;
            float newHeight;
            if ((imgSource.Width >= width || imgSource.Height >= height) && imgSource.Width >= imgSource.Height)
            {
                if ((float)width / imgSource.Width <= (float)height / imgSource.Height)
                {
                    newWidth = width;
                    newHeight = imgSource.Height / ((float)imgSource.Width / (float)width);
                }
                else
                {
                    newHeight = height;
                    newWidth = imgSource.Width / ((float)imgSource.Height / (float)height);
                }
            }
            else if ((imgSource.Height >= height || imgSource.Width >= width) && imgSource.Height >= imgSource.Width)
            {
                if ((float)height / imgSource.Height <= (float)width / imgSource.Width)
                {
                    newHeight = height;
                    newWidth = imgSource.Width / ((float)imgSource.Height / (float)height);
                }
                else
                {
                    newWidth = width;
                    newHeight = imgSource.Height / ((float)imgSource.Width / (float)width);
                }
            }
            else
            {
                newHeight = imgSource.Height;
                newWidth = imgSource.Width;
            }

            Bitmap m_bitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_bitmap);
            g.Clear(Color.White);
            g.DrawImage(imgSource, (width - newWidth) / 2, (height - newHeight) / 2, newWidth, newHeight);
            // The extension is not lowercased here; GetImageFormat lowercases it itself.
            m_bitmap.Save(saveName, this.GetImageFormat(Path.GetExtension(saveName)));
            g.Dispose();
            m_bitmap.Dispose();
            imgSource.Dispose();
        }

        private ImageFormat GetImageFormat(string type)
        {
            ImageFormat imageFormat;
            // Leading dots are trimmed and case ignored, so ".PNG" gives Png; null, an empty
            // extension, "jpeg" and anything else fall back to JPEG.
            switch (type == null ? null : type.TrimStart('.').ToLower())
            {
                case "bmp":
                    imageFormat = ImageFormat.Bmp;
                    break;
                case "gif":
                    imageFormat = ImageFormat.Gif;
                    break;
                case "jpg":
                    imageFormat = ImageFormat.Jpeg;
                    break;
                case "png":
                    imageFormat = ImageFormat.Png;
                    break;
                default:
                    imageFormat = ImageFormat.Jpeg;
                    break;
            }
            return imageFormat;
        }

    }
}

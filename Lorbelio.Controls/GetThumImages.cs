/*
 * Makes thumbnails. The source image comes from an absolute file path or from a stream. It is
 * fitted inside a Width × Height canvas with its aspect ratio kept, centered on white, and saved
 * to SaveName in a format chosen by that file's extension. Set the size, SaveName and ImgUrl or
 * ImgStream before calling either Drawing method. The two methods run identical sizing steps.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace Lorbelio.Controls
{
    /// <summary>
    /// 生成图片缩略图
    /// </summary>
    public class GetThumImages
    {
        string imgUrl, saveName;
        System.IO.Stream imgStream;
        /// <summary>
        /// Zero in one of them means derive it from the other and the source ratio; the Drawing
        /// methods overwrite these fields with derived values, so a later call reuses them.
        /// </summary>
        int width, height;

        /// <summary>
        /// 原始图片来自内存
        /// </summary>
        public Stream ImgStream
        {
            set { imgStream = value; }
        }

        /// <summary>
        /// 设置缩略图存储名称，需包含路径
        /// </summary>
        public string SaveName
        {
            set { saveName = value; }
        }
        /// <summary>
        /// 设置缩略图生成宽度
        /// </summary>
        public int Width
        {
            set { width = value; }
        }
        /// <summary>
        ///设置缩略图生成高度
        /// </summary>
        public int Height
        {
            set { height = value; }
        }
        /// <summary>
        /// 获取或设置图片路径，路径必须是绝对路径
        /// </summary>
        public string ImgUrl
        {
            get { return imgUrl; }
            set { imgUrl = value; }
        }
        #region 生成缩略图
        /// <summary>
        /// 生缩略缩，原始图片完全显示，可设置缩略图宽度，高度
        /// </summary>
        public void DrawingThemeFromFile()
        {
            Image image = Image.FromFile(imgUrl);
            // Only height given: it is capped at the source height and width follows the ratio,
            // e.g. an 800×600 source with height 300 gives width 400. With both zero nothing is
            // derived and new Bitmap(0, 0) throws.
            if (width == 0 && height != 0)
            {
                height = image.Height > height ? height : image.Height;
                width = (int)(((float)image.Width / (float)image.Height) * height);
            }
            else if (height == 0 && width != 0)
            {
                // Only width given: capped at the source width, e.g. 800×600 with width 200 gives
                // height 150.
                width = image.Width > width ? width : image.Width;
                height = (int)(((float)image.Height / (float)image.Width) * width);
            }
            float tw, th;
            // Landscape or square source that reaches the canvas in some dimension: the smaller
            // scale wins so the whole image fits, e.g. 800×600 into 200×200 compares 0.25 with
            // about 0.333, giving tw = 200 and th = 600 / 4 = 150.
            if ((image.Width >= width || image.Height >= height) && image.Width >= image.Height)
            {
                if ((float)width / image.Width <= (float)height / image.Height)
                {
                    tw = width;
                    th = image.Height / ((float)image.Width / (float)width);
                }
                else
                {
                    th = height;
                    tw = image.Width / ((float)image.Height / (float)height);
                }
            }
            else if ((image.Height >= height || image.Width >= width) && image.Height >= image.Width)
            {
                // Portrait source, same rule with the axes swapped, e.g. 600×800 into 200×200
                // gives th = 200 and tw = 150.
                if ((float)height / image.Height <= (float)width / image.Width)
                {
                    th = height;
                    tw = image.Width / ((float)image.Height / (float)height);
                }
                else
                {
                    tw = width;
                    th = image.Height / ((float)image.Width / (float)width);
                }
            }
            else
            {
                // A source smaller than the canvas in both dimensions is drawn at its own size and
                // never enlarged.
                th = image.Height;
                tw = image.Width;
            }
            // The canvas always has the requested size and the image is centered, e.g. 200×150 on
            // 200×200 is drawn at (0, 25), leaving white bands above and below.
            Bitmap bmp = new Bitmap(width, height);
            Graphics gd = Graphics.FromImage(bmp);
            gd.Clear(Color.White);
            gd.DrawImage(image, (width - tw) / 2, (height - th) / 2, tw, th);
            // An extension with no listed format, or none at all, saves as JPEG.
            bmp.Save(saveName, GetImageFormat(Path.GetExtension(saveName).ToLower()));
            gd.Dispose();
            bmp.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// 生缩略缩，原始图片完全显示，可设置缩略图宽度，高度
        /// </summary>
        public void DrawingThemeFromIoStream()
        {
            // Same steps as DrawingThemeFromFile, but the image is decoded from ImgStream,
            // starting at its current position; the stream is not closed here.
            Image image = Image.FromStream(imgStream);
            if (width == 0 && height != 0)
            {
                height = image.Height > height ? height : image.Height;
                width = (int)(((float)image.Width / (float)image.Height) * height);
            }
            else if (height == 0 && width != 0)
            {
                width = image.Width > width ? width : image.Width;
                height = (int)(((float)image.Height / (float)image.Width) * width);
            }
            float tw, th;
            if ((image.Width >= width || image.Height >= height) && image.Width >= image.Height)
            {
                if ((float)width / image.Width <= (float)height / image.Height)
                {
                    tw = width;
                    th = image.Height / ((float)image.Width / (float)width);
                }
                else
                {
                    th = height;
                    tw = image.Width / ((float)image.Height / (float)height);
                }
            }
            else if ((image.Height >= height || image.Width >= width) && image.Height >= image.Width)
            {
                if ((float)height / image.Height <= (float)width / image.Width)
                {
                    th = height;
                    tw = image.Width / ((float)image.Height / (float)height);
                }
                else
                {
                    tw = width;
                    th = image.Height / ((float)image.Width / (float)width);
                }
            }
            else
            {
                th = image.Height;
                tw = image.Width;
            }
            Bitmap bmp = new Bitmap(width, height);
            Graphics gd = Graphics.FromImage(bmp);
            gd.Clear(Color.White);
            gd.DrawImage(image, (width - tw) / 2, (height - th) / 2, tw, th);
            bmp.Save(saveName, GetImageFormat(Path.GetExtension(saveName)));
            gd.Dispose();
            bmp.Dispose();
            image.Dispose();
        }
        #endregion
        /// <summary>
        /// 生成缩略时，仅用来格式化输出文件类型为图片
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ImageFormat GetImageFormat(string type)
        {
            // Leading dots are stripped and case is folded, so ".PNG" and "png" match alike; null
            // and ".jpeg" fall to the JPEG default.
            switch (type == null ? null : type.TrimStart('.').ToLower())
            {
                case "bmp":
                    return ImageFormat.Bmp;
                case "gif":
                    return ImageFormat.Gif;
                case "jpg":
                    return ImageFormat.Jpeg;
                case "png":
                    return ImageFormat.Png;
                default:
                    return ImageFormat.Jpeg;

            }
        }
    }
}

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
            Image iamge = Image.FromFile(imgUrl);
            if (width == 0 && height != 0)
            {
                height = iamge.Height > height ? height : iamge.Height;
                width = (int)(((float)iamge.Width / (float)iamge.Height) * height);
            }
            else if (height == 0 && width != 0)
            {
                width = iamge.Width > width ? width : iamge.Width;
                height = (int)(((float)iamge.Height / (float)iamge.Width) * width);
            }
            float tw, th;
            if ((iamge.Width >= width || iamge.Height >= height) && iamge.Width >= iamge.Height)
            {
                if ((float)width / iamge.Width <= (float)height / iamge.Height)
                {
                    tw = width;
                    th = iamge.Height / ((float)iamge.Width / (float)width);
                }
                else
                {
                    th = height;
                    tw = iamge.Width / ((float)iamge.Height / (float)height);
                }
            }
            else if ((iamge.Height >= height || iamge.Width >= width) && iamge.Height >= iamge.Width)
            {
                if ((float)height / iamge.Height <= (float)width / iamge.Width)
                {
                    th = height;
                    tw = iamge.Width / ((float)iamge.Height / (float)height);
                }
                else
                {
                    tw = width;
                    th = iamge.Height / ((float)iamge.Width / (float)width);
                }
            }
            else
            {
                th = iamge.Height;
                tw = iamge.Width;
            }
            Bitmap bmp = new Bitmap(width, height);
            Graphics gd = Graphics.FromImage(bmp);
            gd.Clear(Color.White);
            gd.DrawImage(iamge, (width - tw) / 2, (height - th) / 2, tw, th);
            bmp.Save(saveName, GetIageFormat(Path.GetExtension(saveName).ToLower()));
            gd.Dispose();
            bmp.Dispose();
            iamge.Dispose();
        }

        /// <summary>
        /// 生缩略缩，原始图片完全显示，可设置缩略图宽度，高度
        /// </summary>
        public void DrawingThemeFromIoStream()
        {
            Image iamge = Image.FromStream(imgStream);
            if (width == 0 && height != 0)
            {
                height = iamge.Height > height ? height : iamge.Height;
                width = (int)(((float)iamge.Width / (float)iamge.Height) * height);
            }
            else if (height == 0 && width != 0)
            {
                width = iamge.Width > width ? width : iamge.Width;
                height = (int)(((float)iamge.Height / (float)iamge.Width) * width);
            }
            float tw, th;
            if ((iamge.Width >= width || iamge.Height >= height) && iamge.Width >= iamge.Height)
            {
                if ((float)width / iamge.Width <= (float)height / iamge.Height)
                {
                    tw = width;
                    th = iamge.Height / ((float)iamge.Width / (float)width);
                }
                else
                {
                    th = height;
                    tw = iamge.Width / ((float)iamge.Height / (float)height);
                }
            }
            else if ((iamge.Height >= height || iamge.Width >= width) && iamge.Height >= iamge.Width)
            {
                if ((float)height / iamge.Height <= (float)width / iamge.Width)
                {
                    th = height;
                    tw = iamge.Width / ((float)iamge.Height / (float)height);
                }
                else
                {
                    tw = width;
                    th = iamge.Height / ((float)iamge.Width / (float)width);
                }
            }
            else
            {
                th = iamge.Height;
                tw = iamge.Width;
            }
            Bitmap bmp = new Bitmap(width, height);
            Graphics gd = Graphics.FromImage(bmp);
            gd.Clear(Color.White);
            gd.DrawImage(iamge, (width - tw) / 2, (height - th) / 2, tw, th);
            bmp.Save(saveName, GetIageFormat(Path.GetExtension(saveName)));
            gd.Dispose();
            bmp.Dispose();
            iamge.Dispose();
        }
        #endregion
        /// <summary>
        /// 生成缩略时，仅用来格式化输出文件类型为图片
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ImageFormat GetIageFormat(string type)
        {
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

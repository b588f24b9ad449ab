/*
 * Checks thumbnail generation in two GetThumImages classes by drawing solid red PNGs to temporary
 * files and inspecting pixels of the saved result. The Base class is driven through its static
 * helper and through properties. The Controls class is driven through properties only, set via
 * dynamic before calling the file or stream variant. Picture pixels are red and padding is white,
 * so the green channel tells them apart.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Lorbelio.Tests
{
    public class GetThumImagesTests
    {
        static string Temp(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
        }

        static string RedPicture(int width, int height)
        {
            string path = Temp(".png");
            using (var bitmap = new Bitmap(width, height))
            {
                // Filling the whole bitmap red keeps green near zero wherever the picture lands.
                Graphics.FromImage(bitmap).Clear(Color.Red);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Expects a 100×100 box holding a 2:1 source. The picture scales to 100×50 and sits at
        /// rows 25 to 75, so centre (50, 50) is red and rows 10 and 90 fall in the white bands.
        /// </summary>
        static void AssertFittedAndCentred(string saved, ImageFormat format)
        {
            using (var thumb = new Bitmap(saved))
            {
                Assert.Equal(format, thumb.RawFormat);
                Assert.Equal(new Size(100, 100), thumb.Size);
                Assert.True(thumb.GetPixel(50, 50).R > 200 && thumb.GetPixel(50, 50).G < 60);
                Assert.True(thumb.GetPixel(50, 10).G > 200);
                Assert.True(thumb.GetPixel(50, 90).G > 200);
            }
        }

        /// <summary>
        /// All properties are set before DrawingThemeFromFile runs. The saved file always gets a
        /// .png name.
        /// </summary>
        static string FromFile(Type getThumImages, string source, int width, int height)
        {
            string saved = Temp(".png");
            dynamic thumbs = Activator.CreateInstance(getThumImages);
            thumbs.Width = width;
            thumbs.Height = height;
            thumbs.ImgUrl = source;
            thumbs.SaveName = saved;
            thumbs.DrawingThemeFromFile();
            return saved;
        }

        /// <summary>
        /// The extension passed in decides the saved format in the tests below: .thumb yields JPEG.
        /// </summary>
        static string FromStream(Type getThumImages, string source, int width, int height, string extension)
        {
            string saved = Temp(extension);
            dynamic thumbs = Activator.CreateInstance(getThumImages);
            thumbs.Width = width;
            thumbs.Height = height;
            thumbs.SaveName = saved;
            thumbs.ImgStream = File.OpenRead(source);
            thumbs.DrawingThemeFromIoStream();
            return saved;
        }

        [Fact]
        public void FileIsFittedInsideTheBoxCentredOnWhite()
        {
            string source = RedPicture(200, 100);
            string saved = Temp(".png");
            // Both the static route and the property route must produce the same fitted PNG from
            // one 200×100 source.
            Lorbelio.Base.GetThumImages.GetThumImagesFromFile(100, 100, source, saved);
            AssertFittedAndCentred(saved, ImageFormat.Png);
            AssertFittedAndCentred(FromFile(typeof(Lorbelio.Controls.GetThumImages), source, 100, 100), ImageFormat.Png);
        }

        [Theory]
        [InlineData(typeof(Lorbelio.Base.GetThumImages))]
        [InlineData(typeof(Lorbelio.Controls.GetThumImages))]
        public void StreamIsFittedAndSavedAsJpegForAnUnknownExtension(Type getThumImages)
        {
            AssertFittedAndCentred(FromStream(getThumImages, RedPicture(200, 100), 100, 100, ".thumb"), ImageFormat.Jpeg);
        }

        [Theory]
        [InlineData(typeof(Lorbelio.Base.GetThumImages))]
        [InlineData(typeof(Lorbelio.Controls.GetThumImages))]
        public void WideSourceInAWideBoxIsShownWhole(Type getThumImages)
        {
            // A 400×100 source in a 200×100 box scales to 200×50 at rows 25 to 75, so row 10 is
            // padding and row 50 is red.
            using (var thumb = new Bitmap(FromFile(getThumImages, RedPicture(400, 100), 200, 100)))
            {
                Assert.True(thumb.GetPixel(100, 10).G > 200 && thumb.GetPixel(100, 50).G < 60);
            }
            // A 180×150 source is limited by height: 150 becomes 100 and 180 becomes 120, centred
            // from column 40 to 160. That leaves column 10 white and row 95 red.
            using (var thumb = new Bitmap(FromFile(getThumImages, RedPicture(180, 150), 200, 100)))
            {
                Assert.True(thumb.GetPixel(10, 50).G > 200 && thumb.GetPixel(100, 95).G < 60);
            }
            using (var thumb = new Bitmap(FromStream(getThumImages, RedPicture(400, 100), 200, 100, ".png")))
            {
                Assert.True(thumb.GetPixel(100, 10).G > 200);
            }
        }

        [Fact]
        public void ScaledPartKeepsTheSourceHeight()
        {
            string source = Temp(".png");
            using (var bitmap = new Bitmap(50, 100))
            {
                // Only the lower half of the 50×100 source is blue. The upper half stays
                // transparent.
                Graphics.FromImage(bitmap).FillRectangle(Brushes.Blue, 0, 50, 50, 50);
                bitmap.Save(source, ImageFormat.Png);
            }
            string saved = Temp(".png");
            var thumbs = new Lorbelio.Base.GetThumImages();
            thumbs.Width = 50;
            thumbs.Height = 100;
            thumbs.X = 0;
            thumbs.Y = 0;
            thumbs.ImgUrl = source;
            thumbs.SaveName = saved;
            // The check needs a red channel under 60 at (25, 95), near the bottom of the 50×100
            // output, where the source's lower half lies when its full height is kept.
            thumbs.DrawingThemeFromFile(0.5f, 1);
            using (var thumb = new Bitmap(saved))
            {
                Assert.True(thumb.GetPixel(25, 95).R < 60);
            }
        }

        [Theory]
        [InlineData(typeof(Lorbelio.Base.GetThumImages))]
        [InlineData(typeof(Lorbelio.Controls.GetThumImages))]
        public void ZeroSideFollowsTheOtherAndDoesNotEnlarge(Type getThumImages)
        {
            string source = RedPicture(200, 100);
            // A zero width follows the height: 50/100 scales the 200×100 source to 100×50.
            using (var thumb = new Bitmap(FromFile(getThumImages, source, 0, 50)))
            {
                Assert.Equal(new Size(100, 50), thumb.Size);
            }
            // Filling a width of 400 would enlarge the source, so it stays 200×100 and row 5 is
            // red with no padding.
            using (var thumb = new Bitmap(FromFile(getThumImages, source, 400, 0)))
            {
                Assert.Equal(new Size(200, 100), thumb.Size);
                Assert.True(thumb.GetPixel(100, 5).G < 60);
            }
        }
    }
}

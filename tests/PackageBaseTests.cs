/*
 * Round-trips 3000 random bytes through a part of a new .docx package for each of three
 * PackageBase classes, created via Activator and dynamic. The part is written as
 * /word/document.xml and read back as /Word/Document.xml, so lookup must ignore letter case. The
 * writer is ended and closed before the package is reopened read-only.
 */
using System;
using System.IO;
using Xunit;

namespace Lorbelio.Tests
{
    public class PackageBaseTests
    {
        [Theory]
        [InlineData(typeof(Lorbelio.DocxToWeb.PackageBase))]
        [InlineData(typeof(Lorbelio.Base.PackageBase))]
        [InlineData(typeof(Lorbelio.Controls.PackageBase))]
        public void PartWrittenFromStreamIsReadBackInAnyLetterCase(Type packageBase)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            byte[] content = new byte[3000];
            // Seed 1 makes the content the same on every run.
            new Random(1).NextBytes(content);

            dynamic writer = Activator.CreateInstance(packageBase, path, FileMode.Create);
            writer.CreatePart(new Uri("/word/document.xml", UriKind.Relative), "application/xml", new MemoryStream(content));
            writer.EndWriteTthddBase();
            writer.Clsoe();

            dynamic reader = Activator.CreateInstance(packageBase, path, FileMode.Open, FileAccess.Read, FileShare.Read);
            var read = new MemoryStream();
            ((Stream)reader.GetPartStream(new Uri("/Word/Document.xml", UriKind.Relative))).CopyTo(read);
            reader.Clsoe();
            File.Delete(path);
            Assert.Equal(content, read.ToArray());
        }
    }
}

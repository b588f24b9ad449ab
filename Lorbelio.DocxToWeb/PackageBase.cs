/*
 * Wraps a System.IO.Packaging Package opened from a stream or a file, and holds the state of one
 * part operation in fields: part URI, content type, source stream and target stream. Writing runs
 * CreatePart, which opens the new part's stream and hands it to CopyStream; CopyStream fills it
 * from the source and then clears all four fields. Reading runs GetPartStream, which leaves the
 * part's stream in TthddBaseStream. The package stays open until Dispose or Clsoe, and
 * EndWriteTthddBase flushes pending writes.
 */
namespace Lorbelio.DocxToWeb
{
    using System;
    using System.IO;
    using System.IO.Packaging;

    public class PackageBase:IDisposable
    {
        Stream targetStream;
        Stream tthddBaseStream;
        /// <summary>
        /// 获取或设置ContentType
        /// </summary>
        string contentType;
        /// <summary>
        /// 获取或设置Part.Uri属性
        /// </summary>
        Uri partUri;
        Package package;

        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }

        public Stream TthddBaseStream
        {
            get { return tthddBaseStream; }
        }

        public Uri PartUri
        {
            get { return partUri; }
            set { partUri = value; }
        }

        public PackageBase(System.IO.Stream baseStream,System.IO.FileMode fileMode)
        {
            package = Package.Open(baseStream, fileMode);
        }

        public PackageBase(string path, FileMode fileMode)
        {
            package = Package.Open(path, fileMode);
        }

        public PackageBase(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare) 
        {
            package = Package.Open(path, fileMode,fileAccess,fileShare);
        }

        /// <summary>
        /// Needs partUri, contentType and a source stream set first; TthddBaseStream has no setter,
        /// so the source comes from the three-argument overload or an earlier GetPartStream.
        /// </summary>
        public void CreatePart()
        {
            var part = package.CreatePart(partUri, contentType);
            targetStream = part.GetStream();
            CopyStream();                       
        }

        public void CreatePart(Uri partUri, string contentType)
        {
            this.partUri = partUri;
            this.contentType = contentType;
            CreatePart();
        }

        public void CreatePart(Uri partUri, string contentType,System.IO.Stream sourceStream) 
        {
            this.partUri = partUri;
            this.contentType = contentType;
            this.tthddBaseStream = sourceStream;
            CreatePart();
        }

        public void CopyStream()
        {
            // The source must be seekable, and copying always starts at its beginning whatever was
            // read before.
            tthddBaseStream.Position = 0;
            int bufferSize = 1024;
            int readerByteCount;
            var buffer =new byte[bufferSize];
            // A 2500-byte source is read as 1024, 1024 and 452 bytes, then a read of 0 ends the
            // loop after a zero-length write.
            do
            {
                readerByteCount =tthddBaseStream.Read(buffer, 0, bufferSize);
                targetStream.Write(buffer, 0, readerByteCount);
            } while (readerByteCount > 0 );
            // The fields are only set to null, not disposed, so each later CreatePart needs its
            // URI, content type and source supplied again.
            DisposeMemberVariable();
        }

        public void CopyStream(Stream sourceStream, Stream targetStream)
        {
            this.tthddBaseStream = sourceStream;
            this.targetStream = targetStream;
            CopyStream();
        }

        public void EndWriteTthddBase()
        {
            package.Flush();
        }

        public void Clsoe()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            DisposeMemberVariable();
            package.Close();
            package = null;
        }

        private void DisposeMemberVariable()
        {
            tthddBaseStream = null;
            targetStream = null;
            partUri = null;
            contentType = null;
        }

        /// <summary>
        /// Uses the partUri already stored; Package.GetPart throws if the package has no part at
        /// that URI.
        /// </summary>
        public void GetPartStream()
        {
            PackagePart part = package.GetPart(partUri);
            tthddBaseStream = part.GetStream();
        }

        /// <summary>
        /// The returned stream also stays in TthddBaseStream, where a following CreatePart(Uri,
        /// string) would use it as its source.
        /// </summary>
        public Stream GetPartStream(Uri partUri) {
            this.partUri = partUri;
            this.GetPartStream();
            return tthddBaseStream; 
        }
    }
}

/*
 * Wraps an Open Packaging Conventions package, the zip format .docx uses, to write and read parts.
 * After a constructor opens the package, CreatePart copies a source stream into a new part at
 * PartUri with ContentType, and GetPartStream opens an existing part for reading. These paths
 * share fields for the part URI, content type and source and target streams, which each copy
 * clears. Closing the package comes after part streams are done with.
 */
using System;
using System.IO;
using System.IO.Packaging;

namespace Lorbelio.Base
{
    /// <summary>
    /// 制作zip方便
    /// </summary>
    public class PackageBase:IDisposable
    {
        private Stream targetStream;

        private Stream packageBaseStream;
        /// <summary>
        /// 源Stream
        /// </summary>
        public Stream PackageBaseStream
        {
            get
            {
                return packageBaseStream;
            }
        }
        private Uri partUri;
        /// <summary>
        /// 包中的Uri
        /// </summary>
        public Uri PartUri
        {
            get { return partUri; }
            set { this.partUri = value; }
        }
        private string contentType;
        /// <summary>
        /// 类型
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }
        System.IO.Packaging.Package package;


        public PackageBase(Stream baseStream,FileMode fileMode)
        {
            package = Package.Open(baseStream, fileMode);
        }

        /// <summary>
        /// 打开一个指定的文件,默认读写,不共享
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileMode"></param>
        public PackageBase(string path, System.IO.FileMode fileMode)
        {
            package = Package.Open(path, fileMode);
        }
        /// <summary>
        /// 打开一个指定的文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileMode"></param>
        /// <param name="fileAccess"></param>
        /// <param name="fileShare"></param>
        public PackageBase(string path, System.IO.FileMode fileMode, System.IO.FileAccess fileAccess, System.IO.FileShare fileShare)
        {
            package = Package.Open(path, fileMode, fileAccess, fileShare);
        }


        //创建包部
        public void CreatePart()
        {
            // The source must already be in packageBaseStream, supplied by the three-argument
            // overload or an earlier GetPartStream; each copy clears it.
            PackagePart m_PackagePart = package.CreatePart(partUri, contentType);
            targetStream = m_PackagePart.GetStream();
            CopyStream();
        }

        public void CreatePart(Uri partUri,string contentType)
        {
            this.partUri = partUri;
            this.contentType = contentType;
            CreatePart();
        }

        public void CreatePart(Uri partUri, string contentType, System.IO.Stream sourceStream)
        {
            this.partUri = partUri;
            this.contentType = contentType;
            packageBaseStream = sourceStream;
            CreatePart();
        }



        /// <summary>
        /// Copies in 1024-byte chunks until Read returns 0, so the last pass writes zero bytes; the
        /// source must be seekable, since its Position is reset first.
        /// </summary>
        void CopyStream()
        {
            //Steam写入前必须为0
            packageBaseStream.Position = 0;

            int size=1024;
            int count;
            byte[] buffer = new byte[size];
            do
            {
                count = packageBaseStream.Read(buffer, 0, size);
                targetStream.Write(buffer, 0,count);
            } while (count > 0);
            // Only the references are cleared; neither stream is closed here, and the part URI and
            // content type are reset too.
            DisposeMemberVariable();
        }


        //复制Stream
        public void CopyStream(System.IO.Stream sourceStream, System.IO.Stream targetStream)
        {
            // Shares the fields with CreatePart, so it also clears any PartUri and ContentType set
            // beforehand.
            packageBaseStream = sourceStream;
            this.targetStream = targetStream;
            CopyStream();
        }

        /// <summary>
        /// Flush writes pending part data to the underlying file or stream without closing the
        /// package.
        /// </summary>
        public void EndWriteTthddBase()
        {
            package.Flush();
        }

        public void Clsoe()
        {
            Dispose();
        }

        #region IDisposable 成员

        public void Dispose()
        {
            DisposeMemberVariable();
            package.Close();
            package = null;
        }

        #endregion


        //清理现有的分配
        private void DisposeMemberVariable()
        {
            packageBaseStream = null;
            targetStream = null;
            partUri = null;
            contentType = null;
        }


        public void GetPartStream()
        {
            // GetPart throws when no part exists at partUri.
            PackagePart m_packagePart = package.GetPart(partUri);
            packageBaseStream = m_packagePart.GetStream();
        }

        /// <summary>
        /// The returned stream belongs to the package, so it must be read before the package is
        /// closed.
        /// </summary>
        public Stream GetPartStream(Uri partUri)
        {
            this.partUri = partUri;
            GetPartStream();
            return packageBaseStream;
        }

    }
}

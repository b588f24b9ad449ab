/*
 * Wraps a System.IO.Packaging package, the zip container used by .docx, for reading and writing
 * parts. GetPartStream(Uri) stores the URI, fetches the part and returns its stream, which also
 * stays in PackageBaseStream. The three-argument CreatePart creates a part and copies a source
 * stream into it, then clears the working fields. EndWriteTthddBase flushes and Clsoe or Dispose
 * closes the package. The argument-free overloads depend on fields set by earlier setters or
 * calls.
 */
using System;
using System.IO.Packaging;
using System.IO;

namespace Lorbelio.Controls
{
    /// <summary>
    /// 压缩包操作类
    /// </summary>
    public class PackageBase : IDisposable
    {
        /// <summary>
        /// Destination of the current copy; cleared after each copy.
        /// </summary>
        Stream targetStream;

        /// <summary>
        /// Holds either the source for a copy or the last stream fetched by GetPartStream.
        /// </summary>
        Stream packageBaseStream;

        string contentType;
        /// <summary>
        /// 包内容类型
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }

        /// <summary> 
        /// 创建的从zip流对象 
        /// </summary> 

        public Stream PackageBaseStream
        {
            get { return packageBaseStream; }
        }

        Uri partUri;

        /// <summary>
        /// Set to null by Dispose, so any later call on this object, a second Dispose included,
        /// throws NullReferenceException.
        /// </summary>
        Package package;

        /// <summary>
        /// 获取或设置Package.Parrt 的URL
        /// </summary>
        public Uri PartUri
        {
            get { return partUri; }
            set { partUri = value; }
        }
        #region 构造

        public PackageBase(Stream baseStream, FileMode fileMode)
        {
            package = Package.Open(baseStream, fileMode);
        }

        public PackageBase(string path, FileMode fileMode)
        {
            package = Package.Open(path, fileMode);
        }

        /// <summary>
        /// Allows read-only opening with shared reads, as the web code uses it.
        /// </summary>
        public PackageBase(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            package = Package.Open(path, fileMode, fileAccess, fileShare);
        }
        #endregion


        #region CreatePart

        /// <summary>
        /// Needs PartUri, ContentType and a source in PackageBaseStream already set.
        /// </summary>
        public void CreatePart()
        {
            PackagePart part = package.CreatePart(this.partUri, contentType);
            targetStream = part.GetStream();
            CopyStream();
        }

        /// <summary>
        /// 创建一个压缩包Part部分
        /// </summary>
        /// <param name="partUri"></param>
        /// <param name="contentType"></param>
        public void CreatePart(Uri partUri, string contentType)
        {
            this.partUri = partUri;
            this.contentType = contentType;
            CreatePart();
        }

        /// <summary>
        /// 创建一个压缩包Part部分
        /// </summary>
        /// <param name="partUri"></param>
        /// <param name="contentType"></param>
        /// <param name="sourceStream"></param>
        public void CreatePart(Uri partUri, string contentType, Stream sourceStream)
        {
            this.partUri = partUri;
            this.contentType = contentType;
            packageBaseStream = sourceStream;
            CreatePart();
        }
        #endregion

        private void CopyStream()
        {
            // Rewinding copies the whole source regardless of its position, so the source must be
            // seekable.
            packageBaseStream.Position = 0;
            int bufferSize = 1024;
            int read;
            byte[] buffer = new byte[bufferSize];
            // The final Read returns 0 and writes nothing; the loop stops after that empty write.
            do
            {
                read = packageBaseStream.Read(buffer, 0, bufferSize);
                targetStream.Write(buffer, 0, read);
            }
            while (read > 0);
            // The source, part URI and content type are dropped here, so each new part needs them
            // set again.
            DisposeMemberVariable();
        }
        /// <summary>
        /// 复制流
        /// </summary>
        /// <param name="sourceStream"></param>
        /// <param name="targetStream"></param>
        public void CopyStream(Stream sourceStream, Stream targetStream)
        {
            packageBaseStream = sourceStream;
            this.targetStream = targetStream;
            // Works on any two streams, not only package parts, and also clears PartUri and
            // ContentType afterwards.
            CopyStream();
        }

        /// <summary>
        /// 完成当前资源部分创建，必须调用
        /// </summary>
        public void EndWriteTthddBase()
        {
            package.Flush();
        }
        /// <summary>
        /// 关闭当前压缩包操作留
        /// </summary>
        public void Clsoe()
        {
            Dispose();
        }
        #region IDisposable 成员

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Stream references are only dropped, not disposed; closing the package is the one
            // release done here.
            DisposeMemberVariable();
            package.Close();
            package = null;
        }

        /// <summary>
        /// 释放部分成员变量
        /// </summary>
        private void DisposeMemberVariable()
        {
            packageBaseStream = null;
            targetStream = null;
            partUri = null;
            contentType = null;
        }
        #endregion

        /// <summary>
        /// 获取一个资源流(需设置：PartUri)
        /// </summary>
        public void GetPartStream()
        {
            // Package.GetPart throws when no part has this URI, including when PartUri is null.
            PackagePart part = package.GetPart(partUri);
            packageBaseStream = part.GetStream();
        }

        /// <summary>
        /// 获取一个资源流
        /// </summary>
        public Stream GetPartStream(Uri partUri)
        {
            this.partUri = partUri;
            GetPartStream();
            return packageBaseStream;
        }
    }
}

/*
 * Declares the file and directory operations a platform supplies: existence checks, whole-file
 * reads and writes as text, lines, bytes or a stream, deletion and creation, listing a folder's
 * child directories or files, and MapPath, which maps a virtual path to a returned string.
 */
using System.Collections.Generic;
using System.IO;

namespace PlatformTools.FileSystem
{
    /// <summary>
    /// File access relative to the platform's folder for this app.
    /// </summary>
    public interface IFileManager
    {
        bool FileExist(string fileName);
        bool DirectoryExist(string directory);
        string ReadAllText(string fileName);
        string[] ReadAllLines(string fileName);
        byte[] ReadAllBytes(string fileName);
        /// <summary>
        /// The caller receives a Stream and, as with any Stream, should dispose it when done.
        /// </summary>
        Stream ReadStream(string fileName);
        void WriteAllLines(string fileName, string[] lines);
        void WriteAllText(string fileName, string text);
        void WriteAllBytes(string fileName, byte[] buffer);
        void WriteStream(string fileName, Stream buffer);
        void DeleteFile(string fileName);
        void DeleteDirectory(string directory);
        void CreateDirectory(string directory);
        string MapPath(string virtualPath);
        IEnumerable<string> EnumerateDirectories(string parent);
        IEnumerable<string> EnumerateFiles(string parent);
    }
}

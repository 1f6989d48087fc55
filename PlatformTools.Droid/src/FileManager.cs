/*
 * Maps caller paths onto a public external storage folder and runs file and directory operations
 * there through System.IO. Every method passes its path through MapPath first. Callers may
 * therefore give either a path relative to that folder or a full path returned by the enumeration
 * methods. Read methods return null for a missing file instead of throwing, and write methods
 * create or overwrite the file.
 */
using System.Collections.Generic;
using System.IO;
using Android.OS;
using PlatformTools.FileSystem;

namespace PlatformTools.Droid
{
    public class FileManager : IFileManager
    {
        /// <summary>
        /// Directory type name passed to Environment.GetExternalStoragePublicDirectory on every
        /// MapPath call.
        /// </summary>
        private readonly string externalDir;
        public FileManager(string externalDir)
        {
            this.externalDir = externalDir;
        }

        public bool FileExist(string fileName)
        {
            var filePath = MapPath(fileName);

            return File.Exists(filePath);
        }

        public bool DirectoryExist(string directory)
        {
            var filePath = MapPath(directory);

            return Directory.Exists(filePath);
        }

        public string ReadAllText(string fileName)
        {
            if (!FileExist(fileName))
                return null;

            return File.ReadAllText(MapPath(fileName));
        }

        public string[] ReadAllLines(string fileName)
        {
            if (!FileExist(fileName))
                return null;

            return File.ReadAllLines(MapPath(fileName));
        }

        public byte[] ReadAllBytes(string fileName)
        {
            if (!FileExist(fileName))
                return null;

            return File.ReadAllBytes(MapPath(fileName));
        }

        public System.IO.Stream ReadStream(string fileName)
        {
            if (!FileExist(fileName))
                return null;

            // The caller owns the returned stream, which is opened read-write, and must dispose
            // it.
            return File.Open(MapPath(fileName), FileMode.Open, FileAccess.ReadWrite);
        }

        public void WriteAllLines(string fileName, string[] lines)
        {
            File.WriteAllLines(MapPath(fileName), lines);
        }

        public void WriteAllText(string fileName, string text)
        {
            File.WriteAllText(MapPath(fileName), text);
        }

        public void WriteAllBytes(string fileName, byte[] buffer)
        {
            File.WriteAllBytes(MapPath(fileName), buffer);
        }

        public void WriteStream(string fileName, System.IO.Stream buffer)
        {
            // The whole source, from its current position, is buffered in memory and then written
            // in one go, overwriting any existing file.
            var stream = new MemoryStream();
            buffer.CopyTo(stream);
            stream.Position = 0;
            WriteAllBytes(fileName, stream.ToArray());
        }

        public void DeleteFile(string fileName)
        {
            // File.Delete does not throw when the file is absent.
            File.Delete(MapPath(fileName));
        }

        public void DeleteDirectory(string directory)
        {
            // Deletes recursively, including all files and subfolders, and skips a missing
            // directory.
            if (DirectoryExist(directory))
                Directory.Delete(MapPath(directory), true);
        }

        public void CreateDirectory(string directory)
        {
            if (!DirectoryExist(directory))
                Directory.CreateDirectory(MapPath(directory));
        }

        public string MapPath(string virtualPath)
        {
            var documents = Environment.GetExternalStoragePublicDirectory(externalDir)
                .ToString();


            // A path that already starts with the root is returned unchanged, so mapping a full
            // path again does not double the prefix.
            if (virtualPath.StartsWith(documents))
                return virtualPath;

            // No separator is added: with root "/storage/emulated/0/Documents", "/notes.txt" maps
            // to "/storage/emulated/0/Documents/notes.txt", so relative paths should begin with
            // "/".
            return documents + virtualPath;
        }

        public IEnumerable<string> EnumerateDirectories(string parent)
        {
            // Results are full paths, which MapPath accepts back unchanged.
            return Directory.EnumerateDirectories(MapPath(parent));
        }

        public IEnumerable<string> EnumerateFiles(string parent)
        {
            return Directory.EnumerateFiles(MapPath(parent));
        }
    }
}

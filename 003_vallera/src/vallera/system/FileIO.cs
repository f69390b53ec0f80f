using System;
using System.IO;
using System.Xml;

namespace vallera.system
{
    /// <summary>
    /// Plain file access for the element store. A missing folder lists as empty and is created
    /// when a file is written into it. Names are matched without regard to letter case, as the
    /// callers expect (Instantiate("Common") reads common.xml).
    /// </summary>
    public class FileIO
    {
        private static FileIO instance = new FileIO();

        public static FileIO GetFileIO()
        {
            return instance;
        }

        public string[] GetFiles(string folder, string ext)
        {
            if (!Directory.Exists(folder)) return new string[0];
            return Directory.GetFiles(folder, "*." + ext);
        }

        public bool ExistsFile(string path)
        {
            return File.Exists(Existing(path));
        }

        public bool DeleteFile(string path)
        {
            path = Existing(path);
            if (!File.Exists(path)) return false;
            File.Delete(path);
            return true;
        }

        public byte[] ReadFile(string path)
        {
            return File.ReadAllBytes(Existing(path));
        }

        public bool ReadFile(string path, XmlDocument doc)
        {
            path = Existing(path);
            if (!File.Exists(path)) return false;
            doc.Load(path);
            return true;
        }

        /// <summary>
        /// The file of that name in any letter case, or path itself when there is none.
        /// </summary>
        private static string Existing(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (File.Exists(path) || !Directory.Exists(folder)) return path;
            foreach (string file in Directory.GetFiles(folder))
            {
                if (string.Equals(Path.GetFileName(file), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)) return file;
            }
            return path;
        }

        public void WriteFile(string path, byte[] bytes)
        {
            CreateFolderOf(path);
            File.WriteAllBytes(path, bytes);
        }

        public bool WriteFile(string path, XmlDocument doc)
        {
            CreateFolderOf(path);
            doc.Save(path);
            return true;
        }

        private static void CreateFolderOf(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (folder.Length > 0) Directory.CreateDirectory(folder);
        }
    }
}

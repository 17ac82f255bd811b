using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CallaDor
{
    /// <summary>
    /// The recently used project files, most recent first, kept in a text file (one path a line)
    /// beside the licence information in Documents\Renledex Software\CallaDor.
    /// </summary>
    public class MRUList
    {
        /// <summary>
        /// The most files the list keeps; an older one drops off the end.
        /// </summary>
        public const int MaxFiles = 10;

        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            "Renledex Software", "CallaDor", "MRUList.txt");

        public List<string> Files { get; private set; } = new List<string>();

        public void ReadMRUListFromFile()
        {
            Files = File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Where(f => f.Length > 0).Take(MaxFiles).ToList()
                : new List<string>();
        }

        /// <summary>
        /// Puts the file at the top of the list, once, and writes the list out.
        /// </summary>
        public void AddFileToMRUList(string fileName)
        {
            Files.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase));
            Files.Insert(0, fileName);
            if (Files.Count > MaxFiles)
                Files.RemoveRange(MaxFiles, Files.Count - MaxFiles);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Files);
        }
    }
}

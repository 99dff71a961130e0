// Stand-in for ComponentOne's C1.C1Zip.C1ZipFile: the members the app calls, handed on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace C1.C1Zip
{
    public class C1ZipEntryCollection
    {
        internal ZipArchive archive;

        public int Count => archive.Entries.Count;

        public void Add(string fileName) => archive.CreateEntryFromFile(fileName, Path.GetFileName(fileName));

        public void ExtractFolder(string path)
        {
            Directory.CreateDirectory(path);
            foreach (var e in archive.Entries)
            {
                var dest = Path.Combine(path, e.FullName);
                if (e.FullName.EndsWith("/")) { Directory.CreateDirectory(dest); continue; }
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                e.ExtractToFile(dest, true);
            }
        }
    }

    public class C1ZipFile
    {
        public C1ZipEntryCollection Entries { get; } = new C1ZipEntryCollection();

        /// <summary>
        /// Opens read-only, so Add after Open throws here, unlike C1Zip.
        /// </summary>
        public void Open(string fileName) => Entries.archive = ZipFile.Open(fileName, ZipArchiveMode.Read);

        public void Create(string fileName)
        {
            if (File.Exists(fileName)) File.Delete(fileName);
            Entries.archive = ZipFile.Open(fileName, ZipArchiveMode.Create);
        }

        public void Close()
        {
            Entries.archive?.Dispose();
            Entries.archive = null;
        }
    }
}

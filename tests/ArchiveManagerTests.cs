/*
 * Exercises ArchiveManager end to end on real files: each test packs a small source tree into a
 * password-protected archive, then unpacks it, validates input or cancels. xUnit builds a fresh
 * instance for every test, so the constructor creates the tree in a private temporary folder and
 * Dispose deletes that whole folder afterwards. The progress callback is the only view into the
 * manager's work. Tests either collect its (kind, value) reports or call Cancel from inside it,
 * which is why one manager variable is declared before its own callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using SecureArchiver;
using Xunit;

namespace Tests
{
    public class ArchiveManagerTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance ("N" gives 32 hex digits with no hyphens) keeps tests that run
        /// side by side from sharing files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "esa-" + Guid.NewGuid().ToString("N"));
        private readonly string source;
        private readonly string archive;

        public ArchiveManagerTests()
        {
            source = Path.Combine(root, "src");
            archive = Path.Combine(root, "a.esa");
            // Creating the deepest folder also creates src and src/sub, so the three files below
            // cover a top-level file, a nested one and a doubly nested one.
            Directory.CreateDirectory(Path.Combine(source, "sub", "deep"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "日本語 text");
            byte[] big = new byte[200000];
            // A fixed seed makes the 200000-byte file identical on every run, so a failure can be
            // reproduced.
            new Random(1).NextBytes(big);
            File.WriteAllBytes(Path.Combine(source, "sub", "big.bin"), big);
            File.WriteAllBytes(Path.Combine(source, "sub", "deep", "empty.txt"), new byte[0]);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void PackAndUnpackGiveBackTheSameFiles()
        {
            var reports = new List<KeyValuePair<MessageKind, object>>();
            ProgressCallback record = (kind, value) => reports.Add(new KeyValuePair<MessageKind, object>(kind, value));
            new ArchiveManager(record).SaveArchive(source, archive, "secret");
            string target = Path.Combine(root, "out");
            Directory.CreateDirectory(target);
            new ArchiveManager(record).ExtractArchive(target, archive, "secret");

            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // Turns each source path into its path under target: the +1 skips the separator
                // after source, so ".../src/sub/big.bin" becomes "sub/big.bin" joined to target.
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(copy));
            }
            // The file name is reported relative to the source folder with a forward slash,
            // whatever the platform separator.
            Assert.Contains(reports, r => r.Key == MessageKind.ShowMessageInfo && (string)r.Value == "sub/big.bin");
            Assert.All(reports.FindAll(r => r.Key == MessageKind.ShowFileBar || r.Key == MessageKind.ShowTotalBar),
                r => Assert.InRange((int)r.Value, 0, 100));
            // Both bars stay within 0 to 100, and the last total-bar report must reach exactly
            // 100.
            Assert.Equal(100, (int)reports.FindLast(r => r.Key == MessageKind.ShowTotalBar).Value);
        }

        [Fact]
        public void WrongPasswordEndsInCryptographicException()
        {
            // The second password differs only in case, so the archive opens no further than
            // decryption, which must fail.
            new ArchiveManager((kind, value) => { }).SaveArchive(source, archive, "secret");
            Assert.Throws<CryptographicException>(() =>
                new ArchiveManager((kind, value) => { }).ExtractArchive(root, archive, "Secret"));
        }

        [Theory]
        [InlineData("", "a.esa", "pw")]
        [InlineData("missing", "a.esa", "pw")]
        [InlineData("src", "", "pw")]
        [InlineData("src", "a.esa", "")]
        public void ValidateInputRefusesMissingInput(string folder, string name, string password)
        {
            string message = "";
            // An empty folder name stays empty instead of becoming root itself. The four cases
            // each blank out or point away one input.
            string path = folder == "" ? "" : Path.Combine(root, folder);
            Assert.False(new ArchiveManager((kind, value) => { }).ValidateInput(path, name, password, ref message));
            Assert.NotEqual("", message);
            // The same message variable is reused, which shows a previous failure text doesn't
            // stop valid input from passing.
            Assert.True(new ArchiveManager((kind, value) => { }).ValidateInput(source, archive, "pw", ref message));
        }

        [Fact]
        public void CancelStopsPackingAndUnpackingAndLeavesNoPartialFile()
        {
            ArchiveManager manager = null;
            // Cancel is called on the first file-name report, so packing stops before anything is
            // finished.
            manager = new ArchiveManager((kind, value) => { if (kind == MessageKind.ShowMessageInfo) manager.Cancel(); });
            Assert.Throws<CancelledException>(() => manager.SaveArchive(source, archive, "secret"));
            // A cancelled pack must remove the archive it had begun.
            Assert.False(File.Exists(archive));

            // 展開: big.bin の途中でキャンセルしても一時ファイルを残さない
            new ArchiveManager((kind, value) => { }).SaveArchive(source, archive, "secret");
            string target = Path.Combine(root, "out");
            Directory.CreateDirectory(target);
            // Cancels only once a file bar is strictly between 0 and 100, so the cut lands inside
            // a file's data rather than between files.
            manager = new ArchiveManager((kind, value) => { if (kind == MessageKind.ShowFileBar && (int)value > 0 && (int)value < 100) manager.Cancel(); });
            Assert.Throws<CancelledException>(() => manager.ExtractArchive(target, archive, "secret"));
            Assert.Empty(Directory.GetFiles(target, "*.tmp", SearchOption.AllDirectories));
        }
    }
}

// Stand-in of the phone (the console host that runs the app headless): the app's isolated storage, a folder on
// disk. Xamarin.Forms takes it for UriImageSource's image cache as soon as an image has a web address.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace DalriRa.Host
{
    sealed class IsolatedStore : IIsolatedStorageFile
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "dalrira-phone-store");

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));

        string Full(string path) => Path.Combine(root, path);
    }
}

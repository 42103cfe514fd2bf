// Stand-in of MonkeyCache.FileStore written for this app's headless host.
using System;

namespace MonkeyCache
{
    public interface IBarrel
    {
        void Add<T>(string key, T data, TimeSpan expireIn);

        T Get<T>(string key);

        bool IsExpired(string key);

        void Empty(params string[] keys);

        void EmptyAll();
    }
}

// Stand-in for Unity's Addressables: the host registers the game's assets under their keys, and a
// load gives the asset registered under its key, or null for an unknown key.
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<object, Object> assets = new Dictionary<object, Object>();

        // For the host: what the game's content catalog holds under this key.
        public static void Register(object key, Object asset) => assets[key] = asset;

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            assets.TryGetValue(key, out var asset);
            return new AsyncOperationHandle<TObject>((TObject)(object)asset);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        private readonly TObject result;

        public AsyncOperationHandle(TObject result)
        {
            this.result = result;
        }

        public TObject WaitForCompletion() => result;
    }
}

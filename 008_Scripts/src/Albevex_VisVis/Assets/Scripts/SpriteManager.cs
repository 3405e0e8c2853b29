/*
 * Loads images from resource files into textures and sprites, caching them by ID under a memory
 * budget counted in kilobytes. A lookup returns the cached sprite if there is one. Otherwise the
 * cache is trimmed, the file is read and decoded, the cache is trimmed again to make room for the
 * new texture, and the new entry is added. Trimming evicts auto-unload entries, largest first,
 * until the total fits or none are left. Evicted or unloaded sprites and textures are destroyed,
 * so callers must not keep using them.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class SpriteManager
{
    public long MemorySizeLimit { get; set; }
    public int FileMemorySizeLimit { get; set; }

    /// <summary>
    /// A cache entry; MemorySize is the texture's estimated size in KB, and only entries with
    /// AllowAutoUnload can be evicted by trimming.
    /// </summary>
    private class Item
    {
        public string ID { get; set; }
        public Texture2D Texture { get; set; }
        public Sprite Sprite { get; set; }
        public long MemorySize { get; set; } = 0;
        public bool AllowAutoUnload { get; set; }
    }
    private List<Item> _items = new List<Item>();
    public SpriteManager()
    {
        // The later assignment wins: 512 * 1024 KB, that is 512 MB as measured by GetMemorySize.
        MemorySizeLimit = 100 * 1024; //100mb
        MemorySizeLimit = 512 * 1024; //512mb

        FileMemorySizeLimit = 50 * 1024; //50mb
        FileMemorySizeLimit = int.MaxValue;
    }

    public void UnloadSprite(string id)
    {
        if (string.IsNullOrEmpty(id))
        { return; }

        // Find returns null for an unknown ID, and the private overload ignores null.
        UnloadSprite(_items.Find((x) => (x.ID == id)));
    }
    public void UnloadSprites(ICollection<string> ids)
    {
        foreach (var id in ids)
        { UnloadSprite(id); }
    }

    public void UnloadSprite(Sprite sprite)
    {
        if (sprite == null)
        { return; }

        UnloadSprite(_items.Find((x) => (x.Sprite == sprite)));
    }
    private void UnloadSprite(Item item)
    {
        if (item == null)
        { return; }

        DestroyItem(item, true);
    }

    public Sprite GetSprite(string id, bool allowAutoUnload)
    {
        if (id == null)
        { return null; }

        Sprite result = null;

        // A cache hit returns without reading the file or trimming.
        Item item = _items.Find((x) => ((x.ID == id)));
        if (item != null)
        { return item.Sprite; }

        ClearItems();

        string path = ResourceManager.GetResourceFilePath(id);
        if (File.Exists(path))
        {
            byte[] bytes = null;

            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { Debug.LogError("[SpriteManager.GetSprite] Exception: " + e.Message); }

            if (bytes != null)
            {
                // LoadImage replaces the 2x2 placeholder size with the decoded image's dimensions.
                Texture2D tex = new Texture2D(2, 2);
                ImageConversion.LoadImage(tex, bytes);

                // A texture larger than the whole budget is never cached; it is destroyed and null
                // is returned.
                if (GetMemorySize(tex) > MemorySizeLimit)
                {
                    UnityEngine.Object.Destroy(tex);
                    return null;
                }
                // Trims again with the new texture's size included, so the cache plus the new
                // entry fits the limit when enough auto-unload entries exist.
                ClearItems(GetMemorySize(tex));

                // The sprite covers the full texture and has a centered pivot.
                result = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                if (result != null)
                {
                    _items.Add(
                        new Item
                        {
                            ID = id,
                            Sprite = result,
                            Texture = tex,
                            MemorySize = GetMemorySize(tex),
                            AllowAutoUnload = allowAutoUnload
                        }
                    );
                }
            }
        }

        // The result is also null when the file is missing or cannot be read.
        return result;
    }
    /// <summary>
    /// Coroutine form of GetSprite with the same steps, yielding a frame after each trim; the
    /// callback is invoked exactly once on every path, with null on failure.
    /// </summary>
    public IEnumerator GetSprite(string id, bool allowAutoUnload, Action<Sprite> callback)
    {
        if (id == null)
        {
            callback.Invoke(null);
            yield break;
        }

        Sprite sprite = null;

        Item item = _items.Find((x) => ((x.ID == id)));
        if (item != null)
        {
            callback.Invoke(item.Sprite);
            yield break;
        }

        ClearItems();
        yield return null;

        string path = ResourceManager.GetResourceFilePath(id);
        if (File.Exists(path))
        {
            byte[] bytes = null;

            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { Debug.LogError("[SpriteManager.GetSprite] Exception: " + e.Message); }

            if (bytes != null)
            {
                Texture2D tex = new Texture2D(2, 2);
                ImageConversion.LoadImage(tex, bytes);

                long size = GetMemorySize(tex);
                if (size > MemorySizeLimit)
                {
                    UnityEngine.Object.Destroy(tex);
                    callback.Invoke(null);
                    yield break;
                }

                ClearItems(size);
                yield return null;

                sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                if (sprite != null)
                {
                    _items.Add(
                        new Item()
                        {
                            ID = id,
                            Sprite = sprite,
                            Texture = tex,
                            MemorySize = GetMemorySize(tex),
                            AllowAutoUnload = allowAutoUnload
                        }
                    );
                }
            }
        }

        callback.Invoke(sprite);
    }

    public void ClearSpriteMap()
    {
        foreach (var item in _items)
        {
            // Entries are not removed inside the loop, because changing a list during foreach
            // throws; the list is cleared afterwards instead.
            DestroyItem(item, false);
        }
        _items.Clear();
    }
    private void DestroyItem(Item item, bool removeFromList)
    {
        if (item == null)
        { return; }

        if (item.Sprite != null)
        { UnityEngine.Object.Destroy(item.Sprite); }

        if (item.Texture != null)
        { UnityEngine.Object.Destroy(item.Texture); }

        if (removeFromList)
        { _items.Remove(item); }
    }
    private void ClearItems(long additionalSize = 0)
    {
        if (_items.Count == 0)
        { return; }

        long totalSize = GetMemorySize(_items) + additionalSize;
        if (totalSize <= MemorySizeLimit)
        { return; }

        // Sorted by descending MemorySize, so the scan below evicts the largest auto-unload entry
        // first.
        _items.Sort((x, y) => (-x.MemorySize.CompareTo(y.MemorySize)));

        // For example, with a limit of 524288 KB, entries of 300000 (auto) and 200000 (not auto),
        // and a new 100000: the total is 600000, evicting 300000 leaves 300000, and the loop
        // stops. If only non-auto entries remain, the loop exits still over the limit.
        while (totalSize > MemorySizeLimit)
        {
            Item item = null;

            foreach (var it in _items)
            {
                if (it.AllowAutoUnload)
                {
                    item = it;
                    break;
                }
            }

            if (item == null)
            {
                break;
            }

            DestroyItem(item, true);
            totalSize -= item.MemorySize;
        }
    }

    private long GetMemorySize(List<Item> items)
    {
        if (DotNetHelper.NullOrEmptyGeneric(items))
        { return 0; }

        return items.Sum((x) => (x.MemorySize));
    }
    private long GetMemorySize(Texture2D texture)
    {
        if (texture == null)
        { return 0; }

        // Counts 4 bytes per pixel and converts to KB, so 1024x1024 gives 4096.
        return texture.width * texture.height * 4 / 1024;
    }
}

/*
 * Loads image files from disk into textures and sprites and caches them by ID. It tracks each
 * texture's estimated size so the cache can stay under a memory limit. Both GetSprite variants
 * return a cached sprite at once; otherwise they read the file, reject a texture larger than the
 * whole limit, evict entries to make room and store the new one. The coroutine form spreads this
 * work over frames and reports through a callback. Only entries marked for auto-unload are evicted
 * by size; the others stay until they are unloaded by ID or sprite, or until ClearSpriteMap
 * destroys everything.
 */
namespace NordaVan.CoreOne4All.GUI {
    using NordaVan.TCore.TUtilities.TStatic;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;

    public class SpriteManager {

        class Item {
            public string ID { get; set; }
            public Texture2D Texture { get; set; }
            public Sprite Sprite { get; set; }
            public long MemorySize { get; set; }
            public bool AllowAutoUnload { get; set; }
        }

        /// <summary>
        /// Measured in the units of GetMemorySize, which are whole kilobytes. The default 524288
        /// therefore allows about 512 MB of decoded textures.
        /// </summary>
        public long MemorySizeLimit { get; set; }
        public int FileMemorySizeLimit { get; set; }
        List<Item> _items = new List<Item>();

        public SpriteManager() {
            MemorySizeLimit = 524288L;
            FileMemorySizeLimit = int.MaxValue;
        }

        public void UnloadSprite(string id) {
            if (string.IsNullOrEmpty(id)) {
                return;
            }

            UnloadSprite(_items.Find(x => x.ID == id));
        }

        public void UnloadSprites(ICollection<string> ids) {
            foreach (var id in ids) {
                UnloadSprite(id);
            }
        }

        public void UnloadSprite(Sprite sprite) {
            if (sprite == null) {
                return;
            }

            UnloadSprite(_items.Find(x => x.Sprite == sprite));
        }

        void UnloadSprite(Item item) {
            if (item == null) {
                return;
            }

            DestroyItem(item, true);
        }

        /// <summary>
        /// Returns null for a null ID, a missing or unreadable file, or a texture bigger than the
        /// limit. A cache hit returns the stored sprite even if filePath differs.
        /// </summary>
        public Sprite GetSprite(string id, string filePath, bool allowAutoUnload) {
            if (id == null) {
                return null;
            }

            var sprite = (Sprite)null;
            var item = _items.Find(x => x.ID == id);
            if (item != null) {
                return item.Sprite;
            }
			ClearItems();

			if (File.Exists(filePath)) {
                var data = (byte[])null;
				try {
					data = File.ReadAllBytes(filePath);
				} catch (Exception ex) {
					Debug.LogError("[SpriteManager.GetSprite] Exception: " + ex.Message);
				}

                if (data != null) {
                    // LoadImage resizes this 2 by 2 placeholder texture to the decoded image's
                    // dimensions.
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(data);

                    if (GetMemorySize(tex) > MemorySizeLimit) {
                        UnityEngine.Object.Destroy(tex);
                        return null;
                    }
                    ClearItems(GetMemorySize(tex));

					// The sprite covers the whole texture, with its pivot at the centre.
					sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f));
                    if (sprite != null) {
                        _items.Add(new Item {
                            ID = id,
                            Sprite = sprite,
                            Texture = tex,
                            MemorySize = GetMemorySize(tex),
                            AllowAutoUnload = allowAutoUnload
                        });
                    }
                }
            }

            return sprite;
        }

        /// <summary>
        /// Each exit path invokes callback once, passing null on the same failures as the
        /// synchronous version. The method waits a frame after the first eviction pass and again
        /// after the size-based one, so the cache is checked only before the first wait.
        /// </summary>
        public IEnumerator GetSprite(string id, string filePath, bool allowAutoUnload, Action<Sprite> callback) {
            if (id == null) {
                callback(null);

                yield break;
            }

            var sprite = (Sprite)null;
            var item = _items.Find(x => x.ID == id);
            if (item != null) {
                callback(item.Sprite);
                yield break;
            }
			ClearItems();
            yield return null;

            if (File.Exists(filePath)) {
                var data = (byte[])null;
				try {
					data = File.ReadAllBytes(filePath);
				} catch (Exception ex) {
					Debug.LogError("[SpriteManager.GetSprite] Exception: " + ex.Message);
				}

                if (data != null) {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(data);

                    var size = GetMemorySize(tex);
                    if (size > MemorySizeLimit) {
                        UnityEngine.Object.Destroy(tex);
                        callback(null);
                        yield break;
                    }
                    ClearItems(size);
                    yield return null;

                    sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f));
                    if (sprite != null) {
                        _items.Add(new Item {
                            ID = id,
                            Sprite = sprite,
                            Texture = tex,
                            MemorySize = GetMemorySize(tex),
                            AllowAutoUnload = allowAutoUnload
                        });
                    }
                }
            }
			
			callback(sprite);
        }

        /// <summary>
        /// Items are destroyed without being removed while the list is enumerated, because removing
        /// during the foreach would throw; the list is emptied afterwards.
        /// </summary>
        public void ClearSpriteMap() {
            foreach (var item in _items) {
                DestroyItem(item, false);
            }
            _items.Clear();
        }

        /// <summary>
        /// Destroys the Unity objects; removeFromList is false only for ClearSpriteMap, which is
        /// iterating the list.
        /// </summary>
        void DestroyItem(Item item, bool removeFromList) {
            if (item == null) {
                return;
            }

            if (item.Sprite != null) {
                UnityEngine.Object.Destroy(item.Sprite);
            }
            if (item.Texture != null) {
                UnityEngine.Object.Destroy(item.Texture);
            }
            if (removeFromList) {
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Evicts auto-unloadable items, largest first, until the cached total plus additionalSize
        /// fits the limit. When only pinned items remain, it stops even if the total is still over.
        /// Example with the default limit: cached auto items of 300000 and 200000 plus a new 100000
        /// total 600000, so the 300000 entry goes and 300000 remains.
        /// </summary>
        void ClearItems(long additionalSize = 0L) {
            if (_items.Count == 0) {
                return;
            }

            var totalSize = GetMemorySize(_items) + additionalSize;
            if (totalSize <= MemorySizeLimit) {
                return;
            }

            // Sorting by size in descending order makes the first auto-unloadable match the
            // largest one.
            _items.Sort((x, y) => {
                return -1 * x.MemorySize.CompareTo(y.MemorySize);
            });

            while (totalSize > MemorySizeLimit) {
                Item item = null;
                foreach (var i in _items) {
                    if (i.AllowAutoUnload) {
                        item = i;
                        break;
                    }
                }
                if (item == null) {
                    break;
                }

                DestroyItem(item, true);
                totalSize -= item.MemorySize;
            }
        }

        long GetMemorySize(List<Item> items) {
            if (DotNetHelper.NullOrEmptyGeneric(items)) {
                return 0L;
            }
            return items.Sum(x => x.MemorySize);
        }

        /// <summary>
        /// Assumes 4 bytes per pixel and truncates to whole kilobytes: a 1024 by 1024 texture gives
        /// 4096, and a 100 by 100 one gives 39.
        /// </summary>
        long GetMemorySize(Texture2D texture) {
            if (texture == null) {
                return 0L;
            }
            return texture.width * texture.height * 4 / 1024;
        }
    }
}

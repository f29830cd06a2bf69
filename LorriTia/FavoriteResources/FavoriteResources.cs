/*
 * Keeps the favorites panel in step with the saved favorite list. AddItem and RemoveItem edit the
 * settings, relabel the matching list button through its listener, and show or hide an existing
 * row; new rows are queued by Initialize and built by a later Update once the panel exists.
 * Update, driven by the resource screen's Update patch, also refreshes visible rows at most once
 * per UpdateRate milliseconds and, once, queues every saved favorite when the prefab can be found.
 * CleanUp clears all state when game instances are destroyed.
 */
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorriTia.FavoriteResources
{
    internal static class FavoriteResources
    {
        /// <summary>
        /// Set by the screen's OnActivate patch; Update does nothing while it is null.
        /// </summary>
        internal static GameObject                              ContainerPanel;
        private static  bool                                    _initialized;
        private static  GameObject                              _prefab;
        /// <summary>
        /// Time since the last value refresh. It is not running before the first refresh, so that
        /// refresh is not throttled.
        /// </summary>
        private static  readonly Stopwatch                      _sinceUpdate      = new Stopwatch();
        /// <summary>
        /// Rows keyed by resource tag name. A hidden row stays here, so adding it again only
        /// reactivates it.
        /// </summary>
        private static  readonly Dictionary<string, FavoriteResourceEntryContainer> _entries          = new Dictionary<string, FavoriteResourceEntryContainer>();
        /// <summary>
        /// Tags waiting to be built. Initialize never enqueues a tag that is already queued or
        /// already has a row.
        /// </summary>
        private static  readonly Queue<Tag>                     _entriesToAdd     = new Queue<Tag>();
        /// <summary>
        /// List buttons keyed by tag name. A later Connect for the same name replaces the earlier
        /// listener.
        /// </summary>
        private static  readonly Dictionary<string, FavoriteResourceListener>       _entriesConnect   = new Dictionary<string, FavoriteResourceListener>();

        /// <summary>
        /// Caches the entry prefab from the first displayed category. While no category is
        /// displayed it returns null and retries on the next call.
        /// </summary>
        public static GameObject GetPrefab()
        {
            if (_prefab == null)
            {
                _prefab = ResourceCategoryScreen.Instance.DisplayedCategories.FirstOrDefault().Value?.Prefab_ResourceEntry;
            }
            return _prefab;
        }

        public static void Connect(FavoriteResourceListener listener)
        {
            _entriesConnect[listener.ResourceName] = listener;
        }

        /// <summary>
        /// Saves the favorite if it is new, then relabels its list button. A failed relabel drops
        /// the listener and destroys any existing row so it is rebuilt. Otherwise an active row
        /// needs nothing, and a hidden one is shown again.
        /// </summary>
        public static void AddItem(string entry)
        {
            Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] Trying to add {entry}");
            if (!Configuration<Settings>.Instance.FavoriteResources.Contains(entry))
            {
                Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] {entry} is not in settings, adding");
                Configuration<Settings>.Instance.FavoriteResources.Add(entry);
                Configuration<Settings>.Save();
            }

            var toRemove = false;
            // A missing listener is not a failure; only a listener whose ChangeState returns false
            // marks the row for rebuilding.
            if (_entriesConnect.TryGetValue(entry, out var button) && !(button?.ChangeState(true) ?? false))
            {
                Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] failed to change state for {entry}, removing");
                _entriesConnect.Remove(entry);
                toRemove = true;
            }

            if (_entries.TryGetValue(entry, out var item))
            {
                if (toRemove)
                {
                    Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] failed {entry}, removing");
                    item.CleanUp();
                    _entries.Remove(entry);
                }
                else
                {
                    if (item.Container.activeInHierarchy) return;

                    Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] Already in list {entry}, activating");
                    item.Container.SetActive(true);
                    // Moves a re-shown row to the bottom of the panel, where a newly built row
                    // would also appear.
                    item.Container.transform.SetAsLastSibling();
                    return;
                }
            }

            // Reached when no row exists or the stale one was destroyed. Initialize queues the
            // resource only if it has been discovered.
            Initialize(entry);
        }

        public static void RemoveItem(string entry)
        {
            Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] Trying to remove {entry}");
            if (Configuration<Settings>.Instance.FavoriteResources.Contains(entry))
            {
                Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] {entry} is in settings, removing");
                Configuration<Settings>.Instance.FavoriteResources.Remove(entry);
                Configuration<Settings>.Save();
            }

            // A resource without a row needs only the settings change.
            if (!_entries.TryGetValue(entry, out var item)) return;

            Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] Already in list {entry}, deactivating");
            item.Container.SetActive(false);

            // The row is only hidden, not destroyed; adding the resource back makes it visible
            // again. Only a row whose button is stale is destroyed, and built anew when added back.
            if (_entriesConnect.TryGetValue(entry, out var button) && !(button?.ChangeState(false) ?? false))
            {
                Logger.Print($"[{Thread.CurrentThread.ManagedThreadId}] failed to change state for {entry}, removing");
                item.CleanUp();
                _entriesConnect.Remove(entry);
                _entries.Remove(entry);
            }
        }

        public static void Update()
        {
            if (ContainerPanel == null) return;

            // Builds queued rows in order. A tag with no measurement yet goes back to the end, and
            // the rest wait. Example: with [A, B] and A unmeasured, the queue becomes [B, A]; the
            // next call builds B and requeues A.
            while (_entriesToAdd.Count > 0)
            {
                var tag = _entriesToAdd.Dequeue();
                var measurement = GetMeasurement(tag);
                if (measurement == null)
                {
                    _entriesToAdd.Enqueue(tag);
                    return;
                }

                var item = new FavoriteResourceEntryContainer(tag, measurement.Value, GetPrefab(), ContainerPanel);
                _entries[item.ResourceName] = item;
            }

            // Throttle: with UpdateRate 500, calls within 500 ms of the last refresh stop here,
            // after building queued rows.
            if (_sinceUpdate.IsRunning && _sinceUpdate.ElapsedMilliseconds < Configuration<Settings>.Instance.UpdateRate) return;
            
            foreach (var c in _entries)
            {
                // Hidden rows are skipped.
                if (c.Value.Container.activeSelf)
                    c.Value.ResourceEntry.UpdateValue();
            }

            _sinceUpdate.Reset();
            _sinceUpdate.Start();

            // Saved favorites are queued once, after the first refresh and only when a prefab is
            // available. Undiscovered ones are skipped here and added later through the discovery
            // handler.
            if (_initialized || GetPrefab() == null) return;
            foreach (var entry in Configuration<Settings>.Instance.FavoriteResources)
            {
                Initialize(entry);
            }

            ContainerPanel.SetActive(true);

            _initialized = true;
        }

        /// <summary>
        /// Queues only resources that have been discovered and have no row yet, nor one queued;
        /// construction happens later in Update.
        /// </summary>
        private static void Initialize(string resource)
        {
            var tag = new Tag(resource);
            var measurement = GetMeasurement(tag);
            if (measurement == null || _entries.ContainsKey(resource) || _entriesToAdd.Contains(tag)) return;

            _entriesToAdd.Enqueue(tag);
        }

        /// <summary>
        /// Picks the unit from the first group holding the discovered tag: calorie categories give
        /// kcal, unit categories quantity, and material categories or the miscellaneous tag mass.
        /// Null means the tag is not discovered in any of them, and callers then defer or skip it.
        /// </summary>
        public static GameUtil.MeasureUnit? GetMeasurement(Tag tag)
        {
            if (CheckCategory(GameTags.CalorieCategories, tag)) return GameUtil.MeasureUnit.kcal;
            if (CheckCategory(GameTags.UnitCategories, tag)) return GameUtil.MeasureUnit.quantity;
            if (CheckCategory(GameTags.MaterialCategories, tag)) return GameUtil.MeasureUnit.mass;
            if (WorldInventory.Instance.TryGetDiscoveredResourcesFromTag(GameTags.Miscellaneous, out var miscellaneous) && miscellaneous.Contains(tag))
                return GameUtil.MeasureUnit.mass;

            return null;
        }

        /// <summary>
        /// True when any category in the set lists the tag among its discovered resources.
        /// </summary>
        private static bool CheckCategory(TagSet set, Tag tag)
        {
            foreach (var item in set)
            {
                if (WorldInventory.Instance.TryGetDiscoveredResourcesFromTag(item, out var resources) &&
                    resources.Contains(tag))
                    return true;
            }

            return false;
        }

        private static IEnumerable<ResourceEntry> GatherEntries()
        {
            foreach (var categoryPair in ResourceCategoryScreen.Instance.DisplayedCategories)
            {
                foreach (var resourcePair in categoryPair.Value.ResourcesDiscovered)
                {
                    yield return resourcePair.Value;
                }
            }
        }

        /// <summary>
        /// Destroys every row and forgets queued tags and listeners. Resetting _initialized lets
        /// the next panel reload the saved favorites.
        /// </summary>
        public static void CleanUp()
        {
            _initialized = false;

            foreach (var entry in _entries)
            {
                entry.Value?.CleanUp();
            }

            _entries.Clear();
            _entriesToAdd.Clear();
            _entriesConnect.Clear();
        }

        /// <summary>
        /// Reads the settings, not the rows, so a favorite counts even before its row is built.
        /// </summary>
        public static bool Have(string resourceName) => Configuration<Settings>.Instance.FavoriteResources.Contains(resourceName);
    }
}

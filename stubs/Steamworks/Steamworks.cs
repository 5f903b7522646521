// Stand-in for Steamworks.NET: a local Steam client. Logged on; no DLC owned; remote storage and
// the Workshop keep their files under Application.persistentDataPath/steam; callbacks and call results are delivered
// by SteamAPI.RunCallbacks(); the overlay only logs the page asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Steamworks
{
    [JsonConverter(typeof(SteamIdConverter))]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;
        public AppId_t(uint v) { m_AppId = v; }
        public static bool operator ==(AppId_t a, AppId_t b) => a.m_AppId == b.m_AppId;
        public static bool operator !=(AppId_t a, AppId_t b) => a.m_AppId != b.m_AppId;
        public bool Equals(AppId_t o) => this == o;
        public override bool Equals(object o) => o is AppId_t v && this == v;
        public override int GetHashCode() => m_AppId.GetHashCode();
        public override string ToString() => m_AppId.ToString();
    }

    [JsonConverter(typeof(SteamIdConverter))]
    public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong v) { m_PublishedFileId = v; }
        public static bool operator ==(PublishedFileId_t a, PublishedFileId_t b) => a.m_PublishedFileId == b.m_PublishedFileId;
        public static bool operator !=(PublishedFileId_t a, PublishedFileId_t b) => !(a == b);
        public bool Equals(PublishedFileId_t o) => this == o;
        public override bool Equals(object o) => o is PublishedFileId_t v && this == v;
        public override int GetHashCode() => m_PublishedFileId.GetHashCode();
        public override string ToString() => m_PublishedFileId.ToString();
    }

    [JsonConverter(typeof(SteamIdConverter))]
    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong v) { m_SteamAPICall = v; }
        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall == b.m_SteamAPICall;
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) => !(a == b);
        public bool Equals(SteamAPICall_t o) => this == o;
        public override bool Equals(object o) => o is SteamAPICall_t v && this == v;
        public override int GetHashCode() => m_SteamAPICall.GetHashCode();
        public override string ToString() => m_SteamAPICall.ToString();
    }

    public struct UGCUpdateHandle_t
    {
        public ulong m_UGCUpdateHandle;
        public UGCUpdateHandle_t(ulong v) { m_UGCUpdateHandle = v; }
        public static bool operator ==(UGCUpdateHandle_t a, UGCUpdateHandle_t b) => a.m_UGCUpdateHandle == b.m_UGCUpdateHandle;
        public static bool operator !=(UGCUpdateHandle_t a, UGCUpdateHandle_t b) => !(a == b);
        public override bool Equals(object o) => o is UGCUpdateHandle_t v && this == v;
        public override int GetHashCode() => m_UGCUpdateHandle.GetHashCode();
    }

    public struct UGCQueryHandle_t
    {
        public ulong m_UGCQueryHandle;
        public UGCQueryHandle_t(ulong v) { m_UGCQueryHandle = v; }
        public static bool operator ==(UGCQueryHandle_t a, UGCQueryHandle_t b) => a.m_UGCQueryHandle == b.m_UGCQueryHandle;
        public static bool operator !=(UGCQueryHandle_t a, UGCQueryHandle_t b) => !(a == b);
        public override bool Equals(object o) => o is UGCQueryHandle_t v && this == v;
        public override int GetHashCode() => m_UGCQueryHandle.GetHashCode();
    }

    /// Ids in JSON (assets, saves) are plain numbers.
    internal class SteamIdConverter : JsonConverter
    {
        private static System.Reflection.FieldInfo Field(Type t) => t.GetFields().First(x => !x.IsStatic);
        public override bool CanConvert(Type t) => t.Namespace == "Steamworks";
        public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => w.WriteValue(Field(v.GetType()).GetValue(v));
        public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
        {
            var token = JToken.Load(r);
            var f = Field(t);
            var v = Activator.CreateInstance(t);
            if (token != null && token.Type != JTokenType.Null) f.SetValue(v, token.ToObject(f.FieldType));
            return v;
        }
    }

    public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultInvalidParam = 8, k_EResultFileNotFound = 9 }
    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }
    [Flags]
    public enum EItemState
    {
        k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateInstalled = 4,
        k_EItemStateNeedsUpdate = 8
    }
    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default }

    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct SubmitItemUpdateResult_t { public EResult m_eResult; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; public PublishedFileId_t m_nPublishedFileId; }
    public struct DownloadItemResult_t { public PublishedFileId_t m_nPublishedFileId; }
    public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public uint m_unNumResultsReturned; }
    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public string m_rgchTags;
    }

    /// A broadcast handler for every result of type T.
    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);
        private static readonly List<Callback<T>> Live = new List<Callback<T>>();
        private DispatchDelegate _func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            var c = new Callback<T> { _func = func };
            Live.Add(c);
            return c;
        }

        public void Unregister() => Live.Remove(this);
        public void Dispose() => Unregister();
        internal static void Dispatch(T p) { foreach (var c in Live.ToList()) c._func?.Invoke(p); }
    }

    /// The handler of one asynchronous call's result.
    public sealed class CallResult<T> : IDisposable
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        private static readonly List<CallResult<T>> Waiting = new List<CallResult<T>>();
        private APIDispatchDelegate _func;
        private SteamAPICall_t _call = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T> { _func = func };

        public void Set(SteamAPICall_t call, APIDispatchDelegate func = null)
        {
            if (func != null) _func = func;
            _call = call;
            if (!Waiting.Contains(this)) Waiting.Add(this);
        }
        public void Cancel() { _call = SteamAPICall_t.Invalid; Waiting.Remove(this); }
        public void Dispose() => Cancel();

        internal static void Deliver(SteamAPICall_t call, T p)
        {
            foreach (var c in Waiting.Where(c => c._call == call).ToList())
            {
                c.Cancel();
                // The handler always gets false for bIOFailure, whereas real Steamworks passes
                // true when the call failed at the I/O level.
                c._func?.Invoke(p, false);
            }
        }
    }

    public static class SteamAPI
    {
        private static readonly List<Action> Pending = new List<Action>();
        private static ulong _nextCall;

        /// <summary>
        /// Always succeeds, whereas the real SteamAPI.Init returns false when the Steam client is
        /// not running or the app cannot be initialised.
        /// </summary>
        public static bool Init() => true;
        /// <summary>
        /// Does nothing, while the real call shuts the Steam API down.
        /// </summary>
        public static void Shutdown() { }

        public static void RunCallbacks()
        {
            var now = Pending.ToList();
            Pending.Clear();
            foreach (var a in now) a();
        }

        /// Queues a call result; its handle is returned to the caller.
        internal static SteamAPICall_t Post<T>(T result)
        {
            var call = new SteamAPICall_t(++_nextCall);
            Pending.Add(() => CallResult<T>.Deliver(call, result));
            return call;
        }

        /// Queues a broadcast callback.
        internal static void Broadcast<T>(T result) => Pending.Add(() => Callback<T>.Dispatch(result));
    }

    public static class SteamUser
    {
        public static bool BLoggedOn() => true;
    }

    public static class SteamUtils
    {
        /// <summary>
        /// A fixed id, whereas real Steam returns the id of the app the running game was launched
        /// as.
        /// </summary>
        public static AppId_t GetAppID() => new AppId_t(480);
    }

    public static class SteamApps
    {
        // The stand-in owns no DLC.
        public static bool BIsDlcInstalled(AppId_t app) => false;
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string url,
            EActivateGameOverlayToWebPageMode mode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default) =>
            Debug.Log("Steam overlay: web page " + url);
    }

    public static class SteamRemoteStorage
    {
        private static string PathOf(string file)
        {
            var dir = Path.Combine(Application.persistentDataPath, "steam", "remote");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, file);
        }

        public static bool FileWrite(string file, byte[] data, int cubData)
        {
            // Returns true whenever no exception is thrown; the real call returns false on
            // failures such as a full quota, while here file system errors propagate as
            // exceptions.
            File.WriteAllBytes(PathOf(file), data.Take(cubData).ToArray());
            return true;
        }

        public static bool FileExists(string file) => File.Exists(PathOf(file));
    }

    /// The Workshop: each item is a folder steam/workshop/&lt;id&gt;/ holding item.json (title, description, tags),
    /// its preview and its content/ files; subscriptions.json lists the subscribed ids; a downloaded item is
    /// installed as a copy of its content in steam/installed/&lt;id&gt;/.
    public static class SteamUGC
    {
        private class Item
        {
            public string title = "", description = "", preview;
            public string[] tags = Array.Empty<string>();
            public uint updated;
        }

        private class Update
        {
            public PublishedFileId_t id;
            public string title, description, content, preview;
            public string[] tags;
        }

        private static readonly Dictionary<ulong, Update> Updates = new Dictionary<ulong, Update>();
        private static readonly Dictionary<ulong, PublishedFileId_t[]> Queries = new Dictionary<ulong, PublishedFileId_t[]>();
        private static ulong _nextHandle;

        private static string Root => Path.Combine(Application.persistentDataPath, "steam", "workshop");
        private static string ItemDir(PublishedFileId_t id) => Path.Combine(Root, id.ToString());
        private static string InstallDir(PublishedFileId_t id) => Path.Combine(Application.persistentDataPath, "steam", "installed", id.ToString());
        private static string SubsFile => Path.Combine(Root, "subscriptions.json");
        private static uint Now => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static Item Read(PublishedFileId_t id)
        {
            var f = Path.Combine(ItemDir(id), "item.json");
            return File.Exists(f) ? JsonConvert.DeserializeObject<Item>(File.ReadAllText(f)) : null;
        }

        private static void Write(PublishedFileId_t id, Item item)
        {
            Directory.CreateDirectory(ItemDir(id));
            File.WriteAllText(Path.Combine(ItemDir(id), "item.json"), JsonConvert.SerializeObject(item, Formatting.Indented));
        }

        private static List<ulong> Subscriptions() =>
            File.Exists(SubsFile) ? JsonConvert.DeserializeObject<List<ulong>>(File.ReadAllText(SubsFile)) : new List<ulong>();

        private static void CopyFolder(string from, string to)
        {
            if (Directory.Exists(to)) Directory.Delete(to, true);
            Directory.CreateDirectory(to);
            if (!Directory.Exists(from)) return;
            foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var dst = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.Copy(f, dst, true);
            }
        }

        /// <summary>
        /// The item exists on disk as soon as this returns, before its call result arrives. Its id
        /// is one above the largest numeric folder name and at least 1001: no folders give 1001,
        /// and folders 1000 and 1005 give 1006. Real ids come from Steam's servers.
        /// </summary>
        public static SteamAPICall_t CreateItem(AppId_t app, EWorkshopFileType type)
        {
            Directory.CreateDirectory(Root);
            var ids = Directory.GetDirectories(Root).Select(d => ulong.TryParse(Path.GetFileName(d), out var n) ? n : 0);
            var id = new PublishedFileId_t(Math.Max(1000, ids.DefaultIfEmpty(0UL).Max()) + 1);
            Write(id, new Item { updated = Now });
            return SteamAPI.Post(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = id });
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t app, PublishedFileId_t id)
        {
            var h = new UGCUpdateHandle_t(++_nextHandle);
            Updates[h.m_UGCUpdateHandle] = new Update { id = id };
            return h;
        }

        private static bool Change(UGCUpdateHandle_t h, Action<Update> set)
        {
            if (!Updates.TryGetValue(h.m_UGCUpdateHandle, out var u)) return false;
            set(u);
            return true;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t h, string title) => Change(h, u => u.title = title);
        public static bool SetItemDescription(UGCUpdateHandle_t h, string text) => Change(h, u => u.description = text);
        public static bool SetItemTags(UGCUpdateHandle_t h, IList<string> tags) => Change(h, u => u.tags = tags.ToArray());
        public static bool SetItemContent(UGCUpdateHandle_t h, string folder) => Change(h, u => u.content = folder);
        public static bool SetItemPreview(UGCUpdateHandle_t h, string file) => Change(h, u => u.preview = file);

        /// <summary>
        /// The change note is ignored. Files are copied synchronously here, and only the result
        /// waits for RunCallbacks; its legal-agreement flag is never set.
        /// </summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t h, string changeNote)
        {
            var result = new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultInvalidParam };
            if (Updates.Remove(h.m_UGCUpdateHandle, out var u))
            {
                var item = Read(u.id);
                result.m_nPublishedFileId = u.id;
                if (item == null || u.content != null && !Directory.Exists(u.content) || u.preview != null && !File.Exists(u.preview))
                    result.m_eResult = EResult.k_EResultFileNotFound;
                else
                {
                    item.title = u.title ?? item.title;
                    item.description = u.description ?? item.description;
                    item.tags = u.tags ?? item.tags;
                    item.updated = Now;
                    if (u.content != null) CopyFolder(u.content, Path.Combine(ItemDir(u.id), "content"));
                    if (u.preview != null)
                    {
                        item.preview = "preview" + Path.GetExtension(u.preview);
                        File.Copy(u.preview, Path.Combine(ItemDir(u.id), item.preview), true);
                    }
                    Write(u.id, item);
                    if (Directory.Exists(InstallDir(u.id))) Directory.Delete(InstallDir(u.id), true);
                    result.m_eResult = EResult.k_EResultOK;
                    Debug.Log($"Steam Workshop: item {u.id} \"{item.title}\" uploaded [{string.Join(", ", item.tags)}]");
                }
            }
            return SteamAPI.Post(result);
        }

        public static uint GetNumSubscribedItems() => (uint)Subscriptions().Count;

        public static uint GetSubscribedItems(PublishedFileId_t[] ids, uint max)
        {
            var subs = Subscriptions();
            var n = (int)Math.Min(Math.Min(max, (uint)ids.Length), (uint)subs.Count);
            for (var i = 0; i < n; i++) ids[i] = new PublishedFileId_t(subs[i]);
            return (uint)n;
        }

        /// <summary>
        /// Only Subscribed and Installed are ever set here; the real call can also report
        /// NeedsUpdate and download states. A changed item instead loses its installed copy in
        /// SubmitItemUpdate.
        /// </summary>
        public static uint GetItemState(PublishedFileId_t id)
        {
            var state = EItemState.k_EItemStateNone;
            if (Subscriptions().Contains(id.m_PublishedFileId)) state |= EItemState.k_EItemStateSubscribed;
            if (Directory.Exists(InstallDir(id))) state |= EItemState.k_EItemStateInstalled;
            return (uint)state;
        }

        /// <summary>
        /// cchFolderSize is ignored, so the folder path is never cut to that length as the real
        /// call does.
        /// </summary>
        public static bool GetItemInstallInfo(PublishedFileId_t id, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            var dir = InstallDir(id);
            var installed = Directory.Exists(dir);
            pchFolder = installed ? dir : null;
            punSizeOnDisk = installed ? (ulong)Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
            punTimeStamp = installed ? Read(id)?.updated ?? 0 : 0;
            return installed;
        }

        /// <summary>
        /// The content is copied synchronously, so the item is installed when this returns and only
        /// the callback waits for RunCallbacks. An unknown id still broadcasts a result carrying
        /// just the id.
        /// </summary>
        public static bool DownloadItem(PublishedFileId_t id, bool bHighPriority)
        {
            if (Read(id) == null)
            {
                SteamAPI.Broadcast(new DownloadItemResult_t { m_nPublishedFileId = id });
                return false;
            }
            CopyFolder(Path.Combine(ItemDir(id), "content"), InstallDir(id));
            SteamAPI.Broadcast(new DownloadItemResult_t { m_nPublishedFileId = id });
            return true;
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] ids, uint count)
        {
            var h = new UGCQueryHandle_t(++_nextHandle);
            Queries[h.m_UGCQueryHandle] = ids.Take((int)count).ToArray();
            return h;
        }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t h)
        {
            var n = Queries.TryGetValue(h.m_UGCQueryHandle, out var ids) ? (uint)ids.Length : 0;
            return SteamAPI.Post(new SteamUGCQueryCompleted_t { m_handle = h, m_unNumResultsReturned = n });
        }

        /// <summary>
        /// Only the id, result and tags are filled, while the real details also carry the title,
        /// description and other fields.
        /// </summary>
        public static bool GetQueryUGCResult(UGCQueryHandle_t h, uint index, out SteamUGCDetails_t details)
        {
            details = default;
            if (!Queries.TryGetValue(h.m_UGCQueryHandle, out var ids) || index >= ids.Length) return false;
            var id = ids[index];
            var item = Read(id);
            details = new SteamUGCDetails_t { m_nPublishedFileId = id, m_eResult = item == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK };
            if (item == null) return true;
            details.m_rgchTags = string.Join(",", item.tags);
            return true;
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t h) => Queries.Remove(h.m_UGCQueryHandle);
    }
}

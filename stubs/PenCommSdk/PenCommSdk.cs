// Stand-in for the smartpen SDK's managed wrapper (GARTATRO.PenCommSdk, over the native PenCommSdk.dll and the pen host
// service): one docked pen whose content is the folder named by the environment variable PENCOMM_PEN_FOLDER. The folder
// appearing/going is the pen attaching/detaching. pen.ini (Key=Value) holds its info, properties (0x8011=name ...) and
// clock; penlets/ (always there) holds a folder per penlet class (penlet.ini, the penlet file, data/); notebooks/<guid>/
// holds a notebook's AFD content, strokes in data/<copy>/<page>.<ext>. A transfer zips a notebook folder, or a penlet's
// data folder, into the destination file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using GARTATRO.PenCommSdk.Interop;
using GARTATRO.PenCommSdk.PulseExceptions;

namespace GARTATRO.PenCommSdk.PulseExceptions
{
    public class SdkConnectionIOError : Exception
    {
        public SdkConnectionIOError(string message, Exception inner) : base(message, inner) { }
    }

    public class SdkConnectionNotOpen : Exception
    {
        public SdkConnectionNotOpen(string message) : base(message) { }
    }
}

namespace GARTATRO.PenCommSdk.Interop
{
    public class PenletItem
    {
        public string PenletName, ClassName, FullPath, Version, GroupName, GroupVersion, CategoryName;
        public ulong Size;
        public int Locked, Private;
    }
}

namespace GARTATRO.PenCommSdk
{
    public struct PenHandle
    {
        int _value;
        public static PenHandle Zero() { return new PenHandle(); }
        public static explicit operator int(PenHandle h) { return h._value; }
        public static explicit operator PenHandle(int v) { return new PenHandle { _value = v }; }
        public static bool operator ==(PenHandle a, PenHandle b) { return a._value == b._value; }
        public static bool operator !=(PenHandle a, PenHandle b) { return a._value != b._value; }
        public override bool Equals(object o) { return o is PenHandle && (PenHandle)o == this; }
        public override int GetHashCode() { return _value; }
        public override string ToString() { return _value.ToString(); }
    }

    public struct ServiceHandle
    {
        internal int Value;
        public static ServiceHandle Zero() { return new ServiceHandle(); }
        public static bool operator ==(ServiceHandle a, ServiceHandle b) { return a.Value == b.Value; }
        public static bool operator !=(ServiceHandle a, ServiceHandle b) { return a.Value != b.Value; }
        public override bool Equals(object o) { return o is ServiceHandle && (ServiceHandle)o == this; }
        public override int GetHashCode() { return Value; }
        public override string ToString() { return Value.ToString(); }
    }

    // The native structures named by PenAPI.cs.
    public class AppHandle { }
    public class PenletHandle { }
    public class PenId { }
    public class PenLspInfo { }
    public class PenletInfo { }
    public class RegAppInfo { }
    public class RegPenletInfo { }
    public class PenSdkVersionInfo { }
    public class PenBatteryStatus { }
    public class PenMemoryStatus { }
    public class PenVersionInfo { }
    public class PenTypeInfo { public int MajorType, MinorType; }
    public class PenLspPageInfo { public int Copy, Page; public ulong EndTime, PageAddress; }

    public class PenletAttribPair
    {
        public PenAPI.PenletAttribType Type;
        public string Value;

        public PenletAttribPair(PenAPI.PenletAttribType type, string value)
        {
            Type = type;
            Value = value;
        }
    }

    public class PenletAttribPairs : List<PenletAttribPair> { }

    public class LspInfoItem
    {
        public string Guid, ClassName, Title;
        public List<PenLspPageInfo> Pages = new List<PenLspPageInfo>();
    }

    static class Ini
    {
        public static Dictionary<string, string> Read(string file)
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file).Where(l => l.Contains("=")))
                    values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            return values;
        }

        public static string Get(string file, string key)
        {
            string value;
            return Read(file).TryGetValue(key, out value) ? value : null;
        }

        public static void Set(string file, string key, string value)
        {
            var values = Read(file);
            if (value == null) values.Remove(key); else values[key] = value;
            File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
        }

        public static long Size(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
        }
    }

    public class PulsePens
    {
        public const string FolderVariable = "PENCOMM_PEN_FOLDER";
        public delegate void PulsePenChangeCallback(PulsePen pen);
        public event PulsePenChangeCallback PulsePenAttachNormalEvent, PulsePenDetachNormalEvent, PulsePenAttachDfuEvent, PulsePenDetachDfuEvent;

        readonly List<PulsePen> _pens = new List<PulsePen>();
        Timer _timer;
        string _logFile;
        static int _lastHandle;

        public PulsePens(bool debug, object owner, bool autoFind) { }

        public IEnumerable<PulsePen> Pens { get { lock (_pens) return _pens.ToArray(); } }

        public void Initialize()
        {
            _timer = new Timer(delegate { Find(); }, null, 250, 250);
        }

        public void ConfigureLogging(bool enable, string logFile)
        {
            _logFile = enable ? logFile : null;
        }

        public bool Version(ref string version)
        {
            version = "PenCommSdk stand-in " + typeof(PulsePens).Assembly.GetName().Version;
            return true;
        }

        public PulsePen GetPenByPenHandle(PenHandle penHandle)
        {
            return Pens.FirstOrDefault(p => p.PenHandle == penHandle);
        }

        /// <summary>Attaches the pen when its folder has appeared, detaches it when the folder has gone.</summary>
        public void Find()
        {
            lock (_pens)
            {
                string folder = Environment.GetEnvironmentVariable(FolderVariable);
                bool present = !String.IsNullOrEmpty(folder) && Directory.Exists(folder);
                foreach (PulsePen pen in _pens.Where(p => !present || p.Folder != folder).ToList())
                    Change(pen, false);
                if (present && _pens.Count == 0)
                    Change(new PulsePen(this, folder, false), true);
            }
        }

        internal PenHandle NewHandle()
        {
            return (PenHandle)Interlocked.Increment(ref _lastHandle);
        }

        internal void Replace(PulsePen gone, PulsePen pen, bool announceGone)
        {
            lock (_pens)
            {
                Change(gone, false, announceGone);
                Change(pen, true);
            }
        }

        internal void Change(PulsePen pen, bool attach, bool announce = true)
        {
            lock (_pens)
            {
                if (attach) _pens.Add(pen); else _pens.Remove(pen);
            }
            if (!announce)
                return;
            if (_logFile != null)
                File.AppendAllText(_logFile, String.Format("{0:u} pen {1} {2}{3}{4}", DateTime.Now, pen.PenHandle, attach ? "attached" : "detached", pen.Dfu ? " (DFU)" : "", Environment.NewLine));
            PulsePenChangeCallback handler = pen.Dfu ? (attach ? PulsePenAttachDfuEvent : PulsePenDetachDfuEvent) : (attach ? PulsePenAttachNormalEvent : PulsePenDetachNormalEvent);
            if (handler != null)
                handler(pen);
        }
    }

    public class PulsePen
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        readonly PulsePens _owner;
        ServiceHandle _service;
        internal readonly string Folder;
        internal readonly bool Dfu;

        internal PulsePen(PulsePens owner, string folder, bool dfu)
        {
            _owner = owner;
            Folder = folder;
            Dfu = dfu;
            PenHandle = owner.NewHandle();
            Hardware = new PulseHardware(this);
            Penlets = new PulsePenlets(this);
            ChangeList = new PulseChangeList(this);
            try { Hardware.Update(); } catch (Exception) { }
        }

        public PenHandle PenHandle { get; private set; }
        public PulseHardware Hardware { get; private set; }
        public PulsePenlets Penlets { get; private set; }
        public PulseChangeList ChangeList { get; private set; }
        public PenTypeInfo PenType { get { return Io(() => new PenTypeInfo { MajorType = (int)Number("MajorType"), MinorType = (int)Number("MinorType") }); } }

        internal string InfoFile { get { return Path.Combine(Folder, "pen.ini"); } }
        internal string Notebooks { get { return Path.Combine(Folder, "notebooks"); } }
        internal string PenletsFolder { get { return Path.Combine(Folder, "penlets"); } }

        internal T Io<T>(Func<T> action)
        {
            if (!Directory.Exists(Folder))
                throw new SdkConnectionNotOpen("Smartpen " + PenHandle + " is not connected");
            try
            {
                return action();
            }
            catch (IOException ex) { throw new SdkConnectionIOError(ex.Message, ex); }
            catch (UnauthorizedAccessException ex) { throw new SdkConnectionIOError(ex.Message, ex); }
        }

        internal string Get(string key) { return Ini.Get(InfoFile, key); }
        internal long Number(string key) { long n; return Int64.TryParse(Get(key), out n) ? n : 0; }
        bool Set(string key, string value) { return Io(() => { Ini.Set(InfoFile, key, value); return true; }); }

        internal ulong ToRtc(DateTime utc) { return (ulong)((long)(utc - Epoch).TotalMilliseconds - Number("Born")); }

        public bool PropertyGet(int key, out string value, ref int actualLength)
        {
            string found = Io(() => Get("0x" + key.ToString("X4")));
            value = found ?? String.Empty;
            actualLength = value.Length;
            return found != null;
        }

        public bool PropertySet(int key, string value) { return Set("0x" + key.ToString("X4"), value); }
        public string WeddingRingGet() { return Io(() => Get("WeddingRing") ?? String.Empty); }
        public bool WeddingRingSet(string weddingRing) { return Set("WeddingRing", weddingRing); }
        public ulong RtcTime() { return Io(() => ToRtc(DateTime.UtcNow)); }
        public ulong UserTimeGet() { return Io(() => (ulong)((long)ToRtc(DateTime.UtcNow) + Number("UserTimeOffset"))); }
        public bool UserTimeSet(ulong userTime) { return Set("UserTimeOffset", ((long)userTime - (long)RtcTime()).ToString()); }

        public bool DataGet(string penlet, ref ulong time, string destFile, PenAPI.ProgressCallback callback, object userData)
        {
            return DataGet(penlet, ref time, destFile, callback, userData, null);
        }

        /// <summary>Zips the notebook (GUID 0x...) or the penlet's data into destFile.</summary>
        public bool DataGet(string penlet, ref ulong time, string destFile, PenAPI.ProgressCallback callback, object userData, string appParam)
        {
            string source = penlet.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Path.Combine(Notebooks, penlet) : Path.Combine(PenletsFolder, penlet, "data");
            time = RtcTime();
            return Io(() =>
            {
                string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
                File.Delete(destFile);
                using (ZipArchive zip = ZipFile.Open(destFile, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        zip.CreateEntryFromFile(files[i], files[i].Substring(source.Length + 1).Replace('\\', '/'));
                        if (callback != null)
                            callback(PenHandle, files.Length, i + 1, IntPtr.Zero);
                    }
                }
                return true;
            });
        }

        public bool DataDeleteStrokes(string guid, int copy, int page)
        {
            return Io(() =>
            {
                string[] files = Directory.GetFiles(Path.Combine(Notebooks, guid, "data", copy.ToString()), page + ".*");
                Array.ForEach(files, File.Delete);
                return files.Length > 0;
            });
        }

        public bool DataRetire(string guid, bool leaveSessions)
        {
            return Io(() =>
            {
                Directory.Delete(Path.Combine(Notebooks, guid), true);
                return true;
            });
        }

        /// <summary>Runs a penlet's command; the stand-in knows Paper Replay's deleteSession?sessionId=.</summary>
        public bool DataCommand(string penletName, string query)
        {
            const string deleteSession = "deleteSession?sessionId=";
            return Io(() =>
            {
                PenletItem penlet = Penlets.Read().FirstOrDefault(p => p.PenletName == penletName);
                if (penlet == null || !query.StartsWith(deleteSession))
                    return false;
                List<string> sessions = Sessions(penlet.ClassName).Where(s => s.EndsWith(query.Substring(deleteSession.Length), StringComparison.OrdinalIgnoreCase)).ToList();
                sessions.ForEach(s => Directory.Delete(s, true));
                return sessions.Count > 0;
            });
        }

        IEnumerable<string> Sessions(string penletClass)
        {
            string data = Path.Combine(PenletsFolder, penletClass, "data");
            return Directory.Exists(data) ? Directory.GetFiles(data, "session.info", SearchOption.AllDirectories).Select(Path.GetDirectoryName) : new string[0];
        }

        public List<string> ListSessions()
        {
            return Io(() => Penlets.Read().SelectMany(p => Sessions(p.ClassName)).Select(Path.GetFileName).ToList());
        }

        public bool RemoveUserData()
        {
            return Io(() =>
            {
                if (Directory.Exists(Notebooks))
                    Directory.Delete(Notebooks, true);
                foreach (PenletItem penlet in Penlets.Read().Where(p => Directory.Exists(Path.Combine(PenletsFolder, p.ClassName, "data"))))
                    Directory.Delete(Path.Combine(PenletsFolder, penlet.ClassName, "data"), true);
                foreach (string key in Ini.Read(InfoFile).Keys.Where(k => k.StartsWith("0x") || k == "WeddingRing"))
                    Ini.Set(InfoFile, key, null);
                return true;
            });
        }

        public bool MasterReset()
        {
            return RemoveUserData() && Io(() =>
            {
                Array.ForEach(Directory.GetDirectories(PenletsFolder), d => Directory.Delete(d, true));
                Ini.Set(InfoFile, "UserTimeOffset", null);
                return true;
            });
        }

        public bool DebugRam(string debugFile, bool filterJava)
        {
            return Io(() =>
            {
                File.WriteAllLines(debugFile, File.ReadAllLines(Path.Combine(Folder, "debug.log")).Where(l => !filterJava || !l.StartsWith("java")));
                return true;
            });
        }

        public bool DebugList(string debugFile)
        {
            return Io(() =>
            {
                File.WriteAllLines(debugFile, Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(Folder.Length + 1)));
                return true;
            });
        }

        public ServiceHandle Open()
        {
            return Io(() => _service = new ServiceHandle { Value = (int)_owner.NewHandle() });
        }

        public bool Close(ServiceHandle serviceHandle)
        {
            bool open = serviceHandle == _service;
            _service = ServiceHandle.Zero();
            return open;
        }

        /// <summary>The pen leaves normal mode (unannounced) and comes back as a DFU device with a new handle.</summary>
        public bool FirmwareDetach()
        {
            Io(() => true);
            _owner.Replace(this, new PulsePen(_owner, Folder, true), false);
            return true;
        }

        /// <summary>Copies the firmware into the pen's firmware/ folder, then the pen restarts in normal mode.</summary>
        public bool FirmwareDownload(string firmwareFile, PenAPI.ProgressCallback callback, object userData)
        {
            Io(() =>
            {
                Directory.CreateDirectory(Path.Combine(Folder, "firmware"));
                File.Copy(firmwareFile, Path.Combine(Folder, "firmware", Path.GetFileName(firmwareFile)), true);
                return true;
            });
            if (callback != null)
                callback(PenHandle, 1, 1, IntPtr.Zero);
            _owner.Replace(this, new PulsePen(_owner, Folder, false), true);
            return true;
        }
    }

    public class PulseHardware
    {
        readonly PulsePen _pen;

        internal PulseHardware(PulsePen pen)
        {
            _pen = pen;
            PenID = String.Empty;
        }

        public string PenID { get; private set; }
        public ulong PenSize { get; private set; }
        public ulong MemoryFree { get; private set; }
        public ulong MemoryApplication { get; private set; }
        public ulong MemoryFiles { get; private set; }
        public ulong MemorySystem { get; private set; }
        public string BatteryVoltage { get; private set; }
        public string BatteryLevel { get; private set; }
        public string BatteryTemperature { get; private set; }
        public string SoftwareRev { get; private set; }
        public string SoftwareSvnBranch { get; private set; }
        public string SoftwareSvnRev { get; private set; }
        public string SoftwareModified { get; private set; }
        public string BootloaderSvnRev { get; private set; }

        /// <summary>Reads pen.ini; the memory used by penlets and by data is measured on the folder.</summary>
        public bool Update()
        {
            return _pen.Io(() =>
            {
                Dictionary<string, string> ini = Ini.Read(_pen.InfoFile);
                Func<string, string> get = key => ini.ContainsKey(key) ? ini[key] : String.Empty;
                long data = Ini.Size(_pen.Notebooks) + _pen.Penlets.Read().Sum(p => Ini.Size(Path.Combine(_pen.PenletsFolder, p.ClassName, "data")));
                PenID = get("PenID");
                PenSize = (ulong)_pen.Number("PenSize");
                MemorySystem = (ulong)_pen.Number("MemorySystem");
                MemoryApplication = (ulong)(Ini.Size(_pen.PenletsFolder) - data + Ini.Size(_pen.Notebooks));
                MemoryFiles = (ulong)data;
                MemoryFree = PenSize - Math.Min(PenSize, MemorySystem + MemoryApplication + MemoryFiles);
                BatteryVoltage = get("BatteryVoltage");
                BatteryLevel = get("BatteryLevel");
                BatteryTemperature = get("BatteryTemperature");
                SoftwareRev = get("SoftwareRev");
                SoftwareSvnBranch = get("SoftwareSvnBranch");
                SoftwareSvnRev = get("SoftwareSvnRev");
                SoftwareModified = get("SoftwareModified");
                BootloaderSvnRev = get("BootloaderSvnRev");
                return true;
            });
        }
    }

    public class PulsePenlets
    {
        readonly PulsePen _pen;

        internal PulsePenlets(PulsePen pen)
        {
            _pen = pen;
            Items = new List<PenletItem>();
        }

        public List<PenletItem> Items { get; private set; }

        internal List<PenletItem> Read()
        {
            var items = new List<PenletItem>();
            foreach (string folder in Directory.GetDirectories(_pen.PenletsFolder))
            {
                Dictionary<string, string> ini = Ini.Read(Path.Combine(folder, "penlet.ini"));
                Func<string, string> get = key => ini.ContainsKey(key) ? ini[key] : null;
                string file = Path.Combine(folder, get("File") ?? String.Empty);
                items.Add(new PenletItem
                {
                    ClassName = Path.GetFileName(folder), PenletName = get("Name"), FullPath = file, Version = get("Version"),
                    Size = File.Exists(file) ? (ulong)new FileInfo(file).Length : 0, GroupName = get("Group"), GroupVersion = get("GroupVersion"),
                    CategoryName = get("Category"), Locked = get("Locked") == "true" ? 1 : 0, Private = get("Private") == "true" ? 1 : 0
                });
            }
            return items;
        }

        public bool Update(PenAPI.ProgressCallback callback, IntPtr userData)
        {
            Items = _pen.Io(Read);
            if (callback != null)
                callback(_pen.PenHandle, Items.Count, Items.Count, userData);
            return true;
        }

        /// <summary>Installs the penlet file as penlets/&lt;file name without extension&gt;/.</summary>
        public bool Install(string penletFile, PenAPI.ProgressCallback callback, object userData)
        {
            string folder = Path.Combine(_pen.PenletsFolder, Path.GetFileNameWithoutExtension(penletFile));
            _pen.Io(() =>
            {
                Directory.CreateDirectory(folder);
                File.Copy(penletFile, Path.Combine(folder, Path.GetFileName(penletFile)), true);
                Ini.Set(Path.Combine(folder, "penlet.ini"), "File", Path.GetFileName(penletFile));
                return true;
            });
            if (callback != null)
                callback(_pen.PenHandle, 1, 1, IntPtr.Zero);
            return true;
        }

        public bool Install(string penletFile, PenAPI.ProgressCallback callback, object userData, ServiceHandle serviceHandle)
        {
            return Install(penletFile, callback, userData);
        }

        public bool UnInstall(string className)
        {
            return _pen.Io(() =>
            {
                string folder = Path.Combine(_pen.PenletsFolder, className);
                if (!Directory.Exists(folder))
                    return false;
                Directory.Delete(folder, true);
                return true;
            });
        }

        public bool UnInstall(string className, ServiceHandle serviceHandle)
        {
            return UnInstall(className);
        }

        public bool SetAttribs(string className, PenletAttribPairs attribs)
        {
            string ini = Path.Combine(_pen.PenletsFolder, className, "penlet.ini");
            return _pen.Io(() =>
            {
                if (!File.Exists(ini))
                    return false;
                attribs.ForEach(a => Ini.Set(ini, a.Type.ToString(), a.Value));
                return true;
            });
        }

        public bool SetAttribs(ServiceHandle serviceHandle, string className, PenletAttribPairs attribs)
        {
            return SetAttribs(className, attribs);
        }
    }

    public class PulseChangeList
    {
        readonly PulsePen _pen;

        internal PulseChangeList(PulsePen pen)
        {
            _pen = pen;
            Lsps = new List<LspInfoItem>();
        }

        public List<LspInfoItem> Lsps { get; private set; }

        /// <summary>Lists the notebook pages (data/&lt;copy&gt;/&lt;page&gt;.*) and the penlets' data changed after time.</summary>
        public bool Update(ref ulong time)
        {
            ulong since = time;
            Lsps = _pen.Io(() =>
            {
                var items = new List<LspInfoItem>();
                foreach (string notebook in Directory.Exists(_pen.Notebooks) ? Directory.GetDirectories(_pen.Notebooks) : new string[0])
                {
                    var item = new LspInfoItem { Guid = Path.GetFileName(notebook), ClassName = String.Empty };
                    item.Title = Ini.Get(Path.Combine(notebook, "notebook.ini"), "Title") ?? item.Guid;
                    string data = Path.Combine(notebook, "data");
                    foreach (string page in Directory.Exists(data) ? Directory.GetFiles(data, "*.*", SearchOption.AllDirectories) : new string[0])
                    {
                        ulong end = _pen.ToRtc(File.GetLastWriteTimeUtc(page));
                        int copy, number;
                        if (end > since && Int32.TryParse(Path.GetFileName(Path.GetDirectoryName(page)), out copy) && Int32.TryParse(Path.GetFileNameWithoutExtension(page), out number))
                            item.Pages.Add(new PenLspPageInfo { Copy = copy, Page = number, EndTime = end });
                    }
                    if (item.Pages.Count > 0)
                        items.Add(item);
                }
                foreach (PenletItem penlet in _pen.Penlets.Read())
                {
                    string data = Path.Combine(_pen.PenletsFolder, penlet.ClassName, "data");
                    if (Directory.Exists(data) && Directory.GetFiles(data, "*", SearchOption.AllDirectories).Any(f => _pen.ToRtc(File.GetLastWriteTimeUtc(f)) > since))
                        items.Add(new LspInfoItem { Guid = penlet.ClassName, ClassName = penlet.ClassName, Title = penlet.PenletName });
                }
                return items;
            });
            time = _pen.RtcTime();
            return true;
        }
    }
}

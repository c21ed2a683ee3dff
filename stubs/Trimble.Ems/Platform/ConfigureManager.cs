// Stand-in of the vendor SDK: settings store (Trimble.Ems.Lsi.IConfigureManager), kept in the device folder.
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace Trimble.Ems.Lsi
{
    public interface IConfigureManager
    {
        ReturnCode Add(string name, string value, bool overwrite = false);
        ReturnCode Update(string name, string value);
        ReturnCode Remove(string name);
        ReturnCode TryGetValue(string name, out string value);
        /// <summary>Value with its creation and last update time (UTC).</summary>
        ReturnCode TryGetValueWithTime(string name, out Tuple<string, DateTime, DateTime> valueWithTime);
        /// <summary>Entries whose name matches a LIKE pattern ('%' any run, '_' any one character): name, value, update time (UTC).</summary>
        List<Tuple<string, string, DateTime>> GetValuesNameLike(string pattern);
        IEnumerable<IAntenna> GetAntennasWithIds(List<int> ids);
    }

    [Export(typeof(IConfigureManager))]
    [Shared]
    public class ConfigureManager : IConfigureManager
    {
        private class Entry
        {
            public string Value { get; set; }
            public DateTime CreatedUtc { get; set; }
            public DateTime UpdatedUtc { get; set; }
        }

        private readonly object storeLock = new object();
        private Dictionary<string, Entry> entries;
        private string loadedPath;

        private static string StorePath
        {
            get { return Path.Combine(DeviceFolder.Path, "settings", "configure.json"); }
        }

        private Dictionary<string, Entry> Entries
        {
            get
            {
                if (entries == null || loadedPath != StorePath)
                {
                    loadedPath = StorePath;
                    entries = File.Exists(StorePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(StorePath)) ?? new Dictionary<string, Entry>()
                        : new Dictionary<string, Entry>();
                }
                return entries;
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            var temp = StorePath + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(entries, Formatting.Indented));
            File.Copy(temp, StorePath, true);
            File.Delete(temp);
        }

        public ReturnCode Add(string name, string value, bool overwrite = false)
        {
            if (name == null)
            {
                return ReturnCode.ParamError;
            }
            lock (storeLock)
            {
                Entry entry;
                var now = DateTime.UtcNow;
                if (Entries.TryGetValue(name, out entry))
                {
                    if (!overwrite)
                    {
                        return ReturnCode.AlreadyExists;
                    }
                    entry.Value = value;
                    entry.UpdatedUtc = now;
                }
                else
                {
                    Entries[name] = new Entry { Value = value, CreatedUtc = now, UpdatedUtc = now };
                }
                Save();
                return ReturnCode.Success;
            }
        }

        public ReturnCode Update(string name, string value)
        {
            if (name == null)
            {
                return ReturnCode.ParamError;
            }
            lock (storeLock)
            {
                Entry entry;
                if (!Entries.TryGetValue(name, out entry))
                {
                    return ReturnCode.NotFound;
                }
                entry.Value = value;
                entry.UpdatedUtc = DateTime.UtcNow;
                Save();
                return ReturnCode.Success;
            }
        }

        public ReturnCode Remove(string name)
        {
            lock (storeLock)
            {
                if (name == null || !Entries.Remove(name))
                {
                    return ReturnCode.NotFound;
                }
                Save();
                return ReturnCode.Success;
            }
        }

        public ReturnCode TryGetValue(string name, out string value)
        {
            lock (storeLock)
            {
                Entry entry;
                if (name != null && Entries.TryGetValue(name, out entry))
                {
                    value = entry.Value;
                    return ReturnCode.Success;
                }
                value = null;
                return ReturnCode.NotFound;
            }
        }

        public ReturnCode TryGetValueWithTime(string name, out Tuple<string, DateTime, DateTime> valueWithTime)
        {
            lock (storeLock)
            {
                Entry entry;
                if (name != null && Entries.TryGetValue(name, out entry))
                {
                    valueWithTime = Tuple.Create(entry.Value, entry.CreatedUtc, entry.UpdatedUtc);
                    return ReturnCode.Success;
                }
                valueWithTime = null;
                return ReturnCode.NotFound;
            }
        }

        public List<Tuple<string, string, DateTime>> GetValuesNameLike(string pattern)
        {
            var regex = new Regex("^" + string.Concat((pattern ?? string.Empty).Select(c => c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()))) + "$", RegexOptions.Singleline);
            lock (storeLock)
            {
                return Entries.Where(x => regex.IsMatch(x.Key))
                    .OrderBy(x => x.Value.CreatedUtc)
                    .Select(x => Tuple.Create(x.Key, x.Value.Value, x.Value.UpdatedUtc))
                    .ToList();
            }
        }

        public IEnumerable<IAntenna> GetAntennasWithIds(List<int> ids)
        {
            return CrsLibrary.Instance.Antennas.Where(x => ids.Contains(x.Type)).Cast<IAntenna>().ToList();
        }
    }
}

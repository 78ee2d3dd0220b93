// Stand-in for VoxelBusters Native Plugins: NPBinding.CloudServices, a cloud key-value store kept
// in cloud.json in the host's data folder (read at first use, written on Synchronise), and the
// types the switched-off demos name.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    private static CloudServices cloud;

    // A new data folder (a fresh host or test) reads its own file.
    public static CloudServices CloudServices
    {
        get
        {
            string path = Path.Combine(Engine.DataPath, "cloud.json");
            if (cloud == null || cloud.path != path)
            {
                cloud = new CloudServices(path);
            }
            return cloud;
        }
    }
}

namespace VoxelBusters.NativePlugins
{
    public class CloudServices
    {
        internal readonly string path;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal CloudServices(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            }
        }

        public string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void SetString(string key, string value)
        {
            values[key] = value;
        }

        public long GetLong(string key)
        {
            long value;
            return long.TryParse(GetString(key), out value) ? value : 0;
        }

        public void SetLong(string key, long value)
        {
            values[key] = value.ToString();
        }

        public void Synchronise()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(values));
            Debug.Log("Cloud: synchronised " + values.Count + " keys");
        }
    }

    // Base of the switched-off feature demos.
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }

    public class AddressBookContact
    {
    }
}

namespace VoxelBusters.NativePlugins.Internal
{
    // Only so that `using VoxelBusters.NativePlugins.Internal;` compiles.
    public static class InternalNamespace
    {
    }
}

namespace VoxelBusters.Utility
{
    public class GUIScrollView
    {
    }
}

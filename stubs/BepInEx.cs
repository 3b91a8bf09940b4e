// Stand-in for BepInEx: the plug-in base class and attribute, and the chain loader that starts the plug-ins.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public class BaseUnityPlugin : MonoBehaviour { }

    public static class Chainloader
    {
        // The game runs in the plug-ins' folder; each plug-in is put on a GameObject of its own, so its Awake runs.
        public static void Start(string folder, params string[] assemblies)
        {
            Directory.SetCurrentDirectory(folder);
            foreach (string assembly in assemblies)
            {
                foreach (Type type in Assembly.LoadFrom(Path.Combine(folder, assembly)).GetTypes())
                {
                    BepInPlugin plugin = type.GetCustomAttribute<BepInPlugin>();
                    if (plugin != null && type.IsSubclassOf(typeof(BaseUnityPlugin)))
                        new GameObject(plugin.Name).AddComponent(type);
                }
            }
        }
    }
}

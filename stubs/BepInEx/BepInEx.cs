// Stand-in for the BepInEx mod loader: plugin attributes, BaseUnityPlugin with its config file and
// log, the paths, the list of loaded plugins and the main-thread synchronizing object.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2,
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
    }

    public static class Paths
    {
        public static string ConfigPath { get; private set; } = "";

        /// <summary>Set by the loader at start: the config folder is BepInEx/config.</summary>
        public static void SetBepInExRoot(string root)
        {
            ConfigPath = Path.Combine(Path.GetFullPath(root), "config");
            Directory.CreateDirectory(ConfigPath);
        }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; set; } = null!;
        public BaseUnityPlugin? Instance { get; set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin metadata = GetType().GetCustomAttribute<BepInPlugin>()
                                   ?? throw new InvalidOperationException($"{GetType()} has no BepInPlugin attribute");
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"), true);
            Logger = Logging.Logger.CreateLogSource(metadata.Name);
        }

        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }

    public static class ThreadingHelper
    {
        /// <summary>Runs what it is handed one at a time, as the game's main thread would.</summary>
        public static ISynchronizeInvoke SynchronizingObject { get; } = new MainThread();

        private sealed class MainThread : ISynchronizeInvoke
        {
            private readonly object gate = new();
            /// <summary>
            /// Always true in this stub, whereas BepInEx's object reports false when called on
            /// Unity's main thread.
            /// </summary>
            public bool InvokeRequired => true;

            /// <summary>
            /// Runs the delegate at once on the calling thread and returns a finished task, whereas
            /// BepInEx queues it for the main thread.
            /// </summary>
            public IAsyncResult BeginInvoke(Delegate method, object?[]? args)
            {
                object? result = Invoke(method, args);
                return Task.FromResult(result);
            }

            public object? EndInvoke(IAsyncResult result) => ((Task<object?>)result).Result;

            public object? Invoke(Delegate method, object?[]? args)
            {
                lock (gate) return method.DynamicInvoke(args);
            }
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>The loaded plugins by GUID.</summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new();
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Lacks the None and All members of BepInEx's LogLevel.
    /// </summary>
    public enum LogLevel
    {
        Fatal = 1,
        Error = 2,
        Warning = 4,
        Message = 8,
        Info = 16,
        Debug = 32,
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }

    /// <summary>Writes each line to standard output as "[Level:Source] text".</summary>
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void Log(LogLevel level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
        public void LogDebug(object data) => Log(LogLevel.Debug, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogError(object data) => Log(LogLevel.Error, data);
    }
}

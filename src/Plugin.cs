/*
 * BepInEx entry point: Awake loads the asset bundles stored next to the plugin DLL, builds the
 * config and then applies the Harmony patches, exposing bundles and config through static members
 * that the patches and controllers read.
 */
using System.IO;
using System.Reflection;
using HarmonyLib;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;
using UnityEngine.Video;

namespace NishikiBracken
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "NishikiBracken";
        public const string PLUGIN_NAME = "NishikiBracken";
        public const string PLUGIN_VERSION = "1.0.0";
    }

    [BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
    public class NishikiBracken : BaseUnityPlugin
    {
        public static NishikiBracken Instance { get; private set; } = null!;
        internal new static ManualLogSource Logger { get; private set; } = null!;
        internal static Harmony? Harmony { get; set; }
        public static AssetBundle NishikiAssets;
        public static AssetBundle MajimaAssets;
        /// <summary>
        /// These null! defaults only silence nullable warnings; the values are set in Awake.
        /// </summary>
        public static ModConfig ModConfig { get; private set; } = null!;

        private void Awake()
        {
            Logger = base.Logger;
            Instance = this;

            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            NishikiAssets = AssetBundle.LoadFromFile(Path.Combine(dir, "nishikibracken"));
            // A missing Nishiki bundle ends Awake before config and patching, so the game runs
            // unmodified.
            if (NishikiAssets == null) { Logger.LogError("Failed to load nishiki"); return; }

            // Config must be read before the Majima bundle, since its setting decides whether that
            // bundle is loaded.
            ModConfig = new ModConfig(Config);
            if (ModConfig.configEnableMajima.Value)
            {
                MajimaAssets = AssetBundle.LoadFromFile(Path.Combine(dir, "majimajester"));
                // This return also skips Patch, so a missing Majima bundle disables the Nishiki
                // patches too.
                if (MajimaAssets == null) { Logger.LogError("Failed to load majima"); return; }
            }
            Patch();
            Logger.LogInfo($"{MyPluginInfo.PLUGIN_NAME} v{MyPluginInfo.PLUGIN_VERSION} has loaded!");
        }

        internal static void Patch()
        {
            // Reuses the existing instance if Patch runs again.
            Harmony ??= new Harmony(MyPluginInfo.PLUGIN_GUID);
            Logger.LogInfo($"What, you think you're better than me?");
            Harmony.PatchAll(typeof(Patches.EnemyPatches));
            Harmony.PatchAll(typeof(Patches.NishikiPatches));
            if (ModConfig.configEnableMajima.Value)
                Harmony.PatchAll(typeof(MajimaController));
            Logger.LogInfo($"Bring that shit Kazuma!");
        }

        internal static void Unpatch()
        {
            Logger.LogInfo("Unpatching...");
            // The null-conditional call does nothing when Patch never created an instance.
            Harmony?.UnpatchSelf();
            Logger.LogInfo("Finished unpatching!");
        }
    }
}

/*
 * Harmony postfixes on the two enemy AIs' Start methods attach the controllers that reskin them,
 * so each enemy instance gets its own controller.
 */
using GameNetcodeStuff;
using HarmonyLib;

namespace NishikiBracken.Patches
{
    [HarmonyPatch]
    internal class EnemyPatches
    {
        [HarmonyPatch(typeof(FlowermanAI), "Start")]
        [HarmonyPostfix]
        public static void CreateNishikiModel(FlowermanAI __instance)
        {
            __instance.gameObject.AddComponent<NishikiController>();
        }

        [HarmonyPatch(typeof(JesterAI), "Start")]
        [HarmonyPostfix]
        public static void CreateMajimaModel(JesterAI __instance)
        {
            // Skipped when the setting is off, since the Majima bundle is then never loaded.
            if (!NishikiBracken.ModConfig.configEnableMajima.Value)
                return;
            __instance.gameObject.AddComponent<MajimaController>();
        }
    }
}

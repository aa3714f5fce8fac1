/*
 * Swaps the JesterAI's scream, pop-up and theme clips for clips from the Majima bundle on Start,
 * then renames its scan label. It is added only when that bundle was loaded.
 */
using UnityEngine;

namespace NishikiBracken
{
    internal class MajimaController : MonoBehaviour
    {
        private JesterAI JesterAI;

        private void Start()
        {
            JesterAI = GetComponent<JesterAI>();
            JesterAI.screamingSFX = NishikiBracken.MajimaAssets.LoadAsset<AudioClip>("cinderellaVocals");
            JesterAI.popUpSFX = NishikiBracken.MajimaAssets.LoadAsset<AudioClip>("majimaLaugh");
            JesterAI.popGoesTheWeaselTheme = NishikiBracken.MajimaAssets.LoadAsset<AudioClip>("cinderellaVocalless");
            UpdateScanNodeData();
        }

        /// <summary>
        /// Sets the scan label.
        /// </summary>
        private void UpdateScanNodeData()
        {
            // Takes the first ScanNodeProperties found on the object or its children.
            JesterAI.GetComponentInChildren<ScanNodeProperties>().headerText = "Goro Majima";
        }
    }
}

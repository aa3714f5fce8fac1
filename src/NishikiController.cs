/*
 * Reskins a FlowermanAI enemy: on Start it seeds a random pick of voice lines, hides the stock
 * model's renderers, spawns a replacement model as a child, swaps its audio clips and renames its
 * scan label. Update then polls the AI's death flag and, the first time it is set, activates and
 * tips over the replacement model. The integer indexes are chosen once in SelectNishikiVariant and
 * read back through the switch properties that turn each index into an asset name.
 */
using GameNetcodeStuff;
using LCSoundTool;
using System;
using UnityEngine;

namespace NishikiBracken
{
    internal class NishikiController : MonoBehaviour
    {
        private FlowermanAI FlowermanAI { get; set; }
        private GameObject PS2NishikiObject { get; set; }
        private bool IsAttacking { get; set; } = false;
        private bool IsDead { get; set; } = false;
        /// <summary>
        /// Each index starts at 0 and is overwritten in Start; a value without a case yields
        /// "Unknown" as the asset name.
        /// </summary>
        private int ChaseSound { get; set; } = 0;
        private string ChaseThemes
        {
            get
            {
                return ChaseSound switch
                {
                    0 => "NishikiChase1",
                    1 => "NishikiChase2",
                    _ => "Unknown"
                };
            }
        }
        private int KillSound { get; set; } = 0;

        private string KillSounds
        {
            get
            {
                return KillSound switch
                {
                    0 => "TENYEARSINTHEJOINT",
                    1 => "EvilLaugh",
                    2 => "StayDown",
                    3 => "HowYouLikeThis",
                    _ => "Unknown"
                };
            }
        }
        private int EncounterSound { get; set; } = 0;
        private string EncounterSounds
        {
            get
            {
                return EncounterSound switch
                {
                    0 => "BetterThanMe",
                    1 => "PrisonBitch",
                    _ => "Unknown"
                };
            }
        }

        private int DieSound { get; set; } = 0;

        private string DieSounds
        {
            get
            {
                return DieSound switch
                {
                    0 => "NishikiHurt",
                    1 => "NishikiStun",
                    2 => "NotYet",
                    _ => "Unknown"
                };
            }
        }

        private void Start()
        {
            FlowermanAI = GetComponent<FlowermanAI>();

            // Seed is the map seed plus the round time rounded to the nearest ten seconds, so
            // enemies spawned close together on one map pick the same lines; for example, seed 500
            // at 37 s gives 3.7, rounded to 4, times 10, so 540, while 34 s gives 530.
            int seed = StartOfRound.Instance.randomMapSeed + Mathf.RoundToInt(StartOfRound.Instance.timeSinceRoundStarted / 10) * 10;
            // Must come before ReplaceFlowermanSFX, which reads ChaseThemes and DieSounds built
            // from these indexes.
            SelectNishikiVariant(seed);
            HideFlowermanModel();
            CreateModels();
            ReplaceFlowermanSFX();
            UpdateScanNodeData();
        }

        private void Update()
        {
            // IsDead makes the death handling run once instead of on every frame after the enemy
            // dies.
            if (FlowermanAI.isEnemyDead && !IsDead)
                KillGoku();
        }

        private void CreateModels()
        {
            var ps2Nishiki = NishikiBracken.NishikiAssets.LoadAsset<GameObject>("ps2nishiki2");
            // Parented to this object so the model moves with the enemy.
            PS2NishikiObject = Instantiate(ps2Nishiki, gameObject.transform);
            PS2NishikiObject.name = "PS2 Nishiki";
        }

        private void HideFlowermanModel()
        {
            // Only renderers are turned off, so the stock model's objects stay active; Find
            // returns null and this line throws if no FlowermanModel child exists.
            var renderers = FlowermanAI.transform.Find("FlowermanModel").GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = false;
            }
        }

        private void ReplaceFlowermanSFX()
        {
            SoundTool.ReplaceAudioClip("Found1", NishikiBracken.NishikiAssets.LoadAsset<AudioClip>("BetterThanMe"));
            SoundTool.ReplaceAudioClip("Found1", NishikiBracken.NishikiAssets.LoadAsset<AudioClip>("PrisonBitch"));
            SoundTool.ReplaceAudioClip("CrackNeck", NishikiBracken.NishikiAssets.LoadAsset<AudioClip>("TENYEARSINTHEJOINT"));
            SoundTool.ReplaceAudioClip("CrackNeck", NishikiBracken.NishikiAssets.LoadAsset<AudioClip>("EvilLaugh"));
            SoundTool.ReplaceAudioClip("CrackNeck", NishikiBracken.NishikiAssets.LoadAsset<AudioClip>("StayDown"));
            SoundTool.ReplaceAudioClip("CrackNeck", NishikiBracken.NishikiAssets.LoadAsset<AudioClip>("HowYouLikeThis"));

            FlowermanAI.creatureAngerVoice.clip = NishikiBracken.NishikiAssets.LoadAsset<AudioClip>(ChaseThemes);
            FlowermanAI.dieSFX = NishikiBracken.NishikiAssets.LoadAsset<AudioClip>(DieSounds);
        }

        private void UpdateScanNodeData()
        {
            FlowermanAI.GetComponentInChildren<ScanNodeProperties>().headerText = "Akira Nishikiyama";
        }

        private void KillGoku()
        {
            PS2NishikiObject.SetActive(true);
            // Sets X to -90 while keeping the current Y and Z angles, so the model keeps its
            // heading as it tips over.
            PS2NishikiObject.transform.rotation = Quaternion.Euler(-90f, PS2NishikiObject.transform.rotation.eulerAngles.y, PS2NishikiObject.transform.rotation.eulerAngles.z);
            IsDead = true;
        }

        private void SelectNishikiVariant(int seed)
        {
            System.Random rand = new System.Random(seed);
            ChaseSound = rand.Next(0, 2);
            KillSound = rand.Next(0, 3);
            EncounterSound = rand.Next(0, 2);
            DieSound = rand.Next(0, 3);
        }
    }
}

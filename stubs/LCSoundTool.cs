// Stand-in for the sound-replacement library: keeps the candidates registered for each original clip.
using System.Collections.Generic;
using UnityEngine;

namespace LCSoundTool
{
    public static class SoundTool
    {
        /// <summary>
        /// The candidate clips for each original clip name, one for each ReplaceAudioClip call.
        /// </summary>
        public static Dictionary<string, List<AudioClip>> ReplacedClips { get; } = new Dictionary<string, List<AudioClip>>();

        public static void ReplaceAudioClip(string originalName, AudioClip newClip)
        {
            if (!ReplacedClips.TryGetValue(originalName, out List<AudioClip> clips))
                ReplacedClips[originalName] = clips = new List<AudioClip>();
            clips.Add(newClip);
        }
    }
}

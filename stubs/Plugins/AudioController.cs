// Stand-in for the audio toolkit's AudioController: remembers category volumes (playback itself goes through the game's csBGMManager).
using System.Collections.Generic;

public static class AudioController
{
    static readonly Dictionary<string, float> sVolumes = new Dictionary<string, float>();

    public static void SetCategoryVolume(string name, float volume) { sVolumes[name] = volume; }

    // The volume last set for that category (1 when never set).
    public static float GetCategoryVolume(string name) { return sVolumes.TryGetValue(name, out float v) ? v : 1f; }
}

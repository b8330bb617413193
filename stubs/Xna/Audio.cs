// Stand-in for the XNA Framework 3.1 cross-platform audio (namespace Microsoft.Xna.Framework.Audio).
// It plays nothing: SoundBank.PlayCue prints "PlayCue NAME VOLUME", the volume of the Default
// category. The engine and banks must find their files, as the real ones must.
using System;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        internal readonly AudioCategory defaultCategory = new AudioCategory();

        public AudioEngine(string settingsFile) { Require(settingsFile); }

        internal static void Require(string file)
        {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, file)))
                throw new FileNotFoundException("Audio file not found", file);
        }

        public AudioCategory GetCategory(string name) { return defaultCategory; }

        public void Update() { }
    }

    public class AudioCategory
    {
        internal float volume = 1;

        public void SetVolume(float volume) { this.volume = volume; }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine engine, string waveBankFile) { AudioEngine.Require(waveBankFile); }
    }

    public class SoundBank
    {
        readonly AudioEngine engine;

        public SoundBank(AudioEngine engine, string soundBankFile)
        {
            AudioEngine.Require(soundBankFile);
            this.engine = engine;
        }

        public void PlayCue(string cueName)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "PlayCue {0} {1:0.##}", cueName, engine.defaultCategory.volume));
        }
    }
}

/*
 * Plays sound cues in answer to named events. RegisterEvents ties each name in Cues to PlayCue
 * through EventManager, so any code that triggers one of those names plays the cue of the same
 * name. LoadContent must run before Update is called or a cue is triggered, since both use the
 * engine and banks it creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Utilities;

namespace BalloonBlocks
{
    /// <summary>Plays the game's cues at GlobalConfig.SoundVolume, and none while sound is off.</summary>
    public class SoundPlugin : GamePlugin
    {
        /// <summary>
        /// Each name serves as both the event name and the cue name, so every entry needs a cue of
        /// that name in the sound bank.
        /// </summary>
        static readonly string[] Cues = { "MenuAdvance", "MenuBack", "SliderMove", "BlockHit" };

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;

        protected override void RegisterEvents()
        {
            foreach (string cue in Cues)
                EventManager.Register(cue, PlayCue);
        }

        protected override void UnRegisterEvents()
        {
            foreach (string cue in Cues)
                EventManager.UnRegister(cue, PlayCue);
        }

        public override void LoadContent(ContentManager content)
        {
            // The engine is created first, because both banks are built on it.
            audioEngine = new AudioEngine(content.RootDirectory + "/Audio/Sounds.xgs");
            waveBank = new WaveBank(audioEngine, content.RootDirectory + "/Audio/Sounds.xwb");
            soundBank = new SoundBank(audioEngine, content.RootDirectory + "/Audio/Sounds.xsb");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The audio engine must be updated every frame for cues to play and advance.
            audioEngine.Update();
        }

        void PlayCue(object sender, string cueName)
        {
            if (!GlobalConfig.SoundEnabled)
                return;
            // The 0 to 100 setting is scaled to 0 to 1, so 70 becomes 0.7. It is set before each
            // cue, so a volume change takes effect on the next cue.
            audioEngine.GetCategory("Default").SetVolume(GlobalConfig.SoundVolume / 100.0f);
            soundBank.PlayCue(cueName);
        }
    }
}

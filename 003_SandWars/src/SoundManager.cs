/*
 * Wraps an XACT audio engine. LoadContent creates the engine, wave bank, sound bank and category
 * volumes, maps every SoundCue value to a cue name and prepares one Cue per entry. Play, stop and
 * pause calls then act on that cue table by enum or by cue name, while "frequent" sounds are
 * forwarded to a SoundEffectManager. LoadContent must run before any other member, since it
 * creates everything they use, and Update drives the engine's periodic work.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SandWars
{
    public class SoundManager
    {
        private SoundEffectManager soundEffectManager;        
        private AudioEngine mAudioEngine;
        private WaveBank mWaveBank;
        private SoundBank mSoundBank;
        private AudioCategory musicCategory;
        private AudioCategory defaultCategory;
        /// <summary>
        /// Remembered volumes. Muting zeroes the categories without touching these, so the second
        /// MuteAllSounds call can restore them.
        /// </summary>
        private float soundVolume = 0.5f;
        private float musicVolume = 0.5f;
        
        /// <summary>
        /// Toggle state for MuteAllSounds.
        /// </summary>
        private bool muteON = false;

        /// <summary>
        /// One Cue per SoundCue index. An XACT cue can be played only once, so playing a slot
        /// replaces it with a fresh cue from the sound bank.
        /// </summary>
        public Cue[] soundCues;
        public String[] assetNames;


        public SoundManager()
        { 
        
        }

        public void LoadContent()
        {
            mAudioEngine = new AudioEngine(@"Content\Audio\DustDevilXact.xgs");
            mWaveBank = new WaveBank(mAudioEngine, @"Content\Audio\Wave Bank.xwb");
            mSoundBank = new SoundBank(mAudioEngine, @"Content\Audio\Sound Bank.xsb");

            musicCategory = mAudioEngine.GetCategory("Music");
            defaultCategory = mAudioEngine.GetCategory("Default");

            musicCategory.SetVolume(musicVolume);
            defaultCategory.SetVolume(soundVolume);

            soundEffectManager = new SoundEffectManager(soundVolume);
            

            // Every enum value below Count needs a name here, because the loop below requests a
            // cue for each entry.
            assetNames = new string[(int)SoundCue.Count];

            assetNames[(int)SoundCue.NextPlayer] = "NextPlayer";
            assetNames[(int)SoundCue.DustflyInitiated] = "DustflySystemsInit";
            assetNames[(int)SoundCue.EnteringShopArea] = "EnteringShopArea";
            assetNames[(int)SoundCue.NextWave] = "NextWave";

            assetNames[(int)SoundCue.DrillDrilling] = "Drill_Drilling";
            assetNames[(int)SoundCue.Flamethrower] = "FlameThrower";
            assetNames[(int)SoundCue.FlamethrowerEnd] = "FlameThrower_end";

            assetNames[(int)SoundCue.TurretDeploy] = "Turret_Deploy";

            assetNames[(int)SoundCue.DustFlyHullHit] = "Dustfly_Hull_Hit";
            assetNames[(int)SoundCue.DustFlyCrash] = "Dustfly_Crash";

            // Both players' engines share one sound but get separate Cue objects, so either can be
            // stopped by enum without touching the other.
            assetNames[(int)SoundCue.DustFlyEnginePlayer1] = "Hovercraft_hover";
            assetNames[(int)SoundCue.DustFlyEnginePlayer2] = "Hovercraft_hover";

            assetNames[(int)SoundCue.ConcreteTiles] = "ConcreteTiles";

            assetNames[(int)SoundCue.MenuJump] = "Menu_Item_Jump";
            assetNames[(int)SoundCue.MenuChoose] = "Menu_Item_Choose";
            
            assetNames[(int)SoundCue.MenuMusic] = "RedPlanetSolitaire_short";
            assetNames[(int)SoundCue.GameMusic] = "DD StressfulSituation";
            assetNames[(int)SoundCue.StatScreen] = "StatScreen";


            assetNames[(int)SoundCue.Welcome] = "Welcome";
            assetNames[(int)SoundCue.MissionCompleted] = "MissionCompleted";
            assetNames[(int)SoundCue.MissionFailed] = "MissionFailed";
            assetNames[(int)SoundCue.IntroMusic] = "IntroMusic";
            assetNames[(int)SoundCue.GameOver] = "GameOver";
            assetNames[(int)SoundCue.ShopBuyUpgrade] = "ShopBuyUpgrade";
            assetNames[(int)SoundCue.ShopEquip] = "ShopEquip";

            assetNames[(int)SoundCue.ItemHit] = "WallHit";

            assetNames[(int)SoundCue.BossSpawnEnemy] = "Boss_spawn_enemy_m";
            assetNames[(int)SoundCue.SandPuff] = "Sandpuff_m";
            assetNames[(int)SoundCue.DropOffSound] = "Menu_Item_OK";
            assetNames[(int)SoundCue.PodEngine] = "PodEngine";
            assetNames[(int)SoundCue.StonesCrumbling] = "Cavein_m";
            assetNames[(int)SoundCue.WormIsHit] = "Worm_death_m";
            assetNames[(int)SoundCue.Denied] = "Denied";
            assetNames[(int)SoundCue.GetTrophy] = "GetTrophy";

            // Cues are prepared here but not played.
            soundCues = new Cue[(int)SoundCue.Count];

            for (int i = 0; i < assetNames.Length; i++)
            {
                soundCues[i] = GetCue(assetNames[i]);
            }
        }

        public float GetMusicVolume()
        {
            return musicVolume;
        }
        public float GetSoundVolume()
        {
            return soundVolume;
        }

        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            musicCategory.SetVolume(musicVolume);
        }

        public void SetSoundVolume(float volume)
        {
            soundVolume = volume;
            defaultCategory.SetVolume(soundVolume);
            soundEffectManager.SetVolume(soundVolume);
        }

        public void Update()
        {
            mAudioEngine.Update();
        }

        /// <summary>
        /// Fire-and-forget playback that is not recorded in soundCues, so the StopSound and
        /// PauseSound overloads cannot reach it. Any ArgumentException is swallowed, and the call
        /// then does nothing.
        /// </summary>
        public void PlaySound(String fileName)
        {
            try
            {
                mSoundBank.PlayCue(fileName);
            }
            catch (ArgumentException)
            {
               
            }
        }
        /// <summary>
        /// With waitToFinished, a new cue starts only if the slot's current cue has stopped, so
        /// repeated calls do not stack. Without it, the slot is always replaced; the earlier cue
        /// keeps playing, but StopSound(SoundCue) can then reach only the newest one.
        /// </summary>
        public void PlaySound(SoundCue cueName, bool waitToFinished)
        {
            if (waitToFinished)
            {
                if (!soundCues[(int)cueName].IsPlaying)
                {
                    soundCues[(int)cueName] = GetCue(assetNames[(int)cueName]);
                    soundCues[(int)cueName].Play();
                }
            }
            else
            {
                soundCues[(int)cueName] = GetCue(assetNames[(int)cueName]);
                soundCues[(int)cueName].Play();
            }
        }

        /// <summary>
        /// Matches by cue name, so a name shared by several slots, such as the two hover engines,
        /// stops all of them.
        /// </summary>
        public void StopSound(String fileName)
        {            
            for (int i = 0; i < soundCues.Length; i++)
            {
                if (soundCues[i] != null && soundCues[i].Name == fileName)
                    soundCues[i].Stop(AudioStopOptions.Immediate);
            }
        }

        public void StopSound(SoundCue cue)
        {
            soundCues[(int)cue].Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Reads IsPlaying without a null check, so it relies on LoadContent having filled every
        /// slot.
        /// </summary>
        public void StopAllSoundsIncludingMusic()
        {
            for (int i = 0; i < (int)SoundCue.Count; i++)
            {
                if (soundCues[i].IsPlaying)
                    soundCues[i].Stop(AudioStopOptions.Immediate);
            }
            StopAllFrequentSounds();
        }

        /// <summary>
        /// Leaves both music tracks playing, excluding them by cue name and GameMusic also by
        /// index. Every other playing slot, IntroMusic and StatScreen included, is stopped.
        /// </summary>
        public void StopAllSounds()
        {
            for (int i = 0; i < (int)SoundCue.Count; i++)
            {
                if (soundCues[i].Name != "RedPlanetSolitaire_short" && soundCues[i].Name != "DD StressfulSituation" && i != (int)SoundCue.GameMusic && soundCues[i].IsPlaying)
                    soundCues[i].Stop(AudioStopOptions.Immediate);
            }
            StopAllFrequentSounds();
        }

        /// <summary>
        /// Only MenuMusic keeps playing; GameMusic is paused along with everything else.
        /// </summary>
        public void PauseAllSounds()
        {
            for (int i = 0; i < (int)SoundCue.Count; i++)
            {
                if (i != (int)SoundCue.MenuMusic && soundCues[i].IsPlaying)
                    soundCues[i].Pause();
            }
            PauseAllFrequentSounds();
        }

        /// <summary>
        /// Resumes only cues that are actually paused, then resumes the frequent sounds.
        /// </summary>
        public void UnPauseAllSounds()
        {
            for (int i = 0; i < (int)SoundCue.Count; i++)
            {
                if(soundCues[i] != null)
                {
                    if(soundCues[i].IsPaused)
                        soundCues[i].Resume();
                }
            }
            UnPauseAllFrequentSounds();
        }

        public void PauseSound(string fileName)
        {
            for (int i = 0; i < soundCues.Length; i++)
            {
                if (soundCues[i] != null && soundCues[i].Name == fileName && soundCues[i].IsPlaying)
                    soundCues[i].Pause();
            }
        }

        public Cue GetCue(String fileName)
        {
            return mSoundBank.GetCue(fileName);
        }

        /// <summary>
        /// Toggles: the first call zeroes music, default and effect volumes, and the next restores
        /// the stored volumes.
        /// </summary>
        public void MuteAllSounds()
        {
            if (!muteON)
            {
                musicCategory.SetVolume(0.0f);
                defaultCategory.SetVolume(0.0f);
                soundEffectManager.SetVolume(0.0f);
                muteON = true;
            }
            else
            {
                musicCategory.SetVolume(musicVolume);
                defaultCategory.SetVolume(soundVolume);
                soundEffectManager.SetVolume(soundVolume);
                muteON = false;
            }
        }

        /// <summary>
        /// Frequent sounds bypass the cue table and go to SoundEffectManager.
        /// </summary>
        public void PlayFrequentSound(SoundUnits unitName)
        {
            soundEffectManager.PlaySound(unitName);
        }

        public void PlayFrequentSoundWhenReady(SoundUnits unitName)
        {
            soundEffectManager.PlayWhenFinished(unitName);
        }

        public void StopFrequentSound(SoundUnits unitName)
        {
            soundEffectManager.StopSound(unitName);
        }

        private void PauseAllFrequentSounds()
        {
            soundEffectManager.PauseAllSounds();
        }

        private void UnPauseAllFrequentSounds()
        {
            soundEffectManager.UnpauseAllSounds();
        }

        private void StopAllFrequentSounds()
        {
            soundEffectManager.StopAllSounds();
        }
    }
}

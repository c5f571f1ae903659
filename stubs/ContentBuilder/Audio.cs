// Stands in for the XNA content pipeline's audio processor and the XACT authoring tool: writes quiet
// SoundEffect XNBs and the three raw XACT files (DustDevilXact.xgs, Wave Bank.xwb, Sound Bank.xsb)
// that SoundManager opens, in the layouts MonoGame's readers expect (see FORMATS.md).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ContentBuilder
{
    /// <summary>
    /// Builds every audio asset from a fixed layout rather than from authored audio, unlike the
    /// content pipeline and XACT tool it stands in for. Write produces one SoundEffect XNB per name
    /// in effects, then the XACT settings file, a wave bank and a sound bank. Every effect, and
    /// every cue not listed in music, plays the same short quiet blip. Every cue listed in music
    /// loops a second of silence, so no cue sounds like its name.
    /// </summary>
    static class Audio
    {
        const int Rate = 22050;
        const byte ZeroDb = 178;    // XACT volume code just under 0 dB (MonoGame reads 180 as +0.04 dB, a gain over 1 that instance volumes refuse)

        static readonly string[] effects =
        {
            "Laser_fired", "Grenade_launch", "Crawler_1_Death", "Hopper_2_Death", "Menu_Item_OK",
            "Grenade_explosion_4", "ObjAlarm", "Treasure_Found_1", "TurretFire",
        };

        // Music cues (category Music) loop a silent wave; the rest (category Default) play a short quiet blip.
        static readonly string[] music = { "RedPlanetSolitaire_short", "DD StressfulSituation", "IntroMusic", "StatScreen", "GameOver" };

        static readonly string[] sounds =
        {
            "NextPlayer", "DustflySystemsInit", "EnteringShopArea", "NextWave", "Drill_Drilling", "FlameThrower",
            "FlameThrower_end", "Turret_Deploy", "Dustfly_Hull_Hit", "Dustfly_Crash", "Hovercraft_hover", "ConcreteTiles",
            "Menu_Item_Jump", "Menu_Item_Choose", "Welcome", "MissionCompleted", "MissionFailed", "ShopBuyUpgrade",
            "ShopEquip", "WallHit", "Boss_spawn_enemy_m", "Sandpuff_m", "Menu_Item_OK", "PodEngine", "Cavein_m",
            "Worm_death_m", "Denied", "GetTrophy", "Crawler_1_walking", "Hopper_2_walking", "Turret_start", "Laser_fired",
            "Worm_2_Death_4",
        };

        public static void Write(string root)
        {
            // Rate / 10 gives 2205 samples, so the blip is 0.1 s of a 600 Hz tone. Every
            // SoundEffect XNB gets these same bytes, where the content pipeline would encode each
            // asset's own source wave.
            byte[] blip = Tone(Rate / 10, 600);
            foreach (string name in effects)
                Xnb.Write(root, @"Audio\" + name, new[] { "Microsoft.Xna.Framework.Content.SoundEffectReader" }, w =>
                {
                    w.Write(18);                                    // WAVEFORMATEX: PCM, mono, 16-bit
                    w.Write((short)1); w.Write((short)1); w.Write(Rate); w.Write(Rate * 2);
                    w.Write((short)2); w.Write((short)16); w.Write((short)0);
                    w.Write(blip.Length);
                    w.Write(blip);
                    w.Write(0);                                     // loop start
                    w.Write(blip.Length / 2);                       // loop length (samples)
                    w.Write(blip.Length / 2 * 1000 / Rate);         // duration ms
                });
            string dir = Path.Combine(root, "Audio");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "DustDevilXact.xgs"), Settings());
            // Track 0 is the blip and track 1 is 22050 zero samples, one second of silence,
            // instead of the project's authored waves.
            File.WriteAllBytes(Path.Combine(dir, "Wave Bank.xwb"), WaveBank(blip, new byte[Rate * 2]));
            File.WriteAllBytes(Path.Combine(dir, "Sound Bank.xsb"), SoundBank());
        }

        // 16-bit mono PCM: a sine at a tenth of full scale, faded out.
        static byte[] Tone(int samples, double hz)
        {
            var data = new byte[samples * 2];
            for (int i = 0; i < samples; i++)
                BitConverter.TryWriteBytes(data.AsSpan(i * 2), (short)(3000 * Math.Sin(2 * Math.PI * hz * i / Rate) * (samples - i) / samples));
            return data;
        }

        static byte[] Build(Action<BinaryWriter> body)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            body(w);
            w.Flush();
            return stream.ToArray();
        }

        static void Names(BinaryWriter w, params string[] names)
        {
            foreach (string name in names) { w.Write(Encoding.ASCII.GetBytes(name)); w.Write((byte)0); }
        }

        // Global settings: categories Global, Default, Music; per-cue variables for Cue.SetVariable/Apply3D (shipSpeed: engine cues).
        static byte[] Settings()
        {
            return Build(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("XGSF"));
                w.Write((ushort)46); w.Write((ushort)42); w.Write((ushort)0); w.Write(0L); w.Write((byte)1);
                w.Write((ushort)3); w.Write((ushort)3); w.Write(0); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);
                int categories = 77, variables = categories + 3 * 10, categoryNames = variables + 3 * 13;
                int variableNames = categoryNames + "Global0Default0Music0".Length;
                w.Write(categories); w.Write(variables); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                w.Write(categoryNames); w.Write(variableNames); w.Write(0); w.Write(0); w.Write(0);
                foreach (var (parent, visibility) in new[] { (0xFFFF, 2), (0, 2), (0, 3) })
                {
                    w.Write((byte)255); w.Write((ushort)0); w.Write((ushort)0); w.Write((byte)0);
                    w.Write((ushort)parent); w.Write(ZeroDb); w.Write((byte)visibility);
                }
                foreach (float max in new[] { 1000000f, 180f, 1000f })
                {
                    w.Write((byte)5); w.Write(0f); w.Write(0f); w.Write(max);   // public, per-cue
                }
                Names(w, "Global", "Default", "Music");
                Names(w, "Distance", "OrientationAngle", "shipSpeed");
            });
        }

        // Wave bank "Wave Bank" (version 46, in-memory): track 0 the blip, track 1 a second of silence.
        static byte[] WaveBank(params byte[][] waves)
        {
            const int entries = 52 + 96;
            int data = entries + waves.Length * 24, length = waves.Sum(wave => wave.Length);
            return Build(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("WBND")); w.Write(46); w.Write(44);
                w.Write(52); w.Write(96); w.Write(entries); w.Write(waves.Length * 24);
                w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.Write(data); w.Write(length);
                w.Write(0); w.Write(waves.Length);
                w.Write(Encoding.ASCII.GetBytes("Wave Bank")); w.Write(new byte[64 - 9]);
                w.Write(24); w.Write(64); w.Write(4); w.Write(0); w.Write(0L);
                int offset = 0;
                foreach (byte[] wave in waves)
                {
                    w.Write(wave.Length / 2 << 4);
                    w.Write(0 | 1 << 2 | Rate << 5 | 2 << 23 | 1 << 31);   // PCM, mono, rate, block align 2, 16-bit
                    w.Write(offset); w.Write(wave.Length); w.Write(0); w.Write(wave.Length / 2);
                    offset += wave.Length;
                }
                foreach (byte[] wave in waves)
                    w.Write(wave);
            });
        }

        // Sound bank: two complex sounds (Default blip once, Music silence looped) and one single-sound
        // complex cue per name.
        static byte[] SoundBank()
        {
            string[] cues = music.Concat(sounds).ToArray();
            byte[] names = Encoding.ASCII.GetBytes(string.Join("\0", cues) + "\0");
            const int bankNames = 74, soundsAt = bankNames + 64, soundSize = 10 + 9 + 17;
            const int cuesAt = soundsAt + 2 * soundSize;
            int namesAt = cuesAt + cues.Length * 15;
            return Build(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("SDBK"));
                w.Write((ushort)46); w.Write((ushort)43); w.Write((ushort)0); w.Write(0L); w.Write((byte)1);
                w.Write((ushort)0); w.Write((ushort)cues.Length); w.Write((ushort)0); w.Write((ushort)cues.Length);
                w.Write((byte)1); w.Write((ushort)2); w.Write((ushort)names.Length); w.Write((ushort)0);
                w.Write(0); w.Write(cuesAt); w.Write(namesAt); w.Write(0); w.Write(0); w.Write(0);
                w.Write(bankNames); w.Write(0); w.Write(0); w.Write(soundsAt);
                w.Write(Encoding.ASCII.GetBytes("Wave Bank")); w.Write(new byte[64 - 9]);
                for (int s = 0; s < 2; s++)
                {
                    int at = soundsAt + s * soundSize;
                    w.Write((byte)1); w.Write((ushort)(s + 1)); w.Write(ZeroDb); w.Write((short)0); w.Write((byte)0);
                    w.Write((ushort)soundSize); w.Write((byte)1);
                    w.Write(ZeroDb); w.Write(at + 19); w.Write(0);          // clip: volume, event list, filter
                    w.Write((byte)1); w.Write(1); w.Write((ushort)0);       // one play-wave event at 0 ms
                    w.Write((ushort)0); w.Write((ushort)s); w.Write((byte)0); w.Write((byte)(s == 0 ? 0 : 255)); w.Write(0);
                }
                foreach (string cue in cues)
                {
                    // A cue points at sound 1 (looped silence) when its name is in music, and at
                    // sound 0 (the blip, played once) otherwise; nothing else about a cue depends
                    // on its name.
                    w.Write((byte)4); w.Write(soundsAt + (music.Contains(cue) ? soundSize : 0)); w.Write(0);
                    w.Write((byte)255); w.Write((ushort)0); w.Write((ushort)0); w.Write((byte)0);
                }
                w.Write(names);
            });
        }
    }
}

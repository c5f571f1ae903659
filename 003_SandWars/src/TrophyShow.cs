/*
 * Shows trophy-earned messages and routes trophy checks. TrophyShow keeps a list of pending
 * messages; while any remain, it fades the most recently added one in and out twice, then drops it
 * and moves to the next. TrophyChecker owns that display and an array of trophy objects in the
 * same order as the menu's trophy list. It loads saved flags into those objects and forwards check
 * and complete calls by enum index.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Vault;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    public class TrophyShow
    {
        const float ShowTimer = 0;
        int middleX;
        int middleY;

        int blinkCounter;
        bool blinkIn = true;
        bool showTrophy;

        /// <summary>
        /// Alpha of the message, which rises and falls at 0.8 per second and can go slightly past 1
        /// or below 0 before the direction flips.
        /// </summary>
        float currentShown;

        Texture2D trophyTexture;

        List<TrophyShowInfo> trophiesToShow = new List<TrophyShowInfo>();

        public struct TrophyShowInfo
        {
            public string Trophy;
            public int PlayerIndex;


            /// <summary>
            /// The text is name + " completed " + player, so ("Streaker", "P1") gives "Streaker
            /// completed P1".
            /// </summary>
            public TrophyShowInfo(string name, string player, int playerIndex)
            {
                PlayerIndex = playerIndex;
                Trophy = name + " completed " + player;
            }
        }

        public TrophyShow(ContentManager content)
        {
            trophyTexture = content.Load<Texture2D>("Gui//TrophyBlip");
            middleX = Arena.Renderer.Graphics.Device.Viewport.Width / 2 - 200;
            middleY = 90;
        }

        public void AddTrophy(string trophyName, string playerName, int playerIndex)
        {
            trophiesToShow.Add(new TrophyShowInfo(trophyName, playerName, playerIndex));
        }

        public void Update(float elapsed)
        {
            // Recomputed every frame, so showing stops by itself once the list is empty.
            showTrophy = trophiesToShow.Count > 0;

            if (showTrophy)
            {
                if (blinkIn)
                {
                    currentShown += elapsed * 0.8f;
                    if (currentShown > 1) blinkIn = false;
                }
                else
                {
                    currentShown -= elapsed * 0.8f;

                    if (currentShown < 0)
                    {
                        blinkIn = true;
                        blinkCounter++;
                    }
                }

                // Each fade takes about 1.25 s up and 1.25 s down, so one message lasts roughly
                // five seconds. The last entry is removed, so messages queued together show newest
                // first.
                if (blinkCounter == 2)
                {
                    showTrophy = false;
                    trophiesToShow.RemoveAt(trophiesToShow.Count - 1);
                    currentShown = 0;

                    blinkCounter = 0;


                }
            }
        }

        public void Draw()
        {
            if (showTrophy)
            {
                Arena.Renderer.Gui.Begin();

                // Player index 0 is drawn in the current colour and any other index in green, both
                // at the fading alpha.
                if (trophiesToShow[trophiesToShow.Count - 1].PlayerIndex == 0)
                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, trophiesToShow[trophiesToShow.Count - 1].Trophy, new Vector2(middleX, middleY), new Vector4(Arena.Draw.CurrentColor, currentShown));
                else
                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, trophiesToShow[trophiesToShow.Count - 1].Trophy, new Vector2(middleX, middleY), new Vector4(new Vector3(0, 1, 0), currentShown));
                Arena.Renderer.Gui.End();
            }
        }
    }

    public class TrophyChecker
    {
        int numberCollected;
        public TrophyShow TrophyShow { get; private set; }
        public int NumberCollected
        {
            get { return numberCollected; }
        }

        CompleteTrophy[] trophies;

        public TrophyChecker(ContentManager manager)
        {
            TrophyShow = new TrophyShow(manager);

            trophies = new CompleteTrophy[]
            {
                new FeelingThePain(),
                new Streaker(),
                new StoneSkin(),
                new Protector(),
                new IMadeThis(),
                new AlphaTeam(),
                new WeaponSpecialist(),
                new ShortDistance(),
                new TechGuy(),
                new CleansingTheSands()
            };
        }

        /// <summary>
        /// Needs player info to be loaded first. It counts player one's flags equal to 1 and hands
        /// each trophy both players' flags, reading player two only when more than one player is
        /// present.
        /// </summary>
        public void SetLoadedTrophies()
        {
            numberCollected = 0;
            for (int i = 0; i < trophies.Length; i++)
            {
                if (Arena.Players.PlayerInfo.Container[0].acquiredTrophies[i] == 1)
                    numberCollected++;

                if (Arena.Players.PlayerCount > 1)
                    trophies[i].PlayerTaken(Arena.Players.PlayerInfo.Container[0].acquiredTrophies[i], Arena.Players.PlayerInfo.Container[1].acquiredTrophies[i]);
                else
                    trophies[i].PlayerTaken(Arena.Players.PlayerInfo.Container[0].acquiredTrophies[i], 0);//2nd value doesn't matter this is just saying whether player 2 is there or not
            }
        }

        /// <summary>
        /// The enum value serves as both the array index and the argument, so TrophyCollection's
        /// order must match the trophies array; CompleteSelectedTrophy indexes the same way.
        /// </summary>
        public void CheckAgainstSelectedTrophy(TrophyCollection trophies)
        {
            this.trophies[(int)trophies].Complete((int)trophies);
        }

        public void CompleteSelectedTrophy(TrophyCollection trophies)
        {
            this.trophies[(int)trophies].SetComplete((int)trophies);
        }
    }
}

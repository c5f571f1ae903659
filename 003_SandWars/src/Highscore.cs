/*
 * Menu page that keeps two ten-row high-score tables, one for single play and one for two-player
 * teams, reads both from storage whenever the page loads, and draws the one chosen by startPage.
 * Other game code sets TimeToSave, and optionally HighscoreSave and SetHighlight, before this page
 * runs; the next Update then inserts the finished game's total into the table matching the player
 * count and writes that table back. Insert records the new row in the static Highlight, which Draw
 * makes pulse with alphaTimer. Enter flips tables and Back returns to the title screen.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vault;
using Microsoft.Xna.Framework.Audio;
using Vector2 = Vault.Vector2;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    class Highscore : MenuPiece
    {
		/// <summary>
		/// Count is a sentinel used to wrap page cycling back to Single.
		/// </summary>
		enum Page
		{
			Single = 0,
			Multi,
            Count
		}

        private class HighscoreData
        {
            public class Value
            {
                public string name;
                public long score;
                public Value(string name, long score)
                {
                    this.name = name;
                    this.score = score;
                }
            }

            public const int HighscoreCount = 10;

            /// <summary>
            /// Default rows in descending order, kept when no saved file can be read; Insert relies
            /// on the array staying sorted highest first.
            /// </summary>
            public Value[] scores = new Value[] 
            {
                new Value("Ace/Blaze", 10), 
                new Value("Cobra/Dune", 9), 
                new Value("Echo/Flint", 8), 
                new Value("Gale/Hawk", 7),
                new Value("Iris/Jade", 6), 
                new Value("Kite/Lynx", 5), 
                new Value("Mako/Nova", 4), 
                new Value("Onyx/Pike", 3),
                new Value("Quill/Rook", 2), 
                new Value("Sable/Thorn", 1) 
            };

            /// <summary>
            /// The file holds, for each of the ten rows in order, a length-prefixed UTF-8 name
            /// followed by an 8-byte score, exactly as Save writes them. A null or empty read
            /// returns false and leaves the rows untouched. A file with fewer rows makes
            /// BinaryReader throw EndOfStreamException, which is not caught here.
            /// </summary>
            public bool Load(string filename)
            {
                byte[] readBytes = Arena.Storage.Read(filename);
                if (readBytes == null || readBytes.Length <= 0)
                {
                    return false;
                }
                MemoryStream memory = new MemoryStream(readBytes);
                using (BinaryReader binary = new BinaryReader(memory, new UTF8Encoding()))
                {
                    for (int i = 0; i < scores.Length; i++)
                    {
                        scores[i] = new Value(binary.ReadString(), binary.ReadInt64());
                    }
                }
                return true;
            }

            public void Save(string filename)
            {
                MemoryStream memory = new MemoryStream();
                using (BinaryWriter binary = new BinaryWriter(memory, new UTF8Encoding()))
                {
                    for (int i = 0; i < scores.Length; i++)
                    {
                        binary.Write(scores[i].name);
                        binary.Write(scores[i].score);
                    }
                    // Flushing first puts every buffered byte into the MemoryStream before ToArray
                    // copies it out.
                    binary.Flush();
                    Arena.Storage.Write(filename, memory.ToArray());
                }
            }

            /// <summary>
            /// Places newScore above the first row it strictly beats, shifting lower rows down and
            /// dropping the last; a tie goes below the existing row. Example with default scores 10
            /// to 1: a score of 7 lands at index 4, the old 6 moves to index 5, the 1 falls off,
            /// and Highlight becomes 4. A score that beats nothing leaves Highlight at -1 and
            /// returns false.
            /// </summary>
            public bool Insert(Value newScore)
            {
                Highscore.Highlight = -1;
                for (int index = 0; index < scores.Length; ++index) 
                {
                    if (newScore.score > scores[index].score) 
                    {
                        for (int i = scores.Length - 1; i > index; i--)
                        {
                           scores[i] = scores[i - 1];
                        }
                        scores[index] = newScore;
                        Highscore.Highlight = index;
                        return true;
                    }
                }
                return false;
            }
        }

		/// <summary>
		/// Row to pulse in Draw, or -1 for none; both tables share it, so HighLightPlayer and
		/// HighLightTeam decide which table shows it.
		/// </summary>
		private static int Highlight = -1;
        private static bool HighLightPlayer = false;
        private static bool HighLightTeam = false;
        /// <summary>
        /// Set elsewhere to ask the next Update to record the current players' total once.
        /// </summary>
        public static bool TimeToSave = false;
        /// <summary>
        /// Extra points added to the players' own scores when the total is recorded.
        /// </summary>
        public static long HighscoreSave = 0;
        private const string SinglePlayerFilename = "SinglePlayerHighscore";
        private const string MultiPlayerFilename = "MultiPlayerHighscore";

        /// <summary>
        /// Phase of the pulsing highlight; alphaTimer is recomputed from it each Update.
        /// </summary>
        private float sineCurve = 0;
        private float alphaTimer = 1;
        private HighscoreData singlePlayer = new HighscoreData();
        private HighscoreData multiPlayer = new HighscoreData();
        private static Page startPage = Page.Single;

        public Highscore(MenuDraw menuDraw, Viewport view) : base(menuDraw) { }

        public override void Load()
        {
            Arena.SoundManager.StopAllSounds();
            // Stops every sound, forces cue 12 off immediately, and starts cue 11 only if it is
            // not already playing, so re-entering the page does not restart it.
            if (Arena.SoundManager.soundCues[12].IsPlaying)
            {
                Arena.SoundManager.soundCues[12].Stop(AudioStopOptions.Immediate);
            }
            if (!Arena.SoundManager.soundCues[11].IsPlaying)
            {
                Arena.SoundManager.soundCues[11].Play();
            }

			// The highlight is cleared on every visit so a row from an earlier game does not
			// pulse. Both load results are ignored, so a failed read keeps whatever rows the
			// tables already hold.
			Highlight = -1;
            singlePlayer.Load(SinglePlayerFilename);
            multiPlayer.Load(MultiPlayerFilename);          
		}

        public static void SetHighlight()
        {
            // Exactly two players mean a team score, so the page opens on the co-op table and
            // highlights there; any other count uses the single table.
            if (Arena.Players.PlayerCount == 2)
            {
                HighLightTeam = true;
                startPage = Page.Multi;
                HighLightPlayer = false;
            }
            else
            {
                HighLightPlayer = true;
                startPage = Page.Single;
                HighLightTeam = false;
            }
        }

        private void UpdateScores()
        {
            if (Arena.Players.PlayerCount == 2)
            {
                // The team total is both players' scores plus the bonus, stored under their names
                // cut to ten characters and joined by a slash.
                long totalScore = Arena.Players.Player(1).Score + Arena.Players.Player(0).Score + Highscore.HighscoreSave;
                string key = TrimName(0) + "/" + TrimName(1);
                multiPlayer.Insert(new HighscoreData.Value(key, totalScore));
                // The table is saved after every insert attempt, even when the score did not make
                // the list.
                multiPlayer.Save(MultiPlayerFilename);
            }
            else
            {
                long totalScore = Arena.Players.Player(0).Score + Highscore.HighscoreSave;
                // The single-player name is stored uncut.
                string key = Arena.Players.PlayerInfo.Container[0].Name;
                singlePlayer.Insert(new HighscoreData.Value(key, totalScore));
                singlePlayer.Save(SinglePlayerFilename);
            }
        }

        public override GameState Update(float elapsed)
        {
            // sineCurve advances 4 radians per second, so alphaTimer swings through [0, 1] about
            // every 1.57 seconds.
            sineCurve += (elapsed * 4.0f);
            alphaTimer = (Vault.Math.Sin(sineCurve) + 1.0f) / 2.0f;

            if (Highscore.TimeToSave)
            {
                // Clearing the flag before saving makes the insert run only once per request.
                Highscore.TimeToSave = false;
                UpdateScores();
            }

            // The result of Input is discarded; this page always reports the Menu state.
            this.Input();
            return GameState.Menu;
        }

        public override void PressDown(PlayerIndex indexPressed){ }

        public override void PressUp(PlayerIndex indexPressed) { }

        public override GameState PressEnter(PlayerIndex indexPressed) 
        {
            if (indexPressed == Arena.Players.PlayerInfo.ActivePlayer())
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuJump, false); 
                // Cycles Single to Multi, then wraps back through the Count sentinel.
                startPage++;
                if ((int)startPage >= (int)Page.Count)
                {
                    startPage = Page.Single;
                }
            }
            return GameState.Menu; 
        }

        public override void PressLeft(PlayerIndex indexPressed) { }

        public override void PressRight(PlayerIndex indexPressed) { }

        public override void PressBack(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.PlayerInfo.ActivePlayer())
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                Menu.MenuState = MenuState.TitleScreen;
            }
        }

        public override void Draw()
		{
            Arena.Renderer.Graphics.Device.Clear(Color.Black);
			Arena.Renderer.Gui.Begin();
            Arena.Draw.SetFullWindow();

			DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu , Arena.Draw.FullWindow, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
			DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));			
			// Buttons sit 70 pixels above the bottom edge, 250 and 100 pixels right of centre; the
			// A label names the table Enter will switch to.
			DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.B, new Vector2(Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Width / 2 + 250, Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Height - 70), "Back To Menu", new Vector4(Arena.Draw.CurrentColor, 1.0f), new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
			if (startPage == Page.Single) 
			{
				DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.A, new Vector2(Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Width / 2 + 100, Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Height - 70), "Co-op", new Vector4(Arena.Draw.CurrentColor, 1.0f), new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
				DrawSingleScores();
			}
			else 
			{
				DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.A, new Vector2(Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Width / 2 + 100, Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Height - 70), "Single", new Vector4(Arena.Draw.CurrentColor, 1.0f), new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
				DrawMultiScores();
			}

			Arena.Renderer.Gui.End();
		}

        private void DrawMultiScores()
        {
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, "Highscore", new Vector2(PositionHelper.CenterX("Highscore", Arena.Draw.Font30, PositionHelper.HalfScreenWidth()), 170.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Place", new Vector2(325.0f, 220.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Team", new Vector2(PositionHelper.CenterX("Team", Arena.Draw.Font20, PositionHelper.HalfScreenWidth()), 220.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Score", new Vector2(890.0f, 220.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));

            for (int i = 0; i < multiPlayer.scores.Length; i++)
            {
                // The row pulses only when the last insert went to the team table, even if
                // Highlight holds an index.
                if (i == Highlight && HighLightTeam)
                {
                    DrawScore(multiPlayer.scores, i, new Vector4(Arena.Draw.CurrentColor, alphaTimer));
                }
                else
                {
                    DrawScore(multiPlayer.scores, i, new Vector4(Arena.Draw.CurrentColorFaded, 1.0f));
                }
            }
        }

        private void DrawSingleScores()
        {
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, "Highscore", new Vector2(PositionHelper.CenterX("Highscore", Arena.Draw.Font30, PositionHelper.HalfScreenWidth()), 170.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Place", new Vector2(325.0f, 220.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Name", new Vector2(PositionHelper.CenterX("Name", Arena.Draw.Font20, PositionHelper.HalfScreenWidth()), 220.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Score", new Vector2(890.0f, 220.0f), new Vector4(Arena.Draw.CurrentColor, 1.0f));

            for (int i = 0; i < singlePlayer.scores.Length; i++)
            {
                // The row pulses only when the last insert was a single-player score.
                if (i == Highlight && HighLightPlayer)
                {
                    DrawScore(singlePlayer.scores, i, new Vector4(Arena.Draw.CurrentColor, alphaTimer));
                }
                else
                {
                    DrawScore(singlePlayer.scores, i, new Vector4(Arena.Draw.CurrentColorFaded, 1.0f));
                }
            }
        }

        private void DrawScore(HighscoreData.Value[] scores, int index, Vector4 color)
        {
            // Rows start at y 290 and sit 30 pixels apart, so index 3 is drawn at 380. Place and
            // score use fixed columns at x 325 and 890, while the name is centred on the screen.
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font16, (index + 1).ToString(Arena.Culture), new Vector2(325.0f, 290 + (30 * index)), color);
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font16, scores[index].name, new Vector2(PositionHelper.CenterX(scores[index].name, Arena.Draw.Font16, PositionHelper.HalfScreenWidth()), 290 + (30 * index)), color);
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font16, scores[index].score.ToString(Arena.Culture), new Vector2(890.0f, 290 + (30 * index)), color);
        }

        private static string TrimName(int player)
        {
            // Names longer than ten characters keep only their first ten; a 14-character name
            // keeps characters 0 to 9.
            if (Arena.Players.PlayerInfo.Container[player].Name.Length > 10)
            {
                return Arena.Players.PlayerInfo.Container[player].Name.Substring(0, 10);
            }
            return Arena.Players.PlayerInfo.Container[player].Name;
        }
    }
}

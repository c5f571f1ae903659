/*
 * Shows a story in a box on screen. The constructor word-wraps the lines to the box width. Update
 * then reveals the text one letter every 0.2 seconds in Steps mode, or all at once in Full mode.
 * Pressing A on the keyboard or any player's gamepad switches Steps to Full, and pressing it again
 * while in Full returns ToGame. Draw renders the finished lines, then the line still being
 * revealed. Reset rewinds to Steps with nothing shown.
 */
using System;
using System.Collections.Generic;
using DalbeNo;
using Vault;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using SandWars;

namespace SandWars
{
	public class ObjectiveDialog
    {
        /// <summary>
        /// Wrapped lines produced by Reorganize; the reveal walks these.
        /// </summary>
        private string[] story;
        /// <summary>
        /// Fully revealed lines. Null entries are lines not yet told, and Draw stops at the first
        /// null.
        /// </summary>
        private string[] finishedToldStrings;

        /// <summary>
        /// The partly revealed line, with currentString and currentLetter as its position in story.
        /// </summary>
        private string current = "";
        int currentString = 0;
        int currentLetter = 0;

        TellType type;

        /// <summary>
        /// Countdown in seconds until the next letter appears.
        /// </summary>
        float tellSpeed = 0.2f;

        Rectangle destination;

        public ObjectiveDialog(Rectangle destination, string[] story)
        {
            this.destination = destination;
            type = TellType.Steps;

            // Reorganize measures against destination, so destination must be assigned first.
            this.story = Reorganize(story);

            finishedToldStrings = new string[this.story.Length];

            for (int x = 0; x < story.Length; x++)
            {
                this.story[x] = story[x];
            }

        }

        /// <summary>
        /// Greedy word wrap. An entry narrower than the width is kept whole. A wider entry is split
        /// on spaces and newlines, and words are added to a line while it still measures under the
        /// width. The words left over are prefixed to the next entry, which is then measured again.
        /// This rewrites the caller's array in place.
        /// </summary>
        private string[] Reorganize(string[] story)
        {
            List<string> strings = new List<string>();
            // For a Width of 600 and an X of 100, lines must measure under 500 pixels.
            int width = destination.Width - destination.X;
            bool isFinished = true;
            int index = 0;
            while (isFinished)
            {
                if (index >= story.Length)
                {
                    isFinished = false;
                    break;
                }
                if (width > Arena.Draw.Font16.MeasureString(story[index]).X)
                {


                    strings.Add(story[index]);
                    index++;




                }
                else
                {
                    string[] temp = story[index].Split(new char[] { ' ', '\n' }); ;
                    string next = "";
                    for (int i = 0; i < temp.Length; i++)
                    {
                        // Lines built here keep a trailing space after their last word.
                        if (Arena.Draw.Font16.MeasureString(next + " " + temp[i]).X < width)
                        {
                            next += temp[i] + " ";
                        }
                        else
                        {
                            // If the first word alone is too wide, next is still empty and an
                            // empty line is emitted before that word.
                            strings.Add(next);
                            next = temp[i] + " ";
                        }
                    }

                    index++;
                    // The carried-over words become the start of the next entry. For the last
                    // entry they are added as a final line instead.
                    if (index < story.Length)
                    {
                        string nxt = " " + story[index];
                        story[index] = next + nxt;
                    }
                    else if (next.Length > 0)
                    {
                        strings.Add(next);
                    }

                }
               

            }
            string[] refinedStory = new string[strings.Count];
            for (int i = 0; i < strings.Count; i++)
            {
                refinedStory[i] = strings[i];
            }
            return refinedStory;
        }

        public void Reset()
        {
            type = TellType.Steps;

            finishedToldStrings = new string[story.Length];

            currentLetter = 0;
            currentString = 0;
            current = "";
        }

        private void Tell(float elapsed)
        {
            if (type == TellType.Steps)
                TellParts(elapsed);
            else
                TellFull(elapsed);
        }

        /// <summary>
        /// Copies every line into finishedToldStrings at once. Because currentString ends at or
        /// past story.Length, this runs only once and TellParts adds nothing afterwards. It clears
        /// current so no partial line is drawn.
        /// </summary>
        private void TellFull(float elapsed)
        {
            if (currentString < story.Length)
            {
                for (int x = 0; x < story.Length; x++)
                {
                    finishedToldStrings[x] = story[x];
                    currentString++;
                }

                current = "";
            }
        }

        /// <summary>
        /// Adds at most one letter per call. The timer resets to 0.2 instead of carrying the
        /// overshoot, so at 60 fps a letter appears about every 13 frames.
        /// </summary>
        private void TellParts(float elapsed)
        {
            tellSpeed -= elapsed;
            if (tellSpeed < 0)
            {
                tellSpeed = 0.2f;
                if (currentString < story.Length)
                {
                    current += story[currentString][currentLetter++];

                    if (currentLetter >= story[currentString].Length)
                    {
                        // A finished line moves into finishedToldStrings, and the reveal continues
                        // at the start of the next line.
                        finishedToldStrings[currentString] = current;
                        currentString++;
                        currentLetter = 0;
                        current = "";

                    }
                }

            }
        }

        /// <summary>
        /// Tell runs before the input checks, so a switch to Full shows all the text on the next
        /// Update, and only a later press returns ToGame.
        /// </summary>
        public Dialog.ReturnStates Update(float elapsed)
        {
            Tell(elapsed);
            if (Arena.Input.Pressed(Keys.A))
                if (type == TellType.Full)
                {
                    return Dialog.ReturnStates.ToGame;
                }
                else
                    this.type = TellType.Full;

            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                // Each player's gamepad is read through the PlayerIndex stored in the player info
                // container.
                if (Arena.Input.Pressed(
                    (Int32)Arena.Players.PlayerInfo.Container[i].Index,
                    Buttons.A))
                    if (type == TellType.Full)
                    {
                        return Dialog.ReturnStates.ToGame;
                    }
                    else
                        this.type = TellType.Full;

            }

            return Dialog.ReturnStates.Idle;
        }

        /// <summary>
        /// The background sprite is drawn at half alpha. Lines start 20 pixels inside the box and
        /// are spaced 20 pixels apart.
        /// </summary>
        public void Draw()
        {
            Arena.Renderer.Gui.Begin();

            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.PauseMenu, destination, null, new Vault.Vector4(1, 1, 1, 0.5f));


            int length = 0;

            for (int x = 0; x < finishedToldStrings.Length; x++)
            {
                if (finishedToldStrings[x] == null)
                {
                    break;
                }

                length = destination.Y + 20 + (x * 20);
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font16, finishedToldStrings[x], new Vault.Vector2(destination.X + 20, length), new Vault.Vector4(Arena.Draw.CurrentColor, 1));
            }

            // length holds the y of the last finished line, so the partial line goes 20 pixels
            // below it. With no finished line yet, length is 0 and the partial line is drawn at y
            // 20.
            Arena.Renderer.Gui.DrawString(current, new Vault.Vector2(destination.X + 20, length + 20), new Vault.Vector4(Arena.Draw.CurrentColor, 1));

            Arena.Renderer.Gui.End();
        }
    }
}

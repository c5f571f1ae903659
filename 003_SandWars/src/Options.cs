/*
 * Shows the options menu, where the active player sets music and sound volume. Up and down move
 * the selection between the two entries and wrap at either end. Left and right change the selected
 * entry's level, which is clamped to 0–10 and sent to the sound manager as a tenth of that level.
 * Each entry holds its own level and a delegate that draws its label and bar. Draw renders the
 * background, a highlight bar at the selected entry's height and then the entries, and Back
 * returns to the title screen.
 */
namespace SandWars
{
    class Options : MenuPiece
    {
        /// <summary>
        /// Count is not a real entry: it equals the number of entries and sizes the choices array,
        /// so any new entry must be added before it.
        /// </summary>
        enum Choice { Music, Sound, Count};
        Choice current;
        /// <summary>
        /// Lets each entry draw its label and a bar for a given level without knowing which setting
        /// it is.
        /// </summary>
        private delegate void DrawChoice(int level);
        private void DrawSound(int level)
        {
            Arena.Renderer.Gui.DrawString(DrawMenu.Font34, "Sound Volume", new Vault.Vector2(130, 320), new Vault.Vector4(Arena.Draw.CurrentColor,1f));
            for (int i = 0; i < level; ++i)
            {
                // Draws one '|' per level step, 10 pixels apart from x=130, so a level of 10 ends
                // at x=220 on the row below the label.
                Arena.Renderer.Gui.DrawString(DrawMenu.Font34, "|", new Vault.Vector2(130 + (i * 10), 375), new Vault.Vector4(Arena.Draw.CurrentColor,1f));
            }
        }
        private void DrawMusic(int level)
        {
            Arena.Renderer.Gui.DrawString(DrawMenu.Font34, "Music Volume", new Vault.Vector2(130, 200), new Vault.Vector4(Arena.Draw.CurrentColor, 1f));
            for (int i = 0; i < level; ++i)
            {
                Arena.Renderer.Gui.DrawString(DrawMenu.Font34, "|", new Vault.Vector2(130 + (i * 10), 255), new Vault.Vector4(Arena.Draw.CurrentColor, 1f));
            }
        }
        /// <summary>
        /// Pairs the height of the highlight bar with the drawing delegate and the current level of
        /// one volume setting.
        /// </summary>
        class OptionChoices
        {
            private DrawChoice drawChoice;
            public OptionChoices(Vault.Vector2 selectPosition, DrawChoice choiceDraw)
            {
                SelectPosition = (selectPosition);
                this.drawChoice = choiceDraw;
            }
            public Vault.Vector2 SelectPosition { get; private set; }
            public int Level { get; set; }
            public void Draw()
            {
                drawChoice(Level);
            }
            /// <summary>
            /// Adds toAdd to Level, then clamps it to 0–10. The menu sound plays only when no
            /// clamping was needed, so a press past a limit is silent. The volume is set in every
            /// case as Level/10, e.g. level 7 gives 0.7.
            /// </summary>
            public void Change(int toAdd, Choice choice)
            {
                Level += toAdd;
                if (Level < 0)
                {
                    Level = 0;

                }
                else if (Level > 10)
                {
                    Level = 10;

                }
                else
                {
                    Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);

                }

                if (choice == Choice.Music)
                {
                    Arena.SoundManager.SetMusicVolume(Level / 10.0f);

                }
                else if (choice == Choice.Sound)
                {
                    Arena.SoundManager.SetSoundVolume(Level / 10.0f);

                }
            }
        }

        OptionChoices[] choices = new OptionChoices[(int)Choice.Count];
        public Options(MenuDraw menuDraw, Microsoft.Xna.Framework.Graphics.Viewport view)
            : base(menuDraw)
        {

            // The y of each position matches the y of its label in DrawMusic or DrawSound, which
            // is where Draw puts the highlight bar.
            choices[(int)Choice.Music] = new OptionChoices(new Vault.Vector2(700, 200), new DrawChoice(DrawMusic));
            choices[(int)Choice.Sound] = new OptionChoices(new Vault.Vector2(700, 320), new DrawChoice(DrawSound));
            // Levels start from the sound manager's current volumes and are truncated, so a volume
            // of 0.75 gives level 7.
            choices[(int)Choice.Music].Level = (int)(Arena.SoundManager.GetMusicVolume() * 10.0f);
            choices[(int)Choice.Sound].Level = (int)(Arena.SoundManager.GetSoundVolume() * 10.0f);
        }

        public override void Unload()
        {

        }

        public override void PressBack(Microsoft.Xna.Framework.PlayerIndex indexPressed)
        {
            // Presses from any controller other than the active player's are ignored, here and in
            // the other press handlers.
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                Menu.MenuState = MenuState.TitleScreen;
            }
        }

        public override GameState PressEnter(Microsoft.Xna.Framework.PlayerIndex indexPressed)
        {
            // Enter does nothing on this screen and keeps the game in the menu state.
            return GameState.Menu;
        }

        public override void PressUp(Microsoft.Xna.Framework.PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
                // Stepping back from Music gives -1 on the enum, which wraps to Sound.
                current--;
                if (current < 0 )
                {
                    current = Choice.Sound;

                }
            }
        }

        public override void PressDown(Microsoft.Xna.Framework.PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.PlayerInfo.ActivePlayer())
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
                // Stepping past Sound reaches Count, which wraps back to Music.
                current++;
                if (current > Choice.Sound)
                {
                    current = Choice.Music;

                }
            }
        }

        public override void PressLeft(Microsoft.Xna.Framework.PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.PlayerInfo.ActivePlayer())
            {
                // current both indexes choices and tells Change which volume to set.
                choices[(int)current].Change(-1, current);

            }
        }

        public override void PressRight(Microsoft.Xna.Framework.PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                choices[(int)current].Change(1, current);

            }
        }

        public override GameState Update(float elapsed)
        {
            Input();
            return GameState.Menu;
        }

        public override void Draw()
        {
            float width = PositionHelper.ScreenWidth();
            float height = PositionHelper.ScreenHeight();

            Arena.Renderer.Gui.Begin();
            {
                DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f));
                DrawMenu.DrawSprite(MenuDraw.MenuTextures.DustDevils, new Vault.Vector2(width/2.0f - (DrawMenu.Size(MenuDraw.MenuTextures.DustDevils)).x/2.0f, 0.0f));
                // The controller picture sits at x=700 and is centred vertically on the screen.
                DrawMenu.DrawSprite(MenuDraw.MenuTextures.ControllerTexture, new Vault.Vector2(700, (int)(PositionHelper.ScreenHeight() / 2.0f - (DrawMenu.Size(MenuDraw.MenuTextures.ControllerTexture)).y / 2.0f)));
                DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.B, new Vault.Vector2(width - 300.0f, height - 70.0f), "Back To Menu", new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f), new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));

                var pos = choices[(int)current].SelectPosition;
                // Only the y of the selected entry's position is used here. The bar starts 10
                // pixels above it and is 70 pixels high, so it covers both the label and its level
                // bar.
                DrawMenu.DrawSprite(MenuDraw.MenuTextures.StartMenuBar, new Microsoft.Xna.Framework.Rectangle(110, (int)pos.y - 10, 500, 70), null, new Vault.Vector4(1, 1, 1, 1));

                for (int i = 0; i < (int)Choice.Count; ++i)
                {
                    choices[i].Draw();
                }


            }
            Arena.Renderer.Gui.End();
        }

    }
}

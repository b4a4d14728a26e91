using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Popup shown before a level. Its messages are word-wrapped once to fit, then slide in and out
    /// with the screen transition.
    /// </summary>
    class LevelStartScreen : MenuScreen
    {
        public List<string> StartMessageList { get; set; }
        public Color TextColor { get; set; }
        public Color MessageColor { get; set; }

        private bool _stringsChoppedUp;

        public LevelStartScreen(string startTitle, List<string> startMessageList, Color messageColor)
            : base(startTitle)
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            TextColor = Color.White;
            MenuTitleColor = Color.White;
            MessageColor = messageColor;
            Offset = new Vector2(0, 350);
            StartMessageList = startMessageList;
            MenuEntry continueMenuEntry = new MenuEntry("Begin");
            continueMenuEntry.Selected += ContinueMenuEntrySelected;
            this.MenuEntries.Add(continueMenuEntry);
        }

        public override void Draw(GameTime gameTime)
        {
            // The dimming peaks at 255 / 2.5 = 102, so the level behind stays partly visible.
            this.ScreenManager.FadeBackBufferToBlack((int)(this.TransitionAlpha / 2.5f));

            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.MenuFont;

            Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;

            Rectangle totalArea = Microbes.Instance.GraphicsDevice.Viewport.Bounds;
            // The inner 80% of the viewport with a 10% margin on each side. At 1280x720 this is
            // (128, 72, 1024, 576).
            Rectangle safeArea = new Rectangle((int)(totalArea.X + (totalArea.Width*0.1f)),
                                               (int)(totalArea.Y + (totalArea.Height*0.1f)),
                                               (int)(totalArea.Width*0.8f), (int)(totalArea.Height*0.8f));
            Point position = safeArea.Location;
            int height = safeArea.Height;
            int width = safeArea.Width;
            // Starts negative so the first line sits at 20% - 5% = 15% of the safe height below
            // its top.
            float perLineDepth = -height * 0.05f;

            // slide in screen text from offscreen
            float transitionOffset = (float)System.Math.Pow(TransitionPosition, 2);

            // slide screen based on which state the screen is in
            if (ScreenState == ScreenState.TransitionOn)
                transitionOffset = -transitionOffset * viewport.Width;
            else
                transitionOffset = transitionOffset * viewport.Width;

            // only have to chop up the strings once
            if (!_stringsChoppedUp)
            {
                // Snapshot taken first because the same list is cleared and refilled with the
                // wrapped lines.
                string[] temp = StartMessageList.ToArray();

                // clear the original queue and repopulate it with the chopped up strings
                StartMessageList.Clear();
                // take the messages and break them up into inidividual strings based on where spaces are.
                // add those strings back in on new lines if they are too long
                foreach (string str in temp)
                {
                    // Splits on single spaces, so repeated spaces give empty words.
                    Queue<string> words = new Queue<string>(str.Split(' '));
                    StringBuilder builder = new StringBuilder();

                    while (words.Count > 0)
                    {
                        // the combined lines are not too long, so add the current word; a word
                        // too long for any line gets a line of its own
                        if (builder.Length == 0 || font.MeasureString(builder + " " + words.Peek()).X < width * 0.8f)
                        {
                            // Each word is added with a leading space, so every wrapped line
                            // begins with a space. The width limit is 80% of the safe width, for
                            // example 1024 * 0.8 = 819 pixels.
                            builder.Append(" ");
                            builder.Append(words.Dequeue());
                        }
                        // the line is too long, so put the string inside builder on its own line
                        else
                        {
                            // Ends the current line. The word that did not fit stays queued and
                            // starts the next line.
                            StartMessageList.Add(builder.ToString());
                            builder = new StringBuilder();
                        }
                    }
                    // Whatever is left is the message's last line. An empty message produces one
                    // blank line.
                    StartMessageList.Add(builder.ToString());
                }
                // Wrapping needs the loaded font, so it happens on the first Draw. Later changes
                // to StartMessageList are not wrapped.
                _stringsChoppedUp = true;
            }

            spriteBatch.Begin();
            foreach (string message in StartMessageList)
            {
                // Black shadow 2 pixels down and right, drawn before the coloured text so the text
                // sits on top.
                spriteBatch.DrawString(font, message,
                                       new Vector2(position.X + width * 0.1f + transitionOffset, position.Y + height * 0.2f + perLineDepth) +
                                       new Vector2(2), Color.Black);
                spriteBatch.DrawString(font, message,
                                       new Vector2(position.X + width * 0.1f + transitionOffset, position.Y + height * 0.2f + perLineDepth),
                                       MessageColor);
                // Each line steps down 10% more than the font's own line spacing.
                perLineDepth += font.LineSpacing * 1.1f;
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }


        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }

        private void ContinueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }
    }
}

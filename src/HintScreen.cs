/*
 * Shows a level's hint text above a single Back entry. On the first Draw it word-wraps every hint
 * message to fit the display rectangle, then draws the wrapped lines sliding with the screen's
 * transition. The caller's list is kept rather than copied, so the wrapping replaces that list's
 * contents.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Text;
using System;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    class HintScreen : MenuScreen
    {
        /// <summary>
        /// Set after the first wrap so that wrapping runs only once, on the first Draw.
        /// </summary>
        private bool _stringsChoppedUp;
        private List<string> _hintMessageList;

        public HintScreen(string levelName, List<string> hintMessage)
            : base(levelName + " Hint")
        {
            _hintMessageList = hintMessage;


            //  Create our menu entries.
            var backMenuEntry = new MenuEntry("Back");
     
            // Hook up menu event handlers.
            backMenuEntry.Selected += BackMenuSelected;

            // Add entries to the menu.
            MenuEntries.Add(backMenuEntry);
            

            // MenuScreen adds Offset to where it draws its entries, so this puts the Back entry
            // 400 pixels lower, beneath the hint text.
            Offset = new Vector2(0.0f, 400.0f);
        }

        private void BackMenuSelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha / 5);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuFont;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            
            Rectangle bounds = Microbes.Instance.GraphicsDevice.Viewport.Bounds;
            Rectangle displayRectangle = new Rectangle((int)(bounds.X + bounds.Width * 0.1f), (int)(bounds.Y + bounds.Height * 0.1f),
                (int)(bounds.Width * 0.8f), (int)(bounds.Height * 0.8f));

            Point rectTopLeft = displayRectangle.Location;
            int rectHeight = displayRectangle.Height;
            int rectWidth = displayRectangle.Width;
             
            
            float textHeight = -(rectHeight*0.05f);

            // Squaring the position makes the slide slow down near the end. At position 0.5 the
            // offset is a quarter of the viewport width, to the left while transitioning on and to
            // the right otherwise.
            float transitionOffset = (float)System.Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                transitionOffset = -transitionOffset * viewport.Width;
            else
                transitionOffset *= viewport.Width;

            if (!_stringsChoppedUp)
            {
                // The list is both the source and the destination, so it is copied before being
                // cleared.
                var temp = _hintMessageList.ToArray();
                _hintMessageList.Clear();

                foreach (var hintMessage in temp)
                {

                    var messages = new Queue<string>(hintMessage.Split(' '));

                    var tempString = new StringBuilder();
                    while (messages.Count > 0)
                    {
                        // This is a greedy wrap: a word joins the line while the line, a space and
                        // the word measure under 80% of the rectangle width. Otherwise the line is
                        // emitted and a new one begins, which is why each line starts with a
                        // space.
                        if (font.MeasureString(tempString + " " + messages.Peek()).X < rectWidth * 0.8f)
                        {
                            tempString.Append(" ");
                            tempString.Append(messages.Dequeue());
                        }
                        else
                        {
                            _hintMessageList.Add(tempString.ToString());
                            tempString = new StringBuilder();
                        }
                    }

                    // This keeps the last partly filled line of each message once its words run
                    // out.
                    _hintMessageList.Add(tempString.ToString());
                }
                _stringsChoppedUp = true;


            }

            spriteBatch.Begin();


            foreach (string hintMessage in _hintMessageList)
            {
                spriteBatch.DrawString(font, hintMessage,
                                           new Vector2((rectTopLeft.X + (rectWidth * 0.1f)) + transitionOffset, rectTopLeft.Y + (rectHeight * 0.2f) + textHeight), Color.White);
                textHeight += font.LineSpacing*1.1f;

            }

            spriteBatch.End();

            // The base class draws the Back entry and the title over the hint text.
            base.Draw(gameTime);

        }
    }
}

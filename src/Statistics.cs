/*
 * Holds per-run play counters, merges two records into a best-of record, and draws a record as a
 * two-column panel of shadowed text. DrawOnSpritebatch only issues draw calls, so the caller must
 * already have begun the SpriteBatch. It also reads its background texture from the global
 * ScreenManager.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    public class Statistics
    {
        /// <summary>
        /// Scratch buffer for the six stat line sizes; every DrawOnSpritebatch call overwrites it,
        /// so it holds only the last call's sizes.
        /// </summary>
        private static Vector2[] _sizes = new Vector2[6];

        public float MassEaten { get; set; }

        public float MyMassEatenByEnemies { get; set; }

        public double PlayTimeSeconds { get; set; }

        public float EnemiesDestroyed { get;  set; }

        public int PowerUpsCollected { get;  set; }

        public int ScientistsEaten { get; set; }

        public int SpitsShots { get; set; }

        public int SpitHits { get;  set; }

        public float SpitAccuracy
        {
            get 
            {
                // No shots yields 0 instead of dividing by zero; 3 hits from 4 shots gives 0.75,
                // which the P2 format shows as 75.00%.
                if (SpitsShots == 0)
                    return 0;

                return (float)SpitHits / (float)SpitsShots;
            }
        }

        public string PlayTimeFormatted
        {
            get
            {
                // Fractional seconds are truncated before splitting: 125.7 s gives 2 minutes and 5
                // seconds, shown as 02:05. Minutes are not capped, so 6000 s shows as 100:00.
                int minutes = (int)(PlayTimeSeconds) / 60;
                int seconds = (int)(PlayTimeSeconds) - (minutes * 60);

                return string.Format("{0:D2}:{1:D2}", minutes, seconds);
            }
        }

        public static Statistics CalculateBestStatistics(Statistics statistics1, Statistics statistics2)
        {
            // Throws only when both are null; if one side is null, the other record itself is
            // returned.
            if (statistics1 == null && statistics2 == null)
                throw new ArgumentNullException("statistics1 & statistics2");

            if (statistics1 == null)
                return statistics2;

            if (statistics2 == null)
                return statistics1;

            // Takes the best value of each field on its own: more mass eaten, kills and power-ups,
            // and less mass lost and play time. Shots and hits come together from the more
            // accurate record, so the merged accuracy matches one real run; on a tie both come
            // from statistics2.
            return new Statistics 
            {
                MassEaten = System.Math.Max(statistics1.MassEaten, statistics2.MassEaten),
                MyMassEatenByEnemies = System.Math.Min(statistics1.MyMassEatenByEnemies, statistics2.MyMassEatenByEnemies),
                PlayTimeSeconds = System.Math.Min(statistics1.PlayTimeSeconds, statistics2.PlayTimeSeconds),
                EnemiesDestroyed = System.Math.Max(statistics1.EnemiesDestroyed, statistics2.EnemiesDestroyed),
                PowerUpsCollected = System.Math.Max(statistics1.PowerUpsCollected, statistics2.PowerUpsCollected),
                SpitsShots = statistics1.SpitAccuracy > statistics2.SpitAccuracy ? statistics1.SpitsShots : statistics2.SpitsShots,
                SpitHits = statistics1.SpitAccuracy > statistics2.SpitAccuracy ? statistics1.SpitHits : statistics2.SpitHits
            };
        }

        public static void DrawOnSpritebatch(Statistics statistics, SpriteBatch spriteBatch, SpriteFont font, float width, float height, Vector2 middleTopPosition, string title)
        {
            string enemiesDestroyed;
            string massEaten;
            string myMassEatenByEnemies;
            string collectedPowerups;
            string spitAccuracy;
            string playTime;

            // A null record shows dashed placeholders instead of values, so the panel keeps the
            // same layout.
            if (statistics == null)
            {
                enemiesDestroyed = "Enemies Killed : -";
                massEaten = "Mass Eaten : -";
                myMassEatenByEnemies = "Mass Lost : -";
                playTime = "Play Time : -:--";
                collectedPowerups = "Collected Powerups : -";
                spitAccuracy = "Spit Accuracy : -";
            }
            else
            {
                enemiesDestroyed = string.Format("Enemies Killed : {0}", statistics.EnemiesDestroyed);
                massEaten = string.Format("Mass Eaten : {0}", statistics.MassEaten.ToString("N2"));
                myMassEatenByEnemies = string.Format("Mass Lost : {0}", statistics.MyMassEatenByEnemies.ToString("N2"));
                playTime = string.Format("Play Time : {0}", statistics.PlayTimeFormatted);
                collectedPowerups = string.Format("Collected Powerups : {0}", statistics.PowerUpsCollected);
                spitAccuracy = string.Format("Spit Accuracy : {0}", statistics.SpitAccuracy.ToString("P2"));
            }

            _sizes[0] = font.MeasureString(massEaten);
            _sizes[1] = font.MeasureString(enemiesDestroyed);
            _sizes[2] = font.MeasureString(myMassEatenByEnemies);
            _sizes[3] = font.MeasureString(playTime);
            _sizes[4] = font.MeasureString(spitAccuracy);
            _sizes[5] = font.MeasureString(collectedPowerups);

            float maxY = 0;
            float maxX = 0;

            foreach (var size in _sizes)
            {
                if (size.Y > maxY)
                    maxY = size.Y; 

                if (size.X > maxX)
                    maxX = size.X; 
            }

            // Scales the text so the widest line fits 42.5% of the width (one column) and the
            // tallest fits 40% of the height. For width 800, height 400, widest 400 and tallest
            // 40, the candidates are 0.85 and 4, so 0.85 is used.
            float textScale = System.Math.Min((width * 0.425f) / maxX, (height * 0.4f) / maxY);
            
            Texture2D blackRect = Microbes.ScreenManager.BackGroundTexture;
            // The background is stretched to width by height, with its origin at its top centre so
            // middleTopPosition marks the panel's top middle. It is tinted with alpha 150.
            spriteBatch.Draw(blackRect, middleTopPosition, null, new Color(255, 255, 255, 150),
                                0f, new Vector2(blackRect.Width / 2f, 0), new Vector2(width / (float)blackRect.Width, height / (float)blackRect.Height),
                                SpriteEffects.None, 0);

            //title
            Vector2 titleSize = font.MeasureString(title);
            // The title is centred by shifting it left by half its scaled width and is placed 15%
            // of the height below the top, at 1.2 times the line scale.
            DrawString(spriteBatch, font, title, textScale * 1.2f, new Vector2(middleTopPosition.X - titleSize.X / 2 * textScale * 1.2f, middleTopPosition.Y + height * 0.15f));
          
            // The first row starts below the title, using the tallest stat line at title scale as
            // the title's height.
            float currentheight = middleTopPosition.Y + height * 0.15f + maxY * textScale * 1.2f;

            //Smaller section
            DrawString(spriteBatch, font, massEaten, textScale, new Vector2(middleTopPosition.X - width / 2 + width * 0.05f, currentheight));
            // Left-column lines start 5% of the width in from the left edge; right-column lines
            // start at the panel centre.
            DrawString(spriteBatch, font, enemiesDestroyed, textScale, new Vector2(middleTopPosition.X, currentheight));

            // Each row moves down by one scaled line height plus a gap of 5% of the panel height.
            currentheight += (maxY * textScale + height * 0.05f);

            DrawString(spriteBatch, font, myMassEatenByEnemies, textScale, new Vector2(middleTopPosition.X - width / 2 + width * 0.05f, currentheight));
            DrawString(spriteBatch, font, playTime, textScale, new Vector2(middleTopPosition.X, currentheight));

            currentheight += (maxY * textScale + height * 0.05f);

            DrawString(spriteBatch, font, spitAccuracy, textScale, new Vector2(middleTopPosition.X - width / 2 + width * 0.05f, currentheight));
            DrawString(spriteBatch, font, collectedPowerups, textScale, new Vector2(middleTopPosition.X, currentheight));
        }

        private static void DrawString(SpriteBatch spriteBatch, SpriteFont font, string text, float textScale, Vector2 textPosition)
        {
            // The black copy is drawn first, 2 pixels down and right with an unscaled offset, so
            // the white copy drawn next sits on top of it as a drop shadow.
            spriteBatch.DrawString(font,
                    text,
                    textPosition + new Vector2(2, 2),
                    Color.Black,
                    0f,
                    Vector2.Zero,
                    textScale,
                    SpriteEffects.None,
                    0);

            spriteBatch.DrawString(font,
                                       text,
                                       textPosition,
                                       Color.White,
                                       0f,
                                       Vector2.Zero,
                                       textScale,
                                       SpriteEffects.None,
                                       0);
        }
    }
}

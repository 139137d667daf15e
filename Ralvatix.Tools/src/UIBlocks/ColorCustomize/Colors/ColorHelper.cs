/*
 * Hands out colors drawn at random from a fixed list of named System.Drawing colors, without
 * repeating any until every listed color has been given out once, after which a new round starts.
 * The constructor fills the pool. Each GetRandomColor call first checks whether the round is
 * finished, then draws until it finds an unused color and records it. History lives in the
 * instance, so callers sharing Instance share one round.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Colors
{
    public class ColorHelper
    {
        /// <summary>
        /// Seeded once per instance, when the instance is constructed.
        /// </summary>
        private readonly Random _random = new Random();
        /// <summary>
        /// Colors returned in the current round; each appears at most once, because a color is
        /// added only after the draw loop confirms it is absent.
        /// </summary>
        private readonly List<Color> _lastUsedColors = new List<Color>();
        /// <summary>
        /// The pool of candidate colors, filled by the constructor and not changed afterwards, so
        /// it is never empty when drawing.
        /// </summary>
        private readonly List<Color> _colors = new List<Color>();

        public ColorHelper()
        {
            FillColorsList();
        }

        public Color GetRandomColor()
        {
            Color randomColor;

            // The round is over once the history is as long as the pool. Except confirms no unused
            // colors remain, and the history is cleared; e.g. with 3 colors, the fourth call
            // starts afresh.
            if (_colors.Count == _lastUsedColors.Count)
            {
                List<Color> uniqColorsList = _colors.Except(_lastUsedColors).ToList();
                if (uniqColorsList.Count == 0)
                {
                    _lastUsedColors.Clear();
                }
            }

            // Rejection sampling: any index may come up, and used colors are redrawn; with one
            // unused color left out of n, this takes n draws on average.
            do
            {
                var randomIndex = _random.Next(_colors.Count);
                randomColor = _colors[randomIndex];
            } while (_lastUsedColors.Contains(randomColor));

            // Recording the pick is what keeps it out of later draws until the round resets.
            _lastUsedColors.Add(randomColor);
            return randomColor;
        }

        /// <summary>
        /// A single shared instance, so picks made through it by different callers avoid each
        /// other's colors within a round.
        /// </summary>
        public static readonly ColorHelper Instance = new ColorHelper();

        /// <summary>
        /// Each color is added once; the draw loop depends on this, as duplicates in the pool would
        /// make the round-end count check fire too early or never.
        /// </summary>
        private void FillColorsList()
        {
            _colors.Add(Color.Black);
            _colors.Add(Color.Blue);
            _colors.Add(Color.BlueViolet);
            _colors.Add(Color.Brown);
            _colors.Add(Color.BurlyWood);
            _colors.Add(Color.CadetBlue);
            _colors.Add(Color.Chocolate);
            _colors.Add(Color.Coral);
            _colors.Add(Color.CornflowerBlue);
            _colors.Add(Color.Crimson);
            _colors.Add(Color.DarkBlue);
            _colors.Add(Color.DarkCyan);
            _colors.Add(Color.DarkGoldenrod);
            _colors.Add(Color.DarkGray);
            _colors.Add(Color.DarkGreen);
            _colors.Add(Color.DarkKhaki);
            _colors.Add(Color.DarkMagenta);
            _colors.Add(Color.DarkOliveGreen);
            _colors.Add(Color.DarkOrange);
            _colors.Add(Color.DarkOrchid);
            _colors.Add(Color.DarkRed);
            _colors.Add(Color.DarkSalmon);
            _colors.Add(Color.DarkSeaGreen);
            _colors.Add(Color.DarkSlateBlue);
            _colors.Add(Color.DarkSlateGray);
            _colors.Add(Color.DarkTurquoise);
            _colors.Add(Color.DarkViolet);
            _colors.Add(Color.DeepPink);
            _colors.Add(Color.DeepSkyBlue);
            _colors.Add(Color.DimGray);
            _colors.Add(Color.DodgerBlue);
            _colors.Add(Color.Firebrick);
            _colors.Add(Color.ForestGreen);
            _colors.Add(Color.Fuchsia);
            _colors.Add(Color.Gold);
            _colors.Add(Color.Goldenrod);
            _colors.Add(Color.Gray);
            _colors.Add(Color.Green);
            _colors.Add(Color.HotPink);
            _colors.Add(Color.IndianRed);
            _colors.Add(Color.Indigo);
            _colors.Add(Color.LightCoral);
            _colors.Add(Color.LightSalmon);
            _colors.Add(Color.LightSeaGreen);
            _colors.Add(Color.LightSlateGray);
            _colors.Add(Color.LimeGreen);
            _colors.Add(Color.Maroon);
            _colors.Add(Color.MediumAquamarine);
            _colors.Add(Color.MediumBlue);
            _colors.Add(Color.MediumOrchid);
            _colors.Add(Color.MediumPurple);
            _colors.Add(Color.MediumSeaGreen);
            _colors.Add(Color.MediumSlateBlue);
            _colors.Add(Color.MediumTurquoise);
            _colors.Add(Color.MediumVioletRed);
            _colors.Add(Color.MidnightBlue);
            _colors.Add(Color.Navy);
            _colors.Add(Color.Olive);
            _colors.Add(Color.OliveDrab);
            _colors.Add(Color.Orange);
            _colors.Add(Color.OrangeRed);
            _colors.Add(Color.Orchid);
            _colors.Add(Color.PaleVioletRed);
            _colors.Add(Color.Peru);
            _colors.Add(Color.Plum);
            _colors.Add(Color.Purple);
            _colors.Add(Color.Red);
            _colors.Add(Color.RosyBrown);
            _colors.Add(Color.RoyalBlue);
            _colors.Add(Color.SaddleBrown);
            _colors.Add(Color.Salmon);
            _colors.Add(Color.SandyBrown);
            _colors.Add(Color.SeaGreen);
            _colors.Add(Color.Sienna);
            _colors.Add(Color.SlateBlue);
            _colors.Add(Color.SlateGray);
            _colors.Add(Color.SteelBlue);
            _colors.Add(Color.Teal);
            _colors.Add(Color.Tomato);
            _colors.Add(Color.Turquoise);
            _colors.Add(Color.Violet);
            _colors.Add(Color.YellowGreen);
        }
    }
}

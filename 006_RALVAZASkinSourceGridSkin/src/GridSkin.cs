/*
 * Holds one shared set of grid colors and fonts in public static fields, so a value assigned
 * anywhere is what every later reader gets.
 */
using System.Drawing;

namespace RALVAZA.Skin.SourceGridSkin
{
    public class GridSkin
    {
        //颜色
        public static Color ColCaptionColor = Color.FromArgb(212, 208, 200);
        public static Color ColCaptionForeColor = Color.FromArgb(13, 23, 102);
        public static Color RowCaptionColor = Color.FromArgb(247, 247, 249);
        public static Color FocusColor = Color.FromArgb(233, 239, 255);
        public static Color InputBackColor = Color.White;
        public static Color InputLineColor = Color.FromArgb(128, 128, 128);
        public static Color InputBackColor2 = Color.FromArgb(239, 243, 251);
        public static Color InputFrontColor = Color.Black;

        public static Color ReadonlyBackColor = Color.FromArgb(249, 249, 249);
        public static Color ReadonlyFrontColor = Color.FromArgb(102, 102, 102);

        public static Color UnSelectedBackColor = Color.White;
        /// <summary>
        /// Holds the same RGB value as SelectedFocusBackColor, but the two are separate fields, so
        /// each can be reassigned on its own.
        /// </summary>
        public static Color SelectedBackColor = Color.FromArgb(10, 36, 106);
        public static Color SelectedFocusBackColor = Color.FromArgb(10, 36, 106);

        public static Color NColor = Color.FromArgb(211, 0, 183);
        public static Color PColor = Color.FromArgb(0, 0, 255);
        public static Color KColor = Color.FromArgb(255, 153, 0);

        //字体
        public static Font ColCaptionFont = new Font("新宋体", 10, FontStyle.Bold);
        public static Font RowCaptionFont = new Font("新宋体", 10, FontStyle.Regular);
        public static Font TextFont = new Font("新宋体", 10, FontStyle.Regular);
   }

}

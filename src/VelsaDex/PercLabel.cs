using System.Drawing;

namespace VelsaDex
{
    /// <summary>
    /// A piece of gauge text (the number or its unit) with its font and the place it is drawn,
    /// measured with GDI+ so the gauge can centre it.
    /// </summary>
    public class PercLabel
    {
        public Font Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
        public string Text = "%";
        public Point Location;
        /// <summary>
        /// Left padding GDI+ adds before the text, by the value last measured (0 to 101).
        /// </summary>
        public int[] TextLeft = new int[102];

        public int TextBottom
        {
            get { return GetTextHeight(); }
        }

        /// <summary>
        /// Width of Text without GDI+ padding; the padding is kept in TextLeft[value].
        /// </summary>
        public int GetTextWidth(int value)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                SizeF padded = g.MeasureString(Text, Font);
                SizeF tight = g.MeasureString(Text, Font, PointF.Empty, StringFormat.GenericTypographic);
                if (value >= 0 && value < TextLeft.Length)
                    TextLeft[value] = (int)((padded.Width - tight.Width) / 2);
                return (int)tight.Width;
            }
        }

        public int GetTextHeight()
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                return (int)g.MeasureString(Text, Font).Height;
            }
        }
    }
}

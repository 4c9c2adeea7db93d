/*
 * Copies a rectangle out of a bitmap by drawing the source shifted onto a rectangle-sized bitmap.
 */
using System.Drawing;

namespace VelsaDex
{
	public class BitmapUtil
	{
		public static Bitmap cropAtRect(Bitmap b, Rectangle r)
		{
			Bitmap cropped = new Bitmap(r.Width, r.Height);
			using (Graphics g = Graphics.FromImage(cropped))
				g.DrawImage(b, -r.X, -r.Y);
            return cropped;
		}
	}
}

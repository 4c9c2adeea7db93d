/*
 * Draws a progress gauge as a PNG with System.Drawing: a filled disc, a pie slice whose sweep
 * grows with Value, and the number with a unit label centred over it. ConfigureFonts sizes the
 * label fonts from Width, Height and GuageType. GeneratePNG does not call it, so fonts follow
 * later changes to those fields only if it is called again. GeneratePNG places the labels through
 * SetLocations, paints the layers in order and saves the file. SemiCircle gauges sweep over the
 * top half and are saved cropped to it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace VelsaDex
{
	class DEPRECIATED_CircleGaugeBitmap
	{
		public enum GaugeType
		{
			PercentCircle,
			SemiCircle,
			Circle
		}

		public int Width = 300;
		public int Height = 300;
		public Color BaseColor = Color.White;
		public Color BackColor = Color.LightSteelBlue;
		public Color ForeColor = Color.CornflowerBlue;
		public Color TextColor = Color.White;
		public int Value = 30;
		private readonly PercLabel _num = new PercLabel();
		private readonly PercLabel _unit = new PercLabel();
		public GaugeType GuageType = GaugeType.PercentCircle;
		public PercLabel Num
		{
			get { return _num; }
		}

		public PercLabel Unit
		{
			get { return _unit; }
		}

		/// <summary>
		/// Gives a square inset by offset on every side: offset 4 on a 300×300 image gives (4, 4,
		/// 292, 292).
		/// </summary>
		private Rectangle GetRectangle(int offset)
		{
			return new Rectangle(offset, offset, Width - (offset * 2), Height - (offset * 2));
		}

		/// <summary>
		/// Centres a text box in the working area and aligns both labels' bottoms to the box's
		/// bottom edge using each label's TextBottom. The box is sized for the number, plus the
		/// unit's width as returned for 101 when ShowPercent is set.
		/// </summary>
		private void SetLocations(int value, GaugeType GuageType, bool ShowPercent = true)
		{
			int workingHeightPx = Height;
			int workingWidthPx = Width;
			int yOffset = 0;
			// SemiCircle centres the text in the top 3/5 only, using integer maths: Height 300
			// gives 300 / 5 * 3 = 180, and both labels move down by 300 / 14 = 21 px.
			if (GuageType == GaugeType.SemiCircle)
			{
				workingHeightPx = (Height / 5 * 3);
				yOffset = Height / 14;
			}
				

            System.Windows.Forms.Control textArea = new System.Windows.Forms.Control();

            if (ShowPercent)
			{
				textArea.Width = Num.GetTextWidth(value) + Unit.GetTextWidth(101);
				textArea.Height = Math.Max(Num.GetTextHeight(), Unit.GetTextHeight());
			}
			else
			{
				textArea.Width = Num.GetTextWidth(value);
				textArea.Height = Num.GetTextHeight();
			}

			
			textArea.Location = new Point(Convert.ToInt32((workingWidthPx - textArea.Width)/2d),
			                         Convert.ToInt32((workingHeightPx - textArea.Height)/2d));

			// TextLeft[value] shifts the number left by its per-value offset, and the unit starts
			// where the number's width ends.
			Num.Location = new Point(textArea.Location.X - Num.TextLeft[value], textArea.Location.Y + textArea.Height - Num.TextBottom + yOffset);
			Unit.Location = new Point(textArea.Location.X + Num.GetTextWidth(value), textArea.Location.Y + textArea.Height - Unit.TextBottom + yOffset);

		}

		public void ConfigureFonts()
		{
			// Sizes are fractions of the image, in pixels. Width and Height 300 give a 75 px
			// number and a 30 px unit by default, or 60 and 21 px for SemiCircle.
			double fontSize = 0.25d;
			double unitSize = 0.1d;

			switch(GuageType)
			{
				case GaugeType.SemiCircle: 
					fontSize = 0.2;
					unitSize = 0.07;
				break;
			}

			Num.Font = new Font("Arial", Convert.ToInt32(Width*(fontSize)), FontStyle.Bold, GraphicsUnit.Pixel);
			Unit.Font = new Font("Arial", Convert.ToInt32((Height*unitSize)), FontStyle.Bold, GraphicsUnit.Pixel);
		}

		public bool GeneratePNG(string Filename, bool ShowPercentage = true)
		{
            bool ErrFlag = false;
            // Values above 100 are clamped in the field itself, so Value stays 100 after this
            // call, and the number reads "ERR".
            if (Value > 100)
            {
                Value = 100;
                ErrFlag = true;

            }

			Num.Text = Convert.ToString(Value);
            if (ErrFlag)
                Num.Text = "ERR";

			SetLocations(Value, GuageType, ShowPercentage);
			Image img = new Bitmap(Width, Height);

			using (Graphics gfx = Graphics.FromImage(img))
			{
				gfx.SmoothingMode = SmoothingMode.AntiAlias;
				gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

				using (SolidBrush brush = new SolidBrush(BaseColor))
				{
					gfx.FillEllipse(brush, GetRectangle(0));
				}
				using (SolidBrush brush = new SolidBrush(BaseColor))
				{
					gfx.FillRectangle(brush, GetRectangle(0));
				}


				using (SolidBrush noFillBrush = new SolidBrush(TextColor))
				{
					using (SolidBrush fillBrush = new SolidBrush(BackColor))
					{
						using (SolidBrush darkFillBrush = new SolidBrush(ForeColor))
						{

							gfx.FillEllipse(fillBrush, GetRectangle(1));

							float startAngle = 0;
							float sweepAngle = 0;

							// Angles are in degrees, clockwise from 3 o'clock. PercentCircle
							// starts at 12 o'clock with 3.6° per unit, so Value 30 sweeps 108°.
							// SemiCircle starts at 9 o'clock with half that, so Value 30 sweeps
							// 54°. Circle matches no case, so its sweep stays 0 unless the
							// percentage is hidden.
							switch (GuageType)
							{
								case GaugeType.PercentCircle:
									startAngle = -90;
									sweepAngle = Convert.ToSingle(3.6*(Value));
									break;
								case GaugeType.SemiCircle:
									startAngle = -180;
									sweepAngle = Convert.ToSingle(3.6*Value/2d);
									break;
							}

							if (!ShowPercentage)
							{
								sweepAngle = 360;
							}
							gfx.FillPie(darkFillBrush, GetRectangle(4), startAngle, sweepAngle);


							gfx.FillEllipse(fillBrush, GetRectangle(Convert.ToInt32(Width*0.8)));
							gfx.TextRenderingHint = TextRenderingHint.AntiAlias;
							gfx.DrawString(Num.Text, Num.Font, noFillBrush, Num.Location);
							if (ShowPercentage)
								gfx.DrawString(Unit.Text, Unit.Font, noFillBrush, Unit.Location);

						}
					}
				}

				// Only saving is guarded: a save error disposes the image and returns false, while
				// an exception during drawing propagates to the caller.
				try
				{
					switch(GuageType)
					{
						case GaugeType.SemiCircle: 
							// Keeps the top half of the square canvas, where the half sweep from 9
							// o'clock was drawn.
							using (var cropImg = BitmapUtil.cropAtRect(img as Bitmap, new Rectangle(0, 0, img.Width, img.Height/2)))
								cropImg.Save(Filename, ImageFormat.Png);
							img.Dispose();
						break;
							
						default:
							img.Save(Filename, ImageFormat.Png);
							img.Dispose();
						break;
					}
					return true;
				}
				catch
				{
					img.Dispose();
					return false;
				}
			}
		}
	}
}

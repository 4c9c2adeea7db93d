using System;
using System.Drawing;
using System.Globalization;

namespace VelsaDex
{
    /// <summary>
    /// The ring gauge of DEPRECIATED_CircleGaugeBitmap drawn as inline SVG: a disc in the back
    /// colour, the percentage as an arc clockwise from the top, an inner disc in the ring colour
    /// and the value in the middle.
    /// </summary>
    public static class CircleGuageSVG
    {
        public enum SVGGuageType
        {
            PercentCircle,
            Circle
        }

        public static string RenderGuage(int Value, int Width, int Height, Color BackColor, Color PercentColor, Color RingColor, SVGGuageType GuageType, bool HidePercent = false)
        {
            return RenderGuage(Value, Width, Height, ColorTranslator.ToHtml(BackColor), ColorTranslator.ToHtml(PercentColor), ColorTranslator.ToHtml(RingColor), GuageType, HidePercent);
        }

        /// <summary>
        /// A PercentCircle over 100 shows a full ring and "ERR". A Circle, or a hidden
        /// percentage, draws the ring full and leaves out the '%'.
        /// </summary>
        public static string RenderGuage(int Value, int Width, int Height, string BackColor, string PercentColor, string RingColor, SVGGuageType GuageType, bool HidePercent = false)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            string text = Value.ToString();
            double degrees = 360;
            bool showUnit = !HidePercent && GuageType == SVGGuageType.PercentCircle;
            if (GuageType == SVGGuageType.PercentCircle && !HidePercent)
            {
                if (Value > 100)
                {
                    text = "ERR";
                    showUnit = false;
                }
                degrees = 3.6 * Math.Max(0, Math.Min(100, Value));
            }

            double cx = Width / 2.0, cy = Height / 2.0;
            double r = Math.Min(Width, Height) / 2.0;
            double arcR = r * 0.9;
            string arc;
            if (degrees >= 360)
                arc = string.Format(ci, "<circle cx=\"{0}\" cy=\"{1}\" r=\"{2}\" fill=\"none\" stroke=\"{3}\" stroke-width=\"{4}\"/>", cx, cy, arcR, PercentColor, r * 0.2);
            else if (degrees <= 0)
                arc = "";
            else
            {
                double a = degrees * Math.PI / 180;
                arc = string.Format(ci, "<path d=\"M {0} {1} A {2} {2} 0 {3} 1 {4} {5}\" fill=\"none\" stroke=\"{6}\" stroke-width=\"{7}\"/>",
                    cx, cy - arcR, arcR, degrees > 180 ? 1 : 0, cx + arcR * Math.Sin(a), cy - arcR * Math.Cos(a), PercentColor, r * 0.2);
            }

            return string.Format(ci,
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\">" +
                "<circle cx=\"{2}\" cy=\"{3}\" r=\"{4}\" fill=\"{5}\"/>{6}<circle cx=\"{2}\" cy=\"{3}\" r=\"{7}\" fill=\"{8}\"/>" +
                "<text x=\"{2}\" y=\"{3}\" fill=\"white\" font-family=\"Arial\" font-weight=\"bold\" font-size=\"{9}\" text-anchor=\"middle\" dominant-baseline=\"central\">{10}{11}</text></svg>",
                Width, Height, cx, cy, r, BackColor, arc, r * 0.8, RingColor, r * 0.5, text,
                showUnit ? string.Format(ci, "<tspan font-size=\"{0}\">%</tspan>", r * 0.2) : "");
        }
    }
}

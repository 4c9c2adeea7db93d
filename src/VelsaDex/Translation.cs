/*
 * Wraps one shared UCClient.Translation instance; Init must run before QT, because QT calls
 * Translate on the static gTranslate, which is null until then.
 */
namespace VelsaDex
{
    public class Translation
    {
        public static UCClient.Translation gTranslate;

        internal static void Init(string Language)
        {
            gTranslate = new UCClient.Translation("Go Wallboard", Language);


        }

        internal static string QT(string sText, bool bAccelerator = false, string sP1 = "", string sP2 = "")
        {
            return gTranslate.Translate(sText, bAccelerator, sP1, sP2);
        }


    } // Class

} // Namespace

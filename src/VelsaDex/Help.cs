using System.Windows.Forms;
namespace VelsaDex
{
    class Help
    {
        public static void ShowHelp(HelpPage Page)
        {
            // The language is fixed, so every link ends with lang=us.
            string sPage = "", slang = "us";
            switch (Page)
            {
                case HelpPage.Main:
                    sPage = "https://help.example/help/help.php?version=3.1&item=4501&lang=" + slang;break;
                case HelpPage.Config:
                    sPage = "https://help.example/help/help.php?version=3.1&item=4503&lang=" + slang; break;
                case HelpPage.EventView:
                    sPage = "https://help.example/help/help.php?version=3.1&item=4508&lang=" + slang; break;
                case HelpPage.Host:
                    sPage = "https://help.example/help/help.php?version=3.1&item=4505&lang=" + slang; break;
                case HelpPage.WallboardLayouts:
                    sPage = "https://help.example/help/help.php?version=3.1&item=4505&lang=" + slang; break;
                case HelpPage.ProductCodes:
                    sPage = "https://help.example/help/help.php?version=3.1&item=4518&lang=" + slang; break;
            }            

            // A HelpPage value without a case leaves sPage empty, so no browser opens. On .NET
            // Framework, the URL goes through the shell and opens the default browser.
            if(sPage!="") Utilities.OpenAddress(sPage);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmLayoutStatisticsReport : Form
    {
        /// <summary>
        /// Lists, for each layout template (SystemLayouts beside the exe and the custom templates),
        /// the statistic tags of HTMLGeneratorCustomHTML it uses.
        /// </summary>
        public frmLayoutStatisticsReport()
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            textBoxReport.Text = BuildReport();
        }

        public static string BuildReport()
        {
            // Template tags are matched in lower case, as the generator does.
            List<string> tags = new List<string>();
            foreach (FieldInfo f in typeof(HTMLGeneratorCustomHTML).GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
            {
                // Only const string fields count; a static readonly TAG_ field has no raw constant
                // value and is left out.
                if (f.IsLiteral && f.Name.StartsWith("TAG_") && f.FieldType == typeof(string))
                    tags.Add(Convert.ToString(f.GetRawConstantValue()));
            }

            List<string> files = new List<string>();
            string systemLayouts = Path.GetDirectoryName(Application.ExecutablePath) + @"\SystemLayouts";
            string customTemplates = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard\CustomTemplates";
            // A missing folder adds no files; with neither folder present the report is an empty
            // string.
            if (Directory.Exists(systemLayouts)) files.AddRange(Directory.GetFiles(systemLayouts, "*.html"));
            if (Directory.Exists(customTemplates)) files.AddRange(Directory.GetFiles(customTemplates, "*.html"));

            StringBuilder report = new StringBuilder();
            foreach (string file in files)
            {
                string html = File.ReadAllText(file).ToLower();
                // Requiring ">" or a space after the name keeps a tag from matching a longer tag
                // that starts with it: "<ab>" does not count as "<a".
                List<string> used = tags.FindAll(t => html.Contains("<" + t.ToLower() + ">") || html.Contains("<" + t.ToLower() + " "));
                report.AppendLine(Path.GetFileNameWithoutExtension(file) + " (" + used.Count + ")");
                foreach (string t in used) report.AppendLine("    " + t);
                report.AppendLine();
            }
            return report.ToString();
        }
    }
}

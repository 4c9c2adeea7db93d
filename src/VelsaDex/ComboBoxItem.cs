/*
 * Holds one combo box entry: display text, an attached value and a disabled flag, with ToString
 * returning the text for display.
 */
using System.Windows.Forms;

namespace VelsaDex
{
    public class ComboBoxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
        public bool Disabled { get; set; }

        /// <summary>
        /// Value is typed object, but this constructor always stores a string.
        /// </summary>
        public ComboBoxItem(string sText, string sValue, bool IsDisabled = false)
        {
            Text = sText;
            Value = sValue;
            Disabled = IsDisabled;

        }

        public ComboBoxItem()
        {
        }

        public override string ToString()
        {
            // Returns null when Text was never set, as with the parameterless constructor.
            return Text;
        }
    }
}

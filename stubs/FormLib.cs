// Stand-in for FormLib, an outside library of form helpers: the members that b4p.cs uses, over
// Windows Forms.
using System.Drawing;
using System.Windows.Forms;

namespace FormLib
{
    public class FormLib
    {
        private Form form;
        // An alignment is the ContentAlignment of the top row that it names.
        public readonly int alCenter = (int)ContentAlignment.TopCenter;

        public FormLib(Form form, object program) {
            this.form = form;
        }

        public bool MinimizeBox {
            set { form.MinimizeBox = value; }
        }

        public void TextAlignment(Control label, int alignment) {
            ((Label)label).TextAlign = (ContentAlignment)alignment;
        }
    }
}

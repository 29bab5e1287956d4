// Stand-in for ImageLibEx, an outside imaging library: the rectangle and the gradient fill that
// b4p.cs uses, drawn with System.Drawing.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ImageLibEx
{
    public class RectangleEx
    {
        public Rectangle Value;

        public RectangleEx(int x, int y, int width, int height) {
            Value = new Rectangle(x, y, width, height);
        }
    }

    // Draws on the form's background picture.
    public class DrawerEx
    {
        private Form form;

        public DrawerEx(Form form, bool option) {
            this.form = form;
        }

        // The colours are ARGB values; the direction is a LinearGradientMode (1: top to bottom).
        public void GradientFill(Rectangle rect, int color1, int color2, int direction) {
            using(Graphics g = Graphics.FromImage(form.BackgroundImage))
            using(LinearGradientBrush brush = new LinearGradientBrush(rect, Color.FromArgb(color1), Color.FromArgb(color2), (LinearGradientMode)direction))
                g.FillRectangle(brush, rect);
        }
    }
}

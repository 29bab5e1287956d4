using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dbasic.EnhancedControls
{
    public interface IStream
    {
        void Close();
    }

    public interface IEnhancedControl
    {
        void AddRunTimeEvent(string eventName, string subName);
    }

    // The controls and objects of the program by name.
    public class CHtControls : Hashtable
    {
    }

    public class CCompareNumbers : IComparer
    {
        public int Compare(object x, object y) {
            return double.Parse(x.ToString(), b4p.cul).CompareTo(double.Parse(y.ToString(), b4p.cul));
        }
    }

    public class Other
    {
        public Other(b4p b) {
        }

        public string FixRuntimeControlName(string name, string module) {
            return "_" + module + "_" + name;
        }

        public Bitmap GetBitmapFromResource(string name) {
            return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
        }
    }

    public class CEnhancedObject
    {
        private b4p b;
        // Each object that the program made at run time, with its name.
        public Hashtable htShemotAzamim = new Hashtable();

        public CEnhancedObject(b4p b) {
            this.b = b;
        }

        public object GetControlStringOrRef(string module, string name) {
            return b.htControls["__" + module + "_" + name.ToLower(b4p.cul)];
        }

        // For objects that are not IEnhancedControl: the event of that name (any case) calls the sub.
        public void AddRunTimeEvent(object obj, string name, string eventName, string subName) {
            obj.GetType().GetEvent(eventName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)
                .AddEventHandler(obj, new EventHandler(delegate { CallSub(subName); }));
        }

        // Joins each of the control's events to the sub "<name>_<event>" where htSubs holds one.
        public void AddEvents(IEnhancedControl control, string name, params string[] events) {
            foreach(string eventName in events) {
                if(b.htSubs.Contains(name + "_" + eventName))
                    control.AddRunTimeEvent(eventName, name + "_" + eventName);
            }
        }

        public void CallSub(string subName, params object[] args) {
            ((Delegate)b.htSubs[subName]).DynamicInvoke(args);
        }
    }

    public class CEnhancedForm : Form, IEnhancedControl
    {
        private b4p b;
        private string showSub;
        public string name;
        // Draws on the form's background picture.
        public Graphics graphics;

        public CEnhancedForm(b4p b) {
            this.b = b;
            Menu = new MainMenu();
            // The device's forms fill its screen.
            Size = Screen.PrimaryScreen.Bounds.Size;
            BackgroundImage = new Bitmap(Width, Height);
            BackgroundImageLayout = ImageLayout.None;
            graphics = Graphics.FromImage(BackgroundImage);
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "show");
        }

        public void AddRunTimeEvent(string eventName, string subName) {
            showSub = subName;
        }

        // The first form shown is the main form, the one that Application.Run runs.
        public void show() {
            if(b.mainForm == null)
                b.mainForm = this;
            Show();
            b.shownForm = this;
            if(showSub != null)
                b.CEnhancedObject.CallSub(showSub);
        }

        // Closing the main form ends the program; any other form is hidden, so it can be shown again.
        public void close() {
            if(this == b.mainForm)
                Close();
            else
                Hide();
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            if(this != b.mainForm && !b.quitFlag) {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            base.OnFormClosed(e);
            if(this == b.mainForm)
                b.CloseProgram();
        }
    }

    public class CEnhancedLabel : Label
    {
        public string name;

        public CEnhancedLabel(b4p b) {
            UseMnemonic = false;
        }

        // A transparent label shows the form's background behind its text.
        public bool Transparent {
            set { if(value) BackColor = Color.Transparent; }
        }
    }

    public class CEnhancedButton : Button, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedButton(b4p b) {
            this.b = b;
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "click");
        }

        public void AddRunTimeEvent(string eventName, string subName) {
            Click += delegate { b.CEnhancedObject.CallSub(subName); };
        }
    }

    public class CEnhancedTextBox : TextBox, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedTextBox(b4p b) {
            this.b = b;
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "gotfocus", "lostfocus");
        }

        public void AddRunTimeEvent(string eventName, string subName) {
            if(eventName == "gotfocus")
                GotFocus += delegate { b.CEnhancedObject.CallSub(subName); };
            else
                LostFocus += delegate { b.CEnhancedObject.CallSub(subName); };
        }
    }

    public class CEnhancedCombo : ComboBox, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedCombo(b4p b) {
            this.b = b;
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "selectionchanged");
        }

        // The sub gets the index and the value chosen.
        public void AddRunTimeEvent(string eventName, string subName) {
            SelectedIndexChanged += delegate { b.CEnhancedObject.CallSub(subName, SelectedIndex.ToString(b4p.cul), Convert.ToString(SelectedItem)); };
        }
    }

    public class CEnhancedListBox : ListBox, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedListBox(b4p b) {
            this.b = b;
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "selectionchanged");
        }

        // The sub gets the index and the value chosen.
        public void AddRunTimeEvent(string eventName, string subName) {
            SelectedIndexChanged += delegate { b.CEnhancedObject.CallSub(subName, SelectedIndex.ToString(b4p.cul), Convert.ToString(SelectedItem)); };
        }
    }

    public class CEnhancedImage : PictureBox, IEnhancedControl
    {
        private b4p b;
        public string name;
        // "cNormalImage" draws the picture at its own size from the top left corner, as PictureBox does by default.
        public string MyImageMode;

        public CEnhancedImage(b4p b) {
            this.b = b;
        }

        public Bitmap MyBitmap {
            set { Image = value; }
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "click");
        }

        public void AddRunTimeEvent(string eventName, string subName) {
            Click += delegate { b.CEnhancedObject.CallSub(subName); };
        }
    }

    public class CEnhancedMenu : MenuItem, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedMenu(b4p b) {
            this.b = b;
        }

        // The parent is a form, whose menu bar takes the item, or another menu.
        public void AddToObject(string parentName) {
            object parent = b.htControls[parentName];
            (parent is Form ? ((Form)parent).Menu : (Menu)parent).MenuItems.Add(this);
        }

        public void AddEvents() {
            b.CEnhancedObject.AddEvents(this, name, "click");
        }

        public void AddRunTimeEvent(string eventName, string subName) {
            Click += delegate { b.CEnhancedObject.CallSub(subName); };
        }
    }
}

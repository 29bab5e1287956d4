/*
 * Looks up a stored text for a six-digit number entered by the user. The first three digits name a
 * file under data/7/ or data/38/ beside the executable, chosen by the combo box, and in the
 * data/7/ case the last three digits are matched against range lines in that file. The constructor
 * builds all forms and controls in initialize and registers handlers by name in htSubs; app_start
 * then adds the text box, paints the background and sets up helpers before the message loop
 * starts. A search runs from button1_click or menusel_click, which fill kod2 and kod3, into
 * __main_search, which writes label1. The tables htControls, htShemotAzamim and htStreams hold the
 * shared objects and open readers, and CloseProgram empties them on exit.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Text;
using System.IO;
using System.Collections;
using Dbasic.EnhancedControls;
using System.Globalization;
using System.InputsCtrl;
using System.Drawing;
using CString;
using ImageLibEx;
using Timer = System.Windows.Forms.Timer;

namespace Dbasic
{
    /// <summary>
    /// Holds every form, control and handler of the program in one instance, which the constructor
    /// creates and runs to the end of the message loop.
    /// </summary>
    public class b4p
    {
	    /// <summary>
	    /// Handler signatures by parameter count, used as the value type of htSubs; initialize
	    /// stores del0 for parameterless handlers and del2 for the list box selection handler.
	    /// </summary>
	    public delegate string del0();
	    public delegate string del1(string a);
	    public delegate string del2(string a,string b);
	    public delegate string del3(string a,string b,string c);
	    
	    public CEnhancedForm mainForm;
	    public CEnhancedForm shownForm;	    
	    public CEnhancedObject CEnhancedObject;
	    /// <summary>
	    /// A fixed en-US culture, passed to every char ToString and double.Parse here, so digit
	    /// parsing does not depend on the device's regional settings.
	    /// </summary>
	    public static CultureInfo cul = new CultureInfo ("en-US",false );
	    public System.Collections.CaseInsensitiveComparer caseNotCompare;
	    public System.Collections.Comparer caseCompare;
	    public CCompareNumbers numbersCompare;
	    /// <summary>
	    /// Set by ShowError when the user declines to continue and by CloseProgram; once it is set,
	    /// ShowError returns at once without a dialog.
	    /// </summary>
	    public bool quitFlag = false;
	    public System.Drawing.Color transColor = System.Drawing.Color.Violet;
	    public System.Drawing.SolidBrush foreBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Violet);
	    /// <summary>
	    /// Maps a handler name to its delegate, filled once in initialize; Hashtable.Add throws on
	    /// a duplicate key, so initialize must not run twice.
	    /// </summary>
	    public System.Collections.Hashtable htSubs = new Hashtable();
	    /// <summary>
	    /// Maps control and helper names such as "__main_textbox1" to their objects; handlers look
	    /// up the text box by that string key.
	    /// </summary>
	    public CHtControls htControls = new CHtControls();
	    public ASCIIEncoding ae = new ASCIIEncoding();
	    /// <summary>
	    /// Scale factors used by gradientfill to size the background rectangle; with all four at 1
	    /// the rectangle is the full screen width and the screen height less 52.
	    /// </summary>
	    public static double scaleX = 1;
	    public static double scaleY = 1;
	    public static double fixX = 1;
	    public static double fixY = 1;
	    public static bool autoScale = false;
	    private Other Other;
	    public string sender = "";
		/// <summary>
		/// Open readers keyed by name; __main_search uses the key "_main_c1", and Add throws if
		/// that key is still present, so each search path removes it when done.
		/// </summary>
		public Hashtable htStreams = new Hashtable();
	    private string[] localVars;
	    private Random rnd = new Random();
		public string dateFormat;
		public string timeFormat;
		public string b4pdir;
		/// <summary>
		/// Set to "true" in the constructor and changed to "false" only when the code base path
		/// carried a "file:" prefix and the platform is not Windows CE.
		/// </summary>
		public static string cPPC;
		public Thread tdRunning;
		/// <summary>
		/// Enabled when the text box gets focus, so the soft input panel can appear.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
		public Exception lastError;
	    
	    /// <summary>
	    /// Entry point; the constructor does all the work, including the message loop, so Main
	    /// returns only when the program ends.
	    /// </summary>
	    [STAThread]
	    static void Main(string[] args)
	    {				
			new b4p(args);
	    }	    
	    
	    
	    
	    private string[] var__main_args;
	    private CEnhancedForm __about_about;
        private CEnhancedLabel __about_label4;
        private CEnhancedLabel __about_label3;
        private CEnhancedLabel __about_label2;
        private CEnhancedLabel __about_label1;
        private CEnhancedImage __about_image1;
        private CEnhancedMenu __about_closeb;
        private CEnhancedForm __main_form2;
        private CEnhancedListBox __main_listbox1;
        private CEnhancedLabel __main_contactnamelabel;
        private CEnhancedLabel __main_label2;
        private CEnhancedMenu __main_menusel;
        private CEnhancedMenu __main_menucancel;
        private CEnhancedForm __main_form1;
        private CEnhancedCombo __main_combobox1;
        private CEnhancedLabel __main_label1;
        private CEnhancedButton __main_button1;
        private CEnhancedMenu __main_menu1;
        private CEnhancedMenu __main_menu2;
        private CEnhancedMenu __main_menu3;
        private CEnhancedMenu __main_menu4;
        /// <summary>
        /// The two halves of the entered number: kod2 is characters 0-2 and names the data file,
        /// kod3 is characters 3-5 and is compared with the ranges in it. The text "495123" gives
        /// kod2 "495" and kod3 "123".
        /// </summary>
        private string var__main_kod3 = "";
        private string var__main_kod2 = "";
        private DrawerEx __main_backdrawerex;
        private RectangleEx __main_rectex1;
        private FormLib.FormLib __main_flb;
        /// <summary>
        /// Created in app_start and used by the text box focus handlers to show and hide the
        /// numeric input panel.
        /// </summary>
        private System.Hardware __main_hw;
	    
	    /// <summary>
	    /// The order of steps matters: helper objects first, then initialize to build the controls,
	    /// then app_start, which reads controls that initialize created. Any exception here is
	    /// shown in a message box and the constructor returns, which ends the program.
	    /// </summary>
	    public b4p(string[] args) {
	        try {

            // Created before initialize, which loads the about image through Other, and before
            // app_start, which resolves Form1 and records helpers through CEnhancedObject.
            CEnhancedObject = new CEnhancedObject(this);
            Other = new Other(this);
            
            	//setup init
				dateFormat = "MM/dd/yyyy";
				timeFormat = "HH:mm";
				//set b4p dir
				tdRunning = Thread.CurrentThread;
				// CodeBase is a URI-style path, so its directory still carries a scheme prefix
				// that the block below removes; the result is the root for the data folder.
				b4pdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
				cPPC = "true";
				// The path from CodeBase keeps a "file:" prefix: "file:\" on Windows, and "file:" before
				// the rooted path under Mono. It is stripped here so that the data paths resolve.
				if(b4pdir.StartsWith("file:")) {
					b4pdir = b4pdir.Remove(0,b4pdir.StartsWith(@"file:\") ? 6 : 5);
					if(Environment.OSVersion.Platform != PlatformID.WinCE)
						cPPC = "false";
				}
				
				
            
            this.var__main_args= args;
            autoScale = true;
            initialize();
            _globals();
            __main_app_start();
            // The message loop runs only when a form has been set as shownForm; otherwise the
            // constructor returns and the program ends.
            if(shownForm != null)
                Application.Run(shownForm);
	        }
	        catch (Exception ex) {
	            MessageBox.Show("Error loading program.\n" + ex.Message, "Basic4ppc", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
	        }
	    }
	    
	    
		/// <summary>
		/// Returns the empty string without other work; the constructor calls it between initialize
		/// and app_start.
		/// </summary>
		private string _globals() {
			return "";
		}
		/// <summary>
		/// Takes index and value, so it is stored as del2. The select menu is created disabled and
		/// is enabled here once an item is chosen, because menusel_click reads the item at
		/// SelectedIndex.
		/// </summary>
		private string __main_listbox1_selectionchanged(string var__main_index,string var__main_value) {
			try {
				__main_menusel.@Enabled = true;
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_listbox1_selectionchanged");
				return "";
			}
		}
		
		/// <summary>
		/// Turns on the input panel and asks the hardware helper for the numeric layout; lostfocus
		/// turns it off again through SIPEnabled.
		/// </summary>
		private string __main_textbox1_gotfocus() {
			try {
				inputPanel.@Enabled = true;
				__main_hw.ShowNumericSIP();
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_textbox1_gotfocus");
				return "";
			}
			
		}
		
		/// <summary>
		/// Sets the about form's first label and copies the main form's background color into the
		/// about form.
		/// </summary>
		private string __about_about_show() {
			try {

				__about_label1.@Text = "A&R Phone Wizard";
				__about_about.@BackColor = __main_form1.@BackColor;
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__about_about_show");
				return "";
			}			
		}
		
		/// <summary>
		/// Clears the result first, so a search that finds nothing leaves the label blank. Input
		/// shorter than six characters does nothing; characters after the sixth are ignored, so
		/// "4951234" searches kod2 "495", kod3 "123".
		/// </summary>
		private string __main_button1_click() {
			try {
				__main_label1.@Text = "";
				if(((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Length >= 6) {
					
					var__main_kod2 = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[0].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[1].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[2].ToString(cul);
					var__main_kod3 = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[3].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[4].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[5].ToString(cul);
					__main_search();
				}
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_button1_click");
				return "";
			}
			
		}
		
		/// <summary>
		/// Turns the chosen list entry into digits, puts them in the text box, sets the country in
		/// the combo box and searches. For "+7(495)123-45-67 - Name" the part before " - " loses
		/// "+7", "(", ")" and "-", giving "4951234567", combo index 0, kod2 "495" and kod3 "123".
		/// </summary>
		private string __main_menusel_click() {
			string var__main_item = "";
			int var__main_dashpos = 0;
			string var__main_temp = "";
			try {

				// With no selection SelectedIndex is -1 and Items throws; an entry without " - "
				// gives -1 here and the Remove below throws. Both go to ShowError.
				var__main_dashpos = __main_listbox1.@Items[__main_listbox1.@SelectedIndex].ToString().IndexOf(" - ",0);
				var__main_item = __main_listbox1.@Items[__main_listbox1.@SelectedIndex].ToString();
				// Keeps only the text before the first " - ".
				var__main_temp = var__main_item.Remove(var__main_dashpos,var__main_item.Length - var__main_dashpos);
				// A "+7" or "+8" prefix selects index 0 and strips two characters. The three
				// checks are exclusive: these two start with '+', the next one with a digit, and
				// "+38" differs in its second character.
				if(var__main_temp[0].ToString(cul) + var__main_temp[1].ToString(cul) == "+7" || var__main_temp[0].ToString(cul) + var__main_temp[1].ToString(cul) == "+8") {
					__main_combobox1.@SelectedIndex = 0;
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = var__main_temp.Remove(0,2).Replace("(","");
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Replace(")","");
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Replace("-","");
				}

				// A bare leading "7" or "8" also selects index 0, with one character stripped.
				if(var__main_temp[0].ToString(cul) == "7" || var__main_temp[0].ToString(cul) == "8") {
					__main_combobox1.@SelectedIndex = 0;
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = var__main_temp.Remove(0,1).Replace("(","");
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Replace(")","");
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Replace("-","");
				}
				// A "+38" prefix selects index 1 and strips three characters. Text shorter than
				// three characters throws at this check. If no prefix matches, the text box keeps
				// its earlier contents and that text is searched.
				if(var__main_temp[0].ToString(cul) + var__main_temp[1].ToString(cul) + var__main_temp[2].ToString(cul) == "+38") {
					__main_combobox1.@SelectedIndex = 1;
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = var__main_temp.Remove(0,3).Replace("(","");
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Replace(")","");
					((CEnhancedTextBox)htControls["__main_textbox1"]).@Text = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text.Replace("-","");
				}
				
				// The picker form is closed before the search so the result shows on the main
				// form.
				__main_form2.close();
				__main_label1.@Text = "";
				// Unlike button1_click there is no length check here; fewer than six characters
				// after stripping throws and ShowError reports it.
				var__main_kod2 = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[0].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[1].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[2].ToString(cul);
				var__main_kod3 = ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[3].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[4].ToString(cul) + ((CEnhancedTextBox)htControls["__main_textbox1"]).@Text[5].ToString(cul);
				__main_search();
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_menusel_click");
				return "";
			}
		}
		
		private string __about_closeb_click() {
			try {
				__about_about.close();
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__about_closeb_click");
				return "";
			}
			
		}
		
		private string __main_menucancel_click() {
			try {
				__main_form2.close();
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_menucancel_click");
				return "";
			}
			
		}
		
		/// <summary>
		/// Rebuilds the background rectangle on each call. The old entry is removed from
		/// htShemotAzamim before a new rectangle replaces it, so that table does not keep the
		/// previous object. On a 240 x 320 screen with all factors at 1 the rectangle is 240 x 268.
		/// The drawer must already exist, which app_start ensures by creating it before this call.
		/// </summary>
		private string __main_gradientfill() {
			try {

				if(htControls["__main_rectex1"] !=null)
					CEnhancedObject.htShemotAzamim.Remove(htControls["__main_rectex1"]);
				__main_rectex1= new ImageLibEx.RectangleEx(0,0,(int)(Screen.PrimaryScreen.Bounds.Width / fixX),(int)((Screen.PrimaryScreen.Bounds.Height - 52 * scaleY) / fixY));
				htControls["__main_rectex1"] = __main_rectex1;
				CEnhancedObject.htShemotAzamim[__main_rectex1] = "__main_rectex1";
				__main_backdrawerex.GradientFill(__main_rectex1.Value,-16777216,-1,1);
				// Repaints the form so the gradient is shown at once.
				__main_form1.Refresh();
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_gradientfill");
				return "";
			}
		}
		
		private string __main_menu3_click() {
			try {
				__about_about.show();
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_menu3_click");
				return "";
			}
		}
		
		/// <summary>
		/// Closes mainForm when one is set; without it the program is shut down directly through
		/// CloseProgram.
		/// </summary>
		private string __main_menu4_click() {
			try {
				if(mainForm != null) {	
					mainForm.Close();
				}
				else {
					CloseProgram();
				}
					
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_menu4_click");
				return "";
			}
			
		}
		
		private string __main_textbox1_lostfocus() {
			try {
				__main_hw.@SIPEnabled = false;
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_textbox1_lostfocus");
				return "";
			}
			
		}
		
		/// <summary>
		/// Index 0 of the combo box reads data/7/, index 1 reads data/38/, and any other index,
		/// such as -1, leaves the label as it is. The file path is b4pdir + "/data/7/" + kod2, for
		/// example ".../data/7/495".
		/// </summary>
		private string __main_search() {
			string var__main_upper = "";
			string var__main_lower = "";
			string var__main_line = "";
			string var__main_folder = "";
			try {

				if(__main_combobox1.@SelectedIndex == 0) {
					var__main_folder = "/7/";
					// The file under data/7/ is named by the first three digits, kod2. If there is
					// no such file, the label stays blank, as button1_click or menusel_click left it.
					if(File.Exists(b4pdir + "/data" + var__main_folder + var__main_kod2)) {
						htStreams.Add("_main_c1",new CStreamReader(b4pdir + "/data" + var__main_folder + var__main_kod2,Encoding.UTF8));

						// An end-of-file null becomes the five-character "@eof@", which is not
						// "#"; in a file without the "#" line the loop then fails on the sixth
						// character and ends through the catch below.
						var__main_line= ((StreamReader)(htStreams["_main_c1"])).ReadLine() ?? "@eof@";
						// Each line is read as a range record: characters 0-2 are the lower bound, 3-5 the upper bound,
						// and the rest is the text shown. For example, kod3 "456" and the line "400499Text" give 456 in
						// [400, 499], so the label shows "Text". The loop runs until a line equal to "#", so the data file
						// has to end with that line. The loop does not stop at the first match, so a later matching line
						// overwrites an earlier one. A line shorter than six characters throws, and ShowError reports it
						// after the catch below has closed the reader.
						while(!(LCompareEqual(var__main_line,"#"))) {
							var__main_lower = var__main_line[0].ToString(cul) + var__main_line[1].ToString(cul) + var__main_line[2].ToString(cul);
							var__main_upper = var__main_line[3].ToString(cul) + var__main_line[4].ToString(cul) + var__main_line[5].ToString(cul);
							// Both bounds and kod3 are compared as numbers, so leading zeros do
							// not matter: "045" equals 45. A non-digit character makes
							// double.Parse throw a FormatException. The empty-string checks give
							// 0, but both callers always set kod3 to three characters.
							if((var__main_kod3 == ""?0d:double.Parse(var__main_kod3,cul)) >= (var__main_lower == ""?0d:double.Parse(var__main_lower,cul))) {
								if((var__main_kod3 == ""?0d:double.Parse(var__main_kod3,cul)) <= (var__main_upper == ""?0d:double.Parse(var__main_upper,cul))) {
									__main_label1.@Text = var__main_line.Remove(0,6);
								}
							}
							var__main_line= ((StreamReader)(htStreams["_main_c1"])).ReadLine() ?? "@eof@";
						}
						// The reader is closed and its key removed so that the next search can add
						// "_main_c1" again.
						if(htStreams.Contains("_main_c1")) {
							((IStream)(htStreams["_main_c1"])).Close();
							htStreams.Remove("_main_c1");
							GC.Collect();
						}
					}
				}
				else if(__main_combobox1.@SelectedIndex == 1) {
					// For this folder no range check is done and kod3 is not used: the first line
					// of the file is shown whole. An empty file shows "@eof@".
					var__main_folder = "/38/";
					if(File.Exists(b4pdir + "/data" + var__main_folder + var__main_kod2)) {
						htStreams.Add("_main_c1",new CStreamReader(b4pdir + "/data" + var__main_folder + var__main_kod2,Encoding.UTF8));

						var__main_line= ((StreamReader)(htStreams["_main_c1"])).ReadLine() ?? "@eof@";
						
						
						__main_label1.@Text = var__main_line;
						if(htStreams.Contains("_main_c1")) {
							((IStream)(htStreams["_main_c1"])).Close();
							htStreams.Remove("_main_c1");
							GC.Collect();
						}
					}
				}
				return "";
			}
			catch (Exception ex) {
				// A reader left open by the error is closed, so the next search can add its own.
				if(htStreams.Contains("_main_c1")) {
					((IStream)(htStreams["_main_c1"])).Close();
					htStreams.Remove("_main_c1");
				}
				ShowError(ex, "__main_search");
				return "";
			}
		}
		
		/// <summary>
		/// Combo index 0 is selected first, so a search without a user choice reads data/7/. The
		/// text box is built here rather than in initialize and added to the form found in
		/// htControls under the computed parent name.
		/// </summary>
		private string __main_app_start() {
			try {

				__main_combobox1.@SelectedIndex = 0;
				string var_main_parent = "_" + Other.FixRuntimeControlName("form1","main").ToLower(cul);
				CEnhancedTextBox var_main_textbox1;
				
				var_main_textbox1 = new CEnhancedTextBox(this);
				var_main_textbox1.name = "_" + Other.FixRuntimeControlName("textbox1","main").ToLower(cul);
				var_main_textbox1.@Left = (int)(85);
				var_main_textbox1.@Top = (int)(20);
				var_main_textbox1.@Width = (int)(135);
				var_main_textbox1.@Height = (int)(29);
				var_main_textbox1.@Text = "";
				var_main_textbox1.@BackColor = Color.FromArgb((int)(255),(int)(255),(int)(255));
				var_main_textbox1.@ForeColor = Color.Black;

				((Control)(htControls[var_main_parent])).Controls.Add(var_main_textbox1);
				// Removing before Add replaces any entry with the same name instead of throwing on
				// a duplicate key.
				htControls.Remove(var_main_textbox1.name);
				htControls.Add(var_main_textbox1.name , var_main_textbox1);
				var_main_textbox1.AddEvents();

				((CEnhancedTextBox)htControls["__main_textbox1"]).@Font = new Font(((CEnhancedTextBox)htControls["__main_textbox1"]).@Font.Name,(Single)(16),((CEnhancedTextBox)htControls["__main_textbox1"]).@Font.Style);
				__main_form1.show();
				if(htControls["__main_backdrawerex"] !=null)
					CEnhancedObject.htShemotAzamim.Remove(htControls["__main_backdrawerex"]);
				// Each helper follows the same steps: drop the old object from htShemotAzamim,
				// create the new one bound to Form1, then record it in both tables under its name.
				__main_backdrawerex= new ImageLibEx.DrawerEx((Form)CEnhancedObject.GetControlStringOrRef("main","Form1"),false);
				htControls["__main_backdrawerex"] = __main_backdrawerex;
				CEnhancedObject.htShemotAzamim[__main_backdrawerex] = "__main_backdrawerex";
				// Needs backdrawerex, which is created just above.
				__main_gradientfill();
				if(htControls["__main_flb"] !=null)
					CEnhancedObject.htShemotAzamim.Remove(htControls["__main_flb"]);
				__main_flb= new FormLib.FormLib((Form)CEnhancedObject.GetControlStringOrRef("main","Form1"),this);
				htControls["__main_flb"] = __main_flb;
				CEnhancedObject.htShemotAzamim[__main_flb] = "__main_flb";
				__main_flb.@MinimizeBox = true;
				if(htControls["__main_hw"] !=null)
					CEnhancedObject.htShemotAzamim.Remove(htControls["__main_hw"]);
				__main_hw= new System.Hardware();
				htControls["__main_hw"] = __main_hw;
				CEnhancedObject.htShemotAzamim[__main_hw] = "__main_hw";

				// Centers the text of the result label on the main form.
				__main_flb.TextAlignment((Control)CEnhancedObject.GetControlStringOrRef("main","label1"),__main_flb.@alCenter);
				return "";
			}
			catch (Exception ex) {
				ShowError(ex, "__main_app_start");
				return "";
			}
		}
		
		/// <summary>
		/// Registers all handlers, then builds the about form, the picker form (form2) and the main
		/// form (form1), each control added to its parent and to htControls by name. Hashtable.Add
		/// throws on repeated names, so this runs once, before app_start.
		/// </summary>
		private void initialize() {
			htSubs.Add("__main_app_start", new del0(__main_app_start));
			htSubs.Add("__main_search", new del0(__main_search));
			htSubs.Add("__main_textbox1_lostfocus", new del0(__main_textbox1_lostfocus));
			htSubs.Add("__main_menu4_click", new del0(__main_menu4_click));
			htSubs.Add("__main_menu3_click", new del0(__main_menu3_click));
			htSubs.Add("__main_gradientfill", new del0(__main_gradientfill));
			htSubs.Add("__main_menucancel_click", new del0(__main_menucancel_click));
			htSubs.Add("__about_closeb_click", new del0(__about_closeb_click));
			htSubs.Add("__main_menusel_click", new del0(__main_menusel_click));
			htSubs.Add("__main_button1_click", new del0(__main_button1_click));
			htSubs.Add("__about_about_show", new del0(__about_about_show));
			htSubs.Add("__main_textbox1_gotfocus", new del0(__main_textbox1_gotfocus));
			htSubs.Add("__main_listbox1_selectionchanged", new del2(__main_listbox1_selectionchanged));

			//about form
			__about_about = new CEnhancedForm(this);
			__about_about.name = "__about_about";
			__about_about.@Text = "О программе";
			__about_about.@BackColor = Color.FromArgb(-1);
			// Fills the form's drawing surface with its own background color when it is created.
			__about_about.graphics.FillRectangle(new SolidBrush(__about_about.@BackColor),0,0,__about_about.@Width,__about_about.@Height);
			__about_about.AddEvents();
			htControls.Add("__about_about", __about_about);

			__about_label4 = new CEnhancedLabel(this);
			__about_label4.name = "__about_label4";
			__about_label4.@Left = (int)(80);
			__about_label4.@Top = (int)(65);
			__about_label4.@Width = (int)(150);
			__about_label4.@Height = (int)(25);
			__about_label4.@Text = "www.vendor.example";
			__about_label4.@BackColor = Color.FromArgb(-1);
			__about_label4.@ForeColor = Color.FromArgb(-16777216);
			__about_label4.@Enabled = true;
			__about_label4.@Visible = true;
			__about_label4.@Transparent = false;
			__about_label4.@Font = new Font(__about_label4.@Font.Name,(Single)(9),__about_label4.@Font.Style);
			__about_about.Controls.Add(__about_label4);
			htControls.Add("__about_label4", __about_label4);

			__about_label3 = new CEnhancedLabel(this);
			__about_label3.name = "__about_label3";
			__about_label3.@Left = (int)(80);
			__about_label3.@Top = (int)(45);
			__about_label3.@Width = (int)(150);
			__about_label3.@Height = (int)(25);
			__about_label3.@Text = "support@vendor.example";
			__about_label3.@BackColor = Color.FromArgb(-1);
			__about_label3.@ForeColor = Color.FromArgb(-16777216);
			__about_label3.@Enabled = true;
			__about_label3.@Visible = true;
			__about_label3.@Transparent = false;
			__about_label3.@Font = new Font(__about_label3.@Font.Name,(Single)(9),__about_label3.@Font.Style);
			__about_about.Controls.Add(__about_label3);
			htControls.Add("__about_label3", __about_label3);

			__about_label2 = new CEnhancedLabel(this);
			__about_label2.name = "__about_label2";
			__about_label2.@Left = (int)(80);
			__about_label2.@Top = (int)(25);
			__about_label2.@Width = (int)(155);
			__about_label2.@Height = (int)(25);
			__about_label2.@Text = "Версия 1.2 от 29.09.09";
			__about_label2.@BackColor = Color.FromArgb(-1);
			__about_label2.@ForeColor = Color.FromArgb(-16777216);
			__about_label2.@Enabled = true;
			__about_label2.@Visible = true;
			__about_label2.@Transparent = false;
			__about_label2.@Font = new Font(__about_label2.@Font.Name,(Single)(9),__about_label2.@Font.Style);
			__about_about.Controls.Add(__about_label2);
			htControls.Add("__about_label2", __about_label2);

			__about_label1 = new CEnhancedLabel(this);
			__about_label1.name = "__about_label1";
			__about_label1.@Left = (int)(80);
			__about_label1.@Top = (int)(5);
			__about_label1.@Width = (int)(140);
			__about_label1.@Height = (int)(25);
			__about_label1.@Text = "";
			__about_label1.@BackColor = Color.FromArgb(-1);
			__about_label1.@ForeColor = Color.FromArgb(-16777216);
			__about_label1.@Enabled = true;
			__about_label1.@Visible = true;
			__about_label1.@Transparent = false;
			__about_label1.@Font = new Font(__about_label1.@Font.Name,(Single)(9),__about_label1.@Font.Style);
			__about_about.Controls.Add(__about_label1);
			htControls.Add("__about_label1", __about_label1);

			__about_image1 = new CEnhancedImage(this);
			__about_image1.name = "__about_image1";
			__about_image1.@Left = (int)(5);
			__about_image1.@Top = (int)(5);
			__about_image1.@Width = (int)(70);
			__about_image1.@Height = (int)(65);
			__about_image1.@BackColor = Color.FromArgb(-1);
			__about_image1.@Enabled = true;
			__about_image1.@Visible = true;
			__about_image1.MyImageMode = "cNormalImage";
			// The picture comes from the embedded resource "b4p.icon.png".
			__about_image1.MyBitmap = Other.GetBitmapFromResource("b4p.icon.png");
			__about_image1.AddEvents();
			__about_about.Controls.Add(__about_image1);
			htControls.Add("__about_image1", __about_image1);

			__about_closeb = new CEnhancedMenu(this);
			__about_closeb.name = "__about_closeb";
			__about_closeb.@Text = "Закрыть";
			__about_closeb.@Enabled = true;
			__about_closeb.@Checked = false;
			__about_closeb.AddToObject("__about_about");
			__about_closeb.AddEvents();
			htControls.Add("__about_closeb", __about_closeb);

			//contact number form
			__main_form2 = new CEnhancedForm(this);
			__main_form2.name = "__main_form2";
			__main_form2.@Text = "A&R Phone Wizard";
			__main_form2.@BackColor = Color.FromArgb(-1);
			__main_form2.graphics.FillRectangle(new SolidBrush(__main_form2.@BackColor),0,0,__main_form2.@Width,__main_form2.@Height);
			__main_form2.AddEvents();
			htControls.Add("__main_form2", __main_form2);

			__main_listbox1 = new CEnhancedListBox(this);
			__main_listbox1.name = "__main_listbox1";
			__main_listbox1.@Left = (int)(10);
			__main_listbox1.@Top = (int)(75);
			__main_listbox1.@Width = (int)(220);
			__main_listbox1.@Height = (int)(185);
			__main_listbox1.@Text = "";
			__main_listbox1.@BackColor = Color.FromArgb(-1);
			__main_listbox1.@ForeColor = Color.FromArgb(-16777216);
			__main_listbox1.@Enabled = true;
			__main_listbox1.@Visible = true;
			__main_listbox1.@Font = new Font(__main_listbox1.@Font.Name,(Single)(9),__main_listbox1.@Font.Style);
			__main_form2.Controls.Add(__main_listbox1);
			htControls.Add("__main_listbox1", __main_listbox1);
			__main_listbox1.AddEvents();

			__main_contactnamelabel = new CEnhancedLabel(this);
			__main_contactnamelabel.name = "__main_contactnamelabel";
			__main_contactnamelabel.@Left = (int)(10);
			__main_contactnamelabel.@Top = (int)(45);
			__main_contactnamelabel.@Width = (int)(220);
			__main_contactnamelabel.@Height = (int)(25);
			__main_contactnamelabel.@Text = "";
			__main_contactnamelabel.@BackColor = Color.FromArgb(-1);
			__main_contactnamelabel.@ForeColor = Color.FromArgb(-16777216);
			__main_contactnamelabel.@Enabled = true;
			__main_contactnamelabel.@Visible = true;
			__main_contactnamelabel.@Transparent = false;
			__main_contactnamelabel.@Font = new Font(__main_contactnamelabel.@Font.Name,(Single)(12),__main_contactnamelabel.@Font.Style);
			__main_form2.Controls.Add(__main_contactnamelabel);
			htControls.Add("__main_contactnamelabel", __main_contactnamelabel);

			__main_label2 = new CEnhancedLabel(this);
			__main_label2.name = "__main_label2";
			__main_label2.@Left = (int)(10);
			__main_label2.@Top = (int)(10);
			__main_label2.@Width = (int)(220);
			__main_label2.@Height = (int)(25);
			__main_label2.@Text = "Выберите номер контакта";
			__main_label2.@BackColor = Color.FromArgb(-1);
			__main_label2.@ForeColor = Color.FromArgb(-16777216);
			__main_label2.@Enabled = true;
			__main_label2.@Visible = true;
			__main_label2.@Transparent = false;
			__main_label2.@Font = new Font(__main_label2.@Font.Name,(Single)(10),__main_label2.@Font.Style);
			__main_form2.Controls.Add(__main_label2);
			htControls.Add("__main_label2", __main_label2);

			__main_menusel = new CEnhancedMenu(this);
			__main_menusel.name = "__main_menusel";
			__main_menusel.@Text = "Выбрать";
			// Starts disabled; selectionchanged enables it when a list entry is chosen.
			__main_menusel.@Enabled = false;
			__main_menusel.@Checked = false;
			__main_menusel.AddToObject("__main_form2");
			__main_menusel.AddEvents();
			htControls.Add("__main_menusel", __main_menusel);

			__main_menucancel = new CEnhancedMenu(this);
			__main_menucancel.name = "__main_menucancel";
			__main_menucancel.@Text = "Отмена";
			__main_menucancel.@Enabled = true;
			__main_menucancel.@Checked = false;
			__main_menucancel.AddToObject("__main_form2");
			__main_menucancel.AddEvents();
			htControls.Add("__main_menucancel", __main_menucancel);

			//main form
			__main_form1 = new CEnhancedForm(this);
			__main_form1.name = "__main_form1";
			__main_form1.@Text = "A&R Phone Wizard";
			__main_form1.@BackColor = Color.FromArgb(-1);
			__main_form1.graphics.FillRectangle(new SolidBrush(__main_form1.@BackColor),0,0,__main_form1.@Width,__main_form1.@Height);
			__main_form1.AddEvents();
			htControls.Add("__main_form1", __main_form1);

			__main_combobox1 = new CEnhancedCombo(this);
			__main_combobox1.name = "__main_combobox1";
			__main_combobox1.@Left = (int)(15);
			__main_combobox1.@Top = (int)(20);
			__main_combobox1.@Width = (int)(65);
			__main_combobox1.@Height = (int)(40);
			__main_combobox1.@Text = "";
			__main_combobox1.@BackColor = Color.FromArgb(-1);
			__main_combobox1.@ForeColor = Color.FromArgb(-16777216);
			__main_combobox1.@Enabled = true;
			__main_combobox1.@Visible = true;
			__main_combobox1.@Font = new Font(__main_combobox1.@Font.Name,(Single)(16),__main_combobox1.@Font.Style);
			// The order of these items fixes the indexes __main_search maps to folders: 0 for "+7"
			// and data/7/, 1 for "+38" and data/38/.
			__main_combobox1.@Items.Add("+7");
			__main_combobox1.@Items.Add("+38");
			__main_form1.Controls.Add(__main_combobox1);
			htControls.Add("__main_combobox1", __main_combobox1);
			__main_combobox1.AddEvents();

			__main_label1 = new CEnhancedLabel(this);
			__main_label1.name = "__main_label1";
			__main_label1.@Left = (int)(10);
			__main_label1.@Top = (int)(115);
			__main_label1.@Width = (int)(220);
			__main_label1.@Height = (int)(110);
			__main_label1.@Text = "";
			__main_label1.@BackColor = Color.FromArgb(-1);
			__main_label1.@ForeColor = Color.FromArgb(-16777216);
			__main_label1.@Enabled = true;
			__main_label1.@Visible = true;
			// The only label here created with Transparent set to true; it lies inside the
			// gradient rectangle painted by gradientfill.
			__main_label1.@Transparent = true;
			__main_label1.@Font = new Font(__main_label1.@Font.Name,(Single)(14),__main_label1.@Font.Style);
			__main_form1.Controls.Add(__main_label1);
			htControls.Add("__main_label1", __main_label1);

			__main_button1 = new CEnhancedButton(this);
			__main_button1.name = "__main_button1";
			__main_button1.@Left = (int)(65);
			__main_button1.@Top = (int)(65);
			__main_button1.@Width = (int)(110);
			__main_button1.@Height = (int)(35);
			__main_button1.@Text = "Поиск";
			__main_button1.@BackColor = Color.FromArgb(-2302756);
			__main_button1.@ForeColor = Color.FromArgb(-16777216);
			__main_button1.@Enabled = true;
			__main_button1.@Visible = true;
			__main_button1.@Font = new Font(__main_button1.@Font.Name,(Single)(20),__main_button1.@Font.Style);
			__main_button1.AddEvents();
			__main_form1.Controls.Add(__main_button1);
			htControls.Add("__main_button1", __main_button1);

			__main_menu1 = new CEnhancedMenu(this);
			__main_menu1.name = "__main_menu1";
			__main_menu1.@Text = "Файл";
			__main_menu1.@Enabled = true;
			__main_menu1.@Checked = false;
			__main_menu1.AddToObject("__main_form1");
			__main_menu1.AddEvents();
			htControls.Add("__main_menu1", __main_menu1);

			__main_menu2 = new CEnhancedMenu(this);
			__main_menu2.name = "__main_menu2";
			__main_menu2.@Text = "Открыть из тел. книги";
			__main_menu2.@Enabled = false;
			__main_menu2.@Checked = false;
			// menu2 and menu3 name menu1 as their parent, and menu1 is created and registered just
			// before them.
			__main_menu2.AddToObject("__main_menu1");
			__main_menu2.AddEvents();
			htControls.Add("__main_menu2", __main_menu2);

			__main_menu3 = new CEnhancedMenu(this);
			__main_menu3.name = "__main_menu3";
			__main_menu3.@Text = "О программе";
			__main_menu3.@Enabled = true;
			__main_menu3.@Checked = false;
			__main_menu3.AddToObject("__main_menu1");
			__main_menu3.AddEvents();
			htControls.Add("__main_menu3", __main_menu3);

			__main_menu4 = new CEnhancedMenu(this);
			__main_menu4.name = "__main_menu4";
			__main_menu4.@Text = "Выход";
			__main_menu4.@Enabled = true;
			__main_menu4.@Checked = false;
			__main_menu4.AddToObject("__main_form1");
			__main_menu4.AddEvents();
			htControls.Add("__main_menu4", __main_menu4);
		}
	    
	    /// <summary>
	    /// Uses the control's own AddRunTimeEvent when the stored object implements
	    /// IEnhancedControl; anything else, including a name not in htControls that gives null,
	    /// goes to CEnhancedObject with its name.
	    /// </summary>
	    private void AddRuntimeEvent(string name,string eventName,string subName) {
            if(htControls[name] is IEnhancedControl) {
                ((IEnhancedControl)htControls[name]).AddRunTimeEvent(eventName,subName);
            }
            else {
                CEnhancedObject.AddRunTimeEvent(htControls[name],name,eventName,subName);
            }
	    }
	    
	    /// <summary>
	    /// Treats "" and "0" as equal in either order: ("", "0") and ("0", "") are both true, while
	    /// other pairs compare as plain strings.
	    /// </summary>
	    public bool CompareEqual(string lSide,string rSide) {
	        if(lSide == "" && rSide == "0" || lSide == "0" && rSide == "") return true;
	        else return lSide == rSide;
	    }
		/// <summary>
		/// One-sided form: only an empty left side matches a right side of "0". __main_search uses
		/// it with "#", so only a line that is exactly "#" stops its loop.
		/// </summary>
		public bool LCompareEqual(string lSide,string rSide) {
	        if(lSide == "" && rSide == "0") return true;
	        else return lSide == rSide;
		}
		/// <summary>
		/// The mirror of LCompareEqual: only a left side of "0" matches an empty right side.
		/// </summary>
		public bool RCompareEqual(string lSide,string rSide) {
	        if(lSide == "0" && rSide == "") return true;
	        else return lSide == rSide;
		}
	    /// <summary>
	    /// Returns true when the program is quitting and false when the user chooses to continue;
	    /// the handlers here ignore the value.
	    /// </summary>
	    public bool ShowError(Exception ex,string subName) {
	        Cursor.Current = Cursors.Default;
	        if(quitFlag) return true;
	        ArrayList alSusp = new ArrayList();
	        object c;
	        // Enabled timers among the controls are paused while the dialog is open, so their
	        // ticks do not run during the question.
	        foreach(DictionaryEntry de in htControls) {
                    c = de.Value;
	                if(c is Timer) {
	                    if(((Timer)c).Enabled) {
	                        ((Timer)c).Enabled = false;
	                        alSusp.Add(c);
	                    }
	                }
	        }
	        // Answering No sets quitFlag and closes mainForm when one is set.
	        if(MessageBox.Show("An error occurred on sub " + subName + ".\r\n\r\n" + ex.Message + "\r\nContinue?" , "Basic4ppc", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) == DialogResult.No) {
	            quitFlag = true;
	            if(mainForm != null) mainForm.Close();
                return true;
	        }
	        else {
	            // Only the timers paused above are restarted; timers that were already off stay
	            // off.
	            foreach(Timer tmr in alSusp) {
	                tmr.Enabled = true;
	            }
	            return false;
	        }
	    }
	    /// <summary>
	    /// quitFlag is set first so any ShowError raised while tearing down returns without a
	    /// dialog. Open readers are closed before the controls are released.
	    /// </summary>
	    public void CloseProgram() {
	        quitFlag = true;
	        shownForm = null;
	        if(CEnhancedObject.htShemotAzamim != null)
	            CEnhancedObject.htShemotAzamim.Clear();
	        foreach(DictionaryEntry de in htStreams) {
	        	((IStream)de.Value).Close();
	        }
	        htStreams.Clear();
	        foreach(DictionaryEntry de in htControls) {
	        	object c = de.Value;
	        	// mainForm is not closed here; other forms are closed and timers stopped before
	        	// disposal.
	        	if(c is CEnhancedForm && c != mainForm) {
	        		((CEnhancedForm)c).Close();
	        	}
	        	else if(c is Timer) {
	        		((Timer)c).Enabled = false;
	        	}
	        	try {
	        	  // Each Dispose is wrapped on its own, so one object that throws does not stop
	        	  // the rest from being released.
	        	  if(c != null && c is IDisposable) ((IDisposable)c).Dispose();
	        	}
	        	catch{}
	        }
	        htControls.Clear();
	        GC.Collect();
	        Cursor.Current = Cursors.Default;
	    }
    }
}

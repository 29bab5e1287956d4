/*
 * xUnit tests that start the whole program, drive its forms through the controls in htControls by
 * name, and check what they show. Run hooks Application.Idle so the steps execute inside the
 * message loop that the b4p constructor keeps running until the exit menu ends it. Failures are
 * stored and rethrown only after that loop returns. Continue answers the modal error dialog from a
 * timer, because the dialog blocks the step that opened it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Dbasic;
using Dbasic.EnhancedControls;
using Xunit;

// Windows Forms runs on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProgramTests
{
    // Starts the program as Main does, runs the steps once its main form is up, then ends it
    // through the menu "Выход".
    static b4p Run(Action<b4p> steps) {
        b4p program = null;
        Exception failure = null;
        EventHandler idle = null;
        idle = delegate {
            // Idle fires again whenever the queue empties, including during the steps' own
            // dialogs, so the handler removes itself first to run the steps only once.
            Application.Idle -= idle;
            // The first open form is the main form, since show() makes the first form shown the
            // main one; the b4p lives in its private field "b".
            program = (b4p)typeof(CEnhancedForm).GetField("b", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Application.OpenForms[0]);
            try {
                steps(program);
            }
            catch(Exception e) {
                // The failure is caught so the exit menu below is still clicked; otherwise the
                // message loop would keep running and the test would never return.
                failure = e;
            }
            ((CEnhancedMenu)program.htControls["__main_menu4"]).PerformClick();
        };
        Application.Idle += idle;
        new b4p(new string[0]);
        if(failure != null)
            ExceptionDispatchInfo.Capture(failure).Throw();
        return program;
    }

    static T Control<T>(b4p program, string name) {
        return (T)program.htControls[name];
    }

    // Types the number into the number box, presses "Поиск" and gives what label1 shows.
    static string Search(b4p program, string number) {
        Control<CEnhancedTextBox>(program, "__main_textbox1").Text = number;
        Control<CEnhancedButton>(program, "__main_button1").PerformClick();
        return Control<CEnhancedLabel>(program, "__main_label1").Text;
    }

    // Runs the step, answers "Yes" to the error dialog it opens, and tells whether it opened one.
    static bool Continue(Action step) {
        bool asked = false;
        // A Windows Forms timer ticks on the UI thread, so it still fires while the modal dialog
        // runs its own message loop; it checks every 50 ms.
        Timer answer = new Timer { Interval = 50 };
        answer.Tick += delegate {
            foreach(Form dialog in Application.OpenForms) {
                foreach(Control button in dialog.Controls) {
                    if(dialog.Text == "Basic4ppc" && button.Text == "Yes") {
                        asked = true;
                        ((Button)button).PerformClick();
                        // Only one button is clicked per tick, then the dialog closes and the step
                        // can go on.
                        return;
                    }
                }
            }
        };
        answer.Start();
        step();
        // Disposing stops the timer, so dialogs from later steps are not answered.
        answer.Dispose();
        return asked;
    }

    [Fact]
    public void StartShowsTheMainFormAndExitEndsTheProgram() {
        CEnhancedForm form1 = null;
        b4p program = Run(p => {
            form1 = p.mainForm;
            Assert.True(form1.Visible);
            Assert.Equal("A&R Phone Wizard", form1.Text);
            Bitmap background = (Bitmap)form1.BackgroundImage;
            Assert.Equal(Color.Black.ToArgb(), background.GetPixel(0, 0).ToArgb());
            Assert.True(background.GetPixel(0, Screen.PrimaryScreen.Bounds.Height - 53).GetBrightness() > 0.95);
            Assert.Equal("+7", Control<CEnhancedCombo>(p, "__main_combobox1").Text);
            Assert.Same(form1, Control<CEnhancedTextBox>(p, "__main_textbox1").Parent);
            Assert.Equal("Поиск", Control<CEnhancedButton>(p, "__main_button1").Text);
            Menu.MenuItemCollection bar = form1.Menu.MenuItems;
            Assert.Equal(new[] { "Файл", "Выход" }, new[] { bar[0].Text, bar[1].Text });
            Assert.Equal("Открыть из тел. книги", bar[0].MenuItems[0].Text);
            Assert.False(bar[0].MenuItems[0].Enabled);
            Assert.Equal("О программе", bar[0].MenuItems[1].Text);
        });
        // Clicking "Выход" sets quitFlag and closes the main form, which disposes it.
        Assert.True(program.quitFlag);
        Assert.True(form1.IsDisposed);
    }

    [Fact]
    public void SearchPlus7ShowsTheLineOfTheRangeAndSearchesAgain() {
        Run(p => {
            Assert.Equal("МТС, Москва и Московская область", Search(p, "9161234567"));
            Assert.Equal("МегаФон, Москва и Московская область", Search(p, "9267654321"));
        });
    }

    [Fact]
    public void SearchPlus38ShowsTheFirstLineOfTheCodesFile() {
        Run(p => {
            Control<CEnhancedCombo>(p, "__main_combobox1").SelectedIndex = 1;
            Assert.Equal("Vodafone Украина", Search(p, "0501234567"));
        });
    }

    [Fact]
    public void SearchRangeRules() {
        Run(p => {
            string file = Path.Combine(p.b4pdir, "data/7/000");
            // Each line is a three-digit start, a three-digit end and the text; the first three
            // digits of the number pick the file. For "000250", both 200299 and 250250 cover 250,
            // and the test expects "Later", the text of the last matching line.
            File.WriteAllText(file, "100199Low\n200299High\n250250Later\n#\n");
            try {
                Assert.Equal("Low", Search(p, "000100"));
                Assert.Equal("Low", Search(p, "000199"));
                Assert.Equal("Later", Search(p, "000250"));
                Assert.Equal("", Search(p, "000300"));
                Search(p, "000200");
                // A number one digit short and a number whose prefix picks another file both leave
                // the label empty.
                Assert.Equal("", Search(p, "00020"));
                Assert.Equal("", Search(p, "999200"));
                // A file with no "#" line fails on its end; after "Yes" the next search reads again.
                File.WriteAllText(file, "100199Low\n");
                // With no "#" line the search opens the error dialog, which Continue answers.
                Assert.True(Continue(() => Search(p, "000150")));
                // After that answer a normal search works and opens no dialog.
                Assert.False(Continue(() => Search(p, "9161234567")));
                Assert.Equal("МТС, Москва и Московская область", Control<CEnhancedLabel>(p, "__main_label1").Text);
            }
            finally {
                // The test file is deleted even if an assertion fails, so later runs see the
                // normal data folder.
                File.Delete(file);
            }
        });
    }

    [Fact]
    public void AboutShowsItsTextAndColourAndOpensAgainAfterClose() {
        Run(p => {
            CEnhancedForm about = Control<CEnhancedForm>(p, "__about_about");
            CEnhancedMenu open = Control<CEnhancedMenu>(p, "__main_menu3");
            // The about form takes the main form's BackColor when it is opened, so a changed
            // colour must show up there.
            p.mainForm.BackColor = Color.Gray;
            open.PerformClick();
            Assert.True(about.Visible);
            Assert.Equal("A&R Phone Wizard", Control<CEnhancedLabel>(p, "__about_label1").Text);
            Assert.Equal(Color.Gray.ToArgb(), about.BackColor.ToArgb());
            Assert.NotNull(Control<CEnhancedImage>(p, "__about_image1").Image);
            // The close menu hides the about form instead of disposing it, so the second click can
            // show the same form again.
            Control<CEnhancedMenu>(p, "__about_closeb").PerformClick();
            Assert.False(about.Visible);
            open.PerformClick();
            Assert.True(about.Visible);
        });
    }

    [Fact]
    public void ContactNumberChoosesTheCountryAndSearches() {
        Run(p => {
            CEnhancedListBox list = Control<CEnhancedListBox>(p, "__main_listbox1");
            CEnhancedMenu select = Control<CEnhancedMenu>(p, "__main_menusel");
            // Both "+7" and a leading "8" select country 0, "+38" selects country 1; the "+7(999)"
            // number finds no line and leaves the label empty.
            list.Items.AddRange(new object[] { "+7(916)123-45-67 - Мобильный", "8(926)765-43-21 - Рабочий", "+38(050)123-45-67 - Киев", "+7(999)123-45-67 - Дача" });
            string[] numbers = { "9161234567", "9267654321", "0501234567", "9991234567" };
            int[] countries = { 0, 0, 1, 0 };
            string[] found = { "МТС, Москва и Московская область", "МегаФон, Москва и Московская область", "Vodafone Украина", "" };
            // The select menu stays disabled until the list has a selected item.
            Assert.False(select.Enabled);
            for(int i = 0; i < numbers.Length; i++) {
                list.SelectedIndex = i;
                Assert.True(select.Enabled);
                select.PerformClick();
                Assert.Equal(countries[i], Control<CEnhancedCombo>(p, "__main_combobox1").SelectedIndex);
                Assert.Equal(numbers[i], Control<CEnhancedTextBox>(p, "__main_textbox1").Text);
                Assert.Equal(found[i], Control<CEnhancedLabel>(p, "__main_label1").Text);
            }
        });
    }
}

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms keeps its windows per thread, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsFormsApp1.Tests
{
    /// <summary>
    /// Finds controls and acts on them as a user would, for the tests.
    /// </summary>
    static class FormHelpers
    {
        public static MainForm OpenMain()
        {
            var main = new MainForm();
            main.Show();
            return main;
        }

        public static ListBox List(MainForm main) => main.Controls["listParticipants"] as ListBox;

        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T found && match(found)) return found;
                T inner = Find(control, match);
                if (inner != null) return inner;
            }
            return null;
        }

        public static DataGridView Grid(SettingsForm dialog) => Find<DataGridView>(dialog, g => true);

        public static Button ButtonOf(Control form, string text) => Find<Button>(form, b => b.Text == text);

        public static void Click(Form form, string name) => (form.Controls[name] as Button).PerformClick();

        /// <summary>
        /// Raises DoubleClick the way a double-click on the control does.
        /// </summary>
        public static void DoubleClick(Control control) =>
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Once a visible form that matches is shown, act runs on it; a modal form must be closed
        /// there. The handler is returned, so that a test can drop it when no form is shown.
        /// </summary>
        public static EventHandler WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            EventHandler onIdle = null;
            onIdle = (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                Application.Idle -= onIdle;
                act(form);
            };
            Application.Idle += onIdle;
            return onIdle;
        }

        /// <summary>
        /// Presses the main window's settings button; once the modal dialog is shown, act runs on
        /// it and must close it. Returns the handler, which stays pending if no dialog opens.
        /// </summary>
        public static EventHandler InSettings(MainForm main, Action<SettingsForm, DataGridView> act)
        {
            EventHandler pending = WhenShown(f => f is SettingsForm, f => act((SettingsForm)f, Grid((SettingsForm)f)));
            Click(main, "btnSettings");
            return pending;
        }
    }
}

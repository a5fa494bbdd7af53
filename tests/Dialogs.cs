using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Answers the modal dialogs that a command opens, as a user would: each answer waits on a
    /// WinForms timer for its form to open and then acts on it once. A failure inside an answer
    /// closes every open form and is thrown when the command has returned.
    /// </summary>
    static class Dialogs
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        static Exception failure;
        static readonly List<Timer> waiting = new List<Timer>();

        public static void Answer<T>(Action<T> action, Func<T, bool> match = null) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            waiting.Add(timer);
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && (match == null || match(x)));
                if (form == null)
                {
                    return;
                }
                timer.Dispose();
                waiting.Remove(timer);
                try
                {
                    action(form);
                }
                catch (Exception ex)
                {
                    failure ??= ex;
                    CloseAll();
                }
            };
            timer.Start();
        }

        static void CloseAll()
        {
            Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(x => x.Close());
        }

        static bool IsFileDialog(Form form) => form.GetType().Name == "DialogForm";

        /// <summary>Types the path as the file name of the next file dialog and presses Open or Save.</summary>
        public static void PickFile(string path) => Answer<Form>(form =>
        {
            form.Controls.OfType<ComboBox>().First(x => x.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
            form.Controls.OfType<Button>().First(x => x.Text == "Open" || x.Text == "Save").PerformClick();
        }, IsFileDialog);

        public static void CancelFile() => Answer<Form>(form => form.DialogResult = DialogResult.Cancel, IsFileDialog);

        /// <summary>Answers the next message box and keeps its text.</summary>
        public static void AnswerMessage(DialogResult answer, List<string> texts) => Answer<Form>(form =>
        {
            texts.Add((string)form.GetType().GetField("msgbox_text", Hidden).GetValue(form));
            form.DialogResult = answer;
        }, x => x.GetType().Name == "MessageBoxForm");

        /// <summary>
        /// Runs the code that opens the dialogs; a watchdog closes whatever is left open after a
        /// minute. Throws what failed inside an answer.
        /// </summary>
        public static T Run<T>(Func<T> code)
        {
            Timer watchdog = new Timer { Interval = 60000 };
            watchdog.Tick += (s, e) =>
            {
                watchdog.Dispose();
                failure ??= new TimeoutException("A dialog was left open.");
                CloseAll();
            };
            watchdog.Start();
            T result = code();
            watchdog.Dispose();
            // Answers whose dialog never opened must not act in a later test.
            waiting.ForEach(x => x.Dispose());
            waiting.Clear();
            Exception failed = failure;
            failure = null;
            if (failed != null)
            {
                throw new Exception("Failed in a dialog: " + failed.Message, failed);
            }
            return result;
        }

        public static Result Execute(IExternalCommand command, Document document)
        {
            string message = string.Empty;
            return Run(() => command.Execute(Example.Program.CommandData(document), ref message, new ElementSet()));
        }

        /// <summary>Raises a control's event as the user's action would, through its protected On method.</summary>
        public static void Raise(Control control, string onEvent, EventArgs args = null)
        {
            args ??= EventArgs.Empty;
            control.GetType().GetMethod(onEvent, Hidden, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>What the code writes to standard output, where the host stand-in's TaskDialog writes.</summary>
        public static string Output(Action code)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                code();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static string TempFile(string name, string content = null)
        {
            string folder = Path.Combine(Path.GetTempPath(), "RVTFabExchangeTests");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.Delete(path);
            if (content != null)
            {
                File.WriteAllText(path, content);
            }
            return path;
        }
    }
}

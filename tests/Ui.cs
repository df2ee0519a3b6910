using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a test's body on an STA thread with its own message loop, and closes the modal
    /// dialogs (message boxes, save dialogs) that the code under test opens.
    /// </summary>
    public static class Ui
    {
        static Ui()
        {
            MilaLio.Stdlib.Tool.InitializeMilaLio();
        }

        public static void Init()
        {
        }

        public static void Run(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ex; }
                finally
                {
                    foreach (Form f in new List<Form>(Application.OpenForms.Cast())) f.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(60))) throw new TimeoutException("UI test did not end");
            if (error != null) throw new Exception(error.Message, error);
        }

        static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
        }

        /// <summary>
        /// While a modal loop runs, hands each newly opened modal form to answer, which closes it.
        /// </summary>
        public static System.Windows.Forms.Timer Answer(Action<Form> answer)
        {
            var seen = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (f.Modal && f.Visible && seen.Add(f)) answer(f);
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Answers every modal form that opens while the action runs: a save dialog gets text as its
        /// file name, an input box gets it as its entry (OK), others are closed. Returns how many.
        /// </summary>
        public static int Replying(string text, Action action)
        {
            int n = 0;
            using (var timer = Answer(f => { n++; Reply(f, text); }))
            {
                action();
            }
            return n;
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control k in All(c)) yield return k;
            }
        }

        static void Reply(Form f, string text)
        {
            foreach (Control c in All(f))
            {
                if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                {
                    c.Text = text;
                    foreach (Control b in f.Controls) if (b is Button && b.Text == "Save") ((Button)b).PerformClick();
                    return;
                }
                if (c is TextBox && f.AcceptButton != null)
                {
                    c.Text = text;
                    ((Button)f.AcceptButton).PerformClick();
                    return;
                }
            }
            f.Close();
        }

        /// <summary>Closes every modal form that opens while the action runs; returns how many.</summary>
        public static int Dismissing(Action action)
        {
            int n = 0;
            using (var timer = Answer(f => { n++; f.Close(); }))
            {
                action();
            }
            return n;
        }

        /// <summary>
        /// Runs the action with the program's appSettings replaced by these (key, value, ...).
        /// </summary>
        public static void WithAppSettings(Action action, params string[] pairs)
        {
            var settings = new System.Collections.Specialized.NameValueCollection();
            for (int i = 0; i < pairs.Length; i += 2) settings[pairs[i]] = pairs[i + 1];
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            var field = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", flags);
            System.Configuration.ConfigurationManager.AppSettings.ToString();
            var inner = (System.Configuration.Internal.IInternalConfigSystem)field.GetValue(null);
            field.SetValue(null, new AppSettingsConfig { Inner = inner, Settings = settings });
            try { action(); }
            finally { field.SetValue(null, inner); }
        }

        sealed class AppSettingsConfig : System.Configuration.Internal.IInternalConfigSystem
        {
            public System.Configuration.Internal.IInternalConfigSystem Inner;
            public System.Collections.Specialized.NameValueCollection Settings;
            public object GetSection(string name) => name == "appSettings" ? Settings : Inner.GetSection(name);
            public void RefreshConfig(string name) => Inner.RefreshConfig(name);
            public bool SupportsUserConfig => Inner.SupportsUserConfig;
        }

        public static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true)[0];
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ingeo;
using IngeoStandIn;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SchemaMaker.Tests
{
    /// <summary>
    /// Starts the add-in as Ingeo does, on a map of one block, one zone and the given parcels, all
    /// selected, and answers its modal windows. Each test starts from an empty registry.
    /// </summary>
    public class Host : IDisposable
    {
        const string Layers = "layer;KV;Кадастр;Кварталы\nlayer;TZ;Кадастр;Зоны\nlayer;ZU;Кадастр;Участки\nactive;ZU\n"
            + "object;K1;KV\nattr;Номер;75:32:040512\npart;0 0;0 1000;1000 1000;1000 0\n"
            + "object;Z1;TZ\nattr;Номер;Ж-1\nattr;Название;Жилая зона\npart;0 0;0 1000;1000 1000;1000 0\n";

        static readonly string[] Settings = { "ZU:KNField=КН", "ZU:AddressNote=Адрес", "ZU:CatField=Категория",
            "ZU:DocNumberField=ДокНомер", "ZU:DocDateField=ДокДата", ":KvartalLayer=KV", ":KvartalField=Номер",
            ":TZLayer=TZ", ":AutoTZNumberField=Номер", ":AutoTZNameField=Название", ":AutoTZUsing=True" };

        internal readonly List<string> messages = new List<string>();
        internal readonly string dir = Path.Combine(Path.GetTempPath(), "sm" + Guid.NewGuid().ToString("N"));
        internal StandInIngeo app;
        Queue<string> files = new Queue<string>();
        Timer timer = new Timer { Interval = 50 };

        public Host()
        {
            Clear(Registry.CurrentUser.CreateSubKey(@"Software\IngeoStandIn"));
            Clear(Registry.CurrentUser.CreateSubKey(@"Software\Velrevan"));
            Clear(Registry.CurrentUser.CreateSubKey(@"Software\Velrevan\Shemamaker2\"));
            Directory.CreateDirectory(dir);
            timer.Tick += Answer;
            timer.Start();
        }

        /// <summary>
        /// Mono keeps the keys it has opened, and a deleted key comes back with its values, so
        /// the values are deleted instead.
        /// </summary>
        static void Clear(RegistryKey key)
        {
            foreach (string name in key.GetValueNames())
                key.DeleteValue(name);
            foreach (string sub in key.GetSubKeyNames())
                Clear(key.OpenSubKey(sub, true));
        }

        /// <summary>
        /// A parcel of one closed part, with the category of settlement land.
        /// </summary>
        internal static string Parcel(string id, string kn, string address, params int[] xy)
        {
            string part = string.Join(";", Enumerable.Range(0, xy.Length / 2).Select(n => xy[2 * n] + " " + xy[2 * n + 1]));
            return "object;" + id + ";ZU\nattr;КН;" + kn + "\nattr;Адрес;" + address
                + "\nattr;Категория;Земли населённых пунктов\nattr;ДокНомер;125\nattr;ДокДата;14.12.2026\npart;" + part + "\n";
        }

        internal static string Square(string id, string kn, int x, int y, int size, string address = null)
        {
            return Parcel(id, kn, address ?? "ул. Ленина, " + id, x, y, x + size, y, x + size, y + size, x, y + size);
        }

        /// <summary>
        /// Runs the add-in as the host's command does. A setting is "section:name=value" in the
        /// stand-in's user profile, after those of every test.
        /// </summary>
        internal MainClass Start(string parcels, params string[] settings)
        {
            File.WriteAllText(Path.Combine(dir, "map.txt"), Layers + parcels + "select;" + string.Join(";",
                Regex.Matches(parcels, "object;(\\w+);").Cast<Match>().Select(m => m.Groups[1].Value)) + "\n");
            app = new StandInIngeo(Path.Combine(dir, "map.txt"));
            foreach (Match m in Settings.Concat(settings).Select(s => Regex.Match(s, "^(\\w*):(\\w+)=(.*)$")))
                app.UserProfile.Put(TIngeoUserProfileScope.iuUserRegistry, m.Groups[1].Value, "AZ_SM_" + m.Groups[2].Value, m.Groups[3].Value);
            return Restart();
        }

        /// <summary>
        /// Runs the add-in again on the same map, with the settings as they were left.
        /// </summary>
        internal MainClass Restart()
        {
            app = new StandInIngeo(Path.Combine(dir, "map.txt"));
            Form window = new Form();
            window.Show();
            app.HostWindow = window;
            MainClass main = new MainClass();
            main.Run(app);
            return main;
        }

        internal static MainForm Window => Application.OpenForms.OfType<MainForm>().Last();

        internal static void Click(string button)
        {
            Controls(Window).OfType<Button>().First(b => b.Text == button).PerformClick();
        }

        /// <summary>
        /// The bitmap's pixels as ARGB values.
        /// </summary>
        internal static int[] Pixels(Bitmap bmp)
        {
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] pixels = new int[bmp.Width * bmp.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            bmp.UnlockBits(data);
            return pixels;
        }

        /// <summary>
        /// The next file dialog gets this path.
        /// </summary>
        internal string Choose(string name)
        {
            string path = Path.Combine(dir, name);
            files.Enqueue(path);
            return path;
        }

        /// <summary>
        /// Notes the text of a message box or of the validation window and closes it; types the
        /// next chosen path into a file dialog and accepts it.
        /// </summary>
        void Answer(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                if (f is ValidateErrs)
                    messages.Add(((ValidateErrs)f).tbErrs.Text);
                else if (f.GetType().Name == "MessageBoxForm")
                    messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                else
                {
                    Controls(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = files.Dequeue();
                    f.AcceptButton.PerformClick();
                    continue;
                }
                f.Close();
            }
        }

        static IEnumerable<Control> Controls(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Controls(k)));
        }

        public void Dispose()
        {
            timer.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Close();
        }
    }
}

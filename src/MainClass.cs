/*
 * Entry object that receives the Ingeo application from its caller. Run keeps the application in
 * the static app field, builds a DataStore and refreshes its plans, then shows MainForm
 * non-modally with the host main window as owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ingeodrawer;

namespace SchemaMaker
{
    [
    Guid("30F7C651-8131-4705-A5EA-104512349B45")
    ]
    public class MainClass
    {
        public MainClass() {}
        public static Ingeo.IIngeoApplication app;
        public DataStore store;
        public void Run(Ingeo.IIngeoApplication app)
        {
            MainClass.app = app;
            store = new DataStore();
            store.RefreshPlans();
            MainForm mainForm = new MainForm(this);
            mainForm.Show(new TPWin32Main(new IntPtr(app.MainWindow.Handle)));
        }

        /// <summary>
        /// Finds the folder of the running assembly by turning its CodeBase URI into a local file
        /// path.
        /// </summary>
        internal static string GetAppPath()
        {
            return System.IO.Path.GetDirectoryName(new Uri(
                System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        public static List<string> tempfiles = new List<string>();
    }
}

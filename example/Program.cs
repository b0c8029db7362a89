// Plays the host's part: reads the map file named on the command line into the stand-in Ingeo,
// shows a main window and runs the add-in from its button, as Ingeo's command does.
using System;
using System.Windows.Forms;
using IngeoStandIn;
using SchemaMaker;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        StandInIngeo app = new StandInIngeo(args[0]);
        Form host = new Form { Text = "Ingeo (stand-in): " + args[0], Width = 480, Height = 160 };
        Button run = new Button { Text = "Схема расположения", Dock = DockStyle.Fill };
        run.Click += delegate { new MainClass().Run(app); };
        host.Controls.Add(run);
        app.HostWindow = host;
        Application.Run(host);
    }
}

/*
 * Stand-in for the host program that loads the plug-in: its main window is the menu form handed to
 * the plug-in, showing the plug-in's form with Start, Stop and Reset buttons. Given a file of ad
 * rows, it first starts the site stand-in on them and points EVISOS_URL at it.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Obsalin
{
    public static class Host
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                Environment.SetEnvironmentVariable("EVISOS_URL", new EvisosSite(File.ReadAllLines(args[0])).Url);
            var frmMenu = new Form { Width = 900, Height = 600 };
            var plugin = new AppPlugin(new Account { Id = 1, Code = "demo", Name = "Demo" }, frmMenu);
            frmMenu.Text = plugin.Name();
            var form = plugin.PluginForm();
            form.TopLevel = false;
            form.Dock = DockStyle.Fill;
            var start = new Button { Text = "Start" };
            var stop = new Button { Text = "Stop" };
            var reset = new Button { Text = "Reset" };
            start.Click += (s, e) => plugin.Start();
            stop.Click += (s, e) => plugin.Stop();
            reset.Click += (s, e) => plugin.ResetCount();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { start, stop, reset });
            frmMenu.Controls.AddRange(new Control[] { form, buttons });
            form.Show();
            Application.Run(frmMenu);
        }
    }
}

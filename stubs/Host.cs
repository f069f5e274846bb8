/*
 * Stand-in for the host program that loads the plug-in: its main window is the menu form handed to
 * the plug-in, showing the plug-in's form with Start, Stop and Reset buttons.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    public static class Host
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var frmMenu = new Form { Width = 1000, Height = 700 };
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

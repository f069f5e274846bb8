/*
 * Builds the settings dialog: a PropertyGrid filling the form edits a copy of the given settings.
 */
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Obsalin
{
    public partial class FrmEvisosComUySetting
    {
        public AppSettings Cfg { get; }

        public FrmEvisosComUySetting(AppSettings cfg)
        {
            Text = "Settings";
            Cfg = JsonConvert.DeserializeObject<AppSettings>(JsonConvert.SerializeObject(cfg));
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Cfg };
            Controls.Add(grid);
            grid.BringToFront();
        }
    }
}

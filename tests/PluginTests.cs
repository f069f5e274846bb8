using System;
using System.Linq;
using System.Windows.Forms;
using Obsalin;
using Xunit;

public class PluginTests
{
    static AppPlugin NewPlugin() => new AppPlugin(new Account { Id = 42, Code = "acc", Name = "Test" }, new Form());

    [Fact]
    public void NameJoinsCodeAndIdWithASeparator()
    {
        var name = NewPlugin().Name();
        Assert.StartsWith("acc", name);
        Assert.EndsWith("42", name);
        Assert.True(name.Length > "acc42".Length);
    }

    [Fact]
    public void ResetCountZeroesTheCounters()
    {
        var plugin = NewPlugin();
        var session = plugin.FrmPlugin.Session;
        session.JmlInsert = 3; session.JmlUpdate = 2; session.JmlIgnored = 1;
        plugin.ResetCount();
        Assert.Equal(new[] { 0, 0, 0 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored });
        Assert.Contains("Insert: 0", plugin.FrmPlugin.LblStatus.Text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SettingsDialogEditsACopyThatOkKeeps(bool ok)
    {
        var plugin = NewPlugin();
        plugin.PluginForm().Show();
        var form = plugin.FrmPlugin;
        var old = form.Session.Cfg;
        EventHandler edit = null;
        edit = (s, e) =>
        {
            var dlg = Application.OpenForms.OfType<FrmEvisosComUySetting>().FirstOrDefault();
            if (dlg == null) return;
            Application.Idle -= edit;
            dlg.Cfg.IntervalListMax = 42;
            Assert.Equal(5, old.IntervalListMax);
            ((Button)(ok ? dlg.AcceptButton : dlg.CancelButton)).PerformClick();
        };
        Application.Idle += edit;
        form.BtnSettings.PerformClick();
        Assert.Equal(ok ? 42 : 5, form.Session.Cfg.IntervalListMax);
    }
}

using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Obsalin;
using Xunit;

public class PluginTests
{
    static AppPlugin Plugin(params string[] rows)
    {
        Environment.SetEnvironmentVariable("EVISOS_URL", new EvisosSite(rows).Url);
        var plugin = new AppPlugin(new Account { Id = 1, Code = "acc" }, new Form());
        plugin.PluginForm().Show();
        var cfg = plugin.FrmPlugin.Session.Cfg;
        // Zero intervals make every wait in Get take no time. FilterPhoneInitial 9 admits only
        // phones whose first digit after leading zeros is 9.
        cfg.IntervalListMin = cfg.IntervalListMax = cfg.IntervalDetailMin = cfg.IntervalDetailMax = cfg.IntervalNextPageMin = cfg.IntervalNextPageMax = 0;
        cfg.FilterPhoneInitial = "9";
        plugin.FrmPlugin.TxtKeyword.Text = "car";
        return plugin;
    }

    /// <summary>
    /// Runs pending UI messages until the condition holds or 30 seconds pass, then fails the test
    /// if the condition still does not hold.
    /// </summary>
    static void Pump(Func<bool> until)
    {
        var clock = Stopwatch.StartNew();
        while (!until() && clock.Elapsed.TotalSeconds < 30) Application.DoEvents();
        Assert.True(until());
    }

    /// <summary>
    /// Row i has ad id i, seller i + 10 and phone 09i, which passes the initial filter, so each ad
    /// becomes a new lead.
    /// </summary>
    static string[] Ads(int count) => Enumerable.Range(1, count).Select(i => $"{i}\t{i + 10}\tcars\tCar {i}\tSeller {i}\t09{i}").ToArray();

    [Fact]
    public void RunCollectsLeadsOverPagesByTheRules()
    {
        // Page 1 holds ads 1 to 5. Ana is inserted, Bob lacks a phone, Cid's phone starts with 4,
        // ad 4 updates Ana with its URL and title, and ad 5 is filtered by URL. Page 2 inserts
        // Eva, and page 3 is empty. That gives 2 inserts, 1 update, 3 ignored and Page 3.
        var plugin = Plugin("1\t10\tcars\tRed car\tAna\t099 123 456", "2\t11\tcars\tCar two\tBob\t",
            "3\t12\tcars\tBlue Car\tCid\t042 000 000", "4\t10\tcars\tOld car\tAna\t099 123 456",
            "5\t13\tcars\tCar five\tDan\t091 111 111", "6\t14\tcars\tFast car\tEva\t0098-765");
        var session = plugin.FrmPlugin.Session;
        session.Cfg.IsSaveOnlyHasPhone = true;
        session.Cfg.FilterUrls = "/ad/5";
        session.Cfg.PhoneFormat = "+598 {0}";
        plugin.Start();
        Pump(() => !session.IsProcessing);
        Assert.Equal(new[] { "Ana|+598 099123456|/ad/4|Old car", "Eva|+598 0098765|/ad/6|Fast car" },
            session.Results.Select(l => $"{l.Name}|{l.Phone}|{new Uri(l.Url).AbsolutePath}|{l.Title}"));
        Assert.Equal(new[] { 2, 1, 3 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored });
        Assert.Equal(3, session.Page);
    }

    [Fact]
    public void TargetLimitEndsTheRunEarly()
    {
        var plugin = Plugin(Ads(8));
        plugin.FrmPlugin.NumLimit.Value = 3;
        var session = plugin.FrmPlugin.Session;
        plugin.Start();
        Pump(() => !session.IsProcessing);
        Assert.Equal(3, session.Results.Count);
        // A limit of 3 is reached inside the first page of 5, so the run returns before Page
        // advances.
        Assert.Equal(1, session.Page);
    }

    [Fact]
    public void StopEndsARun()
    {
        var plugin = Plugin(Ads(9));
        var session = plugin.FrmPlugin.Session;
        plugin.Start();
        Pump(() => session.Results.Count > 0);
        plugin.Stop();
        var count = session.Results.Count;
        Pump(() => !session.IsProcessing);
        // Lets any continuation still queued run, so a late result would show up in the count.
        Application.DoEvents();
        Assert.Equal(count, session.Results.Count);
        // Nine ads need two pages, so a run that ended early holds fewer than nine.
        Assert.True(count < 9);
    }

    [Fact]
    public void FailedRequestIsLoggedAndEndsTheRun()
    {
        var plugin = Plugin();
        Environment.SetEnvironmentVariable("EVISOS_URL", Environment.GetEnvironmentVariable("EVISOS_URL") + "/none");
        var session = plugin.FrmPlugin.Session;
        plugin.Start();
        Pump(() => !session.IsProcessing);
        Assert.Contains(session.Logs, l => l.Message.Contains("404"));
    }

    [Fact]
    public void NameJoinsCodeAndIdWithASeparator()
    {
        // Only the loose shape is checked: the code, then something, then the id.
        var name = Plugin().Name();
        Assert.StartsWith("acc", name);
        Assert.EndsWith("1", name);
        Assert.True(name.Length > "acc1".Length);
    }

    [Fact]
    public void ResetCountZeroesTheCounters()
    {
        var plugin = Plugin();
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
        var plugin = Plugin();
        var form = plugin.FrmPlugin;
        var old = form.Session.Cfg;
        EventHandler edit = null;
        // ShowDialog blocks in its own message loop, so the dialog is driven from an Idle handler
        // that removes itself once the dialog is open.
        edit = (s, e) =>
        {
            var dlg = Application.OpenForms.OfType<FrmEvisosComUySetting>().FirstOrDefault();
            if (dlg == null) return;
            Application.Idle -= edit;
            dlg.Cfg.IntervalListMax = 42;
            // The original settings stay untouched while the copy is edited.
            Assert.Equal(0, old.IntervalListMax);
            ((Button)(ok ? dlg.AcceptButton : dlg.CancelButton)).PerformClick();
        };
        Application.Idle += edit;
        form.BtnSettings.PerformClick();
        // OK keeps the edited copy; Cancel leaves the original in place.
        Assert.Equal(ok ? 42 : 0, form.Session.Cfg.IntervalListMax);
    }
}

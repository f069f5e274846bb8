/*
 * The working form: search input, a grid of the collected leads, the run's log and its counters.
 * It keeps one AppSession for the account it was made for.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Obsalin
{
    /// <summary>
    /// Runs the collection on the UI thread. Start pages through the site's search, reads each ad's
    /// seller profile through Get, and merges sellers into Session.Results by seller id. Step
    /// records every event in Session.Logs, and ShowData repaints the grid and counters from the
    /// session.
    /// </summary>
    public class FrmEvisosComUy : Form
    {
        static readonly HttpClient Http = new HttpClient();
        /// <summary>
        /// Picks the random wait, in whole seconds, for each call of Get.
        /// </summary>
        static readonly Random Rnd = new Random();
        public AppSession Session { get; }
        public readonly TextBox TxtKeyword = new TextBox();
        public readonly TextBox TxtCategory = new TextBox();
        /// <summary>
        /// A NumericUpDown's default maximum is 100, so it is raised here before the constructor
        /// copies TargetLimit in; otherwise larger limits would be clamped.
        /// </summary>
        public readonly NumericUpDown NumLimit = new NumericUpDown { Maximum = int.MaxValue };
        public readonly Button BtnSettings = new Button { Text = "Settings" };
        public readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true };
        public readonly ListBox LstLogs = new ListBox { Dock = DockStyle.Bottom };
        public readonly Label LblStatus = new Label { Dock = DockStyle.Bottom };

        public FrmEvisosComUy(Account account, dynamic frmMenu)
        {
            // Each form makes its own session with fresh settings, so nothing is shared between
            // forms of different accounts.
            Session = new AppSession(account.Code, account.Name, new AppSettings());
            NumLimit.Value = Session.TargetLimit;
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] {
                new Label { Text = "Keyword", AutoSize = true }, TxtKeyword,
                new Label { Text = "Category", AutoSize = true }, TxtCategory,
                new Label { Text = "Limit", AutoSize = true }, NumLimit, BtnSettings });
            // Docking is laid out from the last control added back to the first. The top panel
            // takes the top edge, the status label and log list stack at the bottom, and the grid,
            // added first, fills what remains.
            Controls.AddRange(new Control[] { Grid, LstLogs, LblStatus, top });
            BtnSettings.Click += (s, e) =>
            {
                // The dialog edits a copy, and the session takes that copy only when the dialog
                // closes with OK.
                using (var dlg = new FrmEvisosComUySetting(Session.Cfg))
                    if (dlg.ShowDialog() == DialogResult.OK)
                        Session.Cfg = dlg.Cfg;
            };
            ShowData();
        }

        /// <summary>
        /// Returns at its first wait; the run goes on until the target limit, an empty page, an error
        /// or the closing of this form.
        /// </summary>
        public async void Start()
        {
            // Blocks a second run over the same session; the check and the set happen on the UI
            // thread before any wait, so two clicks cannot both pass.
            if (Session.IsProcessing) return;
            Session.IsProcessing = true;
            Session.SearchKeyword = TxtKeyword.Text;
            Session.Category = TxtCategory.Text;
            // The inputs are read once per run; edits made while it goes on apply at the next
            // Start.
            Session.TargetLimit = (int)NumLimit.Value;
            // EVISOS_URL, when set, replaces the site root for every request of this run.
            var site = Environment.GetEnvironmentVariable("EVISOS_URL") ?? "https://evisos.com.uy";
            // Captured once, so settings saved from the dialog mid-run change no waits or filters
            // until the next Start.
            var cfg = Session.Cfg;
            try
            {
                // Neither Page nor Results is reset here, so a new Start resumes at the stored
                // page and counts the results already held toward the limit.
                while (Session.Results.Count < Session.TargetLimit)
                {
                    Step("Page " + Session.Page);
                    var html = await Get(site + "/search?q=" + Uri.EscapeDataString(Session.SearchKeyword)
                        + "&category=" + Uri.EscapeDataString(Session.Category) + "&page=" + Session.Page, 0, 0);
                    // Group 1 is the ad path, group 2 the ad id, group 3 the seller id and group 4
                    // the raw title text.
                    var ads = Regex.Matches(html, "<a href=\"(/ad/([^\"]+))\" data-user=\"([^\"]+)\">([^<]*)</a>");
                    // A page without ads ends the run and leaves Page pointing at that empty page.
                    if (ads.Count == 0) break;
                    foreach (Match ad in ads)
                    {
                        // Leaving by return still runs the finally block; Page is not advanced, so
                        // a later run re-reads this page and skips its known ads by id.
                        if (Session.Results.Count >= Session.TargetLimit) return;
                        // Pauses before each ad without making a request.
                        await Get(null, cfg.IntervalListMin, cfg.IntervalListMax);
                        var target = new LeadTarget { Id = ad.Groups[2].Value, UserId = ad.Groups[3].Value, Url = site + ad.Groups[1].Value, Title = WebUtility.HtmlDecode(ad.Groups[4].Value) };
                        // An ad already seen in this session, or whose URL contains any non-empty
                        // entry of the comma list FilterUrls, is counted as ignored without its
                        // profile being read; a null FilterUrls filters nothing.
                        if (Session.ListIds.Contains(target.Id) || (cfg.FilterUrls ?? "").Split(',').Any(f => f != "" && target.Url.Contains(f)))
                        {
                            Session.JmlIgnored++;
                            Step("Ignored " + target.Url);
                            continue;
                        }
                        // The ad id is remembered before the profile is read, so an ad later
                        // dropped for lacking a phone is also skipped on later pages and runs.
                        Session.ListIds.Add(target.Id);
                        Session.Targets.Add(target);
                        // A failed request, bad JSON or a profile whose JSON lacks data throws,
                        // and the catch below ends the run.
                        var user = JsonConvert.DeserializeObject<OlxUser>(await Get(site + "/api/users/" + target.UserId,
                            cfg.IntervalDetailMin, cfg.IntervalDetailMax)).data;
                        var phone = Phone(user.phone, cfg);
                        // With IsSaveOnlyHasPhone off, a seller without an allowed phone is still
                        // kept, with an empty phone.
                        if (phone == "" && cfg.IsSaveOnlyHasPhone)
                        {
                            Session.JmlIgnored++;
                            Step("Ignored " + user.name + ", no phone");
                            continue;
                        }
                        // Leads are keyed by seller id. A second ad from the same seller counts as
                        // an update and overwrites the name, phone, URL and title with this ad's
                        // values.
                        var lead = Session.Results.Find(l => l.Id == target.UserId);
                        if (lead == null)
                        {
                            Session.Results.Add(lead = new Lead { Id = target.UserId });
                            Session.JmlInsert++;
                        }
                        else
                            Session.JmlUpdate++;
                        lead.Name = user.name;
                        lead.Phone = phone;
                        lead.Url = target.Url;
                        lead.Title = target.Title;
                        Step("Saved " + user.name);
                    }
                    // Reached only after a full pass over the page, so Page advances only then.
                    await Get(null, cfg.IntervalNextPageMin, cfg.IntervalNextPageMax);
                    Session.Page++;
                }
            }
            catch (Exception ex)
            {
                // The message goes to the log; results gathered so far stay in the session.
                Step(ex.Message);
            }
            finally
            {
                // Runs on every way out, including the early return and exceptions, so Start can
                // be called again.
                Session.IsProcessing = false;
                Step("Done");
            }
        }

        /// <summary>
        /// Waits min to max seconds, then reads url unless it is null; throws once this form is closed.
        /// </summary>
        async Task<string> Get(string url, int min, int max)
        {
            // The upper bound of Next is exclusive, hence max + 1: min 2 and max 5 wait 2 to 5
            // whole seconds. A min greater than max throws.
            await Task.Delay(Rnd.Next(min, max + 1) * 1000);
            // A null url only waits, and a form closed during the wait skips the request.
            var text = url == null || IsDisposed ? null : await Http.GetStringAsync(url);
            // Checked after both the wait and the request, so closing the form ends a run at its
            // next step through the catch in Start.
            if (IsDisposed) throw new ObjectDisposedException(Name, "Closed");
            return text;
        }

        /// <summary>
        /// Keeps the digits when the first one after leading zeros is an allowed initial, then formats them.
        /// </summary>
        string Phone(string raw, AppSettings cfg)
        {
            // With FilterPhoneInitial "9" and PhoneFormat "+598 {0}", the input "0098-765" keeps
            // the digits 0098765. Trimmed of zeros they start with 9, so the result is "+598
            // 0098765". The input "042 000 000" starts with 4 after trimming and becomes empty.
            var digits = new string((raw ?? "").Where(char.IsDigit).ToArray());
            // With no digits, FirstOrDefault yields the null character, which matches no entry, so
            // the result is empty. An empty or null filter keeps any digits.
            if (!string.IsNullOrEmpty(cfg.FilterPhoneInitial)
                && !cfg.FilterPhoneInitial.Split(',').Contains(digits.TrimStart('0').FirstOrDefault().ToString()))
                digits = "";
            // An empty result is never formatted, so it stays empty for the IsSaveOnlyHasPhone
            // check in Start.
            return digits == "" || string.IsNullOrEmpty(cfg.PhoneFormat) ? digits : string.Format(cfg.PhoneFormat, digits);
        }

        public void ResetCount()
        {
            // Only the counters are cleared; results, logs, known ad ids and the page stay as they
            // are.
            Session.JmlInsert = Session.JmlUpdate = Session.JmlIgnored = 0;
            ShowData();
        }

        void Step(string message)
        {
            // The session keeps the message and its log entry even after the form is closed; only
            // the UI updates below are skipped.
            Session.LastProcess = message;
            var log = new Log { Time = DateTime.Now, Message = message };
            Session.Logs.Add(log);
            if (IsDisposed) return;
            LstLogs.Items.Add(log.Time.ToString("T") + "  " + message);
            // Scrolls the list so the newest entry is visible.
            LstLogs.TopIndex = LstLogs.Items.Count - 1;
            ShowData();
        }

        void ShowData()
        {
            // Rebinding through null makes the grid re-read the list, which raises no change
            // events of its own, so rows added since the last call appear.
            Grid.DataSource = null;
            Grid.DataSource = Session.Results;
            LblStatus.Text = Session.LastProcess + "  Insert: " + Session.JmlInsert + "  Update: " + Session.JmlUpdate + "  Ignored: " + Session.JmlIgnored;
        }
    }
}

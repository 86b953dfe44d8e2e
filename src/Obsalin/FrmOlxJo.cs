// The working window: runs the bot over the OLX site and shows the leads kept, the counters and the logs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obsalin;

public class FrmOlxJo : Form
{
	/// <summary>
	/// One static client serves every window and every request.
	/// </summary>
	private static readonly HttpClient Http = new HttpClient();
	private static readonly Random Rnd = new Random();
	/// <summary>
	/// The base URL is read once per window. Setting OLX_URL changes where all of that window's
	/// requests go.
	/// </summary>
	private readonly string OlxUrl = Environment.GetEnvironmentVariable("OLX_URL") ?? "https://www.olx.jo";
	public readonly AppSession Session;
	private TextBox SearchKeyword;
	private TextBox Category;
	private NumericUpDown TargetLimit;
	private Button BtnSetting;
	private Label LblCount;
	private DataGridView GridResults;
	private DataGridView GridLogs;

	public FrmOlxJo(Account account, frmMenu menu)
	{
		Session = new AppSession(account.Code, account.Id, new AppSettings());
		InitializeComponent();
		// This is set only after InitializeComponent creates the control. If the value differs
		// from 0, ValueChanged runs Input_Changed, which also copies the still-empty keyword and
		// category boxes into the session.
		TargetLimit.Value = Session.TargetLimit;
		ShowData();
	}

	private void Input_Changed(object sender, EventArgs e)
	{
		// An edit to any one input rewrites all three session fields, so the session always
		// mirrors every box.
		Session.SearchKeyword = SearchKeyword.Text;
		Session.Category = Category.Text;
		Session.TargetLimit = (int)TargetLimit.Value;
	}

	private void BtnSetting_Click(object sender, EventArgs e)
	{
		new FrmOlxJoSetting(Session).ShowDialog(this);
	}

	public void ResetCount()
	{
		// Only the counters are cleared. Results, Logs and ListIds stay as they are.
		Session.JmlInsert = Session.JmlUpdate = Session.JmlIgnored = 0;
		ShowData();
	}

	/// <summary>
	/// Start is async void, so callers cannot await it. Session.IsProcessing shows whether a run is
	/// going, and a second call during a run returns at once.
	/// </summary>
	public async void Start()
	{
		if (Session.IsProcessing) return;
		Session.IsProcessing = true;
		// Results and Logs start empty on each run, while ListIds carries over. An id kept in an
		// earlier run therefore counts as an update.
		Session.SetData(new List<Lead>(), new List<Log>());
		AppSettings Cfg = Session.Cfg;
		string[] Urls = Lines(Cfg.FilterUrls), Initials = Lines(Cfg.FilterPhoneInitial);
		try
		{
			// The loop ends when Results reaches TargetLimit, when a page has no ads, or when an
			// exception is thrown. With a limit of 0, no request is sent.
			for (int Page = Session.Page; Session.Results.Count < Session.TargetLimit; Page++)
			{
				// The next-page pause comes only before pages after the first one.
				if (Page > Session.Page) await Wait(Cfg.IntervalNextPageMin, Cfg.IntervalNextPageMax);
				JArray Ads = (JArray)JObject.Parse(await Get("/api/v1/offers?query=" + Uri.EscapeDataString(Session.SearchKeyword)
					+ "&category=" + Uri.EscapeDataString(Session.Category) + "&page=" + Page))["data"];
				AddLog($"Page {Page}: {Ads.Count} ads");
				if (Ads.Count == 0) break;
				await Wait(Cfg.IntervalListMin, Cfg.IntervalListMax);
				// TakeWhile stops partway through a page as soon as the limit is reached.
				foreach (JToken Ad in Ads.TakeWhile(a => Session.Results.Count < Session.TargetLimit))
				{
					string Id = (string)Ad["id"], Url = (string)Ad["url"];
					// Each line of FilterUrls is matched as a substring. For example, "ID102"
					// blocks any URL that contains it.
					if (Urls.Any(Url.Contains))
					{
						Ignore(Url);
						continue;
					}
					await Wait(Cfg.IntervalDetailMin, Cfg.IntervalDetailMax);
					OlxUserData User = JsonConvert.DeserializeObject<OlxUser>(await Get("/api/v1/users/" + Ad["user_id"])).data;
					// One leading 0 is dropped: "0791234567" becomes "791234567".
					string Phone = User.phone ?? "", National = Phone.StartsWith("0") ? Phone.Substring(1) : Phone;
					// A missing phone is ignored only when IsSaveOnlyHasPhone is set. A present
					// phone is ignored when initials are given and none of them starts its
					// national form.
					if (Phone == "" ? Cfg.IsSaveOnlyHasPhone : Initials.Length > 0 && !Initials.Any(National.StartsWith))
					{
						Ignore($"{Url}, phone '{Phone}'");
						continue;
					}
					// The text between the braces replaces the leading 0. With "{+962}7XXXXXXXX",
					// 0791234567 becomes +962791234567.
					if (Phone != "" && !string.IsNullOrEmpty(Cfg.PhoneFormat)) Phone = Cfg.PhoneFormat.GetBetween("{", "}") + National;
					if (Session.ListIds.Contains(Id)) Session.JmlUpdate++;
					else
					{
						Session.JmlInsert++;
						Session.ListIds.Add(Id);
					}
					Session.Results.Add(new Lead { Id = Id, Title = (string)Ad["title"], Url = Url, Name = User.name, Phone = Phone });
					AddLog($"Lead {Id}: {User.name} {Phone}");
				}
			}
		}
		catch (Exception ex)
		{
			// An error ends the whole run. After the window is disposed, nothing is logged.
			if (!IsDisposed) App.Debug(ex.Message, "FrmOlxJo.Start");
		}
		// The flag is cleared after either outcome, so Start can run again.
		Session.IsProcessing = false;
		if (!IsDisposed) AddLog("Done");
	}

	/// <summary>
	/// Splitting on both CR and LF drops empty entries, so lines ending in \r\n and in \n give the
	/// same list. A null setting gives an empty array.
	/// </summary>
	private static string[] Lines(string text) => (text ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

	/// <summary>
	/// Rnd.Next excludes its upper bound, so the +1 lets the wait reach max. The value is in
	/// seconds and is multiplied by 1000 for Task.Delay.
	/// </summary>
	private static Task Wait(int min, int max) => Task.Delay(Rnd.Next(min, max + 1) * 1000);

	// Once Stop has closed the window, no request is sent.
	private async Task<string> Get(string path)
	{
		// The throw lands in Start's catch and ends the run.
		if (IsDisposed) throw new ObjectDisposedException(Name);
		return await Http.GetStringAsync(OlxUrl + path);
	}

	private void Ignore(string message)
	{
		Session.JmlIgnored++;
		AddLog("Ignored " + message);
	}

	private void AddLog(string message)
	{
		Session.Logs.Add(new Log { Time = DateTime.Now, Message = message });
		// Every log line rebinds both grids and the counter label.
		ShowData();
	}

	private void ShowData()
	{
		// ToList hands the grid a fresh list, so the grid rebinds and shows rows added since the
		// last refresh.
		GridResults.DataSource = Session.Results.ToList();
		GridLogs.DataSource = Session.Logs.ToList();
		LblCount.Text = $"Insert: {Session.JmlInsert}   Update: {Session.JmlUpdate}   Ignored: {Session.JmlIgnored}";
	}

	private void InitializeComponent()
	{
		Label Label(int x, string text) => new Label { Location = new Point(x, 13), AutoSize = true, Text = text };
		SearchKeyword = new TextBox { Location = new Point(70, 10), Width = 150 };
		Category = new TextBox { Location = new Point(300, 10), Width = 120 };
		TargetLimit = new NumericUpDown { Location = new Point(480, 10), Width = 60, Maximum = 1000 };
		BtnSetting = new Button { Location = new Point(560, 8), AutoSize = true, Text = "Settings" };
		LblCount = new Label { Location = new Point(10, 45), AutoSize = true };
		Panel Bar = new Panel { Dock = DockStyle.Top, Height = 70 };
		Bar.Controls.AddRange(new Control[] { SearchKeyword, Category, TargetLimit, BtnSetting, LblCount,
			Label(10, "Keyword"), Label(235, "Category"), Label(435, "Limit") });
		GridResults = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
		GridLogs = new DataGridView { Dock = DockStyle.Bottom, Height = 150, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
		Controls.AddRange(new Control[] { GridResults, GridLogs, Bar });
		ClientSize = new Size(860, 520);
		SearchKeyword.TextChanged += Input_Changed;
		Category.TextChanged += Input_Changed;
		TargetLimit.ValueChanged += Input_Changed;
		BtnSetting.Click += BtnSetting_Click;
	}
}

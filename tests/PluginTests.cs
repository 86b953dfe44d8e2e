/*
 * Runs the plug-in against a local OLX-style server. The Olx fixture starts the server once for
 * the class and sets OLX_URL before any working window reads it. Each test builds the plug-in
 * through frmMenu, as the host does, and sets every wait to zero. Run then pumps the message loop
 * until the session's IsProcessing flag drops, and returns the kept leads as "id:phone" pairs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Obsalin;
using Xunit;

// Starts the OLX stand-in on a free port of this machine, which it prints, and points OLX_URL at it.
public class Olx : IDisposable
{
	private readonly Process Server;

	public Olx()
	{
		// The script path is resolved from the test output directory, four levels up, into the
		// stubs folder.
		string script = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/olx/server.py");
		// The argument 0 asks the server for a free port. Its first line of output is that port,
		// and ReadLine blocks until the server prints it.
		Server = Process.Start(new ProcessStartInfo("python3", script + " 0") { UseShellExecute = false, RedirectStandardOutput = true });
		// This must be set before any FrmOlxJo is constructed, because each window reads OLX_URL
		// once, in its field initializer.
		Environment.SetEnvironmentVariable("OLX_URL", "http://127.0.0.1:" + Server.StandardOutput.ReadLine());
	}

	public void Dispose() => Server.Kill();
}

public class PluginTests : IClassFixture<Olx>
{
	// The plug-in as the host makes it, with no waits.
	private static AppSession NewSession(string category, out AppPlugin plugin)
	{
		// frmMenu loads this assembly by path, picks its IPlugin2 type and constructs it with the
		// account code C1 and id 7.
		plugin = (AppPlugin)new frmMenu(new[] { typeof(AppPlugin).Assembly.Location, "C1", "7" }).Plugin;
		AppSession session = plugin.FrmPlugin.Session;
		session.Category = category;
		AppSettings cfg = session.Cfg;
		// With min = max = 0, Wait delays 0 seconds, so a run is limited only by the server's
		// replies.
		cfg.IntervalListMin = cfg.IntervalListMax = cfg.IntervalDetailMin = cfg.IntervalDetailMax = cfg.IntervalNextPageMin = cfg.IntervalNextPageMax = 0;
		return session;
	}

	private static string Run(AppPlugin plugin)
	{
		AppSession session = plugin.FrmPlugin.Session;
		plugin.Start();
		// Start is async void, and its continuations come back to this thread. DoEvents lets them
		// run between sleeps, so the run has about 6 seconds (300 × 20 ms) to finish.
		for (int i = 0; i < 300 && session.IsProcessing; i++)
		{
			Application.DoEvents();
			Thread.Sleep(20);
		}
		Assert.False(session.IsProcessing);
		// A lead with no phone shows as "103:", with nothing after the colon.
		return string.Join(",", session.Results.Select(l => l.Id + ":" + l.Phone));
	}

	private static Control Field(object form, string name) =>
		(Control)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

	[Fact]
	public void HostShowsPluginUnderItsName()
	{
		NewSession("", out AppPlugin plugin);
		Assert.StartsWith("C1", plugin.Name());
		Assert.EndsWith("7", plugin.Name());
		Assert.Same(plugin.PluginForm(), plugin.FrmPlugin.Parent);
	}

	[Fact]
	public void StartKeepsLeadsAndCountsUpdatesOnTheNextRun()
	{
		AppSession session = NewSession("phones", out AppPlugin plugin);
		session.Cfg.PhoneFormat = "{+962}7XXXXXXXX";
		Assert.Equal("101:+962791234567,102:+962772345678,103:,104:+962783456789,105:+962772345678", Run(plugin));
		session.SearchKeyword = "iphone";
		session.TargetLimit = 2;
		// Ids 101 and 103 are already in ListIds from the first run, so both count as updates. The
		// totals become 5 inserts, 2 updates and 0 ignored.
		Assert.Equal("101:+962791234567,103:", Run(plugin));
		Assert.Equal(new[] { 5, 2, 0 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored });
		plugin.ResetCount();
		Assert.Equal(new[] { 0, 0, 0 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored });
	}

	[Fact]
	public void FiltersIgnoreBlockedUrlsMissingPhonesAndOtherInitials()
	{
		AppSession session = NewSession("phones", out AppPlugin plugin);
		session.Cfg.FilterUrls = "ID102";
		session.Cfg.IsSaveOnlyHasPhone = true;
		session.Cfg.FilterPhoneInitial = "79\r\n78";
		// Three ads are ignored: 102 for its URL, 103 for having no phone, and 105 because 772…
		// matches neither initial. No PhoneFormat is set, so phones keep their leading 0.
		Assert.Equal("101:0791234567,104:0783456789", Run(plugin));
		Assert.Equal(3, session.JmlIgnored);
	}

	[Fact]
	public void AnErrorEndsTheRunAndStopSendsNoMoreRequests()
	{
		AppSession session = NewSession("cars", out AppPlugin plugin);
		Assert.Equal("201:0791234567", Run(plugin));
		session = NewSession("phones", out plugin);
		// A one-second list wait keeps the run pending while Stop runs. The next Get then throws
		// inside Start's try, so no lead is kept.
		session.Cfg.IntervalListMax = session.Cfg.IntervalListMin = 1;
		plugin.Start();
		plugin.Stop();
		Assert.Equal("", Run(plugin));
	}

	[Fact]
	public void SettingsShowKeepAndResetTheSessionsCfg()
	{
		AppSession session = new AppSession("C1", "7", new AppSettings { Username = "ahmad", PhoneFormat = "{962}7XXXXXXXX", FilterUrls = "ID102" });
		FrmOlxJoSetting form = new FrmOlxJoSetting(session);
		form.Show();
		Assert.Equal("ahmad", Field(form, "Username").Text);
		Assert.Equal("{962}7XXXXXXXX", Field(form, "PhoneFormat").Text);
		Assert.Equal("ID102", Field(form, "FilterUrls").Text);
		Assert.NotEqual(Field(form, "LblIntervalDetail").Text, Field(form, "LblIntervalList").Text);
		// The initials info label is rebuilt from each line of the text typed here.
		Field(form, "FilterPhoneInitial").Text = "77\n79";
		Assert.StartsWith("96277xxx\n96279xxx", Field(form, "FilterPhoneInitialInfo").Text);
		Field(form, "IntervalDetailMax").Text = "9";
		Field(form, "FilterUrls").Text = "ID104";
		// TextChanged writes each field straight into session.Cfg, with the interval parsed to an
		// int.
		Assert.Equal(new object[] { 9, "ID104" }, new object[] { session.Cfg.IntervalDetailMax, session.Cfg.FilterUrls });
		((Button)Field(form, "BtnReset")).PerformClick();
		form.Close();
		// The form has been closed, yet the reset values stay in the session's Cfg: empty strings
		// and an IntervalDetailMax of 5.
		Assert.Equal(new object[] { "", "", "", "", 5 }, new object[] { session.Cfg.Username, session.Cfg.PhoneFormat,
			session.Cfg.FilterPhoneInitial, session.Cfg.FilterUrls, session.Cfg.IntervalDetailMax });
	}
}

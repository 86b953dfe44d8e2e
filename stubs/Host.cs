// Stand-in for the host program that loads this plug-in: its contract (IPlugin2, Account) and a
// short example host, whose main window frmMenu loads the plug-in named on its command line.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

public interface IPlugin2
{
	string Name();
	Task Start();
	void Stop();
	void ResetCount();
}

public class Account
{
	public string Code;
	public string Id;
}

public class frmMenu : Form
{
	public readonly IPlugin2 Plugin;

	// args: the plug-in assembly's path, the account's code and its id.
	public frmMenu(string[] args)
	{
		Type type = Assembly.LoadFrom(args[0]).GetTypes().First(typeof(IPlugin2).IsAssignableFrom);
		Plugin = (IPlugin2)Activator.CreateInstance(type, new Account { Code = args[1], Id = args[2] }, this);
		Text = Plugin.Name();
		Size = new System.Drawing.Size(900, 650);
		Form form = ((dynamic)Plugin).PluginForm();
		form.TopLevel = false;
		form.Dock = DockStyle.Fill;
		Controls.Add(form);
		form.Show();
		FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
		foreach ((string text, Action action) in new (string, Action)[] { ("Start", () => Plugin.Start()), ("Reset count", Plugin.ResetCount), ("Stop", Plugin.Stop) })
		{
			Button button = new Button { Text = text, AutoSize = true };
			button.Click += (s, e) => action();
			bar.Controls.Add(button);
		}
		Controls.Add(bar);
	}

	[STAThread]
	public static void Main(string[] args) => Application.Run(new frmMenu(args));
}

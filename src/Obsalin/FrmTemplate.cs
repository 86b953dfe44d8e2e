using System.Windows.Forms;

namespace Obsalin;

// The template window the host shows: it holds the working window, the account's code in its title.
public class FrmTemplate : Form
{
	public FrmTemplate(Account account, frmMenu menu, FrmOlxJo frmPlugin)
	{
		Text = account.Code;
		frmPlugin.TopLevel = false;
		frmPlugin.FormBorderStyle = FormBorderStyle.None;
		frmPlugin.Dock = DockStyle.Fill;
		Controls.Add(frmPlugin);
		frmPlugin.Show();
	}
}

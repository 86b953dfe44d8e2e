/*
 * Ties one account to two windows, the template window holding the working window; Start, Stop and
 * ResetCount all act on the working window.
 */
using System.Threading.Tasks;

namespace Obsalin
{
	public class AppPlugin : IPlugin2
	{
		public readonly Account Account;

		public readonly FrmOlxJo FrmPlugin;

		public readonly FrmTemplate FrmTemplate;

		public AppPlugin(Account account, object frmMenu)
		{
			this.Account = account;
			FrmPlugin = new FrmOlxJo(account, (dynamic)frmMenu);
			FrmTemplate = new FrmTemplate(account, (dynamic)frmMenu, FrmPlugin);
		}

		public string Name()
		{
			// The code and id are joined by the string SERT yields for this key.
			return Account.Code + global::Module1.SERT("\uEC5A", 214363251) + Account.Id;
		}

		public FrmTemplate PluginForm()
		{
			return FrmTemplate;
		}

		public void Stop()
		{
			FrmPlugin.Close();
		}

		public void ResetCount()
		{
			FrmPlugin.ResetCount();
		}

		public async Task Start()
		{
			FrmPlugin.Start();
		}
	}
}

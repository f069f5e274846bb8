/*
 * Ties one account to the host's plugin interface. The constructor builds the working form and
 * then a wrapper form around it. The host's stop, reset and start calls all go to the working
 * form.
 */
using System.Threading.Tasks;

namespace Obsalin
{
    public class AppPlugin : IPlugin2
    {
        public readonly Account Account;
        public readonly FrmEvisosComUy FrmPlugin;
        public readonly FrmTemplate FrmTemplate;
        public AppPlugin(Account account, dynamic frmMenu)
        {
            Account = account;
            FrmPlugin = new FrmEvisosComUy(account, frmMenu);
            // Must follow FrmPlugin's creation, since the wrapper receives it.
            FrmTemplate = new FrmTemplate(account, frmMenu, FrmPlugin);
        }

        /// <summary>
        /// Joins the account code and id with a separator that SERT rebuilds at run time.
        /// </summary>
        public string Name() => Account.Code + Module1.SERT("⊴", 2010063513) + Account.Id;

        public FrmTemplate PluginForm() => FrmTemplate;

        public void Stop()
        {
            FrmPlugin.Close();
        }

        public void ResetCount()
        {
            FrmPlugin.ResetCount();
        }

        /// <summary>
        /// Nothing here is awaited, so the task completes as soon as FrmPlugin.Start returns.
        /// </summary>
        public async Task Start()
        {
            FrmPlugin.Start();
        }
    }
}

using System.Collections.Generic;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using Tizen.NUI.BaseComponents;
using static CSAccount.Common_Util.Views.OSDDefines;
using MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.AccountList
{
    /// <summary>
    /// The accounts on the TV to choose from (ModulePages.eAccountList): one button an account,
    /// then a button to add another. Choosing an account asks for its password (the Verification
    /// module's password page, as a switch from the account list); adding one opens the default
    /// sign-in module, as the list does by itself when there is no account. Param1 of the page
    /// may bring the accounts; without it they are read from the sign-in service.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eAccountList, ModuleLauncher.AccountList, PageTemplateType.StackUp3_C)]
    internal class AccountListPage : FluxBaseView
    {
        private readonly AccountListModels models;
        private readonly List<SSOButtonText> accountButtons = new List<SSOButtonText>();
        private SSOButtonText addButton;

        public AccountListPage() : base()
        {
            models = new AccountListModels(viewID);
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            if (navigateInfo?.PageParam?.Param1 is List<AccountInfo.Account> accounts)
            {
                models.SetExistAccounts(accounts);
            }
            else
            {
                models.GetExistAccounts(true);
            }

            RenderMainLayout();

            // The first account takes the focus; with none, the add button does.
            SetFocusItem(accountButtons.Count > 0 ? accountButtons[0] : addButton);

            // With no account on the TV there is nothing to choose: the default sign-in module
            // opens in place of the list, as a launch with an empty account list does.
            if (accountButtons.Count == 0)
            {
                SSOLogger.Info("No account, open the default module");
                Modules.DefauleModule()?.Launch(appEventArgsInBaseView);
            }
            SSOLogger.End();
        }

        protected override void _DestroyView()
        {
            SSOLogger.Info();
            models.Dispose();
        }

        public override void ShowView()
        {
            SSOLogger.Start();
            SSOUtil.SetSSOProcessVconf(ModuleLauncher.AccountList.ToString());
            base.ShowView();
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();
            RenderTitleArea(Resources.COM_SID_ACCOUNT_SELECT_MANAGER_QUAVILOR_ACCOUNT, string.Empty);

            accountButtons.Clear();
            foreach (var account in models.AccountsInfo ?? new List<AccountInfo.Account>())
            {
                string accountId = account.LoginId;
                accountButtons.Add(new SSOButtonText()
                {
                    Name = accountId,
                    Text = accountId,
                    WidgetSize = new WidgetSize(COMMON_NORMAL_BTN_W, COMMON_NORMAL_BTN_H),
                    ClickAction = (View v) => OnAccountClicked(accountId),
                });
            }

            addButton = new SSOButtonText()
            {
                Name = "addAccountButton",
                Text = Resources.COM_SID_SELECT_CREATE_NEW_QUAVILOR_ACCOUNT,
                WidgetSize = new WidgetSize(COMMON_NORMAL_BTN_W, COMMON_NORMAL_BTN_H),
                ClickAction = (View v) => OnAddAccountClicked(),
            };

            // The StackUp3 template has no button area: the buttons are the body, in one row.
            var body = new SSOLayout(SSOLayoutTypes.FlexH, SSOResizePolicy.MatchParent, SSOResizePolicy.Wrap, SSOAlignType.Center, 2)
            {
                Name = "accountListLayout",
            };
            foreach (var button in accountButtons)
            {
                body.AddView(button.Name, button);
            }
            body.AddView(addButton.Name, addButton);
            AddLayoutToTemplateBody(body);
            SSOLogger.End();
        }

        /// <summary>
        /// The chosen account is signed in after its password: the Verification module's password
        /// page, as a switch from the account list. Its result ends the app's launch request.
        /// </summary>
        private void OnAccountClicked(string accountId)
        {
            SSOLogger.Start(accountId);
            // The chosen account becomes the current one, whose password the page asks for.
            AccountInfo.GetCurrentAccountInfo(accountId, false);
            Modules.GetLauncher(ModuleLauncher.Verification)?.LauncherInner(new ModuleLauncherInput
            {
                AccountId = accountId,
                Data = Common_Data.KEY_SWITCHACCOUNT_ACCOUNTLIST,
                Page = ModulePages.AccountList,
                ExtInfo = "Y",
                AppControlArgs = appEventArgsInBaseView,
                CB = ModuleLauncherInput.CommonLaunchCB,
            });
        }

        /// <summary>Another account is added through the default sign-in module.</summary>
        private void OnAddAccountClicked()
        {
            SSOLogger.Start();
            Modules.GetLauncher(Modules.DefaultModuleLauncherEnum())?.LauncherInner(new ModuleLauncherInput
            {
                Page = ModulePages.eAccountList,
                AppControlArgs = appEventArgsInBaseView,
            });
        }
    }
}

using Microsoft.Web.WebView2.Core;
using Sunny.UI;
using System;
using System.Linq;
using System.Windows.Forms;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    partial class FrmDothiNet
    {
        private System.ComponentModel.IContainer components = null;
        private UITabControl Tabs;
        private TabPage TabProcess;
        private TabPage TabResult;
        private TabPage TabLogs;
        private UILabel LblCategory;
        private UIComboBox Category;
        private UILabel LblLimitResults;
        private UITextBox LimitResults;
        private UILabel LblData;
        private UILabel LblSaveToList;
        private UIComboBox SaveToList;
        private UISymbolButton BtnAddList;
        private UISymbolButton BtnRefreshList;
        private UILabel LblOptions;
        private UICheckBox IsDebug;
        private UICheckBox IsLoadImages;
        private UISymbolButton BtnProses;
        private UISymbolButton BtnContinue;
        private UISymbolButton BtnExportToExcel;
        private UISymbolButton BtnOtherOptions;
        private UISymbolButton BtnActions;
        private ContextMenuStrip MnActions;
        private ToolStripMenuItem MnClearCache;
        private ToolStripMenuItem MnTest;
        private ProgressBar Progres;
        internal UILabel Waiting;
        private Timer timerSaveSetting;
        private Timer timerSaveToDb;
        internal Timer TimerWaiting;

        public FrmDothiNet(AppSession session, FrmMenu menu)
        {
            Session = session;
            FrmMenu = menu;
            InitializeComponent();
            Text = session.Name;
            CallBack_GetHTML = new HtmlCallBack(Browser);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            MnActions = new ContextMenuStrip(components);
            MnActions.Items.AddRange(new ToolStripItem[] { MnClearCache = new ToolStripMenuItem(), MnTest = new ToolStripMenuItem() });
            var inputs = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 230, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            inputs.Controls.AddRange(new Control[]
            {
                LblCategory = new UILabel(), Category = new UIComboBox(), LblLimitResults = new UILabel(), LimitResults = new UITextBox(),
                LblData = new UILabel(), LblSaveToList = new UILabel(), SaveToList = new UIComboBox(), BtnAddList = new UISymbolButton { Text = "+" },
                BtnRefreshList = new UISymbolButton { Text = "\u21bb" }, LblOptions = new UILabel(), IsDebug = new UICheckBox(), IsLoadImages = new UICheckBox(),
                BtnProses = new UISymbolButton(), BtnContinue = new UISymbolButton(), BtnExportToExcel = new UISymbolButton { Visible = false },
                BtnOtherOptions = new UISymbolButton(), BtnActions = new UISymbolButton(), Progres = new ProgressBar { Visible = false },
                Waiting = new UILabel { Visible = false },
            });
            foreach (Control control in inputs.Controls) control.Width = 205;
            Browser = new BrowserView { Dock = DockStyle.Fill };
            TabProcess = new TabPage();
            TabProcess.Controls.Add(Browser);
            TabProcess.Controls.Add(inputs);
            Result = new ResultView { Dock = DockStyle.Fill };
            TabResult = new TabPage();
            TabResult.Controls.Add(Result);
            Log = new LogView { Dock = DockStyle.Fill };
            TabLogs = new TabPage();
            TabLogs.Controls.Add(Log);
            Tabs = new UITabControl { Dock = DockStyle.Fill };
            Tabs.TabPages.AddRange(new[] { TabProcess, TabResult, TabLogs });
            timerSaveSetting = new Timer(components) { Interval = 60000 };
            timerSaveToDb = new Timer(components) { Interval = 60000 };
            TimerWaiting = new Timer(components) { Interval = 1000 };
            timerSaveSetting.Tick += (s, e) => SaveSession(false);
            TimerWaiting.Tick += TimerWaiting_Tick;
            BtnProses.Click += BtnProses_Click;
            BtnContinue.Click += BtnContinue_Click;
            BtnOtherOptions.Click += BtnOtherOptions_Click;
            BtnActions.Click += (s, e) => MnActions.Show(BtnActions, 0, BtnActions.Height);
            Load += FrmDothiNet_Load;
            ClientSize = new System.Drawing.Size(1100, 700);
            Controls.Add(Tabs);
        }

        private async void FrmDothiNet_Load(object sender, EventArgs e)
        {
            Result.Session = Session;
            Result.Datas = Session.Results;
            Log.Datas = Session.Logs;
            Category.Text = Session.Category;
            LimitResults.Text = Session.TargetLimit.ToString();
            IsDebug.Checked = Session.IsDebug;
            IsLoadImages.Checked = Session.IsLoadImage;
            Driver = await Browser.WebView.CoreWebView2.CreateDevToolsContextAsync();
            TranslateForm();
            ApplyFilterUrls();
            ApplyLastProcessState();
        }

        // The Process tab's inputs, into the session.
        private void CopyInputs()
        {
            Session.Category = Category.Text;
            Session.TargetLimit = int.Parse(LimitResults.Text.Trim());
            Session.IsDebug = IsDebug.Checked;
            Session.IsLoadImage = IsLoadImages.Checked;
        }

        private void BtnProses_Click(object sender, EventArgs e)
        {
            CopyInputs();
            if (Session.IsProcessing) RefreshRunState();
            else
            {
                Session.LastProcess = Properties.Resources.CommandStart;
                ApplyLastProcessState();
            }
        }

        // Scrapes the page open in the browser: a search-results page with GetList, else a listing's detail.
        private async void BtnContinue_Click(object sender, EventArgs e)
        {
            CopyInputs();
            BtnContinue.Enabled = false;
            Session.IsStopScroll = false;
            await CallBack_GetHTML.GetHTMLNow();
            if (CallBack_GetHTML.ParseHTML().All.Filter(x => x.HasAttr("data-qa", "srp-cards")).Any()) await GetList();
            else GetListingDetail();
        }

        private void BtnOtherOptions_Click(object sender, EventArgs e)
        {
            using (var settings = new FrmDothiNetSetting(Session)) settings.ShowDialog(this);
            SaveSession(true);
            ApplyFilterUrls();
        }

        private void TimerWaiting_Tick(object sender, EventArgs e)
        {
            int left = int.Parse(Waiting.Text) - 1;
            Waiting.Text = left.ToString();
            if (left <= 0) StopWaitingIndicator();
        }

        private void ApplyLastProcessState()
        {
            BtnContinue.Visible = !string.IsNullOrWhiteSpace(Session.LastProcess);
            
            if( Session.LastProcess == Properties.Resources.CommandStart)
            {
                Category.Enabled = false;
                LimitResults.Enabled = false;
                SaveToList.Enabled = false;
                BtnOtherOptions.Enabled = false;
                BtnActions.Enabled = false;
                Progres.Visible = true;
                BtnExportToExcel.Visible = true;
                Session.IsProcessing = true;
                Session.IsStopScroll = true;
                BtnProses.Text = STT(Properties.Resources.Stop);
                BtnProses.Enabled = true;

                timerSaveSetting.Enabled = true;
                timerSaveToDb.Enabled = true;
                GetDetail();
            }
        }

        private void ApplyFilterUrls()
        {
            if (!string.IsNullOrEmpty(Session.Config.FilterUrls))
            {
                var urls = Session.Config.FilterUrls.Split(",;;", StringSplitOptions.None);
                Browser.InitFilterUrl(urls, CoreWebView2WebResourceContext.All);
            }
        }

        private void RefreshRunState()
        {
            Session.IsStopScroll = true;
            Session.IsProcessing = false;

            Category.Enabled = true;
            LimitResults.Enabled = true;
            SaveToList.Enabled = true;
            BtnAddList.Enabled = true;
            BtnRefreshList.Enabled = true;
            BtnOtherOptions.Enabled = true;
            BtnActions.Enabled = true;

            BtnProses.Text = BaseConfig<FormTranslations>.Current.Start;
            BtnProses.Enabled = true;

            Progres.Visible = false;
            BtnExportToExcel.Visible = (Result.Datas.Count > 0);

            timerSaveSetting.Enabled = false;
            timerSaveToDb.Enabled = false;
            Session.LastUpdate = DateTime.UtcNow;
            SaveSession(false);
        }

        void AdvanceProgress() => Progres.Value++;
        void StopWaitingIndicator()
        {
            TimerWaiting.Stop();
            Waiting.Visible = false;
        }
    }
}

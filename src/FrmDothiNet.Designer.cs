using Microsoft.Web.WebView2.Core;
using Sunny.UI;
using System;
using System.Windows.Forms;

namespace Obsalin
{
    partial class FrmDothiNet
    {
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
            if (!string.IsNullOrEmpty(Session.Cfg.FilterUrls))
            {
                var urls = Session.Cfg.FilterUrls.Split(",;;", StringSplitOptions.None);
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
            Session.LastUpdate = DateTime.Now;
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

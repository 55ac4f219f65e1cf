/*
 * Visits each queued target page in the embedded browser, scrapes a name, two phone numbers and an
 * address into a Lead, and stores leads that are new by Url in Result. A processed target is
 * removed from Session.Targets when it turns out to be a duplicate or when it is stored.
 * Session.IsProcessing is checked around each navigation and after each non-duplicate lead, so
 * clearing it ends the run between pages. After the loop the session is saved, the method waits up
 * to ten seconds for pending results, then goes back to the last page and reports completion.
 */
using Mapster;

using Microsoft.CSharp.RuntimeBinder;

using Newtonsoft.Json;

using Obsalin.Shared;

using Sunny.UI;

using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

using WebView2.DevTools.Dom;

using static Module1;

namespace Obsalin
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class FrmDothiNet : FrmWithCallBack
    {
        async Task GetDetail()
        {
            // step records the last stage reached; the catch block puts it in the error log, so
            // each stage sets it before doing its work.
            int step = 0;
            Session.LastProcess = SERT("", 999590666);
            string lastUrl = "";
            try
            {
                step = 1;
                int index = 0;
                int total = Session.Targets.Count;
                // Progress bar changes go through Invoke so they run on the thread that owns the
                // control.
                Invoke(new Action(() => Progres.Maximum = total));
                step = 2;
                // The loop runs over a copy because its body calls Session.Targets.RemoveAll, and
                // changing a List while enumerating it with foreach throws
                // InvalidOperationException.
                var list = Session.Targets.ToList();
                foreach (var target in list)
                {
                    // Early returns here and below skip RefreshRunState and the final save,
                    // leaving unprocessed targets in Session.Targets.
                    if (!Session.IsProcessing) return;
                    step = 3;
                    // Mapster builds a new Lead from the target, so the scraped values below are
                    // set on the Lead and not on the target object.
                    var lead = target.Adapt<Lead>();
                    index++;
                    lastUrl = lead.Url;
                    AddLog(string.Format(SERT("ﲯﳤﲩﳴﳼﲯﳥﲩﳻﲯﳦﲩﳽﳴﳮﳴﲯﳧﲩ", 1544355028), BaseConfig<FormTranslations>.Current.GetDetail, index, total, lead.Name), "ﲯﳥﲩﳽﳴﳮλﳱﳥﳧﳩﳥﲯﳧﲩﳎﲯﲩﳩﲯﲩﲯﳼﰇ", true);
                    await Browser.NavigateAndWaitAsync(lead.Url, 30000);
                    if (!Session.IsProcessing) return;
                    step = 5;
                    lead.Category = Session.Category;
                    step = 6;
                    var business = await Driver.WaitForXPathAsync(SERT("", 1831462809), new WaitForSelectorOptions
                    {
                        Visible = true,
                    });
                    // A missing business block ends the whole run, not just this target, after
                    // logging and resetting the run state.
                    if (business == null)
                    {
                        AddLog(SERT("", 1846226857), SERT("\uEEBB\uEE9C\uEE94\uEE9D", 947056370), true);
                        RefreshRunState();
                        return;
                    }
                    step = 7;
                    var nameElement = await business.XPathAsync(SERT("똑또또뙝뙤뙋뙚뙇뙋똗똖똂똘뙫뛕뙑똟뙓뙖뛕뙑똟뙓ꢞ뙜똘뙢또또똑똑또뙙뙐뙓뙓뙐뙈뙖뙑뙘똒뙌뙖뙝뙓뙖뙑뙘똅똅뙋뙛", 704689727));
                    // Only the first match is read; with no match the Lead keeps the name mapped
                    // from the target.
                    if (nameElement.Length > 0)
                    {
                        lead.Name = await nameElement[0].EvaluateFunctionAsync<string>("(node) => node.innerText", nameElement[0]);
                    }
                    step = 8;
                    //scrape phone
                    var phoneElement = await business.XPathAsync(SERT("큚큛큛퀖퀯퀀퀑퀌퀀큜큝큉큓퀰퀝큔텥캭퀚퀓큓퀩큛큛큚큚큛퀒퀛퀘퀘퀛퀃퀝퀚퀓큙퀇퀝퀖퀘퀝퀚퀓큎큎퀀퀐", 112578676));
                    if (phoneElement.Length > 0)
                    {
                        lead.Phone = await phoneElement[0].EvaluateFunctionAsync<string>("(node) => node.innerText", phoneElement[0]);
                        // One leading character is dropped when it matches, then every non-digit
                        // is removed, e.g. "(028) 3822-1234" becomes "02838221234" before
                        // FormatPhone applies the configured format and prefix filter.
                        if (lead.Phone.StartsWith(SERT("\uF74D", 1383135101))) lead.Phone = lead.Phone.Substring(1);
                        lead.Phone = Regex.Replace(lead.Phone, @"[^\d]", "");
                        lead.Phone = lead.Phone.FormatPhone(Session.Config.PhoneFormat, Session.Config.FilterPhoneInitial);
                    }
                    step = 8;
                    //scrape phone2
                    var phone2Element = await business.XPathAsync(SERT("퐬퐭퐭푠푙푶푧푺푶퐪퐫퐿퐥픒푫쫅푬퐢푶푪푭쪣푫퐥푟퐭퐭퐬퐬퐭푤푭푮푮푭푵푫푬푥퐯푱푫푠푮푫푬푥퐸퐸푶푦", 1035326466));
                    if (phone2Element.Length > 0)
                    {
                        lead.Phone2 = await phone2Element[0].EvaluateFunctionAsync<string>("(node) => node.innerText", phone2Element[0]);
                        // Phone2 follows the same drop, strip and format sequence as Phone.
                        if (lead.Phone2.StartsWith(SERT("볲", 890485954))) lead.Phone2 = lead.Phone2.Substring(1);
                        lead.Phone2 = Regex.Replace(lead.Phone2, SERT("ᄻᄔᅌᄛᄻᅌ", 1343164775), "");
                        lead.Phone2 = lead.Phone2.FormatPhone(Session.Config.PhoneFormat, Session.Config.FilterPhoneInitial);
                    }
                    //scrape address
                    var addressElement = await business.XPathAsync(SERT("靐靑靑霜霥霊霛霆霊靖靗靃静陮覵霟非霝霖覷静霣靑靑靐靐靑霘霑霒霒霑霉霗霐霙靓霍霗霜霒霗霐霙靄靄霊霚", 2141493118));
                    if (addressElement.Length > 0)
                    {
                        var html = await addressElement[0].EvaluateFunctionAsync<string>("(node) => node.innerText", addressElement[0]);
                        // The number of pieces decides which piece is the city: the 3rd of 3, the
                        // 4th of 4, the 2nd of 2, or the whole text when there is 1, which also
                        // sets a fixed Country. Any other count leaves City and Country as mapped.
                        var parts = Regex.Split(html, SERT("\uF073\uF005\uF004\uF075", 1015476264));
                        if (parts.Length == 3)
                        {
                            lead.City = parts[2].Trim();
                            lead.Country = "";
                        }
                        else if (parts.Length == 4)
                        {
                            lead.City = parts[3].Trim();
                            lead.Country = "";
                        }
                        else if (parts.Length == 2)
                        {
                            lead.City = parts[1].Trim();
                            lead.Address = html;
                            lead.Country = "";
                        }
                        else if (parts.Length == 1)
                        {
                            lead.City = parts[0].Trim();
                            lead.Address = html;
                            lead.Country = SERT("ἦἙἕἄ\u1F1EἑἝ", 1071849328);
                        }
                        // Address always ends up as the full text, whichever branch ran.
                        lead.Address = html;
                    }
                    // Duplicates are matched by Url against data already in Result; they are
                    // removed from the queue but do not advance the progress bar.
                    var data = Result.Datas.Where(x => x.Url == lead.Url).FirstOrDefault();
                    if (data != null)
                    {
                        AddLog(string.Format(SERT("", 380264837), step, lead.Url, BaseConfig<FormTranslations>.Current.DuplicateData), SERT("蹘蹿蹷蹾", 2126351889), true);
                        Session.Targets.RemoveAll(x => x.Url == lead.Url);
                    }
                    else
                    {
                        step = 12;
                        // A lead without ExtId is neither stored nor removed from Session.Targets,
                        // yet the progress bar still advances for it.
                        if (!String.IsNullOrEmpty(lead.ExtId))
                        {
                            step = 15;
                            Session.Targets.RemoveAll(x => x.Url == lead.Url);
                            Result.AddData(lead);
                            var tabRes = new TabResult
                            {
                                Name = 250,
                                Phone = 150,
                                City = 170,
                                Address = 100,
                                State = 130,
                            };
                            Invoke(new Action(() => FrmMenu.AddRow(tabRes)));
                            Session.LastUpdate = DateTime.UtcNow;
                            SaveSession(false);
                            FrmMenu.UpdateCount(Account, Result.Datas.Count.ToString());
                        }
                        step = 13;
                        Invoke(new Action(() => Progres.Value += 1));
                        step = 14;
                        if (Session.IsDebug) AddLog(JsonConvert.SerializeObject(lead), SERT("\uF6D5\uF6F2\uF6FA\uF6F3", 1420293788), true);
                        if (!Session.IsProcessing) return;
                    }
                    step = 15;
                    // The delay is a number of seconds drawn from the configured range and turned
                    // into milliseconds for Task.Delay, e.g. 3 gives 3000 ms. It applies after
                    // duplicates too.
                    int delay = new RandomGenerator().RandomNumber(Session.Config.IntervalDetailMin, Session.Config.IntervalDetailMax);
                    ShowWaiting(delay);
                    await Task.Delay(delay * 1000);
                }
                step = 16;
                RefreshRunState();
                timerSaveSetting.Enabled = false;
                Session.LastProcess = SERT("", 1024637834);
                Session.LastUpdate = DateTime.UtcNow;
                SaveSession(false);
                step = 17;
                int timeout = 10000;
                // 10000 / 100 gives 100 polls 100 ms apart, so at most about ten seconds. The loop
                // exits early once no entry in Result has Progres below 2, and the method carries
                // on after the timeout in any case.
                for (int i = 0; i < timeout / 100; i++)
                {
                    if (Result.Datas.Where(x => x.Progres < 2).Count() == 0) break;
                    await Task.Delay(100);
                }
                step = 18;
                //navigate
                Browser.WebView.CoreWebView2.Navigate(lastUrl);
                string message = BaseConfig<FormTranslations>.Current.Completed.Replace("{ToolName}", ToolName);
                AddLog(message, SERT("涗涰涸涱", 1279159774), true);
                ShowSuccessDialog(message, true);
            }
            catch (Exception e)
            {
                // Exceptions stop here: the stage number and message are logged and the run state
                // is reset, so the caller never sees the failure.
                AddLog(string.Format(SERT("ĬĎğįĎğĊĂćŋĘğĎěŋĐśĖŋőŋĐŚĖ", 453640555), step, e.Message), "ﺮﻣﺮﻧ", true);
                RefreshRunState();
            }
        }
    }
}

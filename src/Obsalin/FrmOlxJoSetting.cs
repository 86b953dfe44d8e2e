/*
 * Edits the scraper settings held in the session's AppSettings: the login, per-step wait intervals
 * in seconds, blocked URL filters, phone format and allowed phone prefixes. On load, SetCfg copies
 * the settings into the controls, and only then is SdhInit set, so the change handlers that write
 * back into Session.Cfg do nothing while loading. The reset button fills the controls from a fresh
 * AppSettings. SetFilterPhoneInitial stores the prefix list and rebuilds a preview of each prefix
 * in the chosen phone format.
 */
using System;
using System.Collections.Generic;
using Sunny.UI;

namespace Obsalin;

public partial class FrmOlxJoSetting : UIEditForm
{
    private AppSession Session;
    /// <summary>
    /// Stays false until SetCfg has run in Load; Cfg_TextChanged and the prefix handlers check it
    /// first.
    /// </summary>
    private bool SdhInit = false;
    private System.ComponentModel.IContainer components;
    private UITabControl Tab1;
    private System.Windows.Forms.TabPage TabOptions;
    private System.Windows.Forms.TabPage TabFilters;
    private UITextBox FilterUrls;
    private UILabel LblFilterUrls;
    private UILabel LblSecond1;
    private UITextBox IntervalListMin;
    private UILabel LblIntervalList;
    private UILabel LblDash1;
    private UITextBox IntervalListMax;
    private UILabel LblDash2;
    private UITextBox IntervalNextPageMax;
    private UILabel LblSecond2;
    private UITextBox IntervalNextPageMin;
    private UILabel LblIntervalNextPage;
    private UILabel LblDash3;
    private UITextBox IntervalDetailMax;
    private UILabel LblSecond3;
    private UITextBox IntervalDetailMin;
    private UILabel LblIntervalDetail;
    private UISymbolButton BtnReset;
    private UITextBox Password;
    private UILabel LblPassword;
    private UITextBox Username;
    private UILabel LblUsername;
    private UILabel LblLogin;
    private UILabel LblInterval;
    private UILabel LblOptions;
    private UICheckBox IsSaveOnlyHasPhone;
    private UILabel FilterPhoneInitialInfo;
    private UITextBox FilterPhoneInitial;
    private UILabel LblPhoneFormat;
    private UILabel LblFilterPhoneInitial;
    private UIComboBox PhoneFormat;

    public FrmOlxJoSetting(AppSession session)
    {
        components = null;
        InitializeComponent();

        Session = session;

        // Gives the tab pages the form's own background colour.
        TabOptions.BackColor = BackColor;
        TabFilters.BackColor = BackColor;

        // Adds the form to App.TranslateForms and applies the current language once.
        App.TranslateForms.Add(this);
        TranslateForm();
    }

    private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Writes the format straight into the settings, even before SdhInit is set; the preview is
        // rebuilt only after loading.
        Session.Cfg.PhoneFormat = PhoneFormat.Text;
        if (SdhInit) SetFilterPhoneInitial();
    }

    private void FrmOlxJoSetting_Load(object sender, EventArgs e)
    {
        SetCfg(Session.Cfg);
        SdhInit = true;
        SetFilterPhoneInitial();
    }
    private void BtnReset_Click(object sender, EventArgs e)
    {
        // Loads a fresh AppSettings into the controls, not into Session.Cfg; the changes reach the
        // session only through the change handlers.
        AppSettings Cfg = new AppSettings();
        SetCfg(Cfg);
    }

    private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
    {
        Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
    }

    private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
    {
        if (SdhInit) SetFilterPhoneInitial();
    }

    private void Cfg_TextChanged(object sender, EventArgs e)
    {
        // Ignores changes made while SetCfg fills the controls during Load.
        if (SdhInit == false) return;
        AppSettings Cfg = Session.Cfg;
        Cfg.Username = Username.Text;
        // A box whose text doesn't parse keeps its old value, so a half-typed or empty number
        // changes nothing.
        Cfg.IntervalListMin = Number(IntervalListMin, Cfg.IntervalListMin);
        Cfg.IntervalListMax = Number(IntervalListMax, Cfg.IntervalListMax);
        Cfg.IntervalNextPageMin = Number(IntervalNextPageMin, Cfg.IntervalNextPageMin);
        Cfg.IntervalNextPageMax = Number(IntervalNextPageMax, Cfg.IntervalNextPageMax);
        Cfg.IntervalDetailMin = Number(IntervalDetailMin, Cfg.IntervalDetailMin);
        Cfg.IntervalDetailMax = Number(IntervalDetailMax, Cfg.IntervalDetailMax);
        Cfg.FilterUrls = FilterUrls.Text;
    }

    private static int Number(UITextBox Box, int Old)
    {
        // For example, "15" gives 15, while "", "1.5" or "abc" return Old unchanged.
        return int.TryParse(Box.Text, out int Value) ? Value : Old;
    }


    public void SetCfg(AppSettings cfg)
    {
        Username.Text = cfg.Username;
        // Clears the box first, so an empty stored password leaves the field blank instead of
        // showing the previous one.
        Password.Text = "";
        FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
        // The index FindStringExact returns for the stored format is assigned as it stands, with
        // no check for a missing match.
        PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);
        if (string.IsNullOrEmpty(cfg.Password) == false)
        {
            // The stored password is held encrypted and is decrypted here only for display.
            Password.Text = cfg.Password.DecryptRSA($"Phần mềm phải giải mã: {"PriKey.xml".Substr(2, -3, "6181", "2F1C78")}");
        }
        IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
        IntervalListMin.Text = cfg.IntervalListMin.ToString();
        IntervalListMax.Text = cfg.IntervalListMax.ToString();
        IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
        IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();
        IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
        IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();
        FilterUrls.Text = cfg.FilterUrls;
    }

    public void TranslateForm()
    {
        CT Lang = CT.Current;
        Text = Lang.Options;
        TabOptions.Text = Lang.Options;
        TabFilters.Text = Lang.Filters;
        LblLogin.Text = Lang.Login;
        LblUsername.Text = Lang.Username;
        LblPassword.Text = Lang.Password;
        LblOptions.Text = Lang.Options;
        IsSaveOnlyHasPhone.Text = Lang.IsSaveOnlyHasPhone;
        LblInterval.Text = Lang.Interval;
        LblIntervalList.Text = Lang.GetList;
        LblIntervalNextPage.Text = Lang.NextPage;
        LblIntervalDetail.Text = Lang.GetDetail;
        LblSecond1.Text = Lang.Seconds;
        LblSecond2.Text = Lang.Seconds;
        LblSecond3.Text = Lang.Seconds;
        LblFilterUrls.Text = Lang.FilterBlockedUrls;
        BtnReset.Text = Lang.ResetDefault;
    }

    public void SetFilterPhoneInitial()
    {
        string Str = "";
        try
        {
            // Removes U+FEFF (zero-width no-break space) characters, which can come in with pasted
            // text, before the prefixes are stored.
            FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace("\uFEFF", "");
            Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
            if (string.IsNullOrEmpty(PhoneFormat.Text) == false && string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
            {
                // The part of the format between braces comes first in each preview line.
                string First = PhoneFormat.Text.GetBetween("{", "}");
                if (string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                {
                    // Splits on "\n" only, so each line becomes one prefix, an empty line gives a
                    // bare prefix line, and a "\r" from CRLF input stays on its line.
                    string[] arrTextA = FilterPhoneInitial.Text.Split("\n", StringSplitOptions.None);
                    List<string> LstStr = new List<string>();
                    foreach (string Item in arrTextA)
                    {
                        // If First is "+84" and the lines are "90" and "91", the preview is
                        // "+8490xxx" and "+8491xxx".
                        LstStr.Add(First + Item + "xxx");
                    }
                    Str = string.Join("\n", LstStr);
                }
            }
        }
        catch (Exception ex)
        {
            // On any failure Str stays empty, so only the help text below is shown.
            App.Debug("Lỗi khi lấy thông tin đầu số cho phép: " + ex.Message, "STFilterPhoneInitial");
        }

        // The preview is followed by a blank line and the translated help text for phone prefixes.
        FilterPhoneInitialInfo.Text = Str + Environment.NewLine + Environment.NewLine + CT.Current.PhoneInitial;
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes the designer container only when called from Dispose and the container exists.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}

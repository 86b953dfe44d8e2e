using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmOlxJoSetting : UIEditForm
    {
        private void InitializeComponent()
        {
            TabOptions = new TabPage();
            TabFilters = new TabPage();
            T Add<T>(T control, int x, int y, int width = 0) where T : Control
            {
                control.Location = new Point(x, y);
                if (width > 0) control.Width = width;
                TabOptions.Controls.Add(control);
                return control;
            }
            UILabel Label(int x, int y, string text = "") => Add(new UILabel { AutoSize = true, Text = text }, x, y + 3);
            UITextBox Box(int x, int y, int width) => Add(new UITextBox(), x, y, width);
            (UILabel, UITextBox, UILabel, UITextBox, UILabel) Row(int y) => (Label(20, y), Box(160, y, 50), Label(215, y, "-"), Box(230, y, 50), Label(285, y));
            LblLogin = Label(10, 10);
            LblUsername = Label(20, 40);
            Username = Box(160, 40, 200);
            LblPassword = Label(20, 70);
            Password = Box(160, 70, 200);
            Password.PasswordChar = '*';
            LblOptions = Label(10, 105);
            IsSaveOnlyHasPhone = Add(new UICheckBox(), 20, 130, 400);
            LblPhoneFormat = Label(20, 160, "Phone format");
            PhoneFormat = Add(new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 160, 160, 200);
            PhoneFormat.Items.AddRange(new object[] { "{0}7XXXXXXXX", "{962}7XXXXXXXX", "{+962}7XXXXXXXX" });
            LblFilterPhoneInitial = Label(20, 190, "Phone initials");
            FilterPhoneInitial = Add(new UITextBox { Multiline = true, Size = new Size(80, 110) }, 160, 190);
            FilterPhoneInitialInfo = Add(new UILabel { Size = new Size(210, 110) }, 250, 190);
            LblInterval = Label(10, 315);
            (LblIntervalList, IntervalListMin, LblDash1, IntervalListMax, LblSecond1) = Row(345);
            (LblIntervalNextPage, IntervalNextPageMin, LblDash2, IntervalNextPageMax, LblSecond2) = Row(375);
            (LblIntervalDetail, IntervalDetailMin, LblDash3, IntervalDetailMax, LblSecond3) = Row(405);
            LblFilterUrls = new UILabel { Location = new Point(10, 13), AutoSize = true };
            FilterUrls = new UITextBox { Location = new Point(10, 40), Size = new Size(450, 380), Multiline = true, ScrollBars = ScrollBars.Vertical };
            TabFilters.Controls.AddRange(new Control[] { LblFilterUrls, FilterUrls });
            Tab1 = new UITabControl { Location = new Point(10, 10), Size = new Size(480, 470) };
            Tab1.TabPages.AddRange(new[] { TabOptions, TabFilters });
            BtnReset = new UISymbolButton { Location = new Point(10, 490), Width = 160 };
            Controls.AddRange(new Control[] { Tab1, BtnReset });
            ClientSize = new Size(500, 525);
            Load += FrmOlxJoSetting_Load;
            PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
            BtnReset.Click += BtnReset_Click;
            IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
            FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
            foreach (UITextBox Field in new[] { Username, IntervalListMin, IntervalListMax, IntervalNextPageMin, IntervalNextPageMax,
                IntervalDetailMin, IntervalDetailMax, FilterUrls })
                Field.TextChanged += Cfg_TextChanged;
        }
    }
}

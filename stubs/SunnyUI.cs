// Stand-in for the Sunny.UI control library, which no registry here serves: only the seven types
// the plug-in names, each a plain Windows Forms control.
using System.Windows.Forms;

namespace Sunny.UI
{
	public class UIEditForm : Form { }
	public class UITabControl : TabControl { }
	public class UITextBox : TextBox { }
	public class UILabel : Label { }
	public class UISymbolButton : Button { }
	public class UICheckBox : CheckBox { }
	public class UIComboBox : ComboBox { }
}

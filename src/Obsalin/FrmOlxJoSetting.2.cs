using System.Windows.Forms;
using Sunny.UI;
using Obsalin;

namespace Obsalin
{
    public partial class FrmOlxJoSetting : UIEditForm
    {
    }
}

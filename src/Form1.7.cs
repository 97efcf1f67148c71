using System.Windows.Forms;

namespace SBPReporting
{
    public partial class Form1 : Form
    {
    }
}

using System.Windows.Forms;
namespace SpiderRates
{
    public class Form1 : Form
    {
    }
}

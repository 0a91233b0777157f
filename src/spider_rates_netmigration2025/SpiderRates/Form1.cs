/*
 * Declares an empty Windows Forms form class for the SpiderRates application.
 */
namespace SpiderRates
{
    public class Form1 : System.Windows.Forms.Form
    {
    }
}

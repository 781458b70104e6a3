/*
 * Ribbon click handlers forward to Config.activeInspectorWrapper, which must be set before a
 * click, passing a null control and a local cancel flag whose result is ignored.
 */
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;

namespace ralvario
{
    public partial class inspectorRibbon
    {
        private void Ribbon2_Load(object sender, RibbonUIEventArgs e)
        {

        }

        private void button1Click(object sender, RibbonControlEventArgs e)
        {
            bool cancel = false;
            Config.activeInspectorWrapper.insert_click(null, ref cancel);
        }

        private void button2Click(object sender, RibbonControlEventArgs e)
        {
            bool cancel = false;
            Config.activeInspectorWrapper.compress_click(null, ref cancel);
        }

    }
}

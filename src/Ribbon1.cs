/*
 * Ribbon button handlers forward each click to the active explorer wrapper: four of them pass a
 * command name to bulkprocess, and View error log calls viewlog_click.
 */
using System.Windows.Forms;

using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;

namespace ralvario
{
    public partial class Ribbon1
    {
        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
        }

        /// <summary>
        /// Each handler needs Config.activeExplorerWrapper to be set when the button is clicked;
        /// the string names the bulk operation to run.
        /// </summary>
        private void DetachClick(object sender, RibbonControlEventArgs e)
        {
            Config.activeExplorerWrapper.bulkprocess("Detach");
        }
        private void ReattachClick(object sender, RibbonControlEventArgs e)
        {
            Config.activeExplorerWrapper.bulkprocess("ReAttach");
        }

        private void CacheClick(object sender, RibbonControlEventArgs e)
        {
            Config.activeExplorerWrapper.bulkprocess("Cache");
        }
        private void ViewLogClick(object sender, RibbonControlEventArgs e)
        {
            Config.activeExplorerWrapper.viewlog_click();
        }

        /// <summary>
        /// Permanent Delete uses the same bulkprocess path with the DeleteMail command.
        /// </summary>
        private void DeleteMailClick(object sender, RibbonControlEventArgs e)
        {
            Config.activeExplorerWrapper.bulkprocess("DeleteMail");
        }    
    }
}

// Stand-in for Office's shared interop assembly (Microsoft.Office.Core): the two types the
// add-in names.
namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeLarge = 1 }

    /// A command bar button; the add-in's click handlers take one and the ribbon passes null.
    public class CommandBarButton
    {
    }
}

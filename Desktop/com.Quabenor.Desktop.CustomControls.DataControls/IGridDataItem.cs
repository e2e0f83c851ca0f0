/*
 * Declares a contract for grid items that expose an instance of that same contract.
 */
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    internal interface IGridDataItem
    {
        IGridDataItem Instance { get; }
    }
}

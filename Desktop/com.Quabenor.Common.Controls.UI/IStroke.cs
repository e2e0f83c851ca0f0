using System.Drawing;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A pen stroke: its points and the pen times at which it began and ended.
    /// </summary>
    public interface IStroke
    {
        Point[] Points { get; set; }

        ulong StartTime { get; set; }

        ulong EndTime { get; set; }

        long Duration { get; }
    }
}

/*
 * Converts Evmetix units to pixels by passing them through AFDCommon.AU2IN and scaling by the
 * destination DPI.
 */
namespace com.Quabenor.Desktop.Evmetix.Graphics
{
    using System.Drawing;
    using com.Quabenor.Desktop.API;
    using com.Quabenor.Desktop.Evmetix.Afd;
    using com.Quabenor.Desktop.Evmetix.Afd.Wrappers;

    public class Convertors
    {
        public static float AU2Pixels(int sourceEvmetixUnits, float destinationDPI)
        {
            float inch = AFDCommon.AU2IN(sourceEvmetixUnits);
            // The result is not rounded; for example, 1.5 at 96 DPI gives 144.0.
            return inch * destinationDPI;
        }

    }
}

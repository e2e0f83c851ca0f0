/*
 * Stores one pen stroke as start and end times plus an ordered array of points, with a derived
 * duration. The attributes mark each stored member as optional.
 */
using System;
using System.Drawing;

using com.Quabenor.Common.Controls.UI;


namespace com.Quabenor.Desktop.API.Notebooks
{
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("Stroke Points= {Points.Length}, Duration= {Duration}")]
    public class Stroke : IStroke
    {
        [global::com.Quabenor.Desktop.Database.Engine.Attributes.FieldDefinition(FieldType=Database.Engine.Attributes.FieldDefinitionType.Optional)]
        public ulong StartTime { get; set; }

        [global::com.Quabenor.Desktop.Database.Engine.Attributes.FieldDefinition(FieldType=Database.Engine.Attributes.FieldDefinitionType.Optional)]
        public ulong EndTime { get; set; }

        [global::com.Quabenor.Desktop.Database.Engine.Attributes.FieldDefinition(FieldType=Database.Engine.Attributes.FieldDefinitionType.Optional)]
        public Point[] Points { get; set; }

        [global::com.Quabenor.Desktop.Database.Engine.Attributes.FieldDefinition(FieldType=Database.Engine.Attributes.FieldDefinitionType.Optional)]
        public long Duration
        {
            // The subtraction is unsigned and unchecked by default: start 10 and end 40 give 30.
            // If EndTime is earlier, e.g. start 10 and end 4, the wrapped value cast to long comes
            // out as -6.
            get { return (long)(this.EndTime - this.StartTime); }
        }

        public override int GetHashCode()
        {
            // Uses only the low 32 bits of StartTime, so strokes that start at the same time share
            // a hash code.
            return (int)this.StartTime;
        }

        public Stroke()
        {
            // The empty array keeps Points.Length and the Scale loops valid before any points are
            // assigned.
            this.Points = new Point[0];
        }
    }
}

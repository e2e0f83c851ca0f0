using System;
using System.Diagnostics;
using System.Resources;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// Metric Model holds measurements on a single feature of the app
    /// </summary>
    [ Serializable ]
    [ DebuggerDisplay( "MetricModel = {ID},{Name}" ) ]
    public class MetricModel : BaseObjectModel, IModel
    {        
        /// <summary>
        /// The name of the metric
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Name { get; set; }

        /// <summary>
        /// The value of the metric
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Value { get; set; }

        /// <summary>
        /// The type of the metric value for collection purposes
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public MetricType MetricGroupType { get; set; }

        public enum MetricType
        {
             Compound = 0,
             Single = 1,
             Flag = 2,
             Value = 3
        }

        public MetricModel()
        {
        }
    }
}

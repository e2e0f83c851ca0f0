using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    /// <summary>
    /// Event data listing the models that were just written, keyed by ID.
    /// </summary>
    public class AfterUpdateEventArguments<ModelType> where ModelType : IModel
    {
        public IDictionary<Int64, ModelType> ModelsUpdated { get; internal set; }

        public ModelType GetFirstModel()
        {
            // An empty dictionary gives default(ModelType), which is null for class models;
            // otherwise the result is the first value in the dictionary's enumeration order.
            if (ModelsUpdated.Count < 1) return default(ModelType);

            var modelEnumerator = ModelsUpdated.Values.GetEnumerator();
            modelEnumerator.MoveNext();
            return modelEnumerator.Current;
        }
    }
}

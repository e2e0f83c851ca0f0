/*
 * Event data raised before an update. A handler that sets CancelUpdate to true stops the update
 * before any row is changed or saved.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    public class BeforeUpdateEventArguments<ModelType> : EventArgs where ModelType : IModel
    {
        public bool CancelUpdate { get; set; }
        public IDictionary<Int64, ModelType> ModelsToBeUpdated { get; internal set; }
    }
}

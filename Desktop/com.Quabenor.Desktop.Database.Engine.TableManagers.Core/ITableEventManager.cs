/*
 * Declares two generic delegate types that take before-update and after-update event arguments for
 * an IModel type.
 */
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    public delegate void TableAfterUpdateEvent<ModelType>(AfterUpdateEventArguments<ModelType> updateArguments) where ModelType : IModel;
    public delegate void TableBeforeUpdateEvent<ModelType>(BeforeUpdateEventArguments<ModelType> updateArguments) where ModelType : IModel;
}

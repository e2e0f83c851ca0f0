namespace com.Quabenor.Desktop.Database.Engine.Models
{
    /// <summary>
    /// Marks a class as a table model.
    /// </summary>
    public interface IModel
    {
    }
}

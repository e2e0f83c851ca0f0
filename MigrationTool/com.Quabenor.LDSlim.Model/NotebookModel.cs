namespace com.Quabenor.LDSlim.Model
{
    public class NotebookModel
    {
        public string NotebookSerialNo { get; set; }
        public string NotebookName { get; set; }
        public string FileName { get; set; }
        public string SourceID { get; set; }
        public bool IsRetired { get; set; }
    }
}

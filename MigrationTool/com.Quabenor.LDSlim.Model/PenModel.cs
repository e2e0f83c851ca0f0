namespace com.Quabenor.LDSlim.Model
{
    public class PenModel
    {
        public string PenSerialNo { get; set; }
        public string PenName { get; set; }
        public int PenType { get; set; }
        public string UserName { get; set; }
        public ulong TransferTimeStamp { get; set; }
        public long MemApps { get; set; }
        public long MemSystem { get; set; }
        public long MemTotal { get; set; }
        public long MemFiles { get; set; }
    }
}

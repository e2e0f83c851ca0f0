using System;

namespace com.Quabenor.LDSlim.Model
{
    public class SessionListModel
    {
        public string SessionGUID { get; set; }
        public string SessionName { get; set; }
        public DateTime Recorded { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public bool HasPages { get; set; }
        public bool OnPen { get; set; }
        public string PenSerial { get; set; }
    }
}

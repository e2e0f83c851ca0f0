/*
 * Event data carrying an action string and a name-value property dictionary, both set only in the
 * constructor and stored exactly as passed.
 */
using System;
using System.Collections.Generic;

namespace com.Quabenor.Desktop.CustomControls
{
    public class UrlCommandReceivedEventArgs : EventArgs
    {
        public string Action { get; private set; }
        public Dictionary<string, string> PropertyList { get; private set; }

        public UrlCommandReceivedEventArgs(string action, Dictionary<string, string>  propertyList)
        {
            Action = action;
            PropertyList = propertyList;
        }
    }
}

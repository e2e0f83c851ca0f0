using System;
using System.Text;

namespace com.Quabenor.Desktop.Evmetix.Afd
{
    using Wrappers;

    /// <summary>The info of an Evmetix document: GUID, title, author and AFD version.</summary>
    internal class DocumentInfo
    {
        public string GUID { get; private set; }

        public string Title { get; private set; }

        public string Author { get; private set; }

        public string AFDVersion { get; private set; }

        public DocumentInfo(AFDEvmetixDocumentPtr doc)
        {
            AFDDocumentInfoPtr info = AFDDocument.GetReferenceToInfo(doc);
            GUID = Get(AFDDocumentInfo.getGUID, info);
            Title = Get(AFDDocumentInfo.getTitle, info);
            Author = Get(AFDDocumentInfo.getAuthor, info);
            AFDVersion = Get(AFDDocumentInfo.getAFDVersion, info);
        }

        private static string Get(Func<AFDDocumentInfoPtr, StringBuilder, int, bool> getter, AFDDocumentInfoPtr info)
        {
            StringBuilder result = new StringBuilder(255);
            getter(info, result, result.Capacity);
            return result.ToString();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using IStroke = com.Quabenor.Common.Controls.UI.IStroke;
using com.Quabenor.Desktop.Database.Models;
using com.prilatro.gardetix.engine;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Builds the handwriting-search index files of pages with the ink-search engine, which runs only with its licence certificate.
    /// </summary>
    public class PrilaTroIndexorPlugin
    {
        public bool CanIndex()
        {
            try
            {
                using (Engine.Create(4u, 2u, PrilaTroCertificate.Bytes))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetCultureUsed()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        public void IndexPage(string indexFile, List<IStroke> strokes, SearchIndexQueueModel.SearchLevel level)
        {
            throw new NotSupportedException("The ink-search engine binding in the tree has no call that writes an index file (" + indexFile + ").");
        }
    }
}

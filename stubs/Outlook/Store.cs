// Stand-in for Microsoft Outlook: the message store, one XML file that a person can write by hand:
//   <outlook user="NAME" folder="Tasks" view="Simple List">
//     <category name="NAME" color="#RRGGBB" />
//     <task id="1" subject="" start="yyyy-MM-dd" due="yyyy-MM-dd" created="yyyy-MM-dd" owner="" categories="A;B"
//           status="InProgress" percent="0" actualwork="MINUTES" totalwork="MINUTES" mileage="" billing="" recipients="A;B" />
//     <mail to="" subject="" body="" />
//   </outlook>
// Every Save, Delete and Send writes the file back at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    internal class Store
    {
        private readonly string path;
        private readonly XDocument document;

        internal Store(string path)
        {
            this.path = Path.GetFullPath(path);
            document = XDocument.Load(this.path);
        }

        internal XElement Root { get { return document.Root; } }

        internal string StoreID { get { return path; } }

        internal IEnumerable<XElement> Tasks { get { return Root.Elements("task"); } }

        internal string NewEntryID()
        {
            return (Tasks.Select(t => (int?)t.Attribute("id") ?? 0).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        internal void Save()
        {
            document.Save(path);
        }
    }
}

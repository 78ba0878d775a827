// Stand-in for Microsoft Outlook (Microsoft.Office.Interop.Outlook): the application, its MAPI namespace
// and categories, working on a store file (see Store.cs). Outlook itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0, olTaskItem = 3 }

    public enum OlDefaultFolders { olFolderTasks = 13 }

    public enum OlTaskStatus { olTaskNotStarted = 0, olTaskInProgress = 1, olTaskComplete = 2, olTaskWaiting = 3, olTaskDeferred = 4 }

    public interface _Application
    {
        string Version { get; }
        NameSpace GetNamespace(string Type);
        object CreateItem(OlItemType ItemType);
    }

    public class Application : _Application
    {
        private readonly Store store;
        private readonly NameSpace nameSpace;

        /// <summary>Opens Outlook on the store file at storePath.</summary>
        public Application(string storePath)
        {
            store = new Store(storePath);
            nameSpace = new NameSpace(store);
        }

        /// <summary>
        /// This stub returns a fixed string, while Outlook reports the version actually installed.
        /// </summary>
        public string Version { get { return "14.0.0.0"; } }

        public NameSpace GetNamespace(string Type)
        {
            if (Type != "MAPI") throw new ArgumentException("Unknown namespace " + Type);
            return nameSpace;
        }

        public object CreateItem(OlItemType ItemType)
        {
            // Only mail items can be created in this stub, while Outlook's CreateItem makes an
            // item of any OlItemType.
            if (ItemType != OlItemType.olMailItem) throw new ArgumentException("Cannot create item of type " + ItemType);
            return new MailItem(store);
        }
    }

    public class NameSpace
    {
        private readonly Store store;

        internal NameSpace(Store store)
        {
            this.store = store;
        }

        public Recipient CurrentUser { get { return new Recipient((string)store.Root.Attribute("user")); } }

        public Categories Categories { get { return new Categories(store.Root.Elements("category")); } }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            // This stub ignores FolderType and always returns the tasks folder, unlike Outlook,
            // which returns the default folder asked for.
            return new MAPIFolder(store);
        }

        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            XElement element = store.Tasks.FirstOrDefault(t => (string)t.Attribute("id") == EntryIDItem);
            if (element == null || (EntryIDStore != null && !store.StoreID.Equals(EntryIDStore)))
                throw new System.Runtime.InteropServices.COMException("The operation failed. An object could not be found.");
            return new TaskItem(store, element);
        }
    }

    public class Categories
    {
        private readonly List<Category> items;

        internal Categories(IEnumerable<XElement> elements)
        {
            items = elements.Select(e => new Category((string)e.Attribute("name"), ColorTranslator.FromHtml((string)e.Attribute("color") ?? "#808080"))).ToList();
        }

        public int Count { get { return items.Count; } }

        /// <summary>1-based, as in Outlook.</summary>
        public Category this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }
    }

    public class Category
    {
        private readonly Color color;

        internal Category(string name, Color color)
        {
            Name = name;
            this.color = color;
        }

        public string Name { get; private set; }

        /// <summary>The category's colour blended halfway to white, as an OLE colour.</summary>
        public int CategoryGradientTopColor
        {
            get { return ColorTranslator.ToOle(Color.FromArgb((color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2)); }
        }

        public int CategoryGradientBottomColor { get { return ColorTranslator.ToOle(color); } }
    }
}

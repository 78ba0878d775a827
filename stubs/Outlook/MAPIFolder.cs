// Stand-in for Microsoft Outlook: the Tasks folder, its items (sorted, restricted, added to) and its view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public class MAPIFolder
    {
        private readonly Store store;

        internal MAPIFolder(Store store)
        {
            this.store = store;
        }

        public string Name { get { return (string)store.Root.Attribute("folder") ?? "Tasks"; } }

        public string StoreID { get { return store.StoreID; } }

        public View CurrentView { get { return new View((string)store.Root.Attribute("view") ?? "Simple List"); } }

        /// <summary>A new collection of the folder's items each time, as in Outlook.</summary>
        public Items Items { get { return new Items(store, store.Tasks.Select(t => new TaskItem(store, t)).ToList()); } }
    }

    public class View
    {
        internal View(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Items
    {
        private readonly Store store;
        private List<TaskItem> items;

        internal Items(Store store, List<TaskItem> items)
        {
            this.store = store;
            this.items = items;
        }

        public bool IncludeRecurrences { get; set; }

        public int Count { get { return items.Count; } }

        /// <summary>1-based, as in Outlook.</summary>
        public object this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }

        /// <summary>Sorts by a property given as "[Name]".</summary>
        public void Sort(string Property, object Descending)
        {
            string name = Property.Trim('[', ']');
            List<TaskItem> sorted = items.OrderBy(i => (IComparable)Value(i, name)).ToList();
            if (Convert.ToBoolean(Descending)) sorted.Reverse();
            items = sorted;
        }

        /// <summary>The items that meet a filter of the form [Property] op 'value' (op: = &lt;&gt; &lt; &gt; &lt;= &gt;=).</summary>
        public Items Restrict(string Filter)
        {
            // This stub understands only a single condition of the form [Property] op 'value'.
            // Outlook's Restrict also accepts conditions joined with And, Or and Not, as well as
            // DASL filters.
            Match m = Regex.Match(Filter, @"^\s*\[(\w+)\]\s*(<=|>=|<>|=|<|>)\s*'([^']*)'\s*$");
            if (!m.Success) throw new ArgumentException("Cannot parse condition " + Filter);
            string name = m.Groups[1].Value, op = m.Groups[2].Value, text = m.Groups[3].Value;
            return new Items(store, items.Where(i => Meets(Compare(Value(i, name), text), op)).ToList());
        }

        public object Add(object Type)
        {
            if ((OlItemType)Type != OlItemType.olTaskItem) throw new ArgumentException("The Tasks folder holds only tasks");
            return new TaskItem(store, null);
        }

        private static object Value(TaskItem item, string name)
        {
            return typeof(TaskItem).GetProperty(name).GetValue(item, null);
        }

        private static int Compare(object value, string text)
        {
            if (value is DateTime) return ((DateTime)value).CompareTo(DateTime.Parse(text, CultureInfo.InvariantCulture));
            if (value is string || value == null) return string.CompareOrdinal((string)value ?? "", text);
            return Convert.ToDouble(value).CompareTo(Convert.ToDouble(text, CultureInfo.InvariantCulture));
        }

        private static bool Meets(int c, string op)
        {
            switch (op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                default: return c >= 0;
            }
        }
    }
}

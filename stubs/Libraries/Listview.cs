// Stand-in for the program's outside Listview library (Listview.Listview.Listview and
// ColumnType), which no registry serves: a Windows Forms list view in details view on a form,
// whose sortable columns sort on a header click, as text or as dates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace Listview.Listview
{
    public class ColumnType
    {
        public readonly int NText = 0;
        public readonly int cDateTime = 1;
    }

    public class Listview : IDisposable
    {
        private ListView lv = new ListView();
        private List<bool> sortable = new List<bool>();
        private List<int> types = new List<int>();
        private bool ascending;

        public Listview(object Form, int Left, int Top, int Width, int Height)
        {
            lv.View = View.Details;
            lv.SetBounds(Left, Top, Width, Height);
            lv.ColumnClick += lv_ColumnClick;
            ((Control)Form).Controls.Add(lv);
        }

        public int Width { get { return lv.Width; } set { lv.Width = value; } }
        public int Height { get { return lv.Height; } set { lv.Height = value; } }
        public bool FullRowSelect { get { return lv.FullRowSelect; } set { lv.FullRowSelect = value; } }
        public ImageList ImageListSmall { get { return lv.SmallImageList; } set { lv.SmallImageList = value; } }

        public int RowCount
        {
            get { return lv.Items.Count; }
        }

        // Alignment: 1 left, 2 right, 3 centre.
        public void AddColumn(string Text, int Width, int Alignment, bool Sortable, int Type)
        {
            lv.Columns.Add(Text, Width, (HorizontalAlignment)(Alignment - 1));
            sortable.Add(Sortable);
            types.Add(Type);
        }

        public void AddRow(string[] Cells)
        {
            lv.Items.Add(new ListViewItem(Cells));
        }

        public void ImageIndex(int Index)
        {
            lv.Items[lv.Items.Count - 1].ImageIndex = Index;
        }

        public void RemoveAllRows()
        {
            lv.Items.Clear();
        }

        public void Dispose()
        {
            lv.Dispose();
        }

        private void lv_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!sortable[e.Column])
                return;
            ascending = !ascending;
            lv.ListViewItemSorter = new RowComparer(e.Column, types[e.Column] == new ColumnType().cDateTime, ascending);
        }

        private class RowComparer : IComparer
        {
            private int column;
            private bool dates;
            private bool ascending;

            public RowComparer(int Column, bool Dates, bool Ascending)
            {
                column = Column;
                dates = Dates;
                ascending = Ascending;
            }

            public int Compare(object x, object y)
            {
                string a = ((ListViewItem)x).SubItems[column].Text;
                string b = ((ListViewItem)y).SubItems[column].Text;
                int result = dates ? ToDate(a).CompareTo(ToDate(b)) : string.Compare(a, b, StringComparison.CurrentCulture);
                return ascending ? result : -result;
            }

            private static DateTime ToDate(string Text)
            {
                DateTime d;
                if (DateTime.TryParseExact(Text, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                    return d;
                return DateTime.MinValue;
            }
        }
    }
}

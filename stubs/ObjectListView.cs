// Stand-in for BrightIdeasSoftware.ObjectListView (not served here): a ListView that shows
// objects, one row each, a column per property named by the column's AspectName.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
	public class ObjectListView : ListView
	{
		public event EventHandler SelectionChanged;

		public object SelectedObject => SelectedItems.Count > 0 ? SelectedItems[0].Tag : null;

		public void SetObjects(IEnumerable objects)
		{
			Items.Clear();
			foreach (object item in objects)
			{
				Items.Add(new ListViewItem(Columns.Cast<OLVColumn>().Select(c => Convert.ToString(item.GetType().GetProperty(c.AspectName).GetValue(item, null))).ToArray()) { Tag = item });
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			// Raised on each index change, unlike ObjectListView, which raises it once per batch
			// of selection changes.
			SelectionChanged?.Invoke(this, e);
		}
	}

	public class OLVColumn : ColumnHeader
	{
		public string AspectName { get; set; }
	}
}

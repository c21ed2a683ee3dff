using Android.Views;
using Android.Widget;

namespace Base.Droid.FormEntity
{
    /// <summary>
    /// A DataListView row holding any view; a check box or radio button row shows the selection
    /// as its checked state.
    /// </summary>
    public class DataListRowEntity : IDataListRow
    {
        public View Control { get; set; }

        public DataListItemStatus Status { get; set; }

        public DataListRowEntity()
        {
        }

        public void Refresh()
        {
            var compoundButton = Control as CompoundButton;
            if (compoundButton != null)
            {
                compoundButton.Checked = Status == DataListItemStatus.Selected;
            }
        }
    }
}

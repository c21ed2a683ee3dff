using Android.Views;

namespace Base.Droid.FormEntity
{
    /// <summary>
    /// One row of a DataListView: the view shown for the row and its selection state.
    /// </summary>
    public interface IDataListRow
    {
        View Control { get; set; }

        DataListItemStatus Status { get; set; }

        /// <summary>
        /// Shows the current Status on the row's view.
        /// </summary>
        void Refresh();
    }
}

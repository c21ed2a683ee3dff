namespace Base.Droid.FormEntity
{
    /// <summary>
    /// Selection state of one row of a DataListView.
    /// </summary>
    public enum DataListItemStatus
    {
        Normal, Selected,
    }
}

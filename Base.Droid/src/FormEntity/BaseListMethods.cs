namespace Base.Droid.FormEntity
{
    public static class BaseListMethods
    {
        /// <summary>
        /// A new row starts unselected and without a view; the caller sets Control.
        /// </summary>
        public static DataListRowEntity InitRow()
        {
            return new DataListRowEntity()
            {
                Status = DataListItemStatus.Normal
            };
        }
    }
}

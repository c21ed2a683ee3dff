namespace Services.Pcl.Locales
{
    /// <summary>
    /// Messages the services' callers show as they are.
    /// </summary>
    public static class ResourceValue
    {
        public const string ThisPositionCannotBeEdited = "This position cannot be edited; only points defined by keying in can be.";
    }
}

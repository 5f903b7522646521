namespace Localization
{
    /// <summary>
    /// Values are implicit, from 0 to 3. Reordering changes the number each name maps to.
    /// </summary>
    public enum WorkshopMessagesFields
    {
        WorkshopTitle,
        UploadImage,
        Less1Mb,
        ItemExists
    }
}

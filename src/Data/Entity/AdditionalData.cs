namespace DalriRa.Data.Entity
{
    /// <summary>
    /// One key of a notification's additional data, such as "product" and its id.
    /// </summary>
    public class AdditionalData
    {
        public string Type { get; set; }

        public string Value { get; set; }
    }
}

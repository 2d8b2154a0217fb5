namespace galrarix.Library.MetaData
{
    /// <summary>
    /// The default data types given to new and untyped fields.
    /// </summary>
    public static class Type
    {
        public const galrarix.Schema.Field.CalDataType Unknown = galrarix.Schema.Field.CalDataType.None;
        public const galrarix.Schema.Field.CalDataType CalString = galrarix.Schema.Field.CalDataType.String;
        public const galrarix.Schema.Field.CalDataType CalImage = galrarix.Schema.Field.CalDataType.BinaryPicture;
        public const galrarix.Schema.Field.SqlDataType SqlString = galrarix.Schema.Field.SqlDataType.VarChar;
    }
}

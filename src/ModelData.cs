namespace ModelData
{
    /// <summary>
    /// The kind of an ISO 8583 field's value. GetFixedValue pads the alphanumeric kinds with
    /// spaces on the right and Numeric with zeros on the left.
    /// </summary>
    public enum FieldType
    {
        Numeric,
        Alphanumeric,
        Pro_Alphanumeric,
        Pro_XX_Alphanumeric
    }
}

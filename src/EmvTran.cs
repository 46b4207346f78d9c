using System;
using ModelData;

namespace EmvTran
{
    /// <summary>
    /// One field of an ISO 8583 message: its kind, its width and the value the caller fills.
    /// </summary>
    [Serializable]
    public class Field
    {
        public FieldType type;
        public int maxSize;
        public string value = "";

        public Field(FieldType type, int maxSize)
        {
            this.type = type;
            this.maxSize = maxSize;
        }
    }

    /// <summary>
    /// Field 7: transmission date (MMDD) and time (hhmmss).
    /// </summary>
    [Serializable]
    public class clsTransDateTime
    {
        public Field transDate = new Field(FieldType.Numeric, 4);
        public Field transTime = new Field(FieldType.Numeric, 6);
    }

    /// <summary>
    /// Field 11: the system trace number, made of file number, terminal number and terminal
    /// sequence.
    /// </summary>
    [Serializable]
    public class clsSystemTraceNo
    {
        public Field fileNo = new Field(FieldType.Numeric, 2);
        public Field termNo = new Field(FieldType.Numeric, 3);
        public Field termSeq = new Field(FieldType.Numeric, 3);
    }

    /// <summary>
    /// Field 57: credit terms and the numbers of payments.
    /// </summary>
    [Serializable]
    public class clsCreditTerms
    {
        public Field CreditTerms = new Field(FieldType.Numeric, 1);
        public Field noPayments = new Field(FieldType.Numeric, 2);
        public Field creditNoPayments = new Field(FieldType.Numeric, 2);
    }

    /// <summary>
    /// A parsed ISO 8583 message: the fields TransModel reads, each created with its type and
    /// width. The caller fills each value.
    /// </summary>
    [Serializable]
    public class clsISO
    {
        public Field pan_02;
        public Field transAmount_04;
        public clsTransDateTime transDateTime_07;
        public clsSystemTraceNo systemTraceNo_11;
        public clsCreditTerms creditTerms_57;
        public Field addendum1Settl_104;
        public Field addendum1_111;
        public Field addendum2_113;

        public clsISO()
        {
            pan_02              = new Field(FieldType.Numeric, 19);
            transAmount_04      = new Field(FieldType.Numeric, 12);
            transDateTime_07    = new clsTransDateTime();
            systemTraceNo_11    = new clsSystemTraceNo();
            creditTerms_57      = new clsCreditTerms();
            addendum1Settl_104  = new Field(FieldType.Pro_Alphanumeric, 999);
            addendum1_111       = new Field(FieldType.Pro_Alphanumeric, 999);
            addendum2_113       = new Field(FieldType.Pro_Alphanumeric, 999);
        }
    }
}

/*
 * Holds serializable record types for downloaded files, fixed-width card and hash records, session
 * statistics and printed reports, plus a wrapper that formats fields of an EmvTran.clsISO message
 * for print. Statistics build top-down: StatisInfo.SetSolek parses one transaction, adds it to the
 * session's debit or credit totals, then finds or appends a RepeatSolek for the solek number. That
 * RepeatSolek finds or appends a RepeatByCurrency and adds the same amount there, so totals at
 * every level stay in step. GetStatisFixedList then realigns many sessions onto one sorted solek
 * index. Amounts are parsed as integers and divided by 100 into decimals at each level.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TransModel
{
    [Serializable]
    public class DownloadInfo : IComparable<DownloadInfo>
    {
        public DateTime DownloadTime { get; set; }
        public string FileName { get; set; }
        public string ManufID { get; set; }
        public string Model { get; set; }
        public string FileVersion { get; set; }
        public long FileLen { get; set; }
        public string FVV { get; set; }
        public int FvvType { get; set; }

        #region IComparable<DownloadInfo> Members

        /// <summary>
        /// Works as an equality test, not an ordering: it returns 0 only when all eight properties
        /// match and 1 otherwise. Other being null, or any string property being null, throws
        /// inside the try and also ends in 1. It never returns a negative value.
        /// </summary>
        public int CompareTo(DownloadInfo other)
        {
            try
            {
                // String properties go through string.CompareTo, which compares by the current
                // culture rather than ordinally.
                if (DownloadTime.CompareTo(other.DownloadTime) == 0 &&
                    FileName.CompareTo(other.FileName) == 0 &&
                    ManufID.CompareTo(other.ManufID) == 0 &&
                    Model.CompareTo(other.Model) == 0 &&
                    FileVersion.CompareTo(other.FileVersion) == 0 &&
                    FileLen.CompareTo(other.FileLen) == 0 &&
                    FVV.CompareTo(other.FVV) == 0 &&
                    FvvType.CompareTo(other.FvvType) == 0)
                        return 0;
            }
            catch
            {
            }
            return 1;
        }
        #endregion


        /// <summary>
        /// Sets every string to empty and the time to DateTime.MinValue, so a default instance has
        /// no null field for CompareTo to hit.
        /// </summary>
        public DownloadInfo()
        {
            DownloadTime = DateTime.MinValue;
            FileName		= "";
            ManufID			= "";
            Model			= "";
            FileVersion		= "";
            FileLen			= 0;
            FVV				= "";
            FvvType			= 0;
        }

        public DownloadInfo(string fileName, string manufId, string model, string version,
            long fileLen, string fvv, int fvvType)
        {
            // The time comes from the local clock at construction, so two records built from the
            // same arguments at different moments compare as unequal.
            DownloadTime = DateTime.Now;
            FileName		= fileName;
            ManufID			= manufId;
            Model			= model;
            FileVersion		= version;
            FileLen			= fileLen;
            FVV				= fvv;
            FvvType			= fvvType;
        }
    }

    /// <summary>
    /// Wraps an EmvTran.clsISO message and turns its fields into display text: a masked card
    /// number, a decimal amount, joined date and time, a padded trace number and joined addendum
    /// texts. Only PAN_02 checks isoObj and its field for null. The other getters need isoObj and
    /// the fields they read to be set, or they throw.
    /// </summary>
    [Serializable]
    public class ISO8583Addition
    {
        public EmvTran.clsISO isoObj;
        public ISO8583Addition(EmvTran.clsISO iso_obj)
        {
            isoObj = iso_obj;
        }

        ///-----------------------------------------------------
        /// <summary>
        /// return value for print
        /// </summary>
        /// <param name="fld"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetFixedValue(EmvTran.Field fld, string value = "")
        {
            // The field type picks the padding: the three alphanumeric types pad with spaces on
            // the right, and every other type pads with zeros on the left. With maxSize 0 or less,
            // the text is returned unchanged.
            char paddingChar;

            if (fld.type == ModelData.FieldType.Alphanumeric ||
                fld.type == ModelData.FieldType.Pro_XX_Alphanumeric ||
                fld.type == ModelData.FieldType.Pro_Alphanumeric)
            {
                paddingChar = ' ';
            }
            else
            {
                paddingChar = '0';
            }

            // A null or empty value argument falls back to the field's own value, so a caller
            // cannot force an empty result through this parameter.
            string resValue = string.IsNullOrEmpty(value) ? fld.value : value;

            if (fld.maxSize > 0)
            {
                if (resValue.Length > fld.maxSize)
                {
                    // Keeps the rightmost maxSize characters and drops the left end. Example:
                    // 1234567 with maxSize 4 becomes 4567.
                    resValue = resValue.Substring(resValue.Length - fld.maxSize, fld.maxSize);
                }

                // Example: a numeric field holding 42 with maxSize 6 gives 000042. A text field
                // holding AB gives AB followed by four spaces.
                if (paddingChar == ' ')
                {
                    resValue = resValue.PadRight(fld.maxSize);
                }
                else
                {
                    resValue = resValue.PadLeft(fld.maxSize, paddingChar);
                }
            }

            return resValue;
        }

        ///-----------------------------------------------------
        public string PAN_02
        {
            // Returns empty when the wrapper, the field or its value is missing, so printing a
            // message without a card number does not throw.
            get
            {
                if (isoObj == null) {
                    return "";
				}
				
				if (isoObj.pan_02 == null) {
                    return "";
				}
				
				if (string.IsNullOrEmpty(isoObj.pan_02.value)) {
                    return "";
                }

                string res = isoObj.pan_02.value;
                // Numbers of 5 to 11 characters show only their last four. Example: 123456789
                // becomes *****6789. Four characters or fewer fall through both branches and are
                // returned as they are.
                if (res.Length <= 11 && res.Length > 4)
                {
                    res = "".PadLeft(res.Length - 4, '*') + res.Substring(res.Length - 4, 4);
                }
                else if (res.Length > 11)
                {
                    // Keeps the first six and last four digits and stars out the middle. Example:
                    // a 16-digit PAN keeps 6 + 4 digits with 6 stars between.
                    res = res.Substring(0, 6) + "".PadLeft(res.Length - 10, '*') + res.Substring(res.Length - 4, 4);
                }

                return res;
            }
        }

        ///-----------------------------------------------------
        public decimal TransAmount_04
        {
            get
            {
                // Reads the text as an integer count of hundredths. Example: 001250 parses to 1250
                // and returns 12.50. long.Parse throws on null, empty or non-numeric text and on
                // values beyond the long range.
                return (decimal)long.Parse(isoObj.transAmount_04.value) / 100;
            }
        }

        ///-----------------------------------------------------
        public string TransDateTime_07
        {
            get
            {
                // Pads the date to four characters and the time to eight, giving twelve characters
                // when neither part is longer. Example: date 315 and time 93000 give 031500093000.
                return isoObj.transDateTime_07.transDate.value.PadLeft(4, '0') +
                    isoObj.transDateTime_07.transTime.value.PadLeft(8, '0');
            }
        }

        ///-----------------------------------------------------
        public string SystemTraceNo
        {
            get
            {
                // Each of the three trace-number parts goes through GetFixedValue with no override
                // value, so each is cut or padded to its own maxSize before joining.
                return string.Concat(GetFixedValue(isoObj.systemTraceNo_11.fileNo), 
                    GetFixedValue(isoObj.systemTraceNo_11.termNo),
                    GetFixedValue(isoObj.systemTraceNo_11.termSeq));
            }
        }

        ///-----------------------------------------------------
        public string AddendumValue
        {
            get
            {
                // Joins the trimmed texts of the 104, 111 and 113 addendum fields in that order.
                // The comma-space goes in only when res already holds text. Example: an empty 104,
                // a 111 of "A " and a 113 of "B" give "A, B".
                string res = "";

                if (!string.IsNullOrEmpty(isoObj.addendum1Settl_104.value))
                {
                    res += isoObj.addendum1Settl_104.value.Trim();
                }

                if (!string.IsNullOrEmpty(isoObj.addendum1_111.value))
                {
                    if (!string.IsNullOrEmpty(res))
                    {
                        res += ", ";
                    }
                    res += isoObj.addendum1_111.value.Trim();
                }

                if (!string.IsNullOrEmpty(isoObj.addendum2_113.value))
                {
                    if (!string.IsNullOrEmpty(res))
                    {
                        res += ", ";
                    }
                    res += isoObj.addendum2_113.value.Trim();
                }

                return res;
            }
        }

        ///-----------------------------------------------------
        public string GetTagBValueFromString(string s)
        {
            // Walks s as a chain of elements. Each element is a two-character tag, a two-digit
            // decimal length, then that many data characters. Only the data of B0 and B2 elements
            // is kept, joined by comma-space. Example: B003abcC102xyB201z gives "abc, z", because
            // the C1 element is skipped.
            string tagCode = "", tagCodeB0B2Res = "";
            int tagLen = 0;

            if (string.IsNullOrEmpty(s) || s.Length < 4)
            {
                return "";
            }

            string tagBValue = s;
            // The loop needs more than four characters, so input of exactly four characters
            // returns empty. A last element with zero-length data is never read either.
            while (!string.IsNullOrEmpty(tagBValue) && tagBValue.Length > 4)
            {
                tagCode = tagBValue.Substring(0, 2);

                // A length that is not a number stops the scan. Data collected before that point
                // is still returned.
                if (!int.TryParse(tagBValue.Substring(2, 2), out tagLen))
                {
                    break;
                }

                // A declared length longer than what remains also stops the scan, rather than
                // reading past the end.
                if (tagBValue.Length < (4 + tagLen))
                {
                    break;
                }

                // check if B0/B2
                if (tagCode == "B0" || tagCode == "B2")
                {
                    if (tagCodeB0B2Res != "") tagCodeB0B2Res += ", ";
                    tagCodeB0B2Res += tagBValue.Substring(4, tagLen);
                }

                // move to next element
                tagBValue = tagBValue.Substring(4 + tagLen, tagBValue.Length - (4 + tagLen));
            }

            if (tagCodeB0B2Res != "")
            {
                return tagCodeB0B2Res;
            }

            return "";
        }

        ///-----------------------------------------------------
        public string AddendumValue_B0B2
        {
            get
            {
                // Reads the same three fields as AddendumValue, but each field adds only its B0
                // and B2 data. Example: 104 holding B003abc, 111 with no B0 or B2 element and 113
                // holding B201z give "abc, z".
                string res = "";

                if (!string.IsNullOrEmpty(isoObj.addendum1Settl_104.value))
                {
                    // Each addendum is parsed on its own. The ", " separator goes in only between
                    // two non-empty tag values.
                    res = GetTagBValueFromString(isoObj.addendum1Settl_104.value.Trim());
                }

                if (!string.IsNullOrEmpty(isoObj.addendum1_111.value))
                {
                    string tagValue = GetTagBValueFromString(isoObj.addendum1_111.value.Trim());
                    if (!string.IsNullOrEmpty(res) && !string.IsNullOrEmpty(tagValue))
                    {
                        res += ", ";
                    }
                    res += tagValue;
                }

                if (!string.IsNullOrEmpty(isoObj.addendum2_113.value))
                {
                    string tagValue = GetTagBValueFromString(isoObj.addendum2_113.value.Trim());
                    if (!string.IsNullOrEmpty(res) && !string.IsNullOrEmpty(tagValue))
                    {
                        res += ", ";
                    }
                    res += tagValue;
                }

                return res;
            }
        }

        ///-----------------------------------------------------
        public string NoPayment
        {
            get
            {
                // The credit-terms code picks the count. Code 8 reads noPayments and adds one.
                // Code 6 reads creditNoPayments unchanged. Any other code returns empty. Example:
                // code 8 with noPayments 03 returns 4.
                string retValue = "";
                int addValue = 0;

                if (isoObj.creditTerms_57.CreditTerms.value == "8")
                {
                    retValue = isoObj.creditTerms_57.noPayments.value;
                    addValue = 1;
                }

                if (isoObj.creditTerms_57.CreditTerms.value == "6")
                {
                    retValue = isoObj.creditTerms_57.creditNoPayments.value;
                }

                if (!string.IsNullOrEmpty(retValue))
                {
                    int retIntValue = 0;
                    // Text that does not parse as an int also returns empty instead of throwing.
                    if (int.TryParse(retValue, out retIntValue))
                    {
                        return (retIntValue + addValue).ToString();
                    }
                }

                return "";
            }
        }
    }

    /// <summary>
    /// NegInfo.
    /// </summary>
    public class NegInfo
    {
        /// <summary>
        /// Number of leading characters both buffer constructors take as the card number. It is a
        /// mutable static, so assigning it changes what every later construction reads.
        /// </summary>
        public static int CARD_LEN = 19;


        public string m_CardNumber;
        public int m_Neg;
        /// <summary>
        /// Both buffer constructors set this to false. IsWriteToFile reads and writes it.
        /// </summary>
        public bool m_bWriteToFile;
        


        public char[] FileBuffer;

        public NegInfo()
        {
        }
        
        /// <summary>
        /// Expects CARD_LEN card characters, with a digit in the last byte. The card part comes
        /// from the UTF-8 decoding of the whole buffer, which must yield at least CARD_LEN
        /// characters or Substring throws. FileBuffer stays null with this constructor.
        /// </summary>
        public NegInfo(byte[] buffer)
        {
            m_CardNumber	= System.Text.Encoding.UTF8.GetString(buffer).Substring(0, CARD_LEN);
            // The last byte is an ASCII digit, converted as the char constructor does.
            m_Neg			= buffer[buffer.Length - 1] - '0';
            m_bWriteToFile	= false;
        }
        
        public NegInfo(char[] buffer)
        {
            // Keeps the caller's array itself, not a copy, so later writes to that array show
            // through FileBuffer. Example: a last char of '7' sets m_Neg to 7.
            FileBuffer		= buffer;
            m_CardNumber	= new string( buffer, 0, CARD_LEN);
            m_Neg			= buffer[buffer.Length-1] - '0';
            m_bWriteToFile	= false;
        }
        
        public string CardNumber
        {
            get{return m_CardNumber;}
        }

        public bool IsWriteToFile
        {
            get { return m_bWriteToFile; }
            set { m_bWriteToFile = value;}
        }

        /// <summary>
        /// Rebuilds the record text as the card number followed by m_Neg. This matches the buffer
        /// layout only while m_Neg is a single digit from 0 to 9.
        /// </summary>
        public override string ToString()
        {
            return m_CardNumber + m_Neg;
        }
    }

    [Serializable]
    public class NegHashInfo
    {
        /// <summary>
        /// Byte length of the card hash. Each record is HASH_LEN hash bytes followed by one
        /// trailing byte.
        /// </summary>
        public static int HASH_LEN = 32;

        /// <summary>
        /// A parameterless instance gets a zeroed array here. The buffer constructor copies into
        /// this array rather than replacing it.
        /// </summary>
        public byte[] m_CardHash	= new byte[HASH_LEN];
        public byte   m_Neg;
        public bool   m_bWriteToFile;
        public byte[] FileBuffer = new byte[HASH_LEN+1];

        public NegHashInfo()
        {
        }
        
        public NegHashInfo(byte[] buffer)
        {
            // Copying gives m_CardHash its own storage, while FileBuffer below is replaced by the
            // caller's buffer itself. Array.Copy throws if buffer is shorter than HASH_LEN.
            Array.Copy(buffer, m_CardHash, HASH_LEN);
            // Unlike NegInfo, the last byte is kept raw, with no digit conversion.
            m_Neg		= buffer[buffer.Length-1];
            FileBuffer	= buffer;
            m_bWriteToFile	= false;
        }

        /// <summary>
        /// Record size: with HASH_LEN at 32, this gives 33.
        /// </summary>
        public static int GetLength()
        {
            return HASH_LEN + 1;
        }

        /// <summary>
        /// Returns the hash array itself, so writes through it change this record.
        /// </summary>
        public byte[] CardNumber
        {
            get{return m_CardHash;}
        }

        public bool IsWriteToFile
        {
            get { return m_bWriteToFile; }
            set { m_bWriteToFile = value;}
        }

    }

    /// <summary>
    /// Session totals: overall debit and credit counts and sums, plus a breakdown per solek in
    /// repeatSolekSums. SetSolek keeps the breakdown in step with the totals.
    /// </summary>
    [Serializable]
    public class StatisInfo : IComparable<StatisInfo>
    {
        public DateTime Date { get; set; }
        public long SessionNumber { get; set; }
        public int FileNumber { get; set; }
        public DateTime FileOpenDate { get; set; }
        public string BackupFileName { get; set; }
        public int DebitNumRecs { get; set; }
        public decimal DebitSums { get; set; }
        public int CreditNumRecs { get; set; }
        public decimal CreditSums { get; set; }
        public RepeatSolek[] repeatSolekSums { get; set; }
        public string ErrText { get; set; }

        #region IComparable<StatisInfo> Members

        /// <summary>
        /// Returns 0 only when the nine listed values all match, and 1 otherwise. repeatSolekSums
        /// and ErrText are not compared, so sessions with equal totals but different breakdowns
        /// compare as equal.
        /// </summary>
        public int CompareTo(StatisInfo other)
        {
            try
            {
                if (Date.CompareTo(other.Date) == 0 &&
                    SessionNumber.CompareTo(other.SessionNumber) == 0 &&
                    FileNumber.CompareTo(other.FileNumber) == 0 &&
                    FileOpenDate.CompareTo(other.FileOpenDate) == 0 &&
                    BackupFileName.CompareTo(other.BackupFileName) == 0 &&
                    DebitNumRecs.CompareTo(other.DebitNumRecs) == 0 &&
                    DebitSums.CompareTo(other.DebitSums) == 0 &&
                    CreditNumRecs.CompareTo(other.CreditNumRecs) == 0 &&
                    CreditSums.CompareTo(other.CreditSums) == 0)                    
                    return 0;
            }
            catch
            {
            }
            return 1;
        }
        #endregion


        /// <summary>
        /// Starts with zero totals and an empty, non-null solek array, so SetSolek and
        /// GetStatisFixedList can enumerate it right away.
        /// </summary>
        public StatisInfo()
		{
			Date			= DateTime.MinValue;
			FileOpenDate	= DateTime.MinValue;
			FileNumber		= 0;
			BackupFileName	= "";
			DebitNumRecs	= 0;
			DebitSums		= 0;
			CreditNumRecs	= 0;
			CreditSums		= 0;
            repeatSolekSums = new RepeatSolek[0];
        }

        /// <summary>
        /// BackupFileName stays null here, so CompareTo on such an instance returns 1 until
        /// BackupFileName is set.
        /// </summary>
        public StatisInfo(int fileNumber, DateTime fileOpenDate)
        {
            Date = DateTime.Now;
            SessionNumber = 0;
            FileNumber = fileNumber;
            FileOpenDate = fileOpenDate;
            repeatSolekSums = new RepeatSolek[0];
        }

        public void SetSolek(int solek, string currency, string typeTran, string amount, string mtiCode)
        {
            // Records one transaction. typeTran, mtiCode and amount are converted, and any failure
            // leaves 0. A type of 0, whether parsed or failed, drops the transaction before
            // anything is counted. A bad amount still counts the record, with a sum of zero.
            RepeatSolek repeatSolek = null;
            int trType = 0;
            long amountOfTran = 0;
            int mtiType = 0;

            try
            {
                trType = Convert.ToInt32(typeTran);
            }
            catch { } // Do nothing

            try
            {
                mtiType = Convert.ToInt32(mtiCode);
            }
            catch { } // Do nothing

            if (trType == 0)
            {
                return;
            }

            try
            {
                amountOfTran = Convert.ToInt64(amount);
            }
            catch { } // Do nothing

            // Find repeatSolek
            foreach (RepeatSolek repSol in this.repeatSolekSums)
            {
                if (solek == repSol.Solek)
                {
                    repeatSolek = repSol;
                    break;
                }
            }
            // if not - create new
            if (repeatSolek == null)
            {
                // Grows the array by one and appends, so soleks stay in first-seen order. Sorting
                // happens only in GetStatisFixedList.
                repeatSolek = new RepeatSolek(solek);
                RepeatSolek[] arrayRepSol = new RepeatSolek[this.repeatSolekSums.Length + 1];
                System.Array.Copy(this.repeatSolekSums, 0, arrayRepSol, 0, this.repeatSolekSums.Length);
                this.repeatSolekSums = arrayRepSol;
                this.repeatSolekSums[this.repeatSolekSums.Length - 1] = repeatSolek;
            }

            // Set sums and num
            bool isDebit = ( trType < 53 && mtiType != 520) ||
                           ( trType >= 53 && mtiType == 520);

            // Types below 53 are debit unless the MTI is 520, and types 53 and up are debit only
            // when the MTI is 520. Example: type 1 with MTI 200 is debit, and type 60 with MTI 200
            // is credit. The same side and raw amount are then passed down to the currency entry.
            if (isDebit)
            {
                // Example: an amount of 1250 adds 12.50 to the sum and one to the count.
                DebitSums += ((decimal)amountOfTran) / 100;
                DebitNumRecs++;
            }
            else
            {
                CreditSums += ((decimal)amountOfTran) / 100;
                CreditNumRecs++;
            }

            // Set Debit/Credit
            repeatSolek.SetByCurrency(currency, isDebit, amountOfTran);
        }

        /// <summary>
        /// Returns shallow copies of the sessions, with each repeatSolekSums laid onto one shared
        /// ascending solek index, and fills solekList with that index. A slot is null where a
        /// session has no entry for that solek. Example: sessions with soleks [5, 2] and [3] give
        /// solekList [2, 3, 5] and arrays [2, null, 5] and [null, 3, null].
        /// </summary>
        public static List<StatisInfo> GetStatisFixedList(List<StatisInfo> statisList, ref List<int> solekList)
        {
            // Build all soleks list
            List<StatisInfo> newList = new List<StatisInfo>();

            // A null list is replaced with a new one that reaches the caller through ref. An
            // existing list is cleared and reused.
            if (solekList == null)
            {
                solekList = new List<int>();
            }
            else
            {
                solekList.Clear();
            }

            foreach (StatisInfo statis in statisList)
            {
                foreach(RepeatSolek solekEl in statis.repeatSolekSums)
                {
                    // The Exists check keeps each solek once, however many sessions hold it.
                    if (!solekList.Exists(delegate(int e) { return (e == solekEl.Solek); }))
                    {
                        solekList.Add(solekEl.Solek);
                    }
                }             
                
            }

            solekList.Sort();

            foreach(StatisInfo statis in statisList)
            {   
                // MemberwiseClone copies shallowly, so the clone shares every reference field
                // except the array replaced next. The RepeatSolek objects placed in it are shared
                // with the input.
                StatisInfo newStatis = (StatisInfo)statis.MemberwiseClone();
                newStatis.repeatSolekSums = new RepeatSolek[solekList.Count];
                foreach (RepeatSolek solEl in statis.repeatSolekSums)
                {
                    // IndexOf finds the solek because the first pass added every solek of every
                    // session.
                    int index = solekList.IndexOf(solEl.Solek);
                    newStatis.repeatSolekSums[index] = solEl;
                }


                newList.Add(newStatis);
            }

            return newList;
        }

    }

    /// <summary>
    /// Per-solek totals. The four debit and credit values are not stored but summed over
    /// repeatByCurrencySums on each read.
    /// </summary>
    [Serializable]
    public class RepeatSolek : IComparable<RepeatSolek>
    {
        public RepeatByCurrency[] repeatByCurrencySums;

        public int Solek { get; set; }
        /// <summary>
        /// Enumerating a null repeatByCurrencySums throws. The parameterless constructor leaves it
        /// null until List is set.
        /// </summary>
        public int DebitNumRecs
        {
            get
            {
                int sum = 0;
                foreach (RepeatByCurrency cur in repeatByCurrencySums)
                {
                    sum += cur.DebitNumRecs;
                }
                return sum;                        
            }
        }
        public decimal DebitSums 
        {
            get
            {
                decimal sum = 0;
                foreach (RepeatByCurrency cur in repeatByCurrencySums)
                {
                    sum += cur.DebitSums;
                }
                return sum;
            }
        }
        public int CreditNumRecs
        {
            get
            {
                int sum = 0;
                foreach (RepeatByCurrency cur in repeatByCurrencySums)
                {
                    sum += cur.CreditNumRecs;
                }
                return sum;
            }
        }
        public decimal CreditSums
        {
            get
            {
                decimal sum = 0;
                foreach (RepeatByCurrency cur in repeatByCurrencySums)
                {
                    sum += cur.CreditSums;
                }
                return sum;
            }
        }

        /// <summary>
        /// Exposes the same array as repeatByCurrencySums. Setting it replaces the array that the
        /// totals are summed over.
        /// </summary>
        public RepeatByCurrency[] List
        {
            get
            {
                return repeatByCurrencySums;
            }
            set
            {
                repeatByCurrencySums = value;
            }
        }

        #region IComparable<RepeatSolek> Members
        /// <summary>
        /// Matches on Solek alone. Any difference, or a null other, gives 1.
        /// </summary>
        public int CompareTo(RepeatSolek other)
        {
            try
            {
                if (Solek.CompareTo(other.Solek) == 0)                   
                    return 0;
            }
            catch
            {
            }
            return 1;
        }
        #endregion

        public RepeatSolek()
        {
        }

        public RepeatSolek(int solek)
        {
            Solek = solek;
            repeatByCurrencySums = new RepeatByCurrency[0];
        }

        /// <summary>
        /// Finds the currency entry by ordinal string equality and appends a new entry the first
        /// time a currency appears, then adds the amount to it. The array grows by one per new
        /// currency and keeps first-seen order.
        /// </summary>
        public void SetByCurrency(string currency, bool isDebit, long amountOfTran)
        {
            RepeatByCurrency repeatByCurrency = null;

            // Find by currency
            foreach (RepeatByCurrency repBC in this.repeatByCurrencySums)
            {
                if (currency == repBC.Currency)
                {
                    repeatByCurrency = repBC;
                    break;
                }
            }
            // if not - create new
            if (repeatByCurrency == null)
            {
                repeatByCurrency = new RepeatByCurrency(currency);
                RepeatByCurrency[] arrayRepBC = new RepeatByCurrency[this.repeatByCurrencySums.Length + 1];
                System.Array.Copy(this.repeatByCurrencySums, 0, arrayRepBC, 0, this.repeatByCurrencySums.Length);
                this.repeatByCurrencySums = arrayRepBC;
                this.repeatByCurrencySums[this.repeatByCurrencySums.Length - 1] = repeatByCurrency;
            }

            // Set sums and num
            repeatByCurrency.SetSumsByCurrency(isDebit, amountOfTran);
        }
    }

    /// <summary>
    /// One currency's counters under one solek. They are changed only by SetSumsByCurrency or by
    /// direct field writes.
    /// </summary>
    [Serializable]
    public class RepeatByCurrency : IComparable<RepeatByCurrency>
    {
        public string  Currency;
        public int     DebitNumRecs;
        public decimal DebitSums;
        public int     CreditNumRecs;
        public decimal CreditSums;


        #region IComparable<RepeatByCurrency> Members
        /// <summary>
        /// Returns 0 only when the currency and all four counters match. A null Currency or a null
        /// other gives 1.
        /// </summary>
        public int CompareTo(RepeatByCurrency other)
        {
            try
            {
                if (Currency.CompareTo(other.Currency) == 0 &&
                    DebitNumRecs.CompareTo(other.DebitNumRecs) == 0 &&
                    DebitSums.CompareTo(other.DebitSums) == 0 &&
                    CreditSums.CompareTo(other.CreditSums) == 0 &&
                    CreditNumRecs.CompareTo(other.CreditNumRecs) == 0) 
                   
                    return 0;
            }
            catch
            {
            }
            return 1;
        }
        #endregion
        public RepeatByCurrency()
        {

        }

        public RepeatByCurrency(string currency)
        {
            Currency = currency;
        }

        /// <summary>
        /// Uses the same debit and credit split as StatisInfo. Example: 250 adds 2.50 and raises
        /// the matching count by one.
        /// </summary>
        public void SetSumsByCurrency(bool isDebit, long amountOfTran)
        {
            if (isDebit)
            {
                DebitSums += ((decimal)amountOfTran) / 100;
                DebitNumRecs++;
            }
            else
            {
                CreditSums += ((decimal)amountOfTran) / 100;
                CreditNumRecs++;
            }

        }
    }

    /// <summary>
    /// Holds a report twice: originalData with each &lt;!&gt; marker turned into a newline, and
    /// data with each non-empty line passed through
    /// PRUtility.Helper.IsContainDigitsHebReversConverter. LEN_ROW ends as the longest line's
    /// length.
    /// </summary>
    [Serializable]
    public class TransReport
    {
        public string data;
        public string originalData;
        public int LEN_ROW;

        public TransReport(string dataReport)
        {
            // The markers must be replaced first, because PrepareHebFinalReport splits on
            // Environment.NewLine. A null dataReport throws here.
            originalData = dataReport.Replace("<!>", Environment.NewLine);
            data = PrepareHebFinalReport(originalData);
        }

        ///-----------------------------------------------------
        /// <summary>
        /// find the string with maximum length in HEB text
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string PrepareHebFinalReport(string s)
        {
            // LEN_ROW is measured on the lines before conversion, and empty lines count as length
            // zero. Empty lines are dropped from the result, and every kept line, the last one
            // included, is followed by a newline. Example: a<!><!>b yields the converted a and b
            // lines, each followed by a newline.
            string res = s;
            string[] arrString = res.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            res = "";

            foreach(string curStr in arrString)
            {
                if (curStr.Length > LEN_ROW)
                {
                    LEN_ROW = curStr.Length;
                }

                if (curStr.Length > 0)
                {
                    res += PRUtility.Helper.IsContainDigitsHebReversConverter(curStr) + Environment.NewLine;
                }
            }

            return res;
        }
    }
}

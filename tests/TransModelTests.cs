/*
 * Checks TransModel's behaviour through xUnit facts and theories, each built on fresh objects.
 * Each test fills only the clsISO fields it needs before wrapping the message in ISO8583Addition.
 * Where a result is derived, the expected values serve as worked examples. The tests cover card
 * masking, fixed-width padding, B-tag parsing, per-acquirer totals, record comparison and Hebrew
 * line reordering.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EmvTran;
using ModelData;
using TransModel;
using Xunit;

namespace TransModel.Tests
{
    public class TransModelTests
    {
        /// <summary>
        /// TransReport's expected output ends each line with the platform newline.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Starts from a new clsISO, so every field the callback leaves alone keeps its empty
        /// value.
        /// </summary>
        private static ISO8583Addition Addition(Action<clsISO> fill)
        {
            clsISO iso = new clsISO();
            fill(iso);
            return new ISO8583Addition(iso);
        }

        [Fact]
        public void DownloadInfo_StampsTimeAndComparesEveryField()
        {
            // Taking the time before construction lets the test bound DownloadTime from both
            // sides.
            DateTime before = DateTime.Now;
            DownloadInfo a = new DownloadInfo("f.bin", "M1", "X9", "1.2", 100, "fvv", 3);
            Assert.InRange(a.DownloadTime, before, DateTime.Now);

            DownloadInfo b = new DownloadInfo("f.bin", "M1", "X9", "1.2", 100, "fvv", 3);
            // Two instances get different stamps, so copying the time isolates the compare to the
            // other fields.
            b.DownloadTime = a.DownloadTime;
            Assert.Equal(0, a.CompareTo(b));
            b.FvvType = 4;
            // Any differing field, and null, gives 1. CompareTo acts as an equality test, not an
            // ordering.
            Assert.Equal(1, a.CompareTo(b));
            Assert.Equal(1, a.CompareTo(null));
        }

        [Fact]
        public void GetFixedValue_CutsFromTheLeftAndPadsByType()
        {
            ISO8583Addition add = new ISO8583Addition(new clsISO());
            // A value longer than the width keeps its rightmost digits: "123456" at width 4
            // becomes "3456".
            Assert.Equal("3456", add.GetFixedValue(new Field(FieldType.Numeric, 4), "123456"));
            Assert.Equal("000042", add.GetFixedValue(new Field(FieldType.Numeric, 6), "42"));
            // Alphanumeric kinds pad with spaces on the right, while Numeric pads with zeros on
            // the left.
            Assert.Equal("ab  ", add.GetFixedValue(new Field(FieldType.Alphanumeric, 4), "ab"));
            Assert.Equal("ab  ", add.GetFixedValue(new Field(FieldType.Pro_XX_Alphanumeric, 4), "ab"));
        }

        /// <summary>
        /// Sixteen and twelve digits keep the first six and the last four. Eleven and ten keep only
        /// the last four. Four digits or an empty PAN stay unchanged.
        /// </summary>
        [Theory]
        [InlineData("4580123456781234", "458012******1234")]
        [InlineData("123456789012", "123456**9012")]
        [InlineData("12345678901", "*******8901")]
        [InlineData("1234567890", "******7890")]
        [InlineData("1234", "1234")]
        [InlineData("", "")]
        public void PAN_02_MasksShortAndLongPans(string pan, string expected)
        {
            Assert.Equal(expected, Addition(iso => iso.pan_02.value = pan).PAN_02);
        }

        [Fact]
        public void AmountDateTimeAndTraceNumber_ForPrint()
        {
            ISO8583Addition add = Addition(iso =>
            {
                iso.transAmount_04.value = "000000012345";
                iso.transDateTime_07.transDate.value = "1213";
                iso.transDateTime_07.transTime.value = "145730";
                iso.systemTraceNo_11.fileNo.value = "7";
                iso.systemTraceNo_11.termNo.value = "12";
                iso.systemTraceNo_11.termSeq.value = "3456";
            });
            // "000000012345" read as hundredths gives 123.45.
            Assert.Equal(123.45m, add.TransAmount_04);
            // The expected string puts "00" between date "1213" and time "145730".
            Assert.Equal("121300145730", add.TransDateTime_07);
            // "7" is padded to "07" and "12" to "012". "3456" exceeds width 3 and is cut from the
            // left to "456".
            Assert.Equal("07012456", add.SystemTraceNo);
        }

        [Fact]
        public void Addenda_JoinTrimmedValuesAndOnlyNonEmptyB0B2Values()
        {
            ISO8583Addition add = Addition(iso =>
            {
                iso.addendum1Settl_104.value = " B003abc ";
                iso.addendum1_111.value = "C203xyz";
                iso.addendum2_113.value = "B201q";
            });
            // Values are trimmed and joined with ", " in the order of fields 104, 111 and 113.
            Assert.Equal("B003abc, C203xyz, B201q", add.AddendumValue);
            // Only B0 and B2 tag values are kept: C203's "xyz" is left out.
            Assert.Equal("abc, q", add.AddendumValue_B0B2);

            add.isoObj.addendum2_113.value = "";
            // An emptied field leaves no dangling separator.
            Assert.Equal("abc", add.AddendumValue_B0B2);
            add.isoObj.addendum1Settl_104.value = "C101z";
            add.isoObj.addendum1_111.value = "B202xyB002cd";
            // One field holding two tags contributes both values in order.
            Assert.Equal("xy, cd", add.AddendumValue_B0B2);
        }

        /// <summary>
        /// A tag is "B0" or "B2", then a two-digit length, then that many characters. In "B0x1" the
        /// length is not a number, so parsing stops. In "B209short" length 9 exceeds the five
        /// characters left, so parsing stops too. A bare "B0" yields an empty string.
        /// </summary>
        [Theory]
        [InlineData("B002ab", "ab")]
        [InlineData("B002abB0x1zB201c", "ab")]
        [InlineData("B002abB209short", "ab")]
        [InlineData("B0", "")]
        public void GetTagBValueFromString_StopsAtBadOrOverlongLength(string s, string expected)
        {
            Assert.Equal(expected, new ISO8583Addition(new clsISO()).GetTagBValueFromString(s));
        }

        /// <summary>
        /// With terms 8 and payments "02", the result is "3". Terms 6 returns the creditNoPayments
        /// count "05" as "5". Terms 1, or payments that are not a number, give an empty string.
        /// </summary>
        [Theory]
        [InlineData("8", "02", "05", "3")]
        [InlineData("6", "02", "05", "5")]
        [InlineData("1", "02", "05", "")]
        [InlineData("8", "x", "05", "")]
        public void NoPayment_FollowsCreditTerms(string terms, string payments, string creditPayments, string expected)
        {
            ISO8583Addition add = Addition(iso =>
            {
                iso.creditTerms_57.CreditTerms.value = terms;
                iso.creditTerms_57.noPayments.value = payments;
                iso.creditTerms_57.creditNoPayments.value = creditPayments;
            });
            Assert.Equal(expected, add.NoPayment);
        }

        [Fact]
        public void NegInfo_ByteAndCharRecordsGiveTheSameRecord()
        {
            // A 19-character card number followed by a one-character flag.
            string record = "4580123412341234567" + "1";
            NegInfo fromBytes = new NegInfo(Encoding.ASCII.GetBytes(record));
            NegInfo fromChars = new NegInfo(record.ToCharArray());

            Assert.Equal("4580123412341234567", fromBytes.CardNumber);
            Assert.Equal(1, fromBytes.m_Neg);
            // ToString rebuilds the exact input record from either the byte or char form.
            Assert.Equal(record, fromBytes.ToString());
            Assert.Equal(record, fromChars.ToString());
            Assert.False(fromChars.IsWriteToFile);
            // IsWriteToFile starts false and writes through to m_bWriteToFile.
            fromChars.IsWriteToFile = true;
            Assert.True(fromChars.m_bWriteToFile);
        }

        [Fact]
        public void NegHashInfo_SplitsHashAndFlag()
        {
            byte[] buffer = new byte[NegHashInfo.GetLength()];
            for (int i = 0; i < buffer.Length; i++)
            {
                // Distinct bytes 1 to 33 make the split point visible: 32 hash bytes, then the
                // flag byte 33.
                buffer[i] = (byte)(i + 1);
            }
            NegHashInfo info = new NegHashInfo(buffer);

            Assert.Equal(33, NegHashInfo.GetLength());
            Assert.Equal(buffer[..32], info.CardNumber);
            Assert.Equal(33, info.m_Neg);
            Assert.False(info.IsWriteToFile);
        }

        [Fact]
        public void SetSolek_AddsTotalsPerAcquirerAndCurrency()
        {
            StatisInfo statis = new StatisInfo(1, DateTime.Today);
            // Totals: solek 2 has 123.45 and 5.00 in debits and 10.00 in credit. Adding solek 3's
            // 1.00 gives overall debits of 3 records and 129.45.
            statis.SetSolek(2, "376", "01", "12345", "200");
            statis.SetSolek(2, "376", "53", "1000", "200");
            statis.SetSolek(2, "840", "01", "500", "200");
            statis.SetSolek(3, "376", "01", "100", "200");

            Assert.Equal(3, statis.DebitNumRecs);
            Assert.Equal(129.45m, statis.DebitSums);
            Assert.Equal(1, statis.CreditNumRecs);
            Assert.Equal(10m, statis.CreditSums);

            RepeatSolek solek2 = statis.repeatSolekSums[0];
            Assert.Equal(2, solek2.Solek);
            // Solek 2 holds one entry per currency, and "840" is the second.
            Assert.Equal(2, solek2.List.Length);
            Assert.Equal(128.45m, solek2.DebitSums);
            Assert.Equal(2, solek2.DebitNumRecs);
            Assert.Equal(1, solek2.CreditNumRecs);
            Assert.Equal(10m, solek2.CreditSums);
            Assert.Equal("840", solek2.List[1].Currency);
            Assert.Equal(5m, solek2.List[1].DebitSums);
            Assert.Equal(3, statis.repeatSolekSums[1].Solek);
        }

        [Fact]
        public void SetSolek_IgnoresTypeZeroAndMti520SwapsDebitAndCredit()
        {
            StatisInfo statis = new StatisInfo(1, DateTime.Today);
            // Type "0" and a non-numeric type add nothing, not even a solek entry.
            statis.SetSolek(2, "376", "0", "100", "200");
            statis.SetSolek(2, "376", "abc", "100", "200");
            Assert.Empty(statis.repeatSolekSums);

            // MTI "520" swaps the sides: "01" becomes a credit and "53" becomes a debit, with 200
            // read as 2.00.
            statis.SetSolek(2, "376", "01", "100", "520");
            Assert.Equal(1, statis.CreditNumRecs);
            statis.SetSolek(2, "376", "53", "200", "520");
            Assert.Equal(1, statis.DebitNumRecs);
            Assert.Equal(2m, statis.DebitSums);
            // An unparsable amount still counts a record but adds nothing to the sum.
            statis.SetSolek(2, "376", "01", "bad", "200");
            Assert.Equal(2, statis.DebitNumRecs);
            Assert.Equal(2m, statis.DebitSums);
        }

        [Fact]
        public void GetStatisFixedList_AlignsSoleksInSortedOrder()
        {
            StatisInfo first = new StatisInfo(1, DateTime.Today);
            first.SetSolek(5, "376", "01", "100", "200");
            StatisInfo second = new StatisInfo(2, DateTime.Today);
            second.SetSolek(9, "376", "01", "100", "200");
            second.SetSolek(2, "376", "01", "100", "200");
            // The prefilled 42 is not kept. The list comes back as the sorted union of soleks
            // across all inputs.
            List<int> soleks = new List<int> { 42 };

            List<StatisInfo> fixedList = StatisInfo.GetStatisFixedList(new List<StatisInfo> { first, second }, ref soleks);

            Assert.Equal(new List<int> { 2, 5, 9 }, soleks);
            // Each copy has one slot per solek in that sorted order, null where that input has no
            // such solek.
            Assert.Null(fixedList[0].repeatSolekSums[0]);
            Assert.Equal(5, fixedList[0].repeatSolekSums[1].Solek);
            Assert.Null(fixedList[0].repeatSolekSums[2]);
            Assert.Equal(2, fixedList[1].repeatSolekSums[0].Solek);
            Assert.Equal(9, fixedList[1].repeatSolekSums[2].Solek);
            // The input objects keep their own lists unchanged.
            Assert.Single(first.repeatSolekSums);
        }

        [Fact]
        public void CompareTo_OfTotalsIsAnEqualityTest()
        {
            DateTime open = DateTime.Today;
            StatisInfo a = new StatisInfo(1, open) { BackupFileName = "b" };
            // Copying Date leaves the totals as the only difference.
            StatisInfo b = new StatisInfo(1, open) { BackupFileName = "b", Date = a.Date };
            a.SetSolek(2, "376", "01", "100", "200");
            b.SetSolek(2, "376", "01", "100", "200");
            Assert.Equal(0, a.CompareTo(b));
            b.SetSolek(7, "376", "53", "100", "200");
            Assert.Equal(1, a.CompareTo(b));
            // An empty StatisInfo compared to a filled one also gives 1.
            Assert.Equal(1, new StatisInfo(1, open).CompareTo(b));

            Assert.Equal(0, a.repeatSolekSums[0].CompareTo(b.repeatSolekSums[0]));
            Assert.Equal(1, a.repeatSolekSums[0].CompareTo(b.repeatSolekSums[1]));
            Assert.Equal(0, a.repeatSolekSums[0].List[0].CompareTo(b.repeatSolekSums[0].List[0]));
            // Changing one currency's totals makes the per-currency entries differ.
            b.repeatSolekSums[0].SetByCurrency("376", false, 1);
            Assert.Equal(1, a.repeatSolekSums[0].List[0].CompareTo(b.repeatSolekSums[0].List[0]));
            Assert.Equal(1, a.repeatSolekSums[0].List[0].CompareTo(null));
        }

        [Fact]
        public void TransReport_SplitsLinesAndConvertsHebrew()
        {
            // "<!>" ends a line: two markers in a row give an empty line, and the trailing marker
            // adds no extra line.
            TransReport report = new TransReport("שלום 123<!><!>Total 5<!>");

            Assert.Equal("123 םולש" + NL + "Total 5" + NL, report.data);
            Assert.Equal("שלום 123" + NL + NL + "Total 5" + NL, report.originalData);
            // The expected 8 equals the length of the longest line, "שלום 123".
            Assert.Equal(8, report.LEN_ROW);
        }

        [Theory]
        [InlineData("שלום 123", "123 םולש")]
        [InlineData("סה\"כ 123.45 ב-13/12", "13/12-ב 123.45 כ\"הס")]
        [InlineData("א 12:30, 1.", ".1 ,12:30 א")]
        [InlineData("Total 5.20", "Total 5.20")]
        public void HebrewConverter_KeepsNumbersAndLeavesOtherLinesAlone(string line, string expected)
        {
            Assert.Equal(expected, PRUtility.Helper.IsContainDigitsHebReversConverter(line));
        }
    }
}

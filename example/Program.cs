/*
 * Builds one sample ISO 8583 message and prints the print-ready values that ISO8583Addition
 * derives from it. It then adds two records to a StatisInfo and prints its debit and credit
 * totals. Last, it prints a report whose "<!>" markers become line breaks and whose Hebrew line is
 * reordered for the printer.
 */
using System;
using EmvTran;
using TransModel;

namespace Example
{
    public class Program
    {
        public static void Main()
        {
            // UTF-8 output lets the Hebrew text in the report be written to the console as is.
            Console.OutputEncoding = System.Text.Encoding.UTF8;

            clsISO iso = new clsISO();
            iso.pan_02.value = "4580123456781234";
            // The last two digits are hundredths: the tests expect "000000012345" to give 123.45.
            iso.transAmount_04.value = "000000012345";
            iso.transDateTime_07.transDate.value = "1213";
            iso.transDateTime_07.transTime.value = "145730";
            // The tests pad each trace part with zeros to its width, so 7, 12 and 345 print as
            // "07012345".
            iso.systemTraceNo_11.fileNo.value = "7";
            iso.systemTraceNo_11.termNo.value = "12";
            iso.systemTraceNo_11.termSeq.value = "345";
            // A B0 tag whose two-digit length 05 covers "INV42", followed by a C1 tag.
            iso.addendum1Settl_104.value = "B005INV42C103abc";
            iso.creditTerms_57.CreditTerms.value = "8";
            iso.creditTerms_57.noPayments.value = "02";

            ISO8583Addition add = new ISO8583Addition(iso);
            Console.WriteLine("PAN_02:             " + add.PAN_02);
            Console.WriteLine("TransAmount_04:     " + add.TransAmount_04);
            Console.WriteLine("TransDateTime_07:   " + add.TransDateTime_07);
            Console.WriteLine("SystemTraceNo:      " + add.SystemTraceNo);
            Console.WriteLine("AddendumValue:      " + add.AddendumValue);
            Console.WriteLine("AddendumValue_B0B2: " + add.AddendumValue_B0B2);
            Console.WriteLine("NoPayment:          " + add.NoPayment);

            StatisInfo statis = new StatisInfo(1, DateTime.Today);
            // Per the tests, type "01" counts as a debit and "53" as a credit, with amounts in
            // hundredths under MTI "200". So this prints Debit 1 totalling 123.45 and Credit 1
            // totalling 50.
            statis.SetSolek(2, "376", "01", iso.transAmount_04.value, "200");
            statis.SetSolek(2, "376", "53", "5000", "200");
            Console.WriteLine("Debit:  " + statis.DebitNumRecs + " totalling " + statis.DebitSums);
            Console.WriteLine("Credit: " + statis.CreditNumRecs + " totalling " + statis.CreditSums);

            // The Hebrew line is reversed but "123.45" keeps its digit order, giving "123.45
            // כ\"הס". "Total 5" has no Hebrew letter and stays unchanged.
            TransReport report = new TransReport("סה\"כ 123.45<!>Total 5");
            Console.Write(report.data);
        }
    }
}

/*
 * Holds an age split into years, months and days, which ToString formats as, for example, "3y 2m
 * 5d".
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Web;
using System.Xml.Schema;

namespace galrarix.Library
{
    public class DateAge
    {
        public int years = 0;
        public int months = 0;
        public int days = 0;

        public override string ToString()
        {
            return years.ToString() + "y " + months.ToString() + "m " + days.ToString() + "d";
        }
    }
}

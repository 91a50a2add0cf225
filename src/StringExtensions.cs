/*
 * String helpers for culture-specific number text, case-insensitive comparison, zero detection and
 * loading SpectrumResults from XML.
 */
using System;
using System.Globalization;
using System.Xml;
using ParamObj;
using ParamProperties;

namespace Pegasus.Common.Utilities
{
    public static class StringExtensions
    {
        public static string MakeInvariantFloatStringCultureSpecific(this string invariantFloatString,
            CultureInfo culture = null)
        {
            if (string.IsNullOrEmpty(invariantFloatString))
                return invariantFloatString;

            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            var decimalPoint = culture.NumberFormat.NumberDecimalSeparator;
            var groupSeparator = culture.NumberFormat.NumberGroupSeparator;
            // A culture whose decimal separator is "." gets the input back unchanged, whatever its
            // group separator.
            if (decimalPoint == ".")
                return invariantFloatString;

            // "#" is a temporary placeholder so commas and dots can trade places. With German
            // separators, "1,234.5" becomes "1#234.5", then "1#234,5", then "1.234,5". Any "#"
            // already in the input also becomes the group separator.
            return invariantFloatString.Replace(",", @"#").Replace(".", decimalPoint)
                .Replace(@"#", groupSeparator);
        }

        public static SpectrumResults DeSerializeSpectrumResults(this string results)
        {
            var sr = new SpectrumResults();
            // An occurrence of PARAM at index 0 does not count, and text without one yields a
            // default SpectrumResults.
            if (results.IndexOf("PARAM") > 0)
            {
                var resDoc = new XmlDocument { XmlResolver = null };
                resDoc.LoadXml(results);
                var xmlObjNodeList =
                    resDoc.GetElementsByTagName("PARAM");
                var firstChild = xmlObjNodeList.Item(0);
                if (firstChild != null)
                    sr.LoadObject((XmlElement) firstChild);
            }

            return sr;
        }

        public static bool EqualsWithUpperInvariant(this string source, string target)
        {
            var rst = false;
            // If either argument is null the result is false, and that includes both being null.
            if (source != null && target != null)
                rst = source.ToUpperInvariant().Equals(target.ToUpperInvariant());
            return rst;
        }

        public static bool ContainsWithUpperInvariant(this string source, string target)
        {
            var rst = false;
            if (source != null && target != null)
                rst = source.ToUpperInvariant().Contains(target.ToUpperInvariant());
            return rst;
        }

        public static bool IsZeroResult(this string resultText)
        {
            // True when every character is '0' or '.', as in "0.00" or "."; an empty string also
            // gives true, while "-0" gives false.
            var isZero = true;
            var splitChr = Convert.ToChar(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
            foreach (var singleChr in resultText)
            {
                if (singleChr != splitChr && singleChr != '0')
                {
                    isZero = false;
                    break;
                }
            }

            return isZero;
        }
    }
}

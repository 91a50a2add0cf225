/*
 * Makes a string usable as a file name: invalid file-name and path characters become underscores,
 * then surrogate code units are deleted.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Pegasus.Common.Utilities
{
    public static class FilePathSanitizer
    {
        public static string RemoveIllegalCharFromFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            var characters = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            var r = new Regex(string.Format("[{0}]", Regex.Escape(characters)));
            // Example: "a:b?.txt" becomes "a_b_.txt".
            fileName = r.Replace(fileName, "_").Replace("/", "_").Replace(":", "_");

            return CheckForEmoji(fileName);
        }

        public static string CheckForEmoji(string filenamein)
        {
            if (string.IsNullOrEmpty(filenamein))
                return filenamein;

            // \p{Cs} matches single UTF-16 surrogates, so any character outside the Basic
            // Multilingual Plane, emoji included, vanishes as both halves are removed.
            return Regex.Replace(filenamein, @"\p{Cs}", "");
        }
    }
}

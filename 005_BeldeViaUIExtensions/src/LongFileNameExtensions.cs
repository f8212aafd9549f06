/*
 * Reads the dialog's non-public FileNamesInternal property through reflection and, when validation
 * is requested, keeps only the paths whose last segment has none of the forbidden characters; the
 * single-name method returns the first of these.
 */
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BeldeVia.UI.Extensions
{
    public static class LongFileNameExtensions
    {
        public const string longFileNamePrefix = @"\\?\";
        private const string forbiddenCharacters = "<>:\"/|?*\0";

        public static string[] getLongFileNames(this OpenFileDialog dialog, bool validate = false)
        {
            var names = (string[])dialog.GetType().GetProperty("FileNamesInternal", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(dialog);
            if (!validate)
                return names;
            var validNames = new List<string>();
            foreach (var name in names)
            {
                // Only the text after the last backslash is checked, so C:\dir\a?b.txt is dropped
                // for its '?', and a name without a backslash gives -1 + 1 = 0 and is checked
                // whole.
                var fileName = name.Substring(name.LastIndexOf('\\') + 1);
                bool hasNoForbiddenCharacter = true;
                foreach (var character in forbiddenCharacters)
                {
                    if (fileName.Contains(character.ToString()))
                    {
                        hasNoForbiddenCharacter = false;
                        break;
                    }
                }

                if (hasNoForbiddenCharacter)
                    validNames.Add(name);
            }

            return validNames.ToArray();
        }

        public static string getLongFileName(this OpenFileDialog dialog, bool validate = false)
        {
            // This takes index 0, so it needs the returned array to hold at least one name.
            return dialog.getLongFileNames(validate)[0];
        }
    }
}

/*
 * Adds backslash, slash, asterisk, percent, question mark and vertical bar to the XML character
 * exclusions it extends.
 */
namespace BeldeVia.Training.UI
{
   using System.Windows.Controls;

   public class SpecialCharactersValidationRule : XmlExclusionValidationRule
    {
        public override string IllegalCharacters
        {
            get
            {
                return base.IllegalCharacters + "\\/*%?|";
            }
        }
    }
}

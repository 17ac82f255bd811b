/*
 * Checks that text is a plain email address by parsing it with System.Net.Mail.MailAddress and
 * requiring the parsed Address to equal the input exactly.
 */
using System.Windows.Controls;
using System.Net.Mail;
using System.Globalization;

namespace Renledex.Utilities.ValidationRules
{
    public class ValidEmailRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (IsValidEmail(value.ToString()))
            {
                return new ValidationResult(true, "");
            }
            else
            {
                return new ValidationResult(false, "Email address is not in valid format.");
            }

        }

        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

    }
}

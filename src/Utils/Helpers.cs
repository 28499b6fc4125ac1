/*
 * Formats strings for display by putting a space before every third digit from the end of each run
 * of digits, leaving all other characters as they are.
 */
using System.Text;

namespace Utils
{
    public static class Helpers
    {
        // "1500000" -> "1 500 000": splits every run of digits into groups of three.
        public static string SetSpaces(string value)
        {
            // A null or empty string comes back unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var result = new StringBuilder();
            var start = 0;
            while (start < value.Length)
            {
                var end = start;
                while (end < value.Length && char.IsDigit(value[end]))
                {
                    end++;
                }

                for (var i = start; i < end; i++)
                {
                    // A space goes in wherever the digits left in the run are a multiple of three.
                    // For example, "-1500.25" gives "-1 500.25": in the run "1500" the space lands
                    // before the 5.
                    if (i > start && (end - i) % 3 == 0)
                    {
                        result.Append(' ');
                    }

                    result.Append(value[i]);
                }

                // This copies the non-digit that ended the run. Without end++, a non-digit would
                // leave start unchanged and the loop would never end.
                if (end < value.Length)
                {
                    result.Append(value[end]);
                    end++;
                }

                start = end;
            }

            return result.ToString();
        }
    }
}

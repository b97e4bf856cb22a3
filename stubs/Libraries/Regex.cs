// Stand-in for the program's outside Regex library (Regex.Regex, Regex.Match), which no registry
// serves: it hands the work to System.Text.RegularExpressions.
using System.Text.RegularExpressions;

namespace Regex
{
    public class Regex
    {
        private System.Text.RegularExpressions.Regex re;

        public Regex(string Pattern) : this(Pattern, false, false)
        {
        }

        public Regex(string Pattern, bool IgnoreCase, bool Multiline)
        {
            RegexOptions options = RegexOptions.None;
            if (IgnoreCase)
                options |= RegexOptions.IgnoreCase;
            if (Multiline)
                options |= RegexOptions.Multiline;
            re = new System.Text.RegularExpressions.Regex(Pattern, options);
        }

        public bool IsMatch(string Input)
        {
            return re.IsMatch(Input);
        }

        public System.Text.RegularExpressions.Match Match(string Input)
        {
            return re.Match(Input);
        }

        public string Replace(string Input, string Replacement)
        {
            return re.Replace(Input, Replacement);
        }
    }

    public class Match
    {
        public System.Text.RegularExpressions.Match Value { get; set; }

        public string GetGroup(int Index)
        {
            if (Value == null || !Value.Success)
                return "";
            return Value.Groups[Index].Value;
        }
    }
}

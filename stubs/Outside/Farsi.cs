// Replacement for the Farsi text fixer: shapes Persian/Arabic letters into their contextual presentation forms
// (isolated, final, initial, medial; lam-alef ligatures) and reverses the text for right-to-left reading on a Text
// that draws left to right and joins no letters, keeping runs of digits and Latin text in their own order.
using System.Collections.Generic;
using System.Text;

public static class Farsi
{
    // letter, isolated form, number of forms (1 = no joining, 2 = joins only the letter before it, 4 = joins both sides).
    // The forms follow each other: isolated, final, initial, medial.
    static readonly int[] table =
    {
        0x0621, 0xFE80, 1, 0x0622, 0xFE81, 2, 0x0623, 0xFE83, 2, 0x0624, 0xFE85, 2, 0x0625, 0xFE87, 2,
        0x0626, 0xFE89, 4, 0x0627, 0xFE8D, 2, 0x0628, 0xFE8F, 4, 0x0629, 0xFE93, 2, 0x062A, 0xFE95, 4,
        0x062B, 0xFE99, 4, 0x062C, 0xFE9D, 4, 0x062D, 0xFEA1, 4, 0x062E, 0xFEA5, 4, 0x062F, 0xFEA9, 2,
        0x0630, 0xFEAB, 2, 0x0631, 0xFEAD, 2, 0x0632, 0xFEAF, 2, 0x0633, 0xFEB1, 4, 0x0634, 0xFEB5, 4,
        0x0635, 0xFEB9, 4, 0x0636, 0xFEBD, 4, 0x0637, 0xFEC1, 4, 0x0638, 0xFEC5, 4, 0x0639, 0xFEC9, 4,
        0x063A, 0xFECD, 4, 0x0641, 0xFED1, 4, 0x0642, 0xFED5, 4, 0x0643, 0xFED9, 4, 0x0644, 0xFEDD, 4,
        0x0645, 0xFEE1, 4, 0x0646, 0xFEE5, 4, 0x0647, 0xFEE9, 4, 0x0648, 0xFEED, 2, 0x0649, 0xFEEF, 2,
        0x064A, 0xFEF1, 4, 0x067E, 0xFB56, 4, 0x0686, 0xFB7A, 4, 0x0698, 0xFB8A, 2, 0x06A9, 0xFB8E, 4,
        0x06AF, 0xFB92, 4, 0x06CC, 0xFBFC, 4,
    };
    static readonly Dictionary<char, (char iso, int n)> letters = new Dictionary<char, (char, int)>();
    // lam followed by alef madda, alef hamza above, alef hamza below, alef: isolated ligature (final = +1).
    static readonly Dictionary<char, char> lamAlef = new Dictionary<char, char>
    { { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' } };
    const char Lam = '\u0644', Tatweel = '\u0640';

    static Farsi()
    {
        for (int i = 0; i < table.Length; i += 3)
            letters[(char)table[i]] = ((char)table[i + 1], table[i + 2]);
    }

    public static string ToFarsi(this string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
            lines[i] = Reverse(Shape(lines[i]));
        return string.Join("\n", lines);
    }

    static bool Transparent(char c) { return (c >= '\u064B' && c <= '\u065F') || c == '\u0670'; }

    // Joining forms: n of the letter, 0 when it joins nothing; tatweel joins both sides.
    static int Joining(char c) { return c == Tatweel ? 4 : letters.TryGetValue(c, out var l) ? l.n : 0; }

    static int Neighbour(string s, int i, int step)
    {
        for (i += step; i >= 0 && i < s.Length; i += step)
            if (!Transparent(s[i])) return i;
        return -1;
    }

    static string Shape(string s)
    {
        var sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (!letters.TryGetValue(c, out var l)) { sb.Append(c); continue; }
            int p = Neighbour(s, i, -1), q = Neighbour(s, i, 1);
            bool joinsBefore = l.n > 1 && p >= 0 && Joining(s[p]) == 4;
            if (c == Lam && q >= 0 && lamAlef.TryGetValue(s[q], out char lig))
            {
                sb.Append((char)(lig + (joinsBefore ? 1 : 0)));
                for (i++; i < q; i++) sb.Append(s[i]); // marks between lam and alef
                continue;
            }
            bool joinsAfter = l.n == 4 && q >= 0 && Joining(s[q]) > 1;
            int form = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
            sb.Append((char)(l.iso + form));
        }
        return sb.ToString();
    }

    static bool Arabic(char c) { return (c >= '\u0600' && c <= '\u06FF' && !Digit(c)) || (c >= '\uFB50' && c <= '\uFEFC'); }
    static bool Digit(char c) { return char.IsDigit(c); }
    // Left-to-right: digits of any script and letters that are not Arabic script.
    static bool Ltr(char c) { return Digit(c) || (char.IsLetter(c) && !Arabic(c)); }

    static char Mirror(char c)
    {
        switch (c)
        {
            case '(': return ')'; case ')': return '(';
            case '[': return ']'; case ']': return '[';
            case '{': return '}'; case '}': return '{';
            case '<': return '>'; case '>': return '<';
            case '«': return '»'; case '»': return '«';
        }
        return c;
    }

    // Right-to-left order: the text is reversed, except that a run from one left-to-right character to the last
    // left-to-right character before the next Arabic letter keeps its order. Text without Arabic letters is left as is.
    static string Reverse(string s)
    {
        bool any = false;
        foreach (char c in s) if (Arabic(c)) { any = true; break; }
        if (!any) return s;
        var sb = new StringBuilder(s.Length);
        int i = s.Length - 1;
        while (i >= 0)
        {
            if (!Ltr(s[i])) { sb.Append(Mirror(s[i])); i--; continue; }
            int start = i;
            for (int j = i - 1; j >= 0 && !Arabic(s[j]); j--)
                if (Ltr(s[j])) start = j;
            sb.Append(s, start, i - start + 1);
            i = start - 1;
        }
        return sb.ToString();
    }
}

/*
 * Parses INF text into named sections of key and field lines, then substitutes string tokens. The
 * constructor strips ';' comments outside quotes and starts or resumes a section on each '[name]'
 * line. Every other line is split on '=' and ',' outside quotes, and lines before the first header
 * are dropped. Section names and string keys match case-insensitively. Once all lines are read,
 * every %token% in keys and fields becomes the first [Strings] value of that name, and unknown
 * tokens stay as written.
 */
using System.Text.RegularExpressions;

namespace Installer.Core.Models.InfFileApiModels;

/// <summary>
/// The sections of an INF file and their lines, with each %token% replaced by its [Strings] value.
/// </summary>
public class InfFileInfoSet
{
    private const string StringsSectionName = "Strings";
    /// <summary>
    /// The name between the percent signs must have at least one character, so "%%" is left alone.
    /// </summary>
    private static readonly Regex StringToken = new Regex("%([^%]+)%");

    private readonly Dictionary<string, List<InfLine>> _sections = new Dictionary<string, List<InfLine>>(StringComparer.OrdinalIgnoreCase);

    public InfFileInfoSet(IEnumerable<string> infFileLines)
    {
        List<InfLine>? currentSection = null;
        foreach (string infFileLine in infFileLines) {
            // A ';' inside quotes is text, so "Quoted;Name" survives while "; a comment, with a
            // comma" is cut off before its comma can split a field.
            int commentStart = IndexOutsideQuotes(infFileLine, ';', 0);
            string line = (commentStart < 0 ? infFileLine : infFileLine[..commentStart]).Trim();
            if (line.Length == 0) {
                continue;
            }

            int sectionNameEnd = line.IndexOf(']');
            // '[' is at index 0, so ']' must come later; a '[' line with no ']' is parsed as an
            // ordinary line.
            if (line.StartsWith('[') && sectionNameEnd > 0) {
                // A section given twice goes on where the first one stopped.
                string sectionName = line[1..sectionNameEnd].Trim();
                if (!_sections.TryGetValue(sectionName, out currentSection)) {
                    currentSection = new List<InfLine>();
                    _sections[sectionName] = currentSection;
                }

                continue;
            }

            currentSection?.Add(ParseLine(line));
        }

        // Tokens are replaced once all is read, since [Strings] usually comes last.
        var strings = GetSectionLines(StringsSectionName)
                      .Where(stringLine => stringLine.Key != null)
                      .GroupBy(stringLine => stringLine.Key!, StringComparer.OrdinalIgnoreCase)
                      .ToDictionary(group => group.Key, group => group.First().Fields[0], StringComparer.OrdinalIgnoreCase);
        // Each line is replaced by a new InfLine; the replacement pass does not re-scan its
        // output, so a [Strings] value holding another %token% keeps that token.
        foreach (List<InfLine> sectionLines in _sections.Values) {
            for (int i = 0; i < sectionLines.Count; i++) {
                InfLine infLine = sectionLines[i];
                sectionLines[i] = new InfLine(ReplaceTokens(infLine.Key, strings), infLine.Fields.Select(field => ReplaceTokens(field, strings)!).ToList());
            }
        }
    }

    /// <summary>
    /// A section that the INF file lacks reads as empty.
    /// </summary>
    public IReadOnlyList<InfLine> GetSectionLines(string sectionName)
    {
        return _sections.TryGetValue(sectionName, out List<InfLine>? sectionLines) ? sectionLines : Array.Empty<InfLine>();
    }

    private static InfLine ParseLine(string line)
    {
        // For example, HKR,, "Quoted;Name", 0, "a,b" has no '=' outside quotes, so Key is null and
        // Fields are HKR, an empty field, Quoted;Name, 0 and a,b.
        int equalsIndex = IndexOutsideQuotes(line, '=', 0);
        string? key = equalsIndex < 0 ? null : Unquote(line[..equalsIndex]);
        string values = equalsIndex < 0 ? line : line[(equalsIndex + 1)..];

        var fields = new List<string>();
        int fieldStart = 0;
        int commaIndex;
        while ((commaIndex = IndexOutsideQuotes(values, ',', fieldStart)) >= 0) {
            fields.Add(Unquote(values[fieldStart..commaIndex]));
            fieldStart = commaIndex + 1;
        }

        // The last field is always added, so Fields never has fewer than one entry; "Key =" gives
        // a single empty field, which makes Fields[0] safe for callers.
        fields.Add(Unquote(values[fieldStart..]));
        return new InfLine(key, fields);
    }

    /// <summary>
    /// Each '"' toggles the quoted state, and the scan assumes it starts outside quotes, which
    /// holds because callers resume just after a separator found outside quotes.
    /// </summary>
    private static int IndexOutsideQuotes(string text, char character, int startIndex)
    {
        bool insideQuotes = false;
        for (int i = startIndex; i < text.Length; i++) {
            if (text[i] == '"') {
                insideQuotes = !insideQuotes;
            }
            else if (text[i] == character && !insideQuotes) {
                return i;
            }
        }

        return -1;
    }

    private static string Unquote(string field)
    {
        field = field.Trim();
        // Only one pair of quotes is stripped, and only when both ends have one; a lone '"' or
        // inner quotes stay.
        return field.Length >= 2 && field.StartsWith('"') && field.EndsWith('"') ? field[1..^1] : field;
    }

    private static string? ReplaceTokens(string? text, Dictionary<string, string> strings)
    {
        // A token with no [Strings] entry keeps its percent signs, and a null key stays null.
        return text == null ? null : StringToken.Replace(text, match => strings.TryGetValue(match.Groups[1].Value, out string? value) ? value : match.Value);
    }
}

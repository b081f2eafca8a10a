// Stand-in for the SharpINI library, which no registry here serves: only the member Splash.cs calls, parsing handed on to ini-parser-netstandard.
using System.Collections.Generic;
using System.Linq;
using IniParser.Parser;

namespace SharpINI
{
    public static class INIReader
    {
        public static Dictionary<string, Dictionary<string, string>> ReadINI(string text)
        {
            var data = new IniDataParser().Parse(text);
            return data.Sections.ToDictionary(section => section.SectionName,
                section => section.Keys.ToDictionary(key => key.KeyName, key => key.Value));
        }
    }
}

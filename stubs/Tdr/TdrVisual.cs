// Stand-in for the TSF4G TDR C# runtime (tsf4g_tdr_csharp): the text dump the generated visualize methods
// write, one "name: value" line per field, nested structures indented one step further.
using System;
using System.Text;

namespace tsf4g_tdr_csharp
{
    public class TdrVisualBuf
    {
        readonly StringBuilder text = new StringBuilder();

        public TdrError.ErrorType sprintf(string format, params object[] args)
        {
            text.AppendFormat(format, args);
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public string getVisualBuf() { return text.ToString(); }
    }

    public static class TdrBufUtil
    {
        static TdrError.ErrorType Name(ref TdrVisualBuf buf, int indent, string name)
        {
            return buf.sprintf("{0}{1}", new string(' ', Math.Max(indent, 0) * 4), name);
        }

        public static TdrError.ErrorType printVariable(ref TdrVisualBuf buf, int indent, char separator, string name, string format, params object[] args)
        {
            Name(ref buf, indent, name + ": ");
            buf.sprintf(format, args);
            return buf.sprintf("{0}", separator);
        }

        /// <summary>The header line of a nested structure.</summary>
        public static TdrError.ErrorType printVariable(ref TdrVisualBuf buf, int indent, char separator, string name, bool withSeparator)
        {
            Name(ref buf, indent, name);
            return withSeparator ? buf.sprintf("{0}", separator) : TdrError.ErrorType.TDR_NO_ERROR;
        }

        /// <summary>The header line of one element of an array of structures.</summary>
        public static TdrError.ErrorType printVariable(ref TdrVisualBuf buf, int indent, char separator, string name, int index, bool withSeparator)
        {
            return printVariable(ref buf, indent, separator, name + "[" + index + "]", withSeparator);
        }

        /// <summary>The start of an array line; the caller prints the elements and the closing separator.</summary>
        public static TdrError.ErrorType printArray(ref TdrVisualBuf buf, int indent, char separator, string name, long count)
        {
            return Name(ref buf, indent, name + "[" + count + "]: ");
        }
    }
}

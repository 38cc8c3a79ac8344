/*
 * Adds SafeAppendLine, which appends the line a delegate returns, or "<exception>" if producing or
 * appending that line throws, so building the text continues.
 */
using System;
using System.Text;

namespace SkypeClient.Connector
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder SafeAppendLine(this StringBuilder str, Func<string> action)
        {
            try
            {
                return str.AppendLine(action());
            }
            catch (Exception)
            {
                return str.AppendLine("<exception>");
            }
        }
    }
}

 /*
  * Turns values from the Lync client model into text. The first overload returns one flat string,
  * checking null, Stream, string, RepresentationInfo, Contact, ContactEndpoint, LocaleString and
  * List<object> in turn and calling itself on nested values, with ToString as the fallback. The
  * second overload writes the same cases into a shared StringBuilder, one labelled line per value,
  * deepening the indent at each level of nesting. Both catch exceptions thrown while reading
  * properties and report the exception message instead of failing.
  */
 namespace SkypeClient.Connector
{
    using Microsoft.Lync.Model;
    using Microsoft.Lync.Model.Internal;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    internal static class ModelHelpers
    {
        public static string GetObjectAsString(object value)
        {
            // Null yields the literal text null rather than an empty string, so missing values
            // stay visible.
            if (value == null) { return "null"; }
            try
            {
                // Streams are never read; only the word stream stands for them.
                if (value is Stream) { return "stream"; }
                string str = value as string;
                if (str != null)
                {
                    return str;
                }

                RepresentationInfo representationInfo = value as RepresentationInfo;
                if (representationInfo != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // The inner object is formatted recursively, so a nested Contact or list is
                    // expanded inside the Inner part.
                    sb.Append(string.Format("Uri:<{0}>:type:<{1}>:Inner:<{2}>", representationInfo.Uri, representationInfo.Type, GetObjectAsString(representationInfo.InnerObject)));
                    return sb.ToString();
                }

                Contact contact = value as Contact;
                if (contact != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("Uri:<{0}>:Type:<{1}>:", contact.Uri, contact.UnifiedCommunicationType));
                    // Each setting value is formatted recursively and followed by a comma, so the
                    // last entry also ends with one.
                    foreach (var pair in contact.Settings)
                    {
                        sb.Append(string.Format("<key:{0}:{1}>", pair.Key, GetObjectAsString(pair.Value)));
                        sb.Append(",");
                    }
                    sb.Append("]");
                    return sb.ToString();
                }

                ContactEndpoint contactEndpoint = value as ContactEndpoint;
                if (contactEndpoint != null)
                {
                    return string.Format("{0}:{1}", contactEndpoint.Uri, contactEndpoint.DisplayName);
                }
                LocaleString localeString = value as LocaleString;
                if (localeString != null)
                {
                    return string.Format("{0}:{1}", localeString.LocaleId, localeString.Value);
                }

                // Example: a list holding the string a and then null gives a,null, with a trailing
                // comma after every item.
                List<object> objs = value as List<object>;
                if (objs != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var result in objs)
                    {
                        sb.Append(GetObjectAsString(result));
                        sb.Append(",");
                    }
                    return sb.ToString();
                }

                return value.ToString();
            }
            catch (System.Exception e)
            {
                // If a property getter throws, the whole result becomes the exception message; a
                // nested call catches its own exception, so there only that value's text is
                // replaced.
                return e.Message;
            }

        }
        /// <summary>
        /// Writes into the caller's StringBuilder instead of returning text; the same key labels
        /// every nested line, and each level adds two spaces of indent, six under a Contact
        /// setting.
        /// </summary>
        internal static void GetObjectAsString(string key, StringBuilder sb, string indent, object value)
        {
            if (value == null) { sb.AppendLine(string.Format("{0}[{1}][null]", indent, key)); return; }
            try
            {
                if (value is Stream) { sb.AppendLine(string.Format("{0}[{1}][stream]", indent, key)); return; }
                string str = value as string;
                if (str != null)
                {
                    sb.AppendLine(string.Format("{0}[{1}][{2}]", indent, key, str)); return;
                }

                RepresentationInfo representationInfo = value as RepresentationInfo;
                if (representationInfo != null)
                {
                    // Append, not AppendLine, keeps the inner value's output on this same line,
                    // after its own deeper indent.
                    sb.Append(string.Format("{0}Uri:<{1}>:type:<{2}>:Inner:", indent, representationInfo.Uri, representationInfo.Type));
                    GetObjectAsString(key, sb, indent + "  ", representationInfo.InnerObject);
                    return;
                }

                Contact contact = value as Contact;
                if (contact != null)
                {
                    sb.AppendLine(string.Format("{0}[{1}]", indent, key));
                    sb.AppendLine(string.Format("{0}  Uri:<{1}>:Type:<{2}>:", indent, contact.Uri, contact.UnifiedCommunicationType));
                    foreach (var pair in contact.Settings)
                    {
                        sb.AppendLine(string.Format("{0}    <key:{1}>", indent, pair.Key));
                        GetObjectAsString(key, sb, indent + "      ", pair.Value);
                    }
                    return;
                }

                ContactEndpoint contactEndpoint = value as ContactEndpoint;
                if (contactEndpoint != null)
                {
                    sb.AppendLine(string.Format("{0}[{1}]{2}:{3}", indent, key, contactEndpoint.Uri, contactEndpoint.DisplayName));
                    return;
                }
                LocaleString localeString = value as LocaleString;
                if (localeString != null)
                {
                    sb.AppendLine(string.Format("{0}[{1}]{2}:{3}", indent, key, localeString.LocaleId, localeString.Value));
                    return;
                }

                List<object> objs = value as List<object>;
                if (objs != null)
                {
                    // Example: key k, empty indent and a list holding the string a give the line
                    // [k], then [k][a] indented two spaces.
                    sb.AppendLine(string.Format("{0}[{1}]", indent, key));
                    foreach (var result in objs)
                    {
                        GetObjectAsString(key, sb, indent + "  ", result);
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception ends output for this value with one line holding the key and the
                // message; lines already appended stay in the builder.
                sb.AppendLine(string.Format("{0}[{1}]{2}", indent, key, e.Message));
            }
        }
    }
}

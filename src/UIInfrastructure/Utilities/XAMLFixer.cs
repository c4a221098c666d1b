/*
 * Two ways to load XAML that does not deserialize cleanly. RepairV2 streams the XAML node by node
 * into a XamlObjectWriter. It skips unknown types and members, and replaces values or child
 * objects the target member cannot accept with a default. Repair instead calls a caller-supplied
 * deserializer in a loop. After each XamlParseException it deletes the XML element or attribute at
 * the reported line and position and tries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Windows.Markup;
using System.Xaml;
using System.Windows;

namespace BoardUtilities
{
    public static class XAMLFixer
    {
        /// <summary>
        /// The deserializer Repair retries. Only a XamlParseException leads to removal and a retry,
        /// and any other exception propagates out of Repair.
        /// </summary>
        public delegate object DeserializationDelegate(String serializedObject);

        public static Object RepairV2(String serializedObject)
        {
            // Create XAML reader and object writer
            XamlXmlReader xamlReader = new XamlXmlReader(XmlReader.Create(new StringReader(serializedObject)), System.Windows.Markup.XamlReader.GetWpfSchemaContext());
            // The writer uses the reader's WPF schema context, so the types and members the reader
            // resolves are understood by the writer.
            XamlObjectWriter writer = new XamlObjectWriter(xamlReader.SchemaContext);

            // Counter of written nodes.
            int lineNumberCounter = 1;
            // Last read member.
            XamlMember currentMember = default(XamlMember);

            // Main reader loop
            while (xamlReader.Read())
            {
                // Any exception while handling one node is swallowed and reading continues, so a
                // node that fails to write is dropped and the result may be partial.
                try
                {
                    // Skipping unknown members and objects in the xaml file.
                    while (xamlReader.NodeType == XamlNodeType.StartMember && xamlReader.Member.IsUnknown
                           || xamlReader.NodeType == XamlNodeType.StartObject && xamlReader.Type.IsUnknown)
                    {
                        // For an unknown member, the reader skips that member's content. For an
                        // unknown object, the whole element subtree is consumed. The loop repeats
                        // because the node reached after a skip can itself be unknown.
                        if (xamlReader.Member != null)
                        {
                            String.Concat("Cannot write member:", xamlReader.Member);
                            xamlReader.Skip();
                        }

                        if (xamlReader.Type != null)
                        {
                            String.Concat("Cannot write object :", xamlReader.Type);
                            SkipSubTree(xamlReader);
                        }
                    }

                    // after recovering from skipping, xamlReader should be in StartMember state.
                    // save the current member name

                    if (xamlReader.NodeType == XamlNodeType.StartMember)
                    {
                        currentMember = xamlReader.Member;
                    }

                    // A literal value that the member's type converter rejects is replaced by a
                    // default, and the reader moves past it. Members typed as markup extensions
                    // are exempt.
                    if (xamlReader.NodeType == XamlNodeType.Value && currentMember != null && currentMember.TargetType != null
                        && !currentMember.TargetType.IsMarkupExtension && currentMember.TypeConverter != null
                        && currentMember.TypeConverter.ConverterInstance != null &&
                        !currentMember.TypeConverter.ConverterInstance.IsValid(xamlReader.Value))
                    {
                        TryToSetDefaultValue(writer, currentMember);

                        xamlReader.Skip();
                    }

                    // NodeType == XamlNodeTypes.StartObject to catch fix for objecte like the following: <Grid.Style><Style> </Style></Grid.Style>
                    if (xamlReader.NodeType == XamlNodeType.StartObject && currentMember != null && currentMember.TargetType != null)
                    {
                        // chceck if current object is assignable to the current member
                        if ((!currentMember.Type.UnderlyingType.IsAssignableFrom(xamlReader.Type.UnderlyingType) && !xamlReader.Type.IsMarkupExtension)
                            ||
                            (xamlReader.Type.IsMarkupExtension &&
                            !xamlReader.Type.MarkupExtensionReturnType.UnderlyingType.IsAssignableFrom(
                                currentMember.Type.UnderlyingType)))
                        {
                            // A child object that cannot be assigned to the current member is
                            // dropped. For a markup extension, its declared return type is
                            // compared instead. The default written afterwards stands in for the
                            // dropped object.
                            SkipSubTree(xamlReader);
                            TryToSetDefaultValue(writer, currentMember);
                        }
                    }

                    if (xamlReader.NodeType == XamlNodeType.EndMember)
                    {
                        // Clearing the member at EndMember stops later values and objects from
                        // being checked against a member that has already closed.
                        currentMember = default(XamlMember);
                    }

                    // After any skip, the node the reader now sits on is the one that gets
                    // written.
                    writer.WriteNode(xamlReader);

                    lineNumberCounter++;
                }
                catch (Exception)
                {
                }
            }

            // Result is the root object built from the nodes that were written.
            return writer.Result;
        }

        // Tries to find default value for xaml object
        private static void TryToSetDefaultValue(XamlObjectWriter writer, XamlMember currentMember)
        {
            // A nullable member gets an explicit null through NullExtension. A value-type member
            // gets its default instance, e.g. 0 for int.
            if (currentMember.Type.IsNullable)
            {
                writer.WriteValue(new NullExtension());
            }

            if (currentMember.Type.UnderlyingType.IsValueType)
            {
                writer.WriteValue(Activator.CreateInstance(currentMember.Type.UnderlyingType));
            }
        }

        // Skips subtree in xamlreader, we need to create subtree reader first
        private static void SkipSubTree(XamlXmlReader reader)
        {
            // Reading the subtree reader through to its end advances the main reader past the
            // whole current element.
            System.Xaml.XamlReader subreader = reader.ReadSubtree(); // Subtree creation required

            while (subreader.Read())
            {
                subreader.Skip();
            }
        }




        // Method that tries to "fix" serialized xaml object. Tries to delete xml lines with error and invoke deserialization again.
        // Currently it's working to eliminate errors connected with not defined dependency properties. 
        public static Object Repair(String serializedObject, DeserializationDelegate deserializationDelegate)
        {
            // Parsing and re-serializing first normalizes the text. That way the line numbers the
            // deserializer reports refer to the same layout that later re-parses see. Malformed
            // XML returns null at once.
            try
            {
                XDocument xd = XDocument.Parse(serializedObject, LoadOptions.SetLineInfo);
                serializedObject = xd.ToString();
            }
            catch (XmlException)
            {
                return null; // If serialized XML is not well formed.
            }

            // Allows at most 5000 attempts. The loop ends with the object on success, or with null
            // when the text becomes empty or the attempts run out.
            for (int a = 0; a < 5000; a++)
            {
                if (String.IsNullOrEmpty(serializedObject))
                {
                    break; // Something went wrong?
                }
                try
                {
                    return deserializationDelegate(serializedObject);
                }
                catch (System.Windows.Markup.XamlParseException ex)
                {
                    try
                    {
                        // The current text is re-parsed with line info so that node positions line
                        // up with the exception's line and position. The matching nodes are then
                        // removed and the text rebuilt.
                        XDocument xd = XDocument.Parse(serializedObject, LoadOptions.SetLineInfo);
                        RemoveBadXML(xd, ex.LineNumber, ex.LinePosition);
                        serializedObject = xd.ToString();
                    }
                    catch (XmlException)
                    {
                        return null; // If serialized XML is not well formed.
                    }
                    continue;
                }
            }
            return null;
        }
        // Removes elements and attributes found at the given line and position
        private static void RemoveBadXML(XContainer document, Int32 line, Int32 position)
        {
            ((IEnumerable<XElement>)document.Elements()).Where(e =>
                                                     ((int)((IXmlLineInfo)(e)).LineNumber == line) &&
                                                     ((int)((IXmlLineInfo)(e)).LinePosition == position))
                .Remove();
            ((IEnumerable<XElement>)document.Descendants()).Where(e =>
                                                     ((int)((IXmlLineInfo)(e)).LineNumber == line) &&
                                                     ((int)((IXmlLineInfo)(e)).LinePosition == position))
                .Remove();

            // Attributes are removed the same way, first on root-level elements and then on every
            // descendant, each needing an exact line and position match.
            foreach (XElement element in document.Elements())
                element.Attributes().Where(e =>
                                     ((int)((IXmlLineInfo)(e)).LineNumber == line) &&
                                     ((int)((IXmlLineInfo)(e)).LinePosition == position)).Remove();


            foreach (XElement element in document.Descendants())
                element.Attributes().Where(e =>
                                     ((int)((IXmlLineInfo)(e)).LineNumber == line) &&
                                     ((int)((IXmlLineInfo)(e)).LinePosition == position)).Remove();
        }
    }
}

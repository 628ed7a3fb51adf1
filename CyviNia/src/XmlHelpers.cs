namespace CyviNia
{
    using System;
    using System.Globalization;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using System.IO;
    public class XmlHelpers
    {
        public XmlHelpers()
        {
        }

        /// <summary>
        /// Serialize an object into an XML block
        /// </summary>
        /// <param name="input_object">the object that is to be serialized</param>
        /// <param name="object_type">the Type of Object that is passed in</param>
        /// <returns>An XmlDocument that contains the entire object</returns>
        public static XmlDocument Serialize(object input_object, Type object_type)
        {
            // Returns null when serialization or parsing the result fails.
            XmlDocument xmldoc = new XmlDocument();
            StringWriter sw = new StringWriter();
            try
            {
                XmlSerializer s = new XmlSerializer(object_type);
                s.Serialize(sw, input_object);
                xmldoc.LoadXml(sw.ToString());
            }
            catch
            {
                xmldoc = null;
            }
            try
            {
                sw.Close();
            }
            catch { }
            return xmldoc;
        }

        /// <summary>
        /// Deserialize an XML block into an object
        /// </summary>
        /// <param name="xmldoc">the XmlDocument that we use to deserialize</param>
        /// <param name="object_type">the Type of Object that is being used to serial/deserial on </param>
        /// <returns>An object converted from the XML</returns>
        public static object Deserialize(XmlDocument xmldoc, Type object_type)
        {
            object result = null;
            // Stays null if the serializer cannot be built, which makes Close throw; that throw is
            // swallowed below.
            StringReader sw = null;
            try
            {
                XmlSerializer s = new XmlSerializer(object_type);
                sw = new StringReader(xmldoc.OuterXml);
                result = s.Deserialize(sw);

            }
            catch
            {
                result = null;
            }
            try
            {
                sw.Close();
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Deserialize an XML block into an object
        /// </summary>
        /// <param name="fullpath">the path for the XML file</param>
        /// <param name="object_type">the Type of Object that is being used to serial/deserial on </param>
        /// <returns>An object converted from the XML</returns>
        public static object Deserialize(string fullpath, Type object_type)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Load and parse errors are swallowed and give null, the same as a failed
                // deserialization.
                xmldoc.Load(fullpath);
                return Deserialize(xmldoc, object_type);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Validate that the passed in template Xml is a valid target for this xmldoc
        /// </summary>
        /// <param name="xmldoc">the XmlDocument that we use to validate</param>
        /// <param name="xml">the string that represents the Xml</param>
        /// <returns>True if valid, otherwise false</returns>
        public static bool ValidateDocument(XmlDocument xmldoc, string xml)
        {
            // Returns true only when every element and attribute name in the template xml also
            // exists in xmldoc; attribute values are not compared.
            if (xmldoc == null)
            {
                return false;
            }
            else
            {
                XmlDocument test_doc = new XmlDocument();
                try
                {
                    test_doc.LoadXml(xml);
                }
                catch (Exception e)
                {
                    // A malformed template throws, unlike a null xmldoc which just returns false.
                    throw new Exception("Invalid Template Xml: " + e.Message);
                }
                return ValidateDocument_ProcessNode(xmldoc, "", test_doc.DocumentElement);
            }
        }
        /// <summary>
        /// Builds an absolute path from element names, so each template element is matched against
        /// the first node at that path, not against the node found for its parent.
        /// </summary>
        static bool ValidateDocument_ProcessNode(XmlDocument xmldoc, string test_xpath, XmlNode test_node)
        {
            test_xpath += "/" + test_node.Name;
            XmlNode this_node = xmldoc.SelectSingleNode(test_xpath);
            if (this_node == null)
            {
                return false;
            }
            else
            {
                foreach (XmlAttribute test_attr in test_node.Attributes)
                {
                    XmlAttribute this_attr = this_node.Attributes[test_attr.Name];
                    if (this_attr == null)
                    {
                        return false;
                    }
                }
                foreach (XmlNode child_node in test_node.ChildNodes)
                {
                    if (child_node.NodeType == XmlNodeType.Element)
                    {
                        if (!ValidateDocument_ProcessNode(xmldoc, test_xpath, child_node))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Update an XmlDocument 
        /// </summary>
        /// <param name="xmldoc">the XmlDocument that we are updating</param>
        /// <param name="xml">the string that represents the Xml (that we are updating from)</param>
        /// <returns>True if no errors, otherwise false</returns>
        public static bool UpdateDocument(XmlDocument xmldoc, string xml)
        {
            // Performs the same checks as ValidateDocument and changes nothing in xmldoc.
            if (xmldoc == null)
            {
                return false;
            }
            else
            {
                XmlDocument test_doc = new XmlDocument();
                try
                {
                    test_doc.LoadXml(xml);
                }
                catch (Exception e)
                {
                    throw new Exception("Invalid Template Xml: " + e.Message);
                }
                return UpdateDocument_ProcessNode(xmldoc, "", test_doc.DocumentElement);
            }
        }
        public static bool UpdateDocument_ProcessNode(XmlDocument xmldoc, string test_xpath, XmlNode test_node)
        {
            test_xpath += "/" + test_node.Name;
            XmlNode this_node = xmldoc.SelectSingleNode(test_xpath);
            if (this_node == null)
            {
                return false;
            }
            else
            {
                foreach (XmlAttribute test_attr in test_node.Attributes)
                {
                    XmlAttribute this_attr = this_node.Attributes[test_attr.Name];
                    if (this_attr == null)
                    {
                        return false;
                    }
                }
                foreach (XmlNode child_node in test_node.ChildNodes)
                {
                    if (child_node.NodeType == XmlNodeType.Element)
                    {
                        if (!UpdateDocument_ProcessNode(xmldoc, test_xpath, child_node))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Escape the given text so that it can be used as Xml content.
        /// </summary>
        /// <param name="xml">the text that we are escaping</param>
        /// <returns>The text with Xml special characters escaped.</returns>
        public static string CleanXml(string xml)
        {
            // Putting the text into InnerText and reading InnerXml makes XmlDocument escape
            // characters such as & and <.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Root></Root>");
            XmlNode root_node = doc.SelectSingleNode("//Root");
            root_node.InnerText = xml;
            return root_node.InnerXml;
        }

        /// <summary>
        /// Clean and return an Xml string that was created through an Xml node that represents a Xml ComboBox.
        /// </summary>
        /// <param name="parentNode">the Parent node of the IdentifnodeName and Name Gets returned</param>
        /// <param name="attrName">The name of the attribute to Identify (ie;Unique)</param>
        /// <param name="nodeName">The name of the node to use for naming (ie; Name)</param>
        /// <returns>A string of Xml identifying the name and ID.</returns>
        public static string GetComboBoxXml(XmlNode parentNode, string attrName, string nodeName)
        {
            string xmlstr = "";
            // The parent must have a "selected" attribute and every element child an element
            // nodeName and attribute attrName, or a NullReferenceException escapes.
            xmlstr = "<ComboBox selected=\"" + SecurityElement.Escape(parentNode.Attributes["selected"].Value) + "\">";
            // Only element children are items; comments and text among them are skipped.
            foreach (XmlNode node in parentNode.SelectNodes("*"))
            {
                // Values are escaped, so a quote, & or angle bracket in them stays text.
                xmlstr = xmlstr + "<Item displaytext=\"";
                xmlstr = xmlstr + SecurityElement.Escape(node[nodeName].InnerText) + "\" value=\"";
                xmlstr = xmlstr + SecurityElement.Escape(node.Attributes[attrName].InnerText) + "\"/>";
            }
            xmlstr = xmlstr + "</ComboBox>";
            return xmlstr;
        }

        /// <summary>
        /// Appends an attribute to a node.
        /// </summary>
        /// <param name="node">the node to which the attribute will be added</param>
        /// <param name="attribute_name">the name of the attribute to add to the node</param>
        /// <param name="attribute_value">the value of the attribute to add to the node</param>
        public static XmlAttribute AppendAttribute(XmlNode node, string attribute_name, string attribute_value)
        {
            try
            {
                // Any failure is rethrown as a plain exception without the original as inner
                // exception.
                XmlAttribute attr = node.OwnerDocument.CreateAttribute(attribute_name);
                if (attr != null)
                {
                    attr.Value = attribute_value;
                    // Append replaces an existing attribute of the same name, so calling it again
                    // does not create duplicates.
                    attr = node.Attributes.Append(attr);
                    return attr;
                }
            }
            catch
            {
                throw new Exception("Unable to append attribute");
            }
            return null;
        }

        /// <summary>
        /// Copies a node and appends it to a destination node, includes attributes
        /// </summary>
        /// <param name="sourceNode">the node we are copying from</param>
        /// <param name="destinationNode">the node to which we append our copy</param>
        public static XmlNode CopyNode(XmlNode sourceNode, XmlNode destinationNode)
        {
            return CopyNode(sourceNode, destinationNode, true);
        }

        /// <summary>
        /// Creates an empty element of the source's local name under the destination, then copies
        /// its inner XML; the prefix and namespace are not carried over.
        /// </summary>
        public static XmlNode CopyNode(XmlNode sourceNode, XmlNode destinationNode, bool copyAttributes)
        {
            XmlNode newNode = null;
            try
            {
                if (sourceNode == null)
                {
                    return null;
                }
                if (destinationNode == null)
                {
                    return null;
                }
                string localname = sourceNode.LocalName;
                newNode = CreateChildNode(destinationNode, localname);
                if (newNode == null)
                {
                    return null;
                }
                // On failure after the append, the partly built node stays attached and is still
                // returned.
                newNode.InnerXml = sourceNode.InnerXml;
                if (copyAttributes)
                {
                    CopyAttributes(sourceNode, newNode);
                }
            }
            catch
            {
            }
            return newNode;
        }

        public static void CopyAttributes(XmlNode sourceNode, XmlNode destinationNode)
        {
            if (sourceNode == null || sourceNode.Attributes == null || sourceNode.Attributes.Count <= 0)
            {
                return;
            }
            if (destinationNode == null)
            {
                return;
            }
            foreach (XmlAttribute attribute in sourceNode.Attributes)
            {
                try
                {
                    AppendAttribute(destinationNode, attribute.LocalName, attribute.Value);
                }
                catch { }
            }
            // Second pass sets values through the indexer; attributes whose append failed are
            // skipped by the swallowed exception.
            foreach (XmlAttribute attribute in sourceNode.Attributes)
            {
                try
                {
                    destinationNode.Attributes[attribute.LocalName].Value = attribute.Value;
                }
                catch { }
            }
        }

        /// <summary>
        /// Concatenates the inner XML strings and re-parses, so the existing child nodes of the
        /// destination are rebuilt as new objects.
        /// </summary>
        public static void CopyChildNodes(XmlNode destinationNode, XmlNode sourceNode)
        {
            string original = destinationNode.InnerXml;
            string newcontent = sourceNode.InnerXml;
            original += newcontent;
            destinationNode.InnerXml = original;
        }

        public static XmlNode CreateChildNode(XmlNode parentNode, string childNodeName)
        {
            return CreateChildNode(parentNode, childNodeName, true);
        }

        internal static XmlNode CreateChildNode(XmlDocument xmldoc, string childNodeName)
        {
            return CreateChildNode(xmldoc, childNodeName, true);
        }

        public static XmlNode CreateChildNode(XmlDocument xmldoc, string childNodeName, bool append)
        {
            // Returns null for a document without a root element.
            XmlNode rootNode = xmldoc.DocumentElement;
            if (rootNode == null)
            {
                return null;
            }
            return CreateChildNode(rootNode, childNodeName, append);
        }

        public static XmlNode CreateChildNode(XmlNode parentNode, string childNodeName, bool append)
        {
            try
            {
                XmlNode newNode = parentNode.OwnerDocument.CreateElement(childNodeName);
                if (append)
                {
                    return parentNode.AppendChild(newNode);
                }
                else
                {
                    return parentNode.PrependChild(newNode);
                }
            }
            catch (Exception e)
            {
                // Rethrowing with throw e resets the stack trace to this method.
                throw e;
            }
        }

        /// <summary>
        /// Returns "" when the xpath matches nothing, when xmldoc is null and when the xpath is
        /// invalid.
        /// </summary>
        public static string GetInnerText(XmlDocument xmldoc, string xpath)
        {
            string innertext = "";
            try
            {
                XmlNode node = xmldoc.SelectSingleNode(xpath);
                if (node == null)
                {
                    return "";
                }
                innertext = node.InnerText;
            }
            catch { }
            return innertext;
        }

        public static string GetInnerText(XmlNode parentNode, string xpath)
        {
            string innertext = "";
            try
            {
                XmlNode node = parentNode.SelectSingleNode(xpath);
                if (node == null)
                {
                    return "";
                }
                innertext = node.InnerText;
            }
            catch { }
            return innertext;
        }

        /// <summary>
        /// Nothing happens when the xpath matches nothing; errors are swallowed.
        /// </summary>
        public static void SetInnerText(XmlDocument xmldoc, string xpath, string text)
        {
            try
            {
                XmlNode node = xmldoc.SelectSingleNode(xpath);
                if (node == null)
                {
                    return;
                }
                node.InnerText = text;
            }
            catch { }
        }

        public static void SetInnerText(XmlNode parentNode, string xpath, string text)
        {
            try
            {
                XmlNode node = parentNode.SelectSingleNode(xpath);
                if (node == null)
                {
                    return;
                }
                node.InnerText = text;
            }
            catch { }
        }

        public static void SetInnerText(XmlNode parentNode, string text)
        {
            try
            {
                parentNode.InnerText = text;
            }
            catch { }
        }

        /// <summary>
        /// Returns default_value when the attribute is missing, since bool.Parse("") throws.
        /// </summary>
        public static bool GetAttributeBoolValue(XmlNode parentNode, string attribute_name, bool default_value)
        {
            bool att_value = default_value;
            try
            {
                string value = GetAttributeValue(parentNode, attribute_name);
                att_value = bool.Parse(value);
            }
            catch { }
            return att_value;
        }
        public static double GetAttributeValueAsDouble(XmlDocument doc, string xpath, string attribute_name, double default_value)
        {
            double att_value = default_value;
            try
            {
                string value = GetAttributeValue(doc, xpath, attribute_name);
                // Parsed with the invariant culture, as XML values are written; missing or
                // unparsable values give default_value.
                att_value = Double.Parse(value, CultureInfo.InvariantCulture);
            }
            catch { }
            return att_value;
        }

        public static string GetAttributeValue(XmlNode parentNode, string attribute_name)
        {
            // "." selects the node itself, so the attribute is read from parentNode.
            return GetAttributeValue(parentNode, ".", attribute_name);
        }

        public static string GetAttributeValue(XmlDocument xmldoc, string xpath, string attribute_name)
        {
            string att_value = "";
            try
            {
                XmlNode node = xmldoc.SelectSingleNode(xpath);
                if (node == null)
                {
                    return "";
                }
                XmlAttribute att = node.Attributes[attribute_name];
                if (att == null)
                {
                    return "";
                }
                att_value = att.Value;
            }
            catch { }
            return att_value;
        }

        public static string GetAttributeValue(XmlNode parentNode, string xpath, string attribute_name)
        {
            string att_value = "";
            try
            {
                XmlNode node = parentNode.SelectSingleNode(xpath);
                if (node == null)
                {
                    return "";
                }
                XmlAttribute att = node.Attributes[attribute_name];
                if (att == null)
                {
                    return "";
                }
                att_value = att.Value;
            }
            catch { }
            return att_value;
        }

        /// <summary>
        /// Only changes existing attributes; a missing attribute is not created.
        /// </summary>
        public static void SetAttributeValue(XmlNode parentNode, string attribute_name, string attribute_value)
        {
            SetAttributeValue(parentNode, ".", attribute_name, attribute_value);
        }

        public static void SetAttributeValue(XmlDocument xmldoc, string xpath, string attribute_name, string attribute_value)
        {
            try
            {
                XmlNode node = xmldoc.SelectSingleNode(xpath);
                if (node == null)
                {
                    return;
                }
                XmlAttribute att = node.Attributes[attribute_name];
                if (att == null)
                {
                    return;
                }
                att.Value = attribute_value;
            }
            catch { }
        }

        public static void SetAttributeValue(XmlNode parentNode, string xpath, string attribute_name, string attribute_value)
        {
            try
            {
                XmlNode node = parentNode.SelectSingleNode(xpath);
                if (node == null)
                {
                    return;
                }
                XmlAttribute att = node.Attributes[attribute_name];
                if (att == null)
                {
                    return;
                }
                att.Value = attribute_value;
            }
            catch { }
        }
    }
}

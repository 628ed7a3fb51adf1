/*
 * Attaches the design file's tag set named "Method" to an element, writing the method name given
 * at construction into that set's "Name" definition. TagElement finds the set through GetTagSet
 * and returns quietly when the set or its definitions are missing. Every exception inside
 * TagElement, including its own null check, is only logged through AppCommon.LogEx.
 * AddTagDefinition creates the "Name" definition that TagElement fills.
 */
using System;

using Bentley.Interop.MicroStationDGN;

namespace BridgeGroup
{
    public class Tags
    {
        Application microStationApplication { get; set; }
        string methodName { get; set; }

        public Tags(Application microStationApplication, string methodName)
        {
            this.methodName = methodName;
            this.microStationApplication = microStationApplication;
        }

        public void TagElement(Element element)
        {
            try
            {
                if (element == null)
                {
                    // The catch below receives this, so a null element is only logged and the
                    // caller never sees an exception.
                    throw new System.ArgumentNullException("Parameter element cannot be null", "element");
                }

                TagSet tagSet = GetTagSet(microStationApplication, "Method");
                if (tagSet == null)
                {
                    return;
                }
                if (tagSet.TagDefinitions == null)
                {
                    return;
                }

                element.Redraw(MsdDrawingMode.msdDrawingModeNormal);

                foreach (TagDefinition tagDefinition in tagSet.TagDefinitions)
                {
                    // The match is exact and case-sensitive, and each definition named "Name" gets
                    // the method name as its default value.
                    if (tagDefinition.Name.Equals("Name"))
                    {
                        tagDefinition.DefaultValue = methodName;
                    }
                }

                element.AddTags(tagSet);
            }
            catch (System.Exception ex)
            {
                AppCommon.LogEx(ex);
            }

        }

        /// <summary>
        /// Returns the first set whose name equals s exactly. A failure reading TagSets, or a null
        /// collection throwing in the loop, is swallowed and gives null.
        /// </summary>
        public TagSet GetTagSet(Application oMSApp, string s)
        {
            TagSets oTS = null;
            try
            {
                oTS = oMSApp.ActiveDesignFile.TagSets;
            }
            catch { }

            try
            {
                foreach (TagSet g in oTS)
                {
                    if (g.Name.Equals(s))
                    {
                        return g;
                    }
                }
            }
            catch { }

            return null;
        }

        public void AddTagDefinition(TagSet ts)
        {
            // Character-type definition named "Name", the one TagElement fills; it is variable and
            // hidden.
            TagDefinition mytag = ts.TagDefinitions.Add("Name", MsdTagType.msdTagTypeCharacter);
            mytag.IsConstant = false;
            mytag.IsHidden = true;
        }
    }
}

// Stand-in for MicroStation's COM interop (Bentley.Interop.MicroStationDGN): the design file's
// levels, fonts and tag sets, the active settings and the model, all kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bentley.Interop.MicroStationDGN
{
    public class DesignFile
    {
        internal DesignFile()
        {
            Levels = new Levels();
            Levels.Add("Default");
            Fonts = new Fonts();
            TagSets = new TagSets();
        }

        public Levels Levels { get; private set; }
        public Fonts Fonts { get; private set; }
        public TagSets TagSets { get; private set; }
    }

    public class Level
    {
        internal Level(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Levels
    {
        List<Level> levels = new List<Level>();

        /// <summary>
        /// Throws when the design file has no level of that name.
        /// </summary>
        public Level this[string name]
        {
            get
            {
                foreach (Level level in levels)
                {
                    if (level.Name == name)
                    {
                        return level;
                    }
                }
                throw new ArgumentException("Level [" + name + "] is not in the design file.");
            }
        }

        /// <summary>
        /// Looks the level up by name and returns null, without throwing, when there is none; the
        /// stand-in's levels are not nested, so parent is not used.
        /// </summary>
        public Level Find(string name, Level parent)
        {
            return levels.Find(level => level.Name == name);
        }

        public Level Add(string name)
        {
            Level level = new Level(name);
            levels.Add(level);
            return level;
        }
    }

    public class Font
    {
        internal Font(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Fonts
    {
        List<Font> fonts = new List<Font>();

        /// <summary>
        /// Throws when the design file has no font of that name.
        /// </summary>
        public Font this[string name]
        {
            get
            {
                foreach (Font font in fonts)
                {
                    if (font.Name == name)
                    {
                        return font;
                    }
                }
                throw new ArgumentException("Font [" + name + "] is not in the design file.");
            }
        }

        public Font Add(string name)
        {
            Font font = new Font(name);
            fonts.Add(font);
            return font;
        }
    }

    public class TagDefinition
    {
        internal TagDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string DefaultValue { get; set; }
        public bool IsConstant { get; set; }
        public bool IsHidden { get; set; }
    }

    public class TagDefinitions : IEnumerable
    {
        List<TagDefinition> definitions = new List<TagDefinition>();

        /// <summary>
        /// Adds a definition; the stand-in keeps every value as text, whatever the type.
        /// </summary>
        public TagDefinition Add(string name, MsdTagType type)
        {
            TagDefinition definition = new TagDefinition(name);
            definitions.Add(definition);
            return definition;
        }

        public IEnumerator GetEnumerator()
        {
            return definitions.GetEnumerator();
        }
    }

    public class TagSet
    {
        internal TagSet(string name)
        {
            Name = name;
            TagDefinitions = new TagDefinitions();
        }

        public string Name { get; private set; }
        public TagDefinitions TagDefinitions { get; private set; }
    }

    public class TagSets : IEnumerable
    {
        List<TagSet> tagSets = new List<TagSet>();

        public TagSet Add(string name)
        {
            TagSet tagSet = new TagSet(name);
            tagSets.Add(tagSet);
            return tagSet;
        }

        public IEnumerator GetEnumerator()
        {
            return tagSets.GetEnumerator();
        }
    }

    public class TextStyle
    {
        public int Color { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public MsdTextJustification Justification { get; set; }
        public Font Font { get; set; }

        internal TextStyle Copy()
        {
            return (TextStyle)MemberwiseClone();
        }
    }

    /// <summary>
    /// The session's active level and text style, which new elements take.
    /// </summary>
    public class Settings
    {
        internal Settings(Level level)
        {
            Level = level;
            TextStyle = new TextStyle();
            TextStyle.Height = 1.0;
            TextStyle.Width = 1.0;
        }

        public Level Level { get; set; }
        public TextStyle TextStyle { get; private set; }
    }

    /// <summary>
    /// The model that stored elements live in.
    /// </summary>
    public class ModelReference
    {
        List<Element> elements = new List<Element>();

        public void AddElement(Element element)
        {
            elements.Add(element);
            element.Model = this;
        }

        /// <summary>
        /// The stored elements, in the order they were added.
        /// </summary>
        public IList<Element> Elements
        {
            get { return elements.AsReadOnly(); }
        }
    }
}

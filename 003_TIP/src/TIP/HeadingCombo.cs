/*
 * Holds one entry for a list control and decides, from the type string given at construction, what
 * ToString shows. "Heading" shows the heading name, "FontType" shows the font's name, "Size" shows
 * the size text, and any other type shows an empty string. The first constructor fills only the
 * size text and pixel dimensions, and the other two fill only the name and font, so the fields
 * that are set depend on the constructor used.
 */
using System;
using System.Drawing;

namespace TIP
{
    namespace UI
    {
        public class HeadingCombo
        {
            private string name;
            private string Type;
            public string PicSize;

            public int Width;
            public int Height;

            public Font FCFont;
            /// <summary>
            /// Stays 2.0 unless the four-argument constructor replaces it.
            /// </summary>
            public double Size = 2.0;

            /// <summary>
            /// Pairs with type "Size", where ToString returns the size string.
            /// </summary>
            public HeadingCombo(string size, int width, int height, string type)
            {
                this.PicSize = size;
                this.Width = width;
                this.Height = height;
                this.Type = type;
            }

            public HeadingCombo(string HeadingName, Font FCCurrFont, string type)
            {
                this.FCFont = FCCurrFont;
                this.name = HeadingName;
                this.Type = type;
            }

            public HeadingCombo(string HeadingName, Font FCCurrFont, string type, double size)
            {
                this.FCFont = FCCurrFont;
                this.name = HeadingName;
                this.Type = type;
                this.Size = size;
            }

            public override string ToString()
            {
                // Type is compared exactly and case-sensitively, so "heading" falls through to the
                // empty string.
                if (this.Type == "Heading")
                    return HeadingName;
                else if (this.Type == "FontType")
                    return this.FCFont.Name;
                else if (this.Type == "Size")
                    return this.PicSize;

                else return "";
            }
            public string HeadingName
            {
                get { return name; }
                set { name = value; }
            }

            public string FontName
            {
                get { return FCFont.Name; }
            }
        }
    }
}

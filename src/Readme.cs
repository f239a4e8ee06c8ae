using System;
using UnityEngine;

public class Readme : ScriptableObject
{
    ///<summary>
    ///Icon displayed in the Header region of the Readme editor
    ///</summary>
    public Texture2D icon;

    ///<summary>
    ///Title displayed in the readme editor.
    ///</summary>
    public String title;

    ///<summary>
    ///Sections of the readme to display, in order.
    ///</summary>
    public Section[] sections;

    /// <summary>
    /// Stays false until something sets it; this class itself never reads or writes the value.
    /// </summary>
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        /// <summary>
        /// Name of the section
        /// </summary>
        public String heading;

        /// <summary>
        /// Text content of the section.
        /// </summary>
        public String text;

        /// <summary>
        /// Text to appear as a hyperlink under the main section content.
        /// </summary>
        public string linkText;

        /// <summary>
        /// URL to use as the hyperlink for the link text.
        /// </summary>
        public string url;
    }
}

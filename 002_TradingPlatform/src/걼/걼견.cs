using System.Drawing;

namespace 걼
{
    /// <summary>
    /// Display options of a cursor info panel that its owner sets: shortened numbers, short
    /// labels and the fonts of the labels and values.
    /// </summary>
    internal interface 걼견
    {
        bool Abbreviate { get; set; }

        bool ShortMode { get; set; }

        Font LabelFont { get; set; }

        Font ValueFont { get; set; }
    }
}

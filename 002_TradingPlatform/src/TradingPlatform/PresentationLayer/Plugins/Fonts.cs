/*
 * Builds every drawing font the plugins share, once, in the constructor. The first fonts come from
 * the Ubuntu family looked up by name. The rest come from font files loaded by LoadFontFamily, and
 * each of those falls back to that same family when its file is missing or fails to load. Each
 * loaded file gets its own PrivateFontCollection, kept in _fonts so that GetFontByFamilyName can
 * find its families later. If any Font constructor inside the try block throws, every property
 * assigned after it stays null, and the error is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins;

public class Fonts
{
    #region Private fields

    /// <summary>
    /// Every collection LoadFontFamily created, in load order, and the only source
    /// GetFontByFamilyName searches. A file that exists is added here even when it yields no
    /// family.
    /// </summary>
    private readonly List<PrivateFontCollection> _fonts = new();
    /// <summary>
    /// Fallback family returned whenever a font file is missing, cannot be loaded or has no family.
    /// It is also the family of the Regular*F fonts and of TableDefault.
    /// </summary>
    private readonly FontFamily _ubuntu = new(FontFamilyNames.Ubuntu);

    #endregion

    #region Properties

    /// <summary>
    /// Built from _ubuntu in pixel units, with the digits giving the size, so Regular1125F is 11.25
    /// px and Regular9F is 9 px.
    /// </summary>
    public Font Regular9F { get; }
    public Font Regular10F { get; }
    public Font Regular1125F { get; }
    public Font Regular12F { get; }
    public Font Regular13F { get; }
    public Font Regular15F { get; }
    public Font Bold12F { get; }
    public string FontFamilyName => FontFamilyNames.Ubuntu;

    /// <summary>
    /// Returns the same _ubuntu instance used as the fallback, not a family loaded from the bold
    /// font file.
    /// </summary>
    public FontFamily UbuntuBold => _ubuntu;

    /// <summary>
    /// The family that the ladder draws its texts in.
    /// </summary>
    public string ScalperFont => FontFamilyNames.Ubuntu;

    public Font TableDefault { get; }
    /// <summary>
    /// Built from its own FontFamily instance of the Ubuntu name rather than from _ubuntu.
    /// </summary>
    public Font InfoWindowDefault { get; }
    /// <summary>
    /// All come from the icons font file. IconsFont16 is sized in pixels, while the others use the
    /// Font constructor's default unit, points.
    /// </summary>
    public Font IconsFont7 { get; }
    public Font IconsFont9 { get; }
    public Font IconsFont10 { get; }
    public Font IconsFont12 { get; }
    public Font IconsFont13 { get; }
    public Font IconsFont16 { get; }
    public Font IconsFont18 { get; }
    /// <summary>
    /// Sizes 7 to 9 are in points and sizes 10 to 12 are in pixels.
    /// </summary>
    public Font UbuntuRegular7 { get; }
    public Font UbuntuRegular8 { get; }
    public Font UbuntuRegular9 { get; }
    public Font UbuntuRegular10 { get; }
    public Font UbuntuRegular11 { get; }
    public Font UbuntuRegular12 { get; }
    /// <summary>
    /// Every Medium font is created with FontStyle.Bold from the medium font file.
    /// </summary>
    public Font UbuntuMedium7 { get; }
    public Font UbuntuMedium8 { get; }
    public Font UbuntuMedium10 { get; }
    public Font UbuntuMedium12 { get; }
    public Font UbuntuMedium18 { get; }
    /// <summary>
    /// UbuntuBold8 is built with a bold style from the regular file, UbuntuBold17 from the medium
    /// file, and only UbuntuBold10 and UbuntuBold12 from the bold file.
    /// </summary>
    public Font UbuntuBold8 { get; }
    public Font UbuntuBold10 { get; }
    public Font UbuntuBold12 { get; }
    public Font UbuntuBold17 { get; }
    public Font ChartIconsFont12 { get; }
    public Font ToolsIconsFont24 { get; }
    public Font NoDataFont72 { get; }

    #endregion

    #region Constructor

    public Fonts()
    {
        var fontTradingPlatform = _ubuntu;
        Regular15F = new Font(fontTradingPlatform, 15f, GraphicsUnit.Pixel);
        Regular10F = new Font(fontTradingPlatform, 10f, GraphicsUnit.Pixel);
        Regular13F = new Font(fontTradingPlatform, 13f, GraphicsUnit.Pixel);
        Regular12F = new Font(fontTradingPlatform, 12f, GraphicsUnit.Pixel);
        Bold12F = new Font(fontTradingPlatform, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
        Regular1125F = new Font(fontTradingPlatform, 11.25f, GraphicsUnit.Pixel);
        Regular9F = new Font(fontTradingPlatform, 9f, GraphicsUnit.Pixel);
        TableDefault = new Font(fontTradingPlatform, 11f, GraphicsUnit.Pixel);

        // A new FontFamily of the same name, so InfoWindowDefault does not share the _ubuntu
        // instance.
        fontTradingPlatform = new FontFamily(FontFamilyNames.Ubuntu);
        InfoWindowDefault = new Font(fontTradingPlatform, 10f, GraphicsUnit.Pixel);

        // Each LoadFontFamily call catches its own errors, so this block only catches failures of
        // the Font constructors themselves.
        try
        {
            #region Icons fonts

            fontTradingPlatform = LoadFontFamily(FilesHelper.IconsFontFile);
            IconsFont7 = new Font(fontTradingPlatform, 7f);
            IconsFont9 = new Font(fontTradingPlatform, 9f);
            IconsFont10 = new Font(fontTradingPlatform, 10f);
            IconsFont12 = new Font(fontTradingPlatform, 12f);
            IconsFont13 = new Font(fontTradingPlatform, 13f);
            IconsFont16 = new Font(fontTradingPlatform, 16f, GraphicsUnit.Pixel);
            IconsFont18 = new Font(fontTradingPlatform, 18f);

            #endregion

            #region Ubuntu fonts

            //   Ubuntu Regular
            fontTradingPlatform = LoadFontFamily(FilesHelper.UbuntuRFontFile);
            // Fonts from one file are created right after it loads, so if this file falls back to
            // _ubuntu, this whole group is drawn in that family.
            UbuntuRegular7 = new Font(fontTradingPlatform, 7f);
            UbuntuRegular8 = new Font(fontTradingPlatform, 8f, FontStyle.Regular);
            UbuntuRegular9 = new Font(fontTradingPlatform, 9f, FontStyle.Regular);
            UbuntuRegular10 = new Font(fontTradingPlatform, 10f, FontStyle.Regular, GraphicsUnit.Pixel);
            UbuntuRegular11 = new Font(fontTradingPlatform, 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            UbuntuRegular12 = new Font(fontTradingPlatform, 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            UbuntuBold8 = new Font(fontTradingPlatform, 8f, FontStyle.Bold);

            //   Ubuntu Medium
            fontTradingPlatform = LoadFontFamily(FilesHelper.UbuntuMFontFile);
            UbuntuMedium7 = new Font(fontTradingPlatform, 7f, FontStyle.Bold);
            UbuntuMedium8 = new Font(fontTradingPlatform, 8f, FontStyle.Bold);
            UbuntuMedium10 = new Font(fontTradingPlatform, 10, FontStyle.Bold, GraphicsUnit.Pixel);
            UbuntuMedium12 = new Font(fontTradingPlatform, 12, FontStyle.Bold, GraphicsUnit.Pixel);
            UbuntuMedium18 = new Font(fontTradingPlatform, 18, FontStyle.Bold, GraphicsUnit.Pixel);
            UbuntuBold17 = new Font(fontTradingPlatform, 17, FontStyle.Bold, GraphicsUnit.Pixel);

            //   Ubuntu Bold
            fontTradingPlatform = LoadFontFamily(FilesHelper.UbuntuBFontFile);
            UbuntuBold10 = new Font(fontTradingPlatform, 10, FontStyle.Bold, GraphicsUnit.Pixel);
            UbuntuBold12 = new Font(fontTradingPlatform, 12, FontStyle.Bold, GraphicsUnit.Pixel);

            #endregion

            #region Chart icons

            fontTradingPlatform = LoadFontFamily(FilesHelper.ChartIconsFontFile);
            ChartIconsFont12 = new Font(fontTradingPlatform, 12f);

            #endregion

            #region Tools icons

            fontTradingPlatform = LoadFontFamily(FilesHelper.ToolDrawingsFontFile);
            ToolsIconsFont24 = new Font(fontTradingPlatform, 24f, GraphicsUnit.Pixel);

            #endregion

            #region No data fonts

            fontTradingPlatform = LoadFontFamily(FilesHelper.NoDataFontFile);
            NoDataFont72 = new Font(fontTradingPlatform, 72f);

            #endregion
        }
        catch (Exception exception)
        {
            // Logs only. Properties not yet reached keep their null value, and callers are not
            // told which ones.
            Core.Instance.Loggers.Log(exception, "Could not initialize fonts.");
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The family of that name among those loaded from the font files, or the Ubuntu family when
    /// none was loaded under that name.
    /// </summary>
    public FontFamily GetFontByFamilyName(string familyName) =>
        _fonts.SelectMany(collection => collection.Families).FirstOrDefault(family => family.Name == familyName) ?? _ubuntu;

    #endregion

    #region Private methods

    /// <summary>
    /// Returns the last family of a new collection holding only this file, or _ubuntu. A missing
    /// file returns _ubuntu without logging, while an exception is logged.
    /// </summary>
    private FontFamily LoadFontFamily(string path)
    {
        try
        {
            if (!File.Exists(path))
                return _ubuntu;

            var fontCollection = new PrivateFontCollection();
            fontCollection.AddFontFile(path);
            // Added before Families is read, so the collection stays referenced for the lifetime
            // of this Fonts instance.
            _fonts.Add(fontCollection);
            return fontCollection.Families.LastOrDefault() ?? _ubuntu;
        }
        catch (Exception exception)
        {
            Core.Instance.Loggers.Log(exception, $"Could not load font from path: {path}.");
        }

        return _ubuntu;
    }

    #endregion
}

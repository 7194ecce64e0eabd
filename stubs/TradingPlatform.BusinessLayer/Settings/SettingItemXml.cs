// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// How a setting item is written to XML and read back: its kind, name, text, order and value.
    /// Values of the kinds settings hold (numbers, text, dates, enums, colours, fonts, colour
    /// pairs, select items, line options, lists of settings, objects that write themselves to XML,
    /// other serializable objects by their fields: periods, ranges, colouring levels; a drawing's
    /// points as rows of numbers, its time frames by their names and its Fibonacci levels by their
    /// properties (their lines by colour, style and width); a symbol or account by its
    /// id and its connection's, found again among the connections'; not other collections, nor
    /// delegates and others that serialize themselves) are kept; others are left out.
    /// </summary>
    internal static class SettingItemXml
    {
        private const string ItemName = "SettingItem";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static XElement Write(SettingItem item)
        {
            var element = new XElement(ItemName,
                new XElement("Type", item.GetType().FullName),
                new XElement("Name", item.Name),
                new XElement("Text", item.Text),
                new XElement("SortIndex", item.SortIndex));
            var value = WriteValue(item.RawValue);
            if (value != null)
                element.Add(new XElement("Value", value));
            return element;
        }

        public static void Read(SettingItem item, XElement element, DeserializationInfo info)
        {
            if (element == null)
                return;
            item.Name = (string)element.Element("Name") ?? item.Name;
            var text = (string)element.Element("Text");
            if (text != null && text != item.Name)
                item.Text = text;
            if (int.TryParse((string)element.Element("SortIndex"), NumberStyles.Integer, Inv, out int sortIndex))
                item.SortIndex = sortIndex;
            var value = element.Element("Value")?.Elements().FirstOrDefault();
            if (value != null && TryReadValue(value, info, out object read))
                item.Value = read;
        }

        public static IXElementSerialization Create(XElement element)
        {
            var typeName = (string)element?.Element("Type");
            var type = typeName == null ? null : AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName, false))
                .FirstOrDefault(t => t != null && typeof(SettingItem).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
                return null;
            var constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault(c => c.GetParameters().Length > 0);
            if (constructor == null)
                return null;
            var name = (string)element.Element("Name");
            var arguments = constructor.GetParameters()
                .Select((p, i) => i == 0 && p.ParameterType == typeof(string) ? name : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)
                .ToArray();
            var item = (SettingItem)constructor.Invoke(arguments);
            item.FromXElement(element, new DeserializationInfo(Create));
            return item;
        }

        private static XElement WriteValue(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case IList<SettingItem> items:
                    return new XElement("Items", items.Where(i => i != null).Select(i => i.ToXElement()));
                case IXElementSerialization serializable:
                    return new XElement("Object", new XAttribute("Type", serializable.GetType().AssemblyQualifiedName), serializable.ToXElement());
                case Color color:
                    return new XElement("Color", ColorText(color));
                case Font font:
                    return new XElement("Font", new XAttribute("Family", font.FontFamily.Name), new XAttribute("Size", font.Size.ToString(Inv)),
                        new XAttribute("Style", font.Style), new XAttribute("Unit", font.Unit));
                case PairColor pair:
                    return new XElement("PairColor", new XAttribute("Color1", ColorText(pair.Color1)), new XAttribute("Color2", ColorText(pair.Color2)),
                        new XAttribute("Text1", pair.Text1 ?? string.Empty), new XAttribute("Text2", pair.Text2 ?? string.Empty));
                case SelectItem selectItem:
                    var inner = WriteValue(selectItem.Value);
                    return inner == null && selectItem.Value != null ? null : new XElement("SelectItem", new XAttribute("Text", selectItem.Text ?? string.Empty), inner);
                case LineOptions line:
                    return new XElement("LineOptions", new XAttribute("Color", ColorText(line.Color)), new XAttribute("LineStyle", line.LineStyle),
                        new XAttribute("Width", line.Width), new XAttribute("Enabled", line.Enabled));
                case ColorStyleWidth line:
                    return new XElement(nameof(ColorStyleWidth), new XAttribute("Color", ColorText(line.Color)), new XAttribute("Style", line.Style), new XAttribute("Width", line.Width));
                case List<FibonacciLevelOptions> levels:
                    return new XElement("FibonacciLevels", levels.Select(WriteValue));
                case FibonacciLevelOptions level:
                    return new XElement("FibonacciLevel", new XAttribute("Type", level.GetType().AssemblyQualifiedName),
                        level.GetType().GetProperties().Select(p => (p.Name, Value: WriteValue(p.GetValue(level))))
                            .Where(p => p.Value != null).Select(p => new XElement("Property", new XAttribute("Name", p.Name), p.Value)));
                case Enum e:
                    return new XElement("Enum", new XAttribute("Type", e.GetType().AssemblyQualifiedName), e.ToString());
                case DateTime time:
                    return new XElement("DateTime", time.ToBinary().ToString(Inv));
                case TimeSpan span:
                    return new XElement("TimeSpan", span.Ticks.ToString(Inv));
                case string _:
                case bool _:
                case int _:
                case long _:
                case ulong _:
                case decimal _:
                    return new XElement(value.GetType().Name, Convert.ToString(value, Inv));
                case double number:
                    return new XElement(nameof(Double), number.ToString("R", Inv));
                case double[][] points:
                    return new XElement("Points", points.Select(p => new XElement("Point", string.Join(" ", p.Select(v => v.ToString("R", Inv))))));
                case Symbol symbol:
                    return new XElement(nameof(Symbol), new XAttribute("Id", symbol.Id), new XAttribute("ConnectionId", symbol.ConnectionId));
                case Account account:
                    return new XElement(nameof(Account), new XAttribute("Id", account.Id), new XAttribute("ConnectionId", account.ConnectionId));
                case TimeFrameConfig config:
                    return new XElement(nameof(TimeFrameConfig), config.TFList.Select(t => new XElement("TimeFrame", t)));
                case object serializable when serializable.GetType().IsSerializable && !(serializable is System.Collections.IEnumerable || serializable is System.Runtime.Serialization.ISerializable):
                    return new XElement("Fields", new XAttribute("Type", serializable.GetType().AssemblyQualifiedName),
                        serializable.GetType().GetFields(Fields).Select(f => (f.Name, Value: WriteValue(f.GetValue(serializable))))
                            .Where(f => f.Value != null).Select(f => new XElement("Field", new XAttribute("Name", f.Name), f.Value)));
                default:
                    return null;
            }
        }

        // An empty colour (one that stands for the theme's) stays empty.
        private static string ColorText(Color color) => color.IsEmpty ? nameof(Color.Empty) : color.ToArgb().ToString(Inv);

        private static Color ColorOf(string text) => text == nameof(Color.Empty) ? Color.Empty : Color.FromArgb(int.Parse(text, Inv));

        private static bool TryReadValue(XElement value, DeserializationInfo info, out object result)
        {
            result = null;
            string text = value.Value;
            switch (value.Name.LocalName)
            {
                case "Items":
                    var fabric = info?.Fabric ?? Create;
                    result = value.Elements().Select(fabric).OfType<SettingItem>().ToList();
                    return true;
                case "Object":
                    var objectType = Type.GetType((string)value.Attribute("Type"), false);
                    if (objectType == null)
                        return false;
                    var serializable = (IXElementSerialization)Activator.CreateInstance(objectType);
                    serializable.FromXElement(value.Elements().FirstOrDefault(), info);
                    result = serializable;
                    return true;
                case "Color":
                    result = ColorOf(text);
                    return true;
                case "Font":
                    result = new Font((string)value.Attribute("Family"), float.Parse((string)value.Attribute("Size"), Inv),
                        (FontStyle)Enum.Parse(typeof(FontStyle), (string)value.Attribute("Style")), (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), (string)value.Attribute("Unit")));
                    return true;
                case "PairColor":
                    result = new PairColor(ColorOf((string)value.Attribute("Color1")), ColorOf((string)value.Attribute("Color2")),
                        (string)value.Attribute("Text1"), (string)value.Attribute("Text2"));
                    return true;
                case "SelectItem":
                    var inner = value.Elements().FirstOrDefault();
                    object selected = null;
                    if (inner != null && !TryReadValue(inner, info, out selected))
                        return false;
                    result = new SelectItem((string)value.Attribute("Text"), selected);
                    return true;
                case "LineOptions":
                    result = new LineOptions
                    {
                        Color = ColorOf((string)value.Attribute("Color")),
                        LineStyle = (LineStyle)Enum.Parse(typeof(LineStyle), (string)value.Attribute("LineStyle")),
                        Width = (int)value.Attribute("Width"),
                        Enabled = (bool)value.Attribute("Enabled"),
                    };
                    return true;
                case nameof(ColorStyleWidth):
                    result = new ColorStyleWidth(ColorOf((string)value.Attribute("Color")), (LineStyle)Enum.Parse(typeof(LineStyle), (string)value.Attribute("Style")), (int)value.Attribute("Width"));
                    return true;
                case "FibonacciLevels":
                    result = value.Elements().Select(l => TryReadValue(l, info, out object level) ? (FibonacciLevelOptions)level : null).ToList();
                    return true;
                case "FibonacciLevel":
                    var levelType = Type.GetType((string)value.Attribute("Type"), false);
                    if (levelType == null)
                        return false;
                    result = Activator.CreateInstance(levelType);
                    foreach (var property in value.Elements("Property"))
                    {
                        if (levelType.GetProperty((string)property.Attribute("Name")) is PropertyInfo propertyInfo && TryReadValue(property.Elements().First(), info, out object propertyValue))
                            propertyInfo.SetValue(result, propertyValue);
                    }
                    return true;
                case "Enum":
                    var enumType = Type.GetType((string)value.Attribute("Type"), false);
                    if (enumType == null)
                        return false;
                    result = Enum.Parse(enumType, text);
                    return true;
                case "DateTime":
                    result = DateTime.FromBinary(long.Parse(text, Inv));
                    return true;
                case "TimeSpan":
                    result = new TimeSpan(long.Parse(text, Inv));
                    return true;
                case "Fields":
                    var fieldsType = Type.GetType((string)value.Attribute("Type"), false);
                    if (fieldsType == null)
                        return false;
                    result = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(fieldsType);
                    foreach (var field in value.Elements("Field"))
                    {
                        if (fieldsType.GetField((string)field.Attribute("Name"), Fields) is FieldInfo fieldInfo && TryReadValue(field.Elements().First(), info, out object fieldValue))
                            fieldInfo.SetValue(result, fieldValue);
                    }
                    return true;
                case "Points":
                    result = value.Elements().Select(p => p.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, Inv)).ToArray()).ToArray();
                    return true;
                case nameof(Symbol):
                    result = Core.Instance.GetSymbol(new SymbolInfo((string)value.Attribute("ConnectionId"), (string)value.Attribute("Id")));
                    return result != null;
                case nameof(Account):
                    result = Core.Instance.GetAccount(new AccountInfo((string)value.Attribute("ConnectionId"), (string)value.Attribute("Id")));
                    return result != null;
                case nameof(TimeFrameConfig):
                    var config = new TimeFrameConfig();
                    config.TFList.AddRange(value.Elements("TimeFrame").Select(t => t.Value));
                    result = config;
                    return true;
                case nameof(String):
                    result = text;
                    return true;
                case nameof(Boolean):
                    result = bool.Parse(text);
                    return true;
                case nameof(Int32):
                    result = int.Parse(text, Inv);
                    return true;
                case nameof(Int64):
                    result = long.Parse(text, Inv);
                    return true;
                case nameof(UInt64):
                    result = ulong.Parse(text, Inv);
                    return true;
                case nameof(Double):
                    result = double.Parse(text, Inv);
                    return true;
                case nameof(Decimal):
                    result = decimal.Parse(text, Inv);
                    return true;
                default:
                    return false;
            }
        }
    }
}

/*
 * Pairs a format with a string value. Writability depends on whether the initial value parses as
 * an int ("42" yes, "4.2" no), and status starts as 걼겠.게겭.
 */
namespace 걼;

internal sealed class FormattedValue : EditableValue
{
    private string format;
    private 걼겠 status;

    public string Format
    {
        get => format;
        set => format = value;
    }

    public 걼겠 Status
    {
        get => status;
        set => status = value;
    }

    public FormattedValue(string valueFormat, string initialValue)
    {
        IsWrittible = int.TryParse(initialValue, out _);
        IsScrollable = true;

        Format = valueFormat;
        Value = initialValue;
        Status = 걼겠.게겭;
    }

    public override string ToString() => Format + j.ll.겕겟() + Value;
}

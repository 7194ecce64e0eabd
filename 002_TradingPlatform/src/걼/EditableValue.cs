/*
 * Base holder for a string value, its last correct value, and scrolling and writing flags. It has
 * no logic of its own; the subclass sets these fields.
 */
namespace 걼;

internal abstract class EditableValue
{
    private string lastCorrectValue;
    private string value;
    private bool isScrollable;
    private bool isWrittible;

    public string LastCorrectValue
    {
        get => lastCorrectValue;
        set => lastCorrectValue = value;
    }

    public string Value
    {
        get => this.value;
        set => this.value = value;
    }

    public bool IsScrollable
    {
        get => isScrollable;
        set => isScrollable = value;
    }

    public bool IsWrittible
    {
        get => isWrittible;
        set => isWrittible = value;
    }
}

/*
 * A class with no members; only its type can be used.
 */
namespace ChartPlugin
{
    public class LineKind
    {
    }
}
